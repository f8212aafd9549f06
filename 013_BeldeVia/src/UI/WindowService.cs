using System.Linq;
using System.Windows;

namespace BeldeVia.UI
{
    /// <summary>
    /// Message boxes and dialogs owned by the application's active window.
    /// </summary>
    public static class WindowService
    {
        /// <summary>
        /// Shown on the UI thread (the caller waits), owned by the active window when there is one.
        /// </summary>
        public static MessageBoxResult ShowMessageBox(string text, string caption, MessageBoxButton buttons, MessageBoxImage icon)
        {
            var dispatcher = Application.Current?.Dispatcher;
            if (dispatcher != null && !dispatcher.CheckAccess())
                return dispatcher.Invoke(() => ShowMessageBox(text, caption, buttons, icon));

            var owner = OwnerWindow(null);
            return owner != null
                ? MessageBox.Show(owner, text, caption, buttons, icon)
                : MessageBox.Show(text, caption, buttons, icon);
        }

        /// <summary>
        /// Makes the active window of the application (or its main window) the owner, so the window
        /// stays in front of it and is centred on it.
        /// </summary>
        public static void SetOwnerToApplication(Window window)
        {
            var owner = OwnerWindow(window);
            if (owner != null)
                window.Owner = owner;
        }

        private static Window OwnerWindow(Window except)
        {
            var app = Application.Current;
            if (app == null)
                return null;
            var windows = app.Windows.OfType<Window>().Where(w => w != except && w.IsVisible).ToList();
            return windows.FirstOrDefault(w => w.IsActive) ?? (windows.Contains(app.MainWindow) ? app.MainWindow : null);
        }
    }
}
