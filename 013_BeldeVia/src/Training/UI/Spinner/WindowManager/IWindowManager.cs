using System.Windows;

namespace BeldeVia.Training.UI.Spinner.WindowManager
{
    /// <summary>
    /// Defines a window manager (for Control independent windows).
    /// </summary>
    public interface IWindowManager
    {
        #region Methods
        /// <summary>
        /// Shows a dialog relative to the current main view.
        /// </summary>
        /// <param name="window">The window.</param>
        bool? ShowCenteredDialog(Window window);

        /// <summary>
        /// Shows a dialog.
        /// </summary>
        /// <param name="window">The window.</param>
        bool? ShowDialog(Window window);

        /// <summary>
        /// Shows a window.
        /// </summary>
        /// <param name="window">The window.</param>
        void Show(Window window);

        /// <summary>
        /// Shows a window relative to the current main view.
        /// </summary>
        /// <param name="window">The window.</param>
        void ShowCentered(Window window);
        #endregion
    }
}
