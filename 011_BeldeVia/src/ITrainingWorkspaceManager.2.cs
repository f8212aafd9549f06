/*
 * Extends the workspace manager with an auto-save check by workspace name and a cut between two
 * workspace IDs.
 */
namespace BeldeVia
{
    public interface ITrainingWorkspaceManager : IWorkspaceManager
    {
        bool HasAutoSave(string workspaceName);

        void CutWorkspace(string workspaceID, string copiedWorkspaceID);
    }
}
