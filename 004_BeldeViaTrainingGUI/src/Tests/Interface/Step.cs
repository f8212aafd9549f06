/*
 * Enumerates the steps a scenario is built from, tagging each member with a DescriptionAttribute
 * that names the operation it belongs to. Adjacent members sharing one description text form a
 * group, such as the three "New Workspace" members, so the text labels a group but cannot pick out
 * one member. Reading a label needs reflection over the member's field, since the attribute is not
 * part of the value. Members take implicit integer values counting up from 0 in declaration order.
 */
using System.ComponentModel;

namespace BeldeVia.Training.GUI.Tests.Interface
{
    public enum Step
    {
        /// <summary>
        /// NewWorkspace is 0, NewWorkspaceSetName 1 and NewWorkspaceApply 2, so OpenWorkspace below
        /// is 3; inserting a member anywhere above shifts every later number by one.
        /// </summary>
        [Description("New Workspace")]
        NewWorkspace,
        [Description("New Workspace")]
        NewWorkspaceSetName,
        [Description("New Workspace")]
        NewWorkspaceApply,

        [Description("Open Workspace")]
        OpenWorkspace,

        /// <summary>
        /// WaitSaveing carries the same "Save Workspace" label as SaveWorkspace, so a listing by
        /// description shows the save and its wait as one operation.
        /// </summary>
        [Description("Save Workspace")]
        SaveWorkspace,
        [Description("Save Workspace")]
        WaitSaveing,

        /// <summary>
        /// WaitSavingWhenClosing is a separate value from WaitSaveing and is labelled "Close
        /// Workspace", so the two waits are told apart by member, not by label.
        /// </summary>
        [Description("Close Workspace")]
        CloseWorkspace,
        [Description("Close Workspace")]
        CheckCloseWorkspaceMsgBox,
        [Description("Close Workspace")]
        WaitSavingWhenClosing,

        /// <summary>
        /// Import, export and delete each pair the action with a wait member under one label;
        /// delete also has a message box check between them.
        /// </summary>
        [Description("Import Workspace")]
        ImportWorkspace,
        [Description("Import Workspace")]
        WaitImporting,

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

        [Description("Add Images")]
        AddImages,

        [Description("Remove Images")]
        RemoveImages,

        /// <summary>
        /// The show, set-rules and apply members all read "Rename Images".
        /// </summary>
        [Description("Rename Images")]
        ShowRenameImages,
        [Description("Rename Images")]
        SetRulesForRenameImages,
        [Description("Rename Images")]
        ApplyRenameImages,

        /// <summary>
        /// Create Tool spans five members ending with ChangeToolType; the same five reappear under
        /// Tool Chain(Down Stream) with a ForToolChain suffix.
        /// </summary>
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

        [Description("Select Tool")]
        SelectTool,

        /// <summary>
        /// SelectToolForToolChain has its own label with a parenthesised suffix, so it does not
        /// group with SelectTool above.
        /// </summary>
        [Description("Select Tool(Tool Chain)")]
        SelectToolForToolChain,

        /// <summary>
        /// Remove, export, import and clone each start with a select member and share one label per
        /// operation.
        /// </summary>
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
        /// The four "Multi Selection" members include a vertical scroll between the shift and ctrl
        /// selections; SelectImage right after is adjacent but carries its own "Select Image"
        /// label.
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

        [Description("Clear Views")]
        ClearMarking,
        [Description("Clear Views")]
        ClearLabel,
        [Description("Clear Views")]
        ClearMarkingAndLabel,

        /// <summary>
        /// CheckTrain sits after a blank line yet still reads "Train"; grouping comes only from the
        /// attribute text, not from layout.
        /// </summary>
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

        /// <summary>
        /// ROI ends with a CheckROI member; its down-stream counterparts ApplyROIForToolChain and
        /// CheckROIForToolChain sit under the separate ROI(Down Stream) label.
        /// </summary>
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

        /// <summary>
        /// Each tool parameter group pairs a show and a set member per tool kind; Red HDM adds
        /// SetToolNewParameterForRedHDM as a third member under the same label.
        /// </summary>
        [Description("Tool Parameter(Green HDM)")]
        ShowToolParameterForGreenHDM,
        [Description("Tool Parameter(Green HDM)")]
        SetToolParameterForGreenHDM,

        [Description("Tool Parameter(Green Focus)")]
        ShowToolParameterForGreenFocus,
        [Description("Tool Parameter(Green Focus)")]
        SetToolParameterForGreenFocus,

        [Description("Tool Parameter(Red Focus)")]
        ShowToolParameterForRedFocus,
        [Description("Tool Parameter(Red Focus)")]
        SetToolParameterForRedFocus,

        [Description("Tool Parameter(Red HDM)")]
        ShowToolParameterForRedHDM,
        [Description("Tool Parameter(Red HDM)")]
        SetToolParameterForRedHDM,
        [Description("Tool Parameter(Red HDM)")]
        SetToolNewParameterForRedHDM,

        [Description("Change to Green Focus")]
        GoToGreenFocus,
        [Description("Change to Green Focus")]
        CheckTrainDialogForFocus,

        [Description("Change to Green HDM")]
        GoToGreenHDM,
        [Description("Change to Green HDM")]
        CheckTrainDialogForHDM,

        /// <summary>
        /// Both red unsupervised and supervised groups first go to red focus and check its dialog,
        /// then go to the target mode and check again, all four under one label.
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

        [Description("Database Overview")]
        ShowDataOverview,

        [Description("Tool Parameter")]
        ShowToolParameter,

        /// <summary>
        /// The Blue Locate Models members build node and layout models, select and move them, then
        /// close model editing.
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
        /// Member names must be unique within the enum, so the read counterparts of locate members
        /// carry a ForRead suffix; CreateRegexModel and CreateStringModel have no locate
        /// counterpart and no suffix.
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

        /// <summary>
        /// Sets, Remove Sets and Change Sets are separate labels, so adding, removing and changing
        /// set members never group together.
        /// </summary>
        [Description("Sets")]
        ShowAddSamplesToSet,
        [Description("Sets")]
        SetAddSamplesToSet,
        [Description("Sets")]
        ApplyAddSamplesToSet,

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

        [Description("Edit Regions")]
        EditRegions,
        [Description("Edit Regions")]
        DrawRegions,
        [Description("Edit Regions")]
        ApplyRegions,
        [Description("Edit Regions")]
        CloseEditRegions,

        /// <summary>
        /// SelectUpperTool opens the down-stream chain before the five members mirroring Create
        /// Tool.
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

        [Description("ROI(Down Stream)")]
        ApplyROIForToolChain,
        [Description("ROI(Down Stream)")]
        CheckROIForToolChain,


        [Description("Create Blue Feature")]
        ClickOnceForBlue,
        [Description("Create Blue Feature")]
        CheckFeatureMsgBox,
        [Description("Create Blue Feature")]
        MakeFeatureForBlue,
        [Description("Create Blue Feature")]
        SetTrainInfoForBlue,

        /// <summary>
        /// Resize covers showing the tool parameter, turning on expert mode, setting the size and
        /// opening and closing a preview; ExpertMode at the end is a separate "Expert" step.
        /// </summary>
        [Description("Resize")]
        ShowToolParameterForResize,
        [Description("Resize")]
        OnExpertModeForResize,
        [Description("Resize")]
        SetResizeInfo,
        [Description("Resize")]
        ShowResizePreviewImage,
        [Description("Resize")]
        CloseResizePreviewImage,

        [Description("Add Views to Training Set")]
        AddViewsToTrainingSet,
        [Description("Add Views to Training Set")]
        CheckConfirmForAdd,

        [Description("Remove Views to Training Set")]
        RemoveViewsToTrainingSet,
        [Description("Remove Views to Training Set")]
        CheckConfirmForRemove,

        /// <summary>
        /// Appending members after ExpertMode keeps every existing number unchanged.
        /// </summary>
        [Description("Expert")]
        ExpertMode
    }
}
