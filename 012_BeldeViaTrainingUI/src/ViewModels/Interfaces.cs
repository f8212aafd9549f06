/*
 * Declares the view-model contracts of the training UI, with no behavior. Many of them extend an
 * interface from BeldeVia.UI.ViewModels, so a training object fits wherever the base contract is
 * expected. Several redeclare a base member with new to give it a training-side type, such as
 * ITool for Tool. The overlay, pill, viewer and editor families each form small hierarchies, and
 * the blue, red and green variants add members on top. SelectToolConverter reaches a pill's tool
 * through IToolChainToolPillViewModel.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
    // Interfaces of the training view models, each taken from the class of the same name with the
    // members its callers use. The overlay interfaces extend those of BeldeVia.UI.ViewModels.

    public interface IViewOverlayViewModelParent : BeldeVia.UI.ViewModels.IViewOverlayViewModelParent
    {
    }

    /// <summary>
    /// Extends both the base blue parent and the training parent, so one implementation satisfies
    /// either contract.
    /// </summary>
    public interface IBlueViewOverlayViewModelParent : BeldeVia.UI.ViewModels.IBlueViewOverlayViewModelParent, IViewOverlayViewModelParent
    {
    }

    public interface IViewOverlayViewModel : BeldeVia.UI.ViewModels.IViewOverlayViewModel
    {
        /// <summary>
        /// Hides the base Tool with the training ITool. A caller gets the declaration that matches
        /// the interface type it holds. An implementing class must provide both, with at least one
        /// implemented explicitly unless their types agree.
        /// </summary>
        new ITool Tool { get; }
        new IDrawingContext Context { get; }
        ViewKey ViewKey { get; }
        bool IsLabeled { get; }
        void Accept();
        void Initialize(IView view, ViewKey viewKey);
    }

    public interface IBlueViewOverlayViewModel : BeldeVia.UI.ViewModels.IBlueViewOverlayViewModel, IViewOverlayViewModel
    {
        /// <summary>
        /// Narrows Parent to the training blue parent type, hiding the base declaration.
        /// </summary>
        new IBlueViewOverlayViewModelParent Parent { get; }
        List<int> FeatureIndicesToSelect { get; }
        /// <summary>
        /// Items are typed with the base feature interface, so reaching training members such as
        /// IsCorrect needs a cast to IFeatureOverlayViewModel.
        /// </summary>
        ObservableCollection<BeldeVia.UI.ViewModels.IFeatureOverlayViewModel> LabeledFeatures { get; }
        ObservableCollection<BeldeVia.UI.ViewModels.IMatchOverlayViewModel> LabeledMatches { get; }
        IBlueLabeledView LabeledView { get; }
        void CreateLayoutModel();
        void CreateNodeModel();
    }

    public interface IRedViewOverlayViewModel : BeldeVia.UI.ViewModels.IRedViewOverlayViewModel, IViewOverlayViewModel
    {
        /// <summary>
        /// Narrows Tool again, to IRedTool, hiding both the training ITool and the base
        /// declaration.
        /// </summary>
        new IRedTool Tool { get; }
        ObservableCollection<BeldeVia.UI.ViewModels.IRegionOverlayViewModel> LabeledRegions { get; }
        List<string> KnownLabels { get; }
        bool LabeledPositive { get; }
        IRelayCommand LabelView { get; }
        IRelayCommand ToggleLabel { get; }
        IRelayCommand DeleteSelectedRegions { get; }
    }

    public interface IGreenViewOverlayViewModel : BeldeVia.UI.ViewModels.IGreenViewOverlayViewModel, IViewOverlayViewModel
    {
    }

    public interface IFeatureOverlayViewModel : BeldeVia.UI.ViewModels.IFeatureOverlayViewModel
    {
        /// <summary>
        /// A feature overlay's parent must be a blue overlay.
        /// </summary>
        new IBlueViewOverlayViewModel Parent { get; }
        new IDrawingContext Context { get; }
        bool IsCorrect { get; }
        double RotationDegrees { get; set; }
        BeldeVia.Size SizeAfterResize { get; }
        void ResizeDragDelta(HorizontalAlignment horizontal, VerticalAlignment vertical, System.Windows.Vector change, System.Windows.Point mousePosition, bool master, bool centered, bool forceUniform);
        void ResizeDragCompleted(bool master);
        /// <summary>
        /// Rotation has a started, a delta and a completed call, while resize has only delta and
        /// completed.
        /// </summary>
        void RotateDragStarted(Point point);
        void RotateDragDelta(Point point);
        void RotateDragCompleted(bool master);
    }

    public interface IReadFeatureOverlayViewModel : IFeatureOverlayViewModel, BeldeVia.UI.ViewModels.IReadFeatureOverlayViewModel
    {
    }

    public interface IRegionOverlayViewModel : BeldeVia.UI.ViewModels.IRegionOverlayViewModel
    {
    }

    public interface IMatchOverlayViewModel : BeldeVia.UI.ViewModels.IMatchOverlayViewModel
    {
        new IBlueViewOverlayViewModel Parent { get; }
        new IDrawingContext Context { get; }
        bool IsLabeled { get; }
        IRelayCommand Accept { get; }
        IRelayCommand Delete { get; }
        /// <summary>
        /// Public, so code outside the match overlay can raise its change notification; a call
        /// without an argument passes null.
        /// </summary>
        void RaisePropertyChanged(string propertyName = null);
        /// <summary>
        /// Typed with the base match interface, so the covering match may be any base match overlay
        /// and needs a cast to reach training members.
        /// </summary>
        BeldeVia.UI.ViewModels.IMatchOverlayViewModel Covers { get; }
        /// <summary>
        /// Redeclared with the same bool type, so a single public property implements both this
        /// member and the base one.
        /// </summary>
        new bool IsCovered { get; }
        new bool IsCorrect { get; }
    }

    public interface IReadMatchOverlayViewModel : IMatchOverlayViewModel, BeldeVia.UI.ViewModels.IReadMatchOverlayViewModel
    {
    }

    /// <summary>
    /// Node matches extend read matches, so they carry the Accept and Delete commands of the
    /// training match contract.
    /// </summary>
    public interface INodeMatchOverlayViewModel : IReadMatchOverlayViewModel, BeldeVia.UI.ViewModels.INodeMatchOverlayViewModel
    {
    }

    /// <summary>
    /// Layout matches extend the training match directly, not the read match.
    /// </summary>
    public interface ILayoutMatchOverlayViewModel : IMatchOverlayViewModel, BeldeVia.UI.ViewModels.ILayoutMatchOverlayViewModel
    {
    }

    public interface ILayoutMatchOverlayRegionViewModel : BeldeVia.UI.ViewModels.ILayoutMatchOverlayRegionViewModel
    {
    }

    public interface ISampleViewerViewModel : BeldeVia.UI.ViewModels.ISampleViewerViewModel
    {
    }

    public interface IPillViewModelBase : BeldeVia.UI.ViewModels.IViewModelBase
    {
    }

    public interface IToolPillViewModelBase : IPillViewModelBase
    {
        IRelayCommand TrainToolCommand { get; }
        IRelayCommand AbortToolCommand { get; }
        IRelayCommand ProcessToolCommand { get; }
        IRelayCommand UpdateParametersToolCommand { get; }
        IRelayCommand ResetToolCommand { get; }
        IRelayCommand EditModelsToolCommand { get; }
        IRelayCommand ImportToolCommand { get; }
        IRelayCommand ExportToolCommand { get; }
        IRelayCommand LossOfToolCommand { get; }
        /// <summary>
        /// Besides the commands, import and export can be called directly with a file name.
        /// </summary>
        void ImportTool(string fileName);
        void ExportTool(string fileName);
    }

    public interface IToolChainPillViewModelBase : IPillViewModelBase
    {
        IRelayCommand AddToolCommand { get; }
        IToolChainViewModel Parent { get; }
    }

    /// <summary>
    /// Joins the chain-pill and tool-pill roles. Its Tool is what SelectToolConverter compares with
    /// the chain's selected tool, and what it returns when the pill gets checked.
    /// </summary>
    public interface IToolChainToolPillViewModel : IToolChainPillViewModelBase, IToolPillViewModelBase
    {
        IRelayCommand RemoveToolCommand { get; }
        IRelayCommand CloneToolCommand { get; }
        ITool Tool { get; }
        /// <summary>
        /// Typed with this same interface, so nested pills offer the same commands and Tool.
        /// </summary>
        IEnumerable<IToolChainToolPillViewModel> Children { get; }
        void SetIsChecked();
    }

    /// <summary>
    /// A stream pill has no Tool, so SelectToolConverter finds none for it and a checked stream
    /// pill selects no tool.
    /// </summary>
    public interface IToolChainStreamPillViewModel : IToolChainPillViewModelBase
    {
        void SetIsChecked();
    }

    public interface IToolChainViewModel : BeldeVia.UI.ViewModels.IViewModelBase
    {
        /// <summary>
        /// The selected pill is read-only here while Tool, Stream and Workspace are settable, so
        /// nothing in the contract ties the selected pill to Tool.
        /// </summary>
        IToolChainToolPillViewModel SelectedToolPillViewModel { get; }
        IToolChainStreamPillViewModel StreamPillViewModel { get; set; }
        event ToolSelectedHandler ToolSelected;
        event StreamSelectedHandler StreamSelected;
        IWorkspace Workspace { get; set; }
        IStream Stream { get; set; }
        ITool Tool { get; set; }
        IToolChainView View { get; set; }
        INewToolSelectViewModel NewToolSelectViewModel { get; set; }
        ToolChainMode Mode { get; set; }
        bool IsPassive { get; }
        bool IsStreamEditable { get; set; }
        bool IsToolChainEditable { get; set; }
        void RaisePropertyChanged(string propertyName = null);
    }

    public interface INewToolSelectViewModel : BeldeVia.UI.ViewModels.IViewModelBase
    {
        IEnumerable<IAvailableToolViewModel> AvailableTools { get; }
        string NewToolName { get; set; }
        ITool SelectedTool { get; set; }
        bool IsVisible { get; set; }
    }

    /// <summary>
    /// Not a view-model base: each entry only offers an add command and its tool type.
    /// </summary>
    public interface IAvailableToolViewModel
    {
        IRelayCommand AddToolCommand { get; }
        ToolType ToolType { get; }
    }

    /// <summary>
    /// Has no members and no base interface; it serves only as a type that classes can implement.
    /// </summary>
    public interface IAvailableModelType
    {
    }

    public interface IViewSetsViewModel
    {
        IMarking Marking { get; }
        IDatabase Database { get; }
        ViewKey ViewKey { get; }
    }

    public interface IEditorViewModel : BeldeVia.UI.ViewModels.IViewModelBase
    {
        IRelayCommand Apply { get; }
        IRelayCommand Close { get; }
        ViewKey ViewKey { get; set; }
    }

    public interface IToolViewerViewModel : IViewerViewModel, IViewOverlayViewModelParent
    {
        IRelayCommand EditROI { get; }
        ITool Tool { get; }
        IView View { get; }
        BitmapSource ViewImage { get; }
        IEditorViewModel EditorViewModel { get; set; }
        IViewOverlayViewModel ViewOverlayViewModel { get; set; }
        /// <summary>
        /// Hides the viewer's Database with IToolDatabase, so a tool viewer exposes the tool-side
        /// database.
        /// </summary>
        new IToolDatabase Database { get; }
    }

    /// <summary>
    /// Because it is also a blue overlay parent, a blue tool viewer can be the Parent of an
    /// IBlueViewOverlayViewModel.
    /// </summary>
    public interface IBlueToolViewerViewModel : IToolViewerViewModel, IBlueViewOverlayViewModelParent
    {
    }

    public interface IChannelFormatSelectorViewModel : BeldeVia.UI.ViewModels.IViewModelBase
    {
    }

    public interface IViewerFeatureIconViewModel : BeldeVia.UI.ViewModels.IViewModelBase
    {
    }

    public interface IBitmapEditorViewModel : IEditorViewModel
    {
    }

    /// <summary>
    /// Region editor extends bitmap editor, which extends editor, so each one carries Apply, Close
    /// and ViewKey.
    /// </summary>
    public interface IRegionEditorViewModel : IBitmapEditorViewModel
    {
    }

    public interface IColoredClass
    {
        string ClassName { get; set; }
        string Color { get; set; }
        void RaisePropertyChanged(string propertyName = null);
    }

    public interface ITarget
    {
    }

    public interface IPluginLoadedViewModelBase : BeldeVia.UI.ViewModels.IViewModelBase
    {
    }

    public interface ICheckIsImageCompatible
    {
        bool IsImageCompatible(IImage image);
    }

    public interface ICheckAndAddToDatabaseProvider
    {
        bool CheckAndAddToDatabase(Tuple<string, IFileInfo> file, IImage image);
    }

    public interface IDatabaseExplorerViewModel : BeldeVia.UI.ViewModels.IViewModelBase
    {
        string GetMultiSelectFilter();
        IDatabase Database { get; }
        IDatabaseExplorerView UIView { get; set; }
        Filter Filter { get; set; }
        Orientation Orientation { get; set; }
        double ItemWidth { get; set; }
        bool CanAddImages { get; set; }
        CdbFileHandler ImageDatabaseFileHandler { get; set; }
        ViewKey Selected { get; set; }
        ViewKey SelectedView { get; set; }
        /// <summary>
        /// SelectedKeys and SelectedViewsCount are both settable, so the contract does not keep the
        /// count in step with the list.
        /// </summary>
        IList<string> SelectedKeys { get; set; }
        int SelectedViewsCount { get; set; }
        IRelayCommand Refresh { get; }
        IRelayCommand AcceptView { get; }
        IRelayCommand ClearViewLabels { get; }
        IRelayCommand ClearViewMarking { get; }
        IRelayCommand ClearViewMarkingAndLabels { get; }
        IRelayCommand LabelViewsForMultiSelection { get; }
        IRelayCommand ProcessView { get; }
        IRelayCommand Sets { get; }
        IRelayCommand AddSampleToSet { get; }
        IRelayCommand AddSamplesToSet { get; }
        IRelayCommand RemoveSamplesForMultiSelection { get; }
        IRelayCommand SetViewTrainFlagsForMultiSelection { get; }
        IRelayCommand RenameSamples { get; }
        IRelayCommand SelectTrainingSet { get; }
        IRelayCommand LabelViews { get; }
        IRelayCommand RemoveSamples { get; }
        IRelayCommand RemoveSamplesFromSet { get; }
        IRelayCommand ClearViews { get; }
        string ImagesOrSamplesText { get; }
        void AddImagesFromFiles(IEnumerable<string> fileNames);
    }

    public interface IToolDatabaseFilterProvider
    {
        Filter Filter { get; set; }
    }

    public interface IDatabaseOverviewViewModel : BeldeVia.UI.ViewModels.IViewModelBase
    {
        /// <summary>
        /// The summary is exposed as a whole XmlDocument, not as separate bound properties.
        /// </summary>
        System.Xml.XmlDocument Summary { get; }
    }

    public interface IToolModelsViewModel : BeldeVia.UI.ViewModels.IViewModelBase
    {
        IModelEditorViewModel ModelEditorViewModel { get; }
        IRelayCommand AddModelCommand { get; }
        /// <summary>
        /// Tool is typed IBlueTool, so only a blue tool can back the models view.
        /// </summary>
        IBlueTool Tool { get; }
        IModel Model { get; set; }
        IModelEditorView View { get; set; }
        IRelayCommand RemoveModelCommand { get; }
        string GenerateNewModelName(ModelType modelType);
        void ImportModel(string path);
    }

    public interface IModelEditorViewModel : BeldeVia.UI.ViewModels.IViewModelBase
    {
        IModel Model { get; }
    }

    public interface IToolParametersViewModel : BeldeVia.UI.ViewModels.IViewModelBase
    {
        ITool Tool { get; }
        IToolParametersView View { get; set; }
        IRelayCommand Update { get; }
    }

    public interface IWorkspaceBrowserViewModel : BeldeVia.UI.ViewModels.IViewModelBase
    {
        IWorkspace CurrentWorkspace { get; set; }
        IRelayCommand SaveWorkspaceCommand { get; }
        IRelayCommand CloneWorkspaceCommand { get; }
        IRelayCommand RevertWorkspaceCommand { get; }
        IRelayCommand CloseWorkspaceCommand { get; }
        IRelayCommand DeleteWorkspaceCommand { get; }
        IRelayCommand ExportWorkspaceCommand { get; }
        bool CheckCreateRuntimeWorkspace(IWorkspace workspace);
        void CreateRuntimeWorkspace(IWorkspace workspace, string path);
        void ExportWorkspace(IWorkspace workspace, string path);
        void ImportWorkspaceFromFile(string fileName);
        IControl Control { get; set; }
        ObservableCollection<IWorkspaceItemViewModel> WorkspaceList { get; }
        ItemCollection StatusItemContainer { get; set; }
        IRelayCommand NewWorkspaceCommand { get; }
        bool IsBusy { get; }
    }

    /// <summary>
    /// Adds nothing to the browser contract; it is a separate type with the same members.
    /// </summary>
    public interface IWorkspaceBrowserViewModelTest : IWorkspaceBrowserViewModel
    {
    }

    public interface IWorkspaceItemViewModel : BeldeVia.UI.ViewModels.IViewModelBase
    {
        IWorkspace Workspace { get; }
        IRenameWorkspaceViewModel RenameWorkspace { get; set; }
    }

    public interface IRenameWorkspaceViewModel : BeldeVia.UI.ViewModels.IViewModelBase
    {
    }
}
