/*
 * Declares the ordered list of automation steps and the parameter contracts that some of those
 * steps use. Each Step member carries a DescriptionAttribute, and runs of consecutive members
 * share one description text, so the description names a user-level operation while the member
 * names one stage inside it. Members take sequential integer values counted from zero, so numeric
 * order follows declaration order. The four interfaces after the enum each expose settable
 * properties plus a Clone method whose return type is a concrete class from the Model namespace
 * rather than the interface itself.
 */
using System.ComponentModel;
using System.Resources;

namespace AutomaticTest.Interface
{
    /// <summary>
    /// Only NewWorkspace has an explicit value; every later member is the previous value plus one.
    /// Inserting, removing or reordering a member therefore shifts the number of every member after
    /// it, and any value stored or compared as an integer would then name a different step.
    /// </summary>
    public enum Step
    {
        /// <summary>
        /// NewWorkspace, NewWorkspaceSetName and NewWorkspaceApply all read "New Workspace".
        /// Looking a member up from its description text cannot tell them apart; only the member
        /// name or its integer value is unique.
        /// </summary>
        [Description("New Workspace")]
        NewWorkspace = 0,
        [Description("New Workspace")]
        NewWorkspaceSetName,
        [Description("New Workspace")]
        NewWorkspaceApply,

        [Description("Open Workspace")]
        OpenWorkspace,

        /// <summary>
        /// A one-word group can still hold several stages: SaveWorkspace and WaitSaveing both map
        /// to "Save Workspace".
        /// </summary>
        [Description("Save Workspace")]
        SaveWorkspace,
        [Description("Save Workspace")]
        WaitSaveing,

        /// <summary>
        /// Three stages share "Close Workspace"; the member that waits for saving belongs here, not
        /// to the "Save Workspace" group above.
        /// </summary>
        [Description("Close Workspace")]
        CloseWorkspace,
        [Description("Close Workspace")]
        CheckCloseWorkspaceMsgBox,
        [Description("Close Workspace")]
        WaitSavingWhenClosing,

        [Description("Import Workspace")]
        ImportWorkspace,
        [Description("Import Workspace")]
        WaitImporting,
        [Description("Import Workspace")]
        SelectWorkspace,

        [Description("Export Workspace")]
        ExportWorkspace,
        [Description("Export Workspace")]
        WaitExporting,

        [Description("Delete Workspace")]
        DeleteWorkspace,
        [Description("Delete Workspace")]
        CheckMsgBoxForDelete,
        [Description("Delete Workspace")]
        WaitDeleting,

        /// <summary>
        /// The "Create Runtime Workspace" group starts with CheckWorkspaceStatus and a message-box
        /// check before CreateRuntimeWorkspace itself. Group membership comes from the description
        /// text, not from a shared name prefix.
        /// </summary>
        [Description("Create Runtime Workspace")]
        CheckWorkspaceStatus,
        [Description("Create Runtime Workspace")]
        CheckCreateRuntimeWorkspaceMessageBox,
        [Description("Create Runtime Workspace")]
        CreateRuntimeWorkspace,
        [Description("Create Runtime Workspace")]
        WaitCreateRuntimeWorkspace,

        [Description("Revert Workspace")]
        RevertWorkspace,
        [Description("Revert Workspace")]
        CheckOKCancelForRevert,
        [Description("Revert Workspace")]
        WaitReverting,

        /// <summary>
        /// "Clone Workspace" spans eight members, from CloneWorkspace through
        /// CheckErrorDialogForClone, including three numbered confirm-dialog checks.
        /// </summary>
        [Description("Clone Workspace")]
        CloneWorkspace,
        [Description("Clone Workspace")]
        CheckConfirmDialogForClone,
        [Description("Clone Workspace")]
        CheckConfirmDialog2ForClone,
        [Description("Clone Workspace")]
        SetClonedWorkspaceName,
        [Description("Clone Workspace")]
        ApplyClonedWorkspaceName,
        [Description("Clone Workspace")]
        CheckConfirmDialog3ForClone,
        [Description("Clone Workspace")]
        WaitCloneWorkspace,
        [Description("Clone Workspace")]
        CheckErrorDialogForClone,

        /// <summary>
        /// "Add Images" and "Remove Images" each hold a single member, so the description and the
        /// member map one to one here.
        /// </summary>
        [Description("Add Images")]
        AddImages,

        [Description("Remove Images")]
        RemoveImages,

        [Description("Rename Images")]
        ShowRenameImages,
        [Description("Rename Images")]
        SetRulesForRenameImages,
        [Description("Rename Images")]
        ApplyRenameImages,

        [Description("Create Tool")]
        SelectAddTool,
        [Description("Create Tool")]
        SetInfoTool,
        [Description("Create Tool")]
        CreateTool,
        [Description("Create Tool")]
        ShowToolParamAfterCreate,
        [Description("Create Tool")]
        ChangeToolType,

        /// <summary>
        /// "Select Tool" and "Select Tool(Tool Chain)" are different strings, so these two adjacent
        /// members fall into separate groups.
        /// </summary>
        [Description("Select Tool")]
        SelectTool,
        [Description("Select Tool(Tool Chain)")]
        SelectToolForToolChain,

        [Description("Remove Tool")]
        SelectToolForRemove,
        [Description("Remove Tool")]
        RemoveTool,
        [Description("Remove Tool")]
        RemoveOK,

        [Description("Export Tool")]
        SelectForExport,
        [Description("Export Tool")]
        ExportTool,
        [Description("Export Tool")]
        CheckExportedTool,

        [Description("Import Tool")]
        SelectForImport,
        [Description("Import Tool")]
        ImportTool,

        [Description("Clone Tool")]
        SelectForClone,
        [Description("Clone Tool")]
        CloneTool,

        /// <summary>
        /// Four members share "Multi Selection", covering single selection, shift selection, a
        /// scroll and ctrl selection in that order.
        /// </summary>
        [Description("Multi Selection")]
        SelectImageFromDatabaseExplorer,
        [Description("Multi Selection")]
        SelectImagesFromDatabaseExplorerWithLeftShift,
        [Description("Multi Selection")]
        VerticalScrollFromDatabaseExplorer,
        [Description("Multi Selection")]
        SelectImagesFromDatabaseExplorerWithLeftCtrl,

        [Description("Select Image")]
        SelectImage,

        [Description("Move Scroll")]
        MoveScrollofExplorer,

        [Description("Label Views")]
        ShowLabelViews,
        [Description("Label Views")]
        SetLabelViews,
        [Description("Label Views")]
        ApplyLabelViews,

        [Description("Accept Views")]
        AcceptViews,
        [Description("Accept Views")]
        AcceptViewsDialogOk,

        /// <summary>
        /// ClearLabel, ClearMarking and ClearMarkingAndLabel are three distinct members under one
        /// "Clear Views" description.
        /// </summary>
        [Description("Clear Views")]
        ClearLabel,
        [Description("Clear Views")]
        ClearMarking,
        [Description("Clear Views")]
        ClearMarkingAndLabel,

        [Description("Train")]
        Train,
        [Description("Train")]
        CheckTrain,

        [Description("Process")]
        Process,
        [Description("Process")]
        StopProcess,

        [Description("Filter")]
        EnterFilter,
        [Description("Filter")]
        CheckUpdateFilter,

        [Description("ROI")]
        EditROI,
        [Description("ROI")]
        SetROI,
        [Description("ROI")]
        ApplyROI,
        [Description("ROI")]
        CheckROI,

        [Description("Set Training Views")]
        ShowTrainingViews,
        [Description("Set Training Views")]
        SetTrainingViews,
        [Description("Set Training Views")]
        ApplyTrainingViews,
        [Description("Set Training Views")]
        CheckTrainingViews,

        [Description("Database Overview")]
        ShowDataOverview,

        [Description("Tool Parameter")]
        ShowToolParameter,

        /// <summary>
        /// "Sets", "Remove Sets" and "Change Sets" are three separate description texts, even
        /// though their members all deal with sets.
        /// </summary>
        [Description("Sets")]
        ShowAddSamplesToSet,
        [Description("Sets")]
        SetAddSamplesToSet,
        [Description("Sets")]
        ApplyAddSamplesToSet,

        [Description("Remove Sets")]
        ShowRemoveSamplesToSet,
        [Description("Remove Sets")]
        SetRemoveSamplesToSet,
        [Description("Remove Sets")]
        ApplyRemoveSamplesToSet,

        [Description("Change Sets")]
        ShowDatabaseOverviewForSets,
        [Description("Change Sets")]
        ShowChangedSet,
        [Description("Change Sets")]
        ShowChangedSetColor,
        [Description("Change Sets")]
        ApplyChangedSet,

        [Description("Add Views to Training Set")]
        AddViewsToTrainingSet,
        [Description("Add Views to Training Set")]
        CheckConfirmForAdd,

        /// <summary>
        /// The description reads "Remove Views to Training Set"; matching on the exact text has to
        /// use this spelling.
        /// </summary>
        [Description("Remove Views to Training Set")]
        RemoveViewsToTrainingSet,
        [Description("Remove Views to Training Set")]
        CheckConfirmForRemove,


        /// <summary>
        /// ExpertMode is the only member described as "Expert".
        /// </summary>
        [Description("Expert")]
        ExpertMode,

        [Description("View Inspector")]
        ClickViewMenu,
        [Description("View Inspector")]
        ShowViewInspector,
        [Description("View Inspector")]
        CloseViewInspector,

        /// <summary>
        /// Each colour and mode gets its own "Tool Parameter(...)" description, so the Green HDM,
        /// Green Focus, Red Focus, Red HDM, Blue Locate and Blue Read parameter groups stay
        /// distinct.
        /// </summary>
        [Description("Tool Parameter(Green HDM)")]
        ShowToolParameterForGreenHDM,
        [Description("Tool Parameter(Green HDM)")]
        SetToolParameterForGreenHDM,

        [Description("Tool Parameter(Green Focus)")]
        ShowToolParameterForGreenFocus,
        [Description("Tool Parameter(Green Focus)")]
        SetToolParameterForGreenFocus,

        [Description("Change to Green Focus")]
        GoToGreenFocus,
        [Description("Change to Green Focus")]
        CheckTrainDialogForFocus,

        [Description("Change to Green HDM")]
        GoToGreenHDM,
        [Description("Change to Green HDM")]
        CheckTrainDialogForHDM,

        /// <summary>
        /// "Resize" holds six members, one of which turns on expert mode, so that stage belongs to
        /// this group and not to "Expert".
        /// </summary>
        [Description("Resize")]
        ShowToolParameterForResize,
        [Description("Resize")]
        OnExpertModeForResize,
        [Description("Resize")]
        SetResizeInfo,
        [Description("Resize")]
        ShowResizeDocument,
        [Description("Resize")]
        ShowResizePreviewImage,
        [Description("Resize")]
        CloseResizePreviewImage,

        [Description("Tool Parameter(Red Focus)")]
        ShowToolParameterForRedFocus,
        [Description("Tool Parameter(Red Focus)")]
        SetToolParameterForRedFocus,

        /// <summary>
        /// Red HDM has three parameter members, one more than the other "Tool Parameter" groups:
        /// SetToolNewParameterForRedHDM follows SetToolParameterForRedHDM.
        /// </summary>
        [Description("Tool Parameter(Red HDM)")]
        ShowToolParameterForRedHDM,
        [Description("Tool Parameter(Red HDM)")]
        SetToolParameterForRedHDM,
        [Description("Tool Parameter(Red HDM)")]
        SetToolNewParameterForRedHDM,

        /// <summary>
        /// Both Red Unsupervised and Red Supervised groups begin with a Focus stage and its
        /// train-dialog check before the target stage. For example,
        /// CheckTrainDialogForRedFocusUnsuper is described as "Change to Red Unsupervised", not as
        /// a Focus step.
        /// </summary>
        [Description("Change to Red Unsupervised")]
        GoToRedFocusForUnsupervised,
        [Description("Change to Red Unsupervised")]
        CheckTrainDialogForRedFocusUnsuper,
        [Description("Change to Red Unsupervised")]
        GoToRedUnsupervised,
        [Description("Change to Red Unsupervised")]
        CheckTrainDialogForRedUnsupervised,

        [Description("Change to Red Supervised")]
        GoToRedFocusForSupervised,
        [Description("Change to Red Supervised")]
        CheckTrainDialogForRedFocusSuper,
        [Description("Change to Red Supervised")]
        GoToRedSupervised,
        [Description("Change to Red Supervised")]
        CheckTrainDialogForRedSupervised,

        [Description("Change to Red HDM")]
        GoToRedHighDetail,
        [Description("Change to Red HDM")]
        CheckTrainDialogForRedHDM,

        [Description("Edit Regions")]
        EditRegions,
        [Description("Edit Regions")]
        DrawRegions,
        [Description("Edit Regions")]
        ApplyRegions,
        [Description("Edit Regions")]
        CloseEditRegions,

        [Description("Tool Parameter(Blue Locate)")]
        ShowToolParameterForBlueLocate,
        [Description("Tool Parameter(Blue Locate)")]
        SetToolParameterForBlueLocate,

        [Description("Tool Parameter(Blue Read)")]
        ShowToolParameterForBlueRead,
        [Description("Tool Parameter(Blue Read)")]
        SetToolParameterForBlueRead,

        /// <summary>
        /// "Blue Locate Models" is one of the two largest groups with ten members, alternating
        /// create, select and move stages for nodes and then layouts.
        /// </summary>
        [Description("Blue Locate Models")]
        ShowEditModels,
        [Description("Blue Locate Models")]
        CreateNodeModel,
        [Description("Blue Locate Models")]
        CreateNodes,
        [Description("Blue Locate Models")]
        SelectNode,
        [Description("Blue Locate Models")]
        MoveNode,
        [Description("Blue Locate Models")]
        CreateLayoutModel,
        [Description("Blue Locate Models")]
        CreateLayouts,
        [Description("Blue Locate Models")]
        SelectLayout,
        [Description("Blue Locate Models")]
        MoveLayout,
        [Description("Blue Locate Models")]
        CloseEditModels,

        /// <summary>
        /// The "Blue Read Models" members repeat many locate stages with a ForRead suffix, which
        /// keeps every member name unique inside the enum.
        /// </summary>
        [Description("Blue Read Models")]
        ShowEditModelsForRead,
        [Description("Blue Read Models")]
        CreateNodeModelForRead,
        [Description("Blue Read Models")]
        CreateNodesForRead,
        [Description("Blue Read Models")]
        SelectNodeForRead,
        [Description("Blue Read Models")]
        MoveNodeForRead,
        [Description("Blue Read Models")]
        CreateRegexModel,
        [Description("Blue Read Models")]
        SetRegexForRead,
        [Description("Blue Read Models")]
        CreateStringModel,
        [Description("Blue Read Models")]
        SetStringForRead,
        [Description("Blue Read Models")]
        CloseEditModelsForRead,

        [Description("Create Blue Feature")]
        ClickOnceForBlue,
        [Description("Create Blue Feature")]
        CheckFeatureMsgBox,
        [Description("Create Blue Feature")]
        MakeFeatureForBlue,
        [Description("Create Blue Feature")]
        SetTrainInfoForBlue,

        [Description("Clear Model For Blue")]
        ShowModelEditorForRemove,
        [Description("Clear Model For Blue")]
        RemoveModel,
        [Description("Clear Model For Blue")]
        CloseModelEditorForRemove,

        [Description("Export Model For Blue")]
        ShowModelEditorForExport,
        [Description("Export Model For Blue")]
        ExportModelForBlue,
        [Description("Export Model For Blue")]
        CloseModelEditorForExport,

        [Description("Import Model For Blue")]
        ShowModelEditorForImport,
        [Description("Import Model For Blue")]
        ImportModelForBlue,
        [Description("Import Model For Blue")]
        CloseModelEditorForImport,

        /// <summary>
        /// "Tool Chain(Down Stream)" mirrors the six "Create Tool" stages, with SelectUpperTool in
        /// place of SelectAddTool at the start and a ForToolChain suffix on the rest.
        /// </summary>
        [Description("Tool Chain(Down Stream)")]
        SelectUpperTool,
        [Description("Tool Chain(Down Stream)")]
        SelectAddToolForToolChain,
        [Description("Tool Chain(Down Stream)")]
        SetInfoToolForToolChain,
        [Description("Tool Chain(Down Stream)")]
        CreateToolForToolChain,
        [Description("Tool Chain(Down Stream)")]
        ShowToolParamAfterCreateForToolChain,
        [Description("Tool Chain(Down Stream)")]
        ChangeToolTypeForToolChain,

        /// <summary>
        /// "ROI(Down Stream)" has only apply and check stages, against four stages in the plain
        /// "ROI" group.
        /// </summary>
        [Description("ROI(Down Stream)")]
        ApplyROIForToolChain,
        /// <summary>
        /// Members added after this last one get new values without renumbering any existing
        /// member.
        /// </summary>
        [Description("ROI(Down Stream)")]
        CheckROIForToolChain,
    }

    /// <summary>
    /// Filter is a single settable string. Clone returns Model.RemoveImagesParam, the concrete
    /// type, so callers of Clone receive that class rather than this interface.
    /// </summary>
    public interface IRemoveImagesParam
    {
        string Filter { get; set; }
        Model.RemoveImagesParam Clone();
    }

    /// <summary>
    /// Prefix comes with three independent booleans; nothing at this level makes them mutually
    /// exclusive, so an implementation decides what a combination means.
    /// </summary>
    public interface IRenameImagesParam
    {
        string Prefix { get; set; }
        bool IsRunningIndex { get; set; }
        bool IsShuffled { get; set; }
        bool IsOrigin { get; set; }
        Model.RenameImagesParam Clone();
    }

    /// <summary>
    /// Width and Height are plain ints with no range limit declared here; IsManual and IsShowDoc
    /// are separate flags beside them.
    /// </summary>
    public interface IResizeParam
    {
        bool IsManual { get; set; }
        int Width { get; set; }
        int Height { get; set; }
        bool IsShowDoc { get; set; }
        Model.ResizeParam Clone();
    }

    /// <summary>
    /// Clone returns Model.RedHDMParam. LowThreshold and HighThreshold are independent doubles,
    /// with no ordering between them required by the interface. PatchSize is a string while Stride
    /// is an int.
    /// </summary>
    public interface IRedToolHDMParam
    {
        bool IsRandom { get; set; }
        string NetworkModel { get; set; }
        int Epoch { get; set; }
        int MinEpoch { get; set; }
        int Patience { get; set; }
        int Ratio { get; set; }
        double LowThreshold { get; set; }
        double HighThreshold { get; set; }
        string RegionFilter { get; set; }
        int MaxDownSize { get; set; }
        bool IsSmoothing { get; set; }
        bool IsOptimized { get; set; }
        int Stride { get; set; }
        string PatchSize { get; set; }
        /// <summary>
        /// The element type is Model.GreenHDMAug. Handlers attached to the CollectionChanged event
        /// of one collection instance do not see changes made to a different instance assigned
        /// through this setter.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<Model.GreenHDMAug> Augs { get; set; }
        Model.RedHDMParam Clone();
    }
}
