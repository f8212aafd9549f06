/*
 * Read-only description of a workspace: its control and parameters, naming and identity values,
 * named streams, last modification time and open state.
 */
using System;

namespace BeldeVia
{
    public interface IWorkspace
    {
        IControl Control { get; }
        IWorkspaceParameters Parameters { get; }

        string UniqueName { get; }
        string DisplayName { get; }
        Guid ObjectId { get; }
        Guid Uuid { get; }
        INameList<IStream> Streams { get; }
        DateTime LastModified { get; }
        bool IsOpen { get; }
    }
}
