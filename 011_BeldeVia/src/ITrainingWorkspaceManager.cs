/*
 * Workspace manager that also reports autosave presence and cuts a workspace, given source and
 * copied IDs.
 */
using RalteFen.NET.Interfaces;

namespace BeldeVia
{
    public interface ITrainingWorkspaceManager: IWorkspaceManager
    {
        bool HasAutoSave(string workspaceName);

        void CutWorkspace(string workspaceID, string copiedWorkspaceID);
    }
}
