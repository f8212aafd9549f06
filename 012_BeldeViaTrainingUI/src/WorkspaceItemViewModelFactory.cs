/*
 * Creates a new WorkspaceItemViewModel for the given workspace, linked to the given browser parent
 * view model.
 */
using NLog;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
	public class WorkspaceItemViewModelFactory : IWorkspaceItemViewModelFactory
    {
        public IWorkspaceItemViewModel Create(IWorkspaceBrowserViewModel parent, IWorkspace workspace)
        {
			return new WorkspaceItemViewModel(parent, workspace);
        }
    }
}
