/*
 * Named list of runtime workspaces that adds one by name from a file path, optionally with gpuHdm,
 * or from a stream, and removes by name.
 */
using System.IO;

namespace BeldeVia.Runtime
{
    public interface IWorkspaceList : INameList<IWorkspace>
    {
        IWorkspace Add(string name, string filepath);
        IWorkspace Add(string name, string filepath, string gpuHdm);
        IWorkspace Add(string name, Stream stream);

        void Remove(string name);
    }
}
