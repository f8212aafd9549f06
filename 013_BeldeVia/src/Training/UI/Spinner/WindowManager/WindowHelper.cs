/*
 * Wraps user32 calls for window management: stripping the minimize and maximize buttons from a WPF
 * window's style, and restoring or raising windows by handle. The extension method edits the
 * native window style, so it needs a window that already has a handle.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace BeldeVia.Training.UI.Spinner.WindowManager
{
    public static class WindowHelper
    {
        public const int SW_SHOW = 5;
        public const int SW_RESTORE = 9;

        [DllImport("User32")]
        private static extern int ShowWindow(IntPtr hwnd, int nCmdShow);

        [DllImport("User32")]
        private static extern bool IsIconic(IntPtr hwnd);

        [DllImport("User32")]
        private static extern bool SetForegroundWindow(IntPtr hwnd);

        [DllImport("User32")]
        private static extern bool BringWindowToTop(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        public static void HideMinimizeMaximizeButtons(this Window window)
        {
            // Handle is zero until the window's native source exists, so call this after
            // SourceInitialized or Show.
            var hwnd = new WindowInteropHelper(window).Handle;
            var value = GetWindowLong(hwnd, WindowProperties.GWL_STYLE);
            // Clears only the two button bits and keeps every other style flag.
            var newValue = (value & ~WindowProperties.WS_MINIMIZEBOX & ~WindowProperties.WS_MAXIMIZEBOX);
            SetWindowLong(hwnd, WindowProperties.GWL_STYLE, newValue);
        }

        public static void SetWindowToForeground(IntPtr mainWindowHandle)
        {
            // A minimized window is only restored here; it is not also made the foreground window.
            if (IsIconic(mainWindowHandle))
            {
                ShowWindow(mainWindowHandle, SW_RESTORE);
            }
            else
            {
                SetForegroundWindow(mainWindowHandle);
            }
        }

        public static bool BringWindowToTheTop(IntPtr mainWindowHandle)
        {
            return BringWindowToTop(mainWindowHandle);
        }

        public static void SetWindowToForeground(Window window)
        {
            var interopHelper = new WindowInteropHelper(window);
            SetForegroundWindow(interopHelper.Handle);
        }
    }
}
