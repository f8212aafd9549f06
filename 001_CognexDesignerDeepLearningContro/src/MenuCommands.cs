/*
 * Defines shared routed UI commands for the workspace menu actions. Each takes its display text
 * and description from localized resources and is owned by this static class, so bindings anywhere
 * in the element tree can refer to the same command instances.
 */
using System.Windows.Input;
using Cognex.Designer.DeepLearning.Controls.VisionPro.Properties;

namespace Cognex.Designer.DeepLearning.Controls.VisionPro
{
        public static class MenuCommands
        {
            /// <summary>
            /// Unlike the other commands, the text and description both use the same resource
            /// string.
            /// </summary>
            public static readonly RoutedUICommand OpenWorkspace = new RoutedUICommand(Resources.OpenTrainingWorkspace, Resources.OpenTrainingWorkspace, typeof(MenuCommands));
            public static readonly RoutedUICommand SaveWorkspace = new RoutedUICommand(Resources.Save, Resources.SavesTheCurrentWorkspace, typeof(MenuCommands));
            public static readonly RoutedUICommand SaveAndReplaceRuntimeWorkspace = new RoutedUICommand(Resources.UpdateRuntime, Resources.SaveWorkspaceAndUpdateRuntimeWorkspace, typeof(MenuCommands));
            public static readonly RoutedUICommand ExportWorkspace = new RoutedUICommand(Resources.Export, Resources.ExportsTheCurrentWorkspace, typeof(MenuCommands));
            public static readonly RoutedUICommand CloseWorkspace = new RoutedUICommand(Resources.Close, Resources.CloseWorkspace, typeof(MenuCommands));
        }
}
