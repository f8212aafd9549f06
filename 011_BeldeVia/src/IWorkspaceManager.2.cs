/*
 * Tracks workspaces in a string-to-string dictionary, offers size lookup, path creation and
 * deletion by name, and has a settable size-calculation flag.
 */
using System.Collections.Generic;

namespace BeldeVia
{
    public interface IWorkspaceManager
    {
        Dictionary<string, string> Workspaces { get; }
        bool ShouldCalculateWorkspaceSize { get; set; }
        long GetWorkspaceSize(string workspaceName, string lastModifiedAt);
        string NewWorkspacePath(string workspace);
        void DeleteWorkspace(string workspaceName);
    }
}
