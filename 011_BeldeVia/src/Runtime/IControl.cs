/*
 * Disposable runtime control whose Workspaces is narrowed with new to the runtime workspace list.
 */
using System;
using RalteFen.NET.Interfaces;

namespace BeldeVia.Runtime
{
    public interface IControl : BeldeVia.IControl, IDisposable
    {
        new IWorkspaceList Workspaces { get; }
    }
}
