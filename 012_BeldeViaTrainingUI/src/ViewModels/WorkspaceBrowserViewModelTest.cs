namespace BeldeVia.Training.UI.ViewModels
{
    /// <summary>
    /// Adds no behaviour of its own and relies entirely on the base constructor.
    /// </summary>
    public class WorkspaceBrowserViewModelTest : WorkspaceBrowserViewModel,IWorkspaceBrowserViewModelTest
    {
        public WorkspaceBrowserViewModelTest():base()
        { 
        }
        /// <summary>
        /// Empty body that satisfies the test interface.
        /// </summary>
        public void Test()
        { 
        }
    }


    /// <summary>
    /// Pairs a workspace with the browser that lists it, so an item can reach its parent.
    /// </summary>
    public class WorkspaceItemViewModel : BeldeVia.UI.ViewModels.ViewModelBase, IWorkspaceItemViewModel
    {

        /// <summary>
        /// Initiailzes a new instance of <see cref="WorkspaceItemViewModel"/>.
        /// </summary>
        public WorkspaceItemViewModel(IWorkspaceBrowserViewModel parent, IWorkspace workspace)
            : base(false)
        {
            // Both references are stored exactly as passed, with no null check.
            this.Parent = parent;

            this.Workspace = workspace;
        }

        /// <summary>
        /// Gets the <see cref="IWorkspaceBrowserViewModel"/> for the <see cref="Workspace"/>.
        /// </summary>
        public IWorkspaceBrowserViewModel Parent { get; private set; }

        /// <summary>
        /// Gets the represented <see cref="IWorkspace"/>.
        /// </summary>
        public IWorkspace Workspace { get; private set; }

        private IRenameWorkspaceViewModel _RenameWorkspace;

        /// <summary>
        /// Gets or sets the view model shown on this item while the browser asks about its workspace (the revert prompt); null otherwise.
        /// </summary>
        public IRenameWorkspaceViewModel RenameWorkspace { get => _RenameWorkspace; set => Set(ref _RenameWorkspace, value); }
    }

    /// <summary>
    /// Marks a workspace item whose workspace is waiting on the user's answer to the revert prompt.
    /// </summary>
    public class RenameWorkspaceViewModel : BeldeVia.UI.ViewModels.ViewModelBase, IRenameWorkspaceViewModel
    {
        public RenameWorkspaceViewModel()
            : base(false)
        {
        }
    }
}
