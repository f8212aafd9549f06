/*
 * Training control exposing its workspace list; it implements IDisposable, so callers dispose it.
 */
using System;

namespace BeldeVia.Training
{
    public interface IControl : BeldeVia.IControl, IDisposable
    {
        IWorkspaceList Workspaces { get; }
    }
}
