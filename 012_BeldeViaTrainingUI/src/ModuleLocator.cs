using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Resource locator for the ToolModelsViewModel.
    /// </summary>
    public class ToolModelsViewModelLocator : ViewModelLocatorBase<IToolModelsViewModel> { }

    /// <summary>
    /// Resource locator for the NodeModelEditorViewModel.
    /// </summary>
    public class NodeModelEditorViewModelLocator : ViewModelLocatorBase<NodeModelEditorViewModel> { }

    /// <summary>
    /// Resource locator for the LayoutModelEditorViewModel.
    /// </summary>
    public class LayoutModelEditorViewModelLocator : ViewModelLocatorBase<LayoutModelEditorViewModel> { }

    /// <summary>
    /// Resource locator for the NodeSelectionViewModel.
    /// </summary>
    public class NodeSelectionViewModelLocator : ViewModelLocatorBase<NodeSelection> { }

    /// <summary>
    /// Resource locator for the RegionSelectionViewModel.
    /// </summary>
    public class RegionSelectionViewModelLocator : ViewModelLocatorBase<LayoutModelRegionSelection> { }

    /// <summary>
    /// Resource locator for the ToolChainViewModel.
    /// </summary>
    public class ToolChainViewModelLocator : ViewModelLocatorBase<IToolChainViewModel> { }
    
    /// <summary>
    /// Resource locator for the WorkspaceBrowserViewModel.
    /// </summary>
    public class WorkspaceBrowserViewModelLocator : ViewModelLocatorBase<IWorkspaceBrowserViewModel> { }
}
