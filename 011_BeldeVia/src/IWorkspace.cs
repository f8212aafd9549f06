/*
 * Read-only workspace description: owning control, two names, two GUIDs, named stream list, last
 * modification time and open state.
 */
using System;
using RalteFen.NET.Interfaces;

namespace BeldeVia
{
    public interface IWorkspace
    {
        IControl Control { get; }
        string UniqueName { get; }
        string DisplayName { get; }
        Guid ObjectId { get; }
        Guid Uuid { get; }
        INameList<IStream> Streams { get; }
        DateTime LastModified { get; }
        bool IsOpen { get; }
    }
}
