/*
 * Declares the WPF routed commands for workspace, database and view actions as static readonly
 * fields of three static classes. Each command is built once, on first use of its class, from a
 * display text and a name taken from Resources, its owner type and, for some, a keyboard shortcut.
 * The classes hold no handling code: a command does something only where a CommandBinding for that
 * same instance handles it on the focused element or an ancestor. Views and menus share these
 * single instances, so a binding and its trigger must refer to the same field.
 */
using System; 
using System.Windows.Input; 
using BeldeVia.Training.UI.Properties; 
 
namespace BeldeVia.Training.UI 
{ 
    /// <summary>
    /// Commands that act on a whole workspace: opening, saving, versions, sharing and runtime
    /// export. Passing typeof(WorkspaceCommands) makes each command report this class as its
    /// OwnerType.
    /// </summary>
    public static class WorkspaceCommands 
    { 
        /// <summary>
        /// The first argument is the Text that menus and buttons show by default, and the second is
        /// the Name. Open has no gesture, so only a button, menu item or code can raise it.
        /// </summary>
        public static readonly RoutedUICommand Open = new RoutedUICommand(Resources.Generic_Open, Resources.WorkspaceCommands_Open, typeof(WorkspaceCommands)); 

        /// <summary>
        /// The gesture goes into the command's InputGestures, so Ctrl+N raises New wherever focus
        /// sits inside an element that has a CommandBinding for it.
        /// </summary>
        public static readonly RoutedUICommand New = new RoutedUICommand(Resources.Generic_New, Resources.WorkspaceCommands_New, typeof(WorkspaceCommands), new InputGestureCollection() { new KeyGesture(Key.N, ModifierKeys.Control) }); 

        public static readonly RoutedUICommand Refresh = new RoutedUICommand(Resources.Generic_Refresh, Resources.WorkspaceCommands_Refresh, typeof(WorkspaceCommands)); 

        public static readonly RoutedUICommand Delete = new RoutedUICommand(Resources.Generic_Delete, Resources.WorkspaceCommands_Delete, typeof(WorkspaceCommands)); 

        public static readonly RoutedUICommand Clone = new RoutedUICommand(Resources.Generic_Clone, Resources.WorkspaceCommands_Clone, typeof(WorkspaceCommands)); 

        public static readonly RoutedUICommand Import = new RoutedUICommand(Resources.Generic_Import, Resources.WorkspaceCommands_Import, typeof(WorkspaceCommands)); 

        public static readonly RoutedUICommand Export = new RoutedUICommand(Resources.Generic_Export, Resources.WorkspaceCommands_Export, typeof(WorkspaceCommands)); 

        /// <summary>
        /// Here and for ExportRuntimeWorkspaceToService the same resource supplies both Text and
        /// Name.
        /// </summary>
        public static readonly RoutedUICommand CreateRuntime = new RoutedUICommand(Resources.Workspace_CreateRuntime, Resources.Workspace_CreateRuntime, typeof(WorkspaceCommands)); 

        public static readonly RoutedUICommand ExportRuntimeWorkspaceToService = new RoutedUICommand(Resources.Workspace_ExportRuntimeToService, Resources.Workspace_ExportRuntimeToService, typeof(WorkspaceCommands)); 

        /// <summary>
        /// Ctrl+W raises Close.
        /// </summary>
        public static readonly RoutedUICommand Close = new RoutedUICommand(Resources.Generic_Close, Resources.WorkspaceCommands_Close, typeof(WorkspaceCommands), new InputGestureCollection() { new KeyGesture(Key.W, ModifierKeys.Control) }); 

        public static readonly RoutedUICommand Revert = new RoutedUICommand(Resources.Workspace_Revert, Resources.WorkspaceCommands_Revert, typeof(WorkspaceCommands)); 

        /// <summary>
        /// Save (Ctrl+S) and SaveNewVersion (Ctrl+Shift+S) differ only by Shift. KeyGesture
        /// compares the whole modifier set exactly, so Ctrl+Shift+S raises only SaveNewVersion and
        /// never Save as well.
        /// </summary>
        public static readonly RoutedUICommand Save = new RoutedUICommand(Resources.Generic_Save, Resources.WorkspaceCommands_Save, typeof(WorkspaceCommands), new InputGestureCollection() { new KeyGesture(Key.S, ModifierKeys.Control) }); 

        public static readonly RoutedUICommand SaveNewVersion = new RoutedUICommand(Resources.Workspace_SaveNewVersion, Resources.WorkspaceCommands_SaveNewVersion, typeof(WorkspaceCommands), new InputGestureCollection() { new KeyGesture(Key.S, ModifierKeys.Control | ModifierKeys.Shift) }); 

        /// <summary>
        /// The version commands have no gesture.
        /// </summary>
        public static readonly RoutedUICommand RevertToVersion = new RoutedUICommand(Resources.Workspace_RevertToVersion, Resources.WorkspaceCommands_RevertVersion, typeof(WorkspaceCommands)); 

        public static readonly RoutedUICommand DeleteVersion = new RoutedUICommand(Resources.Workspace_DeleteVersion, Resources.WorkspaceCommands_DeleteVersion, typeof(WorkspaceCommands)); 

        /// <summary>
        /// The sharing and revoking commands for users and for groups are four separate instances,
        /// and each needs its own CommandBinding.
        /// </summary>
        public static readonly RoutedUICommand ShareWorkspaceWithUser = new RoutedUICommand(Resources.WorkspaceCommands_ShareWorkspace, Resources.WorkspaceCommands_ShareWorkspace, typeof(WorkspaceCommands)); 

        public static readonly RoutedUICommand RevokeUsersAccessToWorkspace = new RoutedUICommand(Resources.WorkspaceCommands_RevokeAccessToWorkspace, Resources.WorkspaceCommands_RevokeAccessToWorkspace, typeof(WorkspaceCommands)); 

        public static readonly RoutedUICommand ShareWorkspaceWithGroup = new RoutedUICommand(Resources.WorkspaceCommands_ShareWorkspaceWithGroup, Resources.WorkspaceCommands_ShareWorkspaceWithGroup, typeof(WorkspaceCommands)); 

        public static readonly RoutedUICommand RevokeGroupsAccessToWorkspace = new RoutedUICommand(Resources.WorkspaceCommands_RevokeGroupsAccessToWorkspace, Resources.WorkspaceCommands_RevokeGroupsAccessToWorkspace, typeof(WorkspaceCommands)); 

        public static readonly RoutedUICommand ShowCollaborators = new RoutedUICommand(Resources.WorkspaceCommands_ShowCollaborators, Resources.WorkspaceCommands_ShowCollaborators, typeof(WorkspaceCommands)); 
    } 

    /// <summary>
    /// Commands for a database of views and images. Refresh, Export and the others are separate
    /// instances from the like-named WorkspaceCommands fields, even where their text matches. A
    /// binding for one does not handle the other.
    /// </summary>
    [Obsolete] 
    public static class DatabaseCommands 
    { 
        public static readonly RoutedUICommand Refresh = new RoutedUICommand(Resources.Generic_Refresh, Resources.Generic_Refresh, typeof(DatabaseCommands)); 

        public static readonly RoutedUICommand Label = new RoutedUICommand(Resources.DatabaseCommands_LabelViews, Resources.DatabaseCommands_LabelViews, typeof(DatabaseCommands)); 

        public static readonly RoutedUICommand Accept = new RoutedUICommand(Resources.DatabaseCommands_AcceptViews, Resources.DatabaseCommands_AcceptViews, typeof(DatabaseCommands)); 

        public static readonly RoutedUICommand Clear = new RoutedUICommand(Resources.DatabaseCommands_ClearViews, Resources.DatabaseCommands_ClearViews, typeof(DatabaseCommands)); 

        public static readonly RoutedUICommand Fixture = new RoutedUICommand(Resources.DatabaseCommands_FixtureViews, Resources.DatabaseCommands_FixtureViews, typeof(DatabaseCommands)); 

        public static readonly RoutedUICommand SetTrainFlags = new RoutedUICommand(Resources.DatabaseCommands_SetTrainingFlags, Resources.DatabaseCommands_SetTrainingFlags, typeof(DatabaseCommands)); 

        public static readonly RoutedUICommand SetViewGroup = new RoutedUICommand(Resources.DatabaseCommands_SetViewGroup, Resources.DatabaseCommands_SetViewGroup, typeof(DatabaseCommands)); 

        public static readonly RoutedUICommand Rename = new RoutedUICommand(Resources.DatabaseCommands_Rename0, Resources.DatabaseCommands_Rename0, typeof(DatabaseCommands)); 

        public static readonly RoutedUICommand Remove = new RoutedUICommand(Resources.DatabaseCommands_Remove0, Resources.DatabaseCommands_Remove0, typeof(DatabaseCommands)); 

        public static readonly RoutedUICommand Add = new RoutedUICommand(Resources.DatabaseCommands_AddImages, Resources.DatabaseCommands_AddImages, typeof(DatabaseCommands)); 

        public static readonly RoutedUICommand AddRecursive = new RoutedUICommand(Resources.DatabaseCommands_AddImagesFromFolder, Resources.DatabaseCommands_AddImagesFromFolder, typeof(DatabaseCommands)); 

        /// <summary>
        /// Export takes its text from Resources.Export, not from Resources.Generic_Export as
        /// WorkspaceCommands.Export does.
        /// </summary>
        public static readonly RoutedUICommand Export = new RoutedUICommand(Resources.Export, Resources.Export, typeof(DatabaseCommands)); 


        /// <summary>
        /// NextView and PreviousView have no gesture.
        /// </summary>
        public static readonly RoutedUICommand NextView = new RoutedUICommand(Resources.DatabaseCommands_NextView, Resources.DatabaseCommands_NextView, typeof(DatabaseCommands)); 

        public static readonly RoutedUICommand PreviousView = new RoutedUICommand(Resources.DatabaseCommands_PreviousView, Resources.DatabaseCommands_PreviousView, typeof(DatabaseCommands)); 

        /// <summary>
        /// Key.Next and Key.Prior are the PageDown and PageUp keys. Shift+PageDown therefore raises
        /// NextPage, and Shift+PageUp raises PreviousPage.
        /// </summary>
        public static readonly RoutedUICommand NextPage = new RoutedUICommand(Resources.DatabaseCommands_NextPage, Resources.DatabaseCommands_NextPage, typeof(DatabaseCommands), new InputGestureCollection() { new KeyGesture(Key.Next, ModifierKeys.Shift) }); 

        public static readonly RoutedUICommand PreviousPage = new RoutedUICommand(Resources.DatabaseCommands_PreviousPage, Resources.DatabaseCommands_PreviousPage, typeof(DatabaseCommands), new InputGestureCollection() { new KeyGesture(Key.Prior, ModifierKeys.Shift) }); 
    } 

    /// <summary>
    /// Commands for working on a single view: accepting, marking, editing regions and masks,
    /// overlays and export.
    /// </summary>
    [Obsolete] 
    public static class ViewCommands 
    { 
        /// <summary>
        /// Ctrl+Shift+A raises AcceptView.
        /// </summary>
        public static readonly RoutedUICommand AcceptView = new RoutedUICommand(Resources.ViewCommand_AcceptView, Resources.ViewCommand_AcceptView, typeof(ViewCommands), new InputGestureCollection() { new KeyGesture(Key.A, ModifierKeys.Control | ModifierKeys.Shift) });

        public static readonly RoutedUICommand ClearMarking = new RoutedUICommand(Resources.ViewCommand_ClearMarking, Resources.ViewCommand_ClearMarking, typeof(ViewCommands)); 

        public static readonly RoutedUICommand CreateModel = new RoutedUICommand(Resources.ViewCommand_CreateModel, Resources.ViewCommand_CreateModel, typeof(ViewCommands)); 

        public static readonly RoutedUICommand ClearMarkingAndLabels = new RoutedUICommand(Resources.ViewCommand_ClearMarkingAndLabels, Resources.ViewCommand_ClearMarkingAndLabels, typeof(ViewCommands)); 

        public static readonly RoutedUICommand Rename = new RoutedUICommand(Resources.ViewCommand_Rename0, Resources.ViewCommand_Rename0, typeof(ViewCommands)); 

        public static readonly RoutedUICommand Remove = new RoutedUICommand(Resources.ViewCommand_Remove0, Resources.ViewCommand_Remove0, typeof(ViewCommands)); 

        /// <summary>
        /// Process takes a shared Generic_Process text but its own ViewCommands_Process name.
        /// Ctrl+P raises it.
        /// </summary>
        public static readonly RoutedUICommand Process = new RoutedUICommand(Resources.Generic_Process, Resources.ViewCommands_Process, typeof(ViewCommands), new InputGestureCollection() { new KeyGesture(Key.P, ModifierKeys.Control) }); 

        /// <summary>
        /// SetTrainFlag shows the same text as DatabaseCommands.SetTrainFlags, but it is a
        /// different instance owned by ViewCommands. Each of the two needs its own binding.
        /// </summary>
        public static readonly RoutedUICommand SetTrainFlag = new RoutedUICommand(Resources.DatabaseCommands_SetTrainingFlags, Resources.DatabaseCommands_SetTrainingFlags, typeof(ViewCommands)); 

        /// <summary>
        /// Plain Space raises ToggleOverlay, and Alt+Space raises ToggleDatabaseExplorerOverlay.
        /// Because modifiers must match exactly, pressing Alt+Space does not also toggle the plain
        /// overlay.
        /// </summary>
        public static readonly RoutedUICommand ToggleOverlay = new RoutedUICommand(Resources.ViewCommand_ToggleOverlay, Resources.ViewCommand_ToggleOverlay, typeof(ViewCommands), new InputGestureCollection() { new KeyGesture(Key.Space, ModifierKeys.None) }); 

        public static readonly RoutedUICommand ToggleDatabaseExplorerOverlay = new RoutedUICommand(Resources.ViewCommand_ToggleDatabaseExplorerOverlay, Resources.ViewCommand_ToggleDatabaseExplorerOverlay, typeof(ViewCommands), new InputGestureCollection() { new KeyGesture(Key.Space, ModifierKeys.Alt) }); 

        /// <summary>
        /// Ctrl+O, Ctrl+M and Ctrl+R raise EditROI, EditMask and EditRegions. ApplyMaskToTool has
        /// no gesture.
        /// </summary>
        public static readonly RoutedUICommand EditROI = new RoutedUICommand(Resources.ViewCommand_EditROI, Resources.ViewCommand_EditROI, typeof(ViewCommands), new InputGestureCollection() { new KeyGesture(Key.O, ModifierKeys.Control) });

        public static readonly RoutedUICommand EditMask = new RoutedUICommand(Resources.ViewCommand_EditMask, Resources.ViewCommand_EditMask, typeof(ViewCommands), new InputGestureCollection() { new KeyGesture(Key.M, ModifierKeys.Control) }); 

        public static readonly RoutedUICommand ApplyMaskToTool = new RoutedUICommand(Resources.ViewCommand_ApplyMaskToTool, Resources.ViewCommand_ApplyMaskToTool, typeof(ViewCommands)); 

        public static readonly RoutedUICommand EditRegions = new RoutedUICommand(Resources.ViewCommand_EditRegions, Resources.ViewCommand_EditRegions, typeof(ViewCommands), new InputGestureCollection() { new KeyGesture(Key.R, ModifierKeys.Control) }); 

        /// <summary>
        /// CloseEditors is a plain RoutedCommand with no Text, only a Name from Resources.Close. A
        /// MenuItem bound to it therefore gets no default header, because that header comes only
        /// from a RoutedUICommand's Text. Escape raises it.
        /// </summary>
        public static readonly RoutedCommand CloseEditors = new RoutedCommand(Resources.Close, typeof(ViewCommands), new InputGestureCollection() { new KeyGesture(Key.Escape, ModifierKeys.None) }); 

        public static readonly RoutedUICommand ExportView = new RoutedUICommand(Resources.ViewCommand_ExportViews, Resources.ViewCommand_ExportViews, typeof(ViewCommands));
    } 
} 
