using System.IO;
using RalteFen.NET.Interfaces;

namespace BeldeVia.Runtime
{
    /// <summary>
    /// The WorkspaceList type represents a collection of Workspaces for holding Workspace objects.
    /// </summary>
    public interface IWorkspaceList : INameList<IWorkspace>
    {
        /// <summary>
        /// Add a new Workspace to the list.
        /// </summary>
        /// <param name="name">Workspace name.</param>
        /// <param name="filepath">The path and filename of the Workspace to be added.</param>
        IWorkspace Add(string name, string filepath);

        /// <summary>
        /// Add a new Workspace to the list.
        /// </summary>
        /// <param name="name">Workspace name.</param>
        /// <param name="filepath">The path and filename of the Workspace to be added.</param>
        /// <param name="gpuStandard">gpu standard</param>
        IWorkspace Add(string name, string filepath, string gpuStandard);

        /// <summary>
        /// Add a new Workspace created from a stream to the list.
        /// </summary>
        /// <param name="name">Workspace name.</param>
        IWorkspace Add(string name, Stream stream);

        /// <summary>
        /// Delete the specified Workspace from a list.
        /// </summary>
        /// <param name="name">The name of the specific Workspace.</param>
        void Remove(string name);
    }
}
