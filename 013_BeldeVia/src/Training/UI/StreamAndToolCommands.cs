/*
 * Declares the routed commands for stream and tool actions as static fields, created once when
 * each class is first used. They carry no logic of their own. A CommandBinding in the element tree
 * supplies Execute and CanExecute, so any handler must bind these exact instances.
 */
using System.Windows.Input;

using BeldeVia.Training.UI.Properties;

namespace BeldeVia.Training.UI
{
    public static class StreamCommands
    {
        /// <summary>
        /// Every stream command names ToolCommands as its owner type. Add, Remove, Clone and Rename
        /// here are distinct instances from the same-named tool commands, so a binding for one does
        /// not handle the other.
        /// </summary>
        public static readonly RoutedCommand Add = new RoutedCommand(Resources.StreamCommands_Add, typeof(ToolCommands));
        public static readonly RoutedCommand Remove = new RoutedCommand(Resources.StreamCommands_Remove, typeof(ToolCommands));
        /// <summary>
        /// Declared as RoutedCommand but built as RoutedUICommand, with the same resource string as
        /// both Text and Name. Code that sees only the field type cannot reach Text without a cast.
        /// </summary>
        public static readonly RoutedCommand EditSampleMode = new RoutedUICommand(Resources.StreamCommands_EditSampleMode, Resources.StreamCommands_EditSampleMode, typeof(ToolCommands));
        public static readonly RoutedCommand Clone = new RoutedCommand(Resources.Workspace_CloneStream, typeof(ToolCommands));
        public static readonly RoutedCommand Rename = new RoutedCommand(Resources.StreamCommands_Rename, typeof(ToolCommands));
        public static readonly RoutedUICommand AddTool = new RoutedUICommand(Resources.StreamCommands_AddTool, Resources.StreamCommands_AddTool, typeof(ToolCommands));
    }

    public static class ToolCommands
    {
        /// <summary>
        /// RoutedUICommand takes display text first and name second: Train shows Generic_Train and
        /// is named ToolCommands_Train. The resources are read once at class initialization, so a
        /// later UI culture change does not update these strings.
        /// </summary>
        public static readonly RoutedUICommand Train = new RoutedUICommand(Resources.Generic_Train, Resources.ToolCommands_Train, typeof(ToolCommands));
        public static readonly RoutedUICommand Process = new RoutedUICommand(Resources.Generic_Process, Resources.ToolCommands_Process, typeof(ToolCommands));
        public static readonly RoutedUICommand Abort = new RoutedUICommand(Resources.Generic_Abort, Resources.ToolCommands_Abort, typeof(ToolCommands));
        public static readonly RoutedUICommand UpdateParameters = new RoutedUICommand(Resources.Tool_UpdateParameters, Resources.ToolCommands_UpdateParameters, typeof(ToolCommands));
        public static readonly RoutedUICommand Reset = new RoutedUICommand(Resources.Generic_Reset, Resources.ToolCommands_Reset, typeof(ToolCommands));
        public static readonly RoutedUICommand Rename = new RoutedUICommand(Resources.Generic_Rename, Resources.ToolCommands_Rename, typeof(ToolCommands));
        public static readonly RoutedUICommand Clone = new RoutedUICommand(Resources.Generic_Clone, Resources.ToolCommands_Clone, typeof(ToolCommands));
        public static readonly RoutedUICommand Import = new RoutedUICommand(Resources.Generic_Import, Resources.ToolCommands_Import, typeof(ToolCommands));
        public static readonly RoutedUICommand Export = new RoutedUICommand(Resources.Generic_Export, Resources.ToolCommands_Export, typeof(ToolCommands));
        public static readonly RoutedUICommand Add = new RoutedUICommand(Resources.Generic_Add, Resources.ToolCommands_Add, typeof(ToolCommands));
        public static readonly RoutedUICommand Remove = new RoutedUICommand(Resources.Generic_Remove, Resources.ToolCommands_Remove, typeof(ToolCommands));
        public static readonly RoutedUICommand EditModels = new RoutedUICommand(Resources.EditModels, Resources.ToolCommands_EditModels, typeof(ToolCommands));
        public static readonly RoutedUICommand ConvertCurrentModelToLowPrecision = new RoutedUICommand(Resources.ToolCommands_ConvertCurrentModelToLowPrecision, Resources.ToolCommands_ConvertCurrentModelToLowPrecision, typeof(ToolCommands));
    }
}
