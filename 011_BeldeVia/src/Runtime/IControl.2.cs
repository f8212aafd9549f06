/*
 * Runtime control exposing its workspace list; it implements IDisposable, so callers dispose it.
 */
using System;

namespace BeldeVia.Runtime
{
    public interface IControl : BeldeVia.IControl, IDisposable
    {
        IWorkspaceList Workspaces { get; }
    }
}
