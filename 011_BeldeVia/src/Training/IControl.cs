/*
 * Disposable training control whose Workspaces is narrowed with new to the training workspace
 * list.
 */
using System;
using RalteFen.NET.Interfaces;

namespace BeldeVia.Training
{
    public interface IControl : BeldeVia.IControl, IDisposable
    {
        new IWorkspaceList Workspaces { get; }
    }
}
