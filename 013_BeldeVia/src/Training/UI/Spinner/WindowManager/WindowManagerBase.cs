/*
 * Shows windows modelessly or as dialogs, parenting them to the application first when possible.
 * Ownership is set only when the window runs on the application's dispatcher, since WPF rejects an
 * owner from another thread.
 */
using System.Windows;
using BeldeVia.UI;

namespace BeldeVia.Training.UI.Spinner.WindowManager
{
    public class WindowManagerBase : IWindowManager
    {
        public virtual void Show(Window window)
        {
            if (window.Dispatcher == Application.Current.Dispatcher)
            {
                WindowService.SetOwnerToApplication(window);
            }

            window.Show();
        }

        public virtual void ShowCentered(Window window)
        {
            if (window.Dispatcher == Application.Current.Dispatcher)
            {
                // Unlike the other methods, the owner here is the main window directly, which
                // CenterOwner then centers on.
                window.Owner = Application.Current.MainWindow;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            window.Show();
        }

        public virtual bool? ShowCenteredDialog(Window window)
        {
            if (window.Dispatcher == Application.Current.Dispatcher)
            {
                WindowService.SetOwnerToApplication(window);
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            // Blocks until the dialog closes and returns its DialogResult.
            var result = window.ShowDialog();
            return result;
        }

        public virtual bool? ShowDialog(Window window)
        {
            if (window.Dispatcher == Application.Current.Dispatcher)
            {
                WindowService.SetOwnerToApplication(window);
            }

            var result = window.ShowDialog();
            return result;
        }
    }
}
