/*
 * Declares the routed UI commands of the main window, each with localized text from the resources
 * and Commands as its owner type.
 */
using System.Windows.Input;

namespace BeldeVia.Training.GUI
{
    public static class Commands
    {
        public static readonly RoutedUICommand ToggleProductionMode = new RoutedUICommand(Properties.Resources.ProductionMode, Properties.Resources.ToggleProductionMode, typeof(Commands));
        /// <summary>
        /// Ctrl+Q invokes Exit wherever a CommandBinding handles it.
        /// </summary>
        public static readonly RoutedUICommand Exit = new RoutedUICommand(Properties.Resources.Generic_Exit, Properties.Resources.Generic_Exit, typeof(Commands), new InputGestureCollection()
        {
            new KeyGesture(Key.Q, ModifierKeys.Control),
        });
        /// <summary>
        /// Key.D0 is the 0 key on the main row, not the numeric keypad.
        /// </summary>
        public static readonly RoutedUICommand ResetZoom = new RoutedUICommand(Properties.Resources.ResetZoom, Properties.Resources.ResetZoom, typeof(Commands), new InputGestureCollection()
        {
            new KeyGesture(Key.D0, ModifierKeys.Control),
        });

        /// <summary>
        /// The shortcut is Ctrl+Shift+F. Plain Ctrl+F is left unbound here.
        /// </summary>
        public static readonly RoutedUICommand ToggleFullScreen = new RoutedUICommand(Properties.Resources.ToggleFullScreen, Properties.Resources.ToggleFullScreen, typeof(Commands), new InputGestureCollection()
        {
            new KeyGesture(Key.F, ModifierKeys.Control | ModifierKeys.Shift),
        });

        /// <summary>
        /// Commands created without a gesture collection have no keyboard shortcut and are reached
        /// only through the controls bound to them.
        /// </summary>
        public static readonly RoutedUICommand ManagePlugins = new RoutedUICommand(Properties.Resources.ManagePlugins, Properties.Resources.ManagePlugins, typeof(Commands));

        public static readonly RoutedUICommand Documentation = new RoutedUICommand(Properties.Resources.Documentation, Properties.Resources.Documentation, typeof(Commands));
        public static readonly RoutedUICommand Support = new RoutedUICommand(Properties.Resources.Support, Properties.Resources.Support, typeof(Commands));
        public static readonly RoutedUICommand Language = new RoutedUICommand(Properties.Resources.Generic_Language, Properties.Resources.Generic_Language, typeof(Commands));
        public static readonly RoutedUICommand LogMessages = new RoutedUICommand(Properties.Resources.LogMessages, Properties.Resources.LogMessages, typeof(Commands));
        /// <summary>
        /// Shows the same text as LogMessages but takes its name from the LogWarningMessages
        /// resource, so handlers can tell the two apart.
        /// </summary>
        public static readonly RoutedUICommand LogWarnMessages = new RoutedUICommand(Properties.Resources.LogMessages, Properties.Resources.LogWarningMessages, typeof(Commands));

        public static readonly RoutedUICommand UpdateLogMessages = new RoutedUICommand(Properties.Resources.Log_UpdateLogMessages, Properties.Resources.Log_UpdateLogMessages, typeof(Commands));

        public static readonly RoutedUICommand About = new RoutedUICommand(Properties.Resources.About, Properties.Resources.About, typeof(Commands));
    }
}
