/*
 * Drives the main window in scenario steps by posting real Windows mouse and keyboard input at
 * screen coordinates and finding or closing message boxes by caption. Most public methods are thin
 * wrappers over Click and WithKeyDown, so the input lands wherever the cursor is placed, not on a
 * specific control. MoveMouseAndSelectLabelViews opens a context menu with real input, then picks
 * its item on the UI thread through WPF.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using Keys = System.Windows.Forms.Keys;
using BeldeVia.Training.GUI;

namespace AutomaticTest.Helper
{
    /// <summary>
    /// The mouse and keyboard input the scenario steps give the program's main window (real Windows input at
    /// screen coordinates), and its message boxes found by caption.
    /// </summary>
    public static class MainWindowInput
    {
        /// <summary>
        /// These are Win32 flag values: mouse_event button flags, the keybd_event key-up flag (0x2,
        /// the same number as LeftDown but for a different call), and the WM_CLOSE message.
        /// </summary>
        const uint LeftDown = 0x2, LeftUp = 0x4, RightDown = 0x8, RightUp = 0x10, KeyUp = 0x2, WM_CLOSE = 0x10;

        [DllImport("user32.dll")] static extern bool SetCursorPos(int x, int y);
        [DllImport("user32.dll")] static extern void mouse_event(uint flags, int dx, int dy, uint data, UIntPtr extra);
        [DllImport("user32.dll")] static extern void keybd_event(byte key, byte scan, uint flags, UIntPtr extra);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)] static extern IntPtr FindWindow(string className, string caption);
        [DllImport("user32.dll")] static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Coordinates are truncated by the int cast, so 10.7 becomes 10. With no move flag and
        /// zero dx/dy, both button events act at the cursor position just set, sent back to back
        /// with no delay.
        /// </summary>
        static void Click(BeldeVia.Point p, uint down, uint up)
        {
            SetCursorPos((int)p.X, (int)p.Y);
            mouse_event(down, 0, 0, 0, UIntPtr.Zero);
            mouse_event(up, 0, 0, 0, UIntPtr.Zero);
        }

        /// <summary>
        /// The finally block releases the key even if the action throws; without it the modifier
        /// would stay held for later steps. An empty action gives a plain press and release.
        /// </summary>
        static void WithKeyDown(Keys key, Action action)
        {
            keybd_event((byte)key, 0, 0, UIntPtr.Zero);
            try { action(); }
            finally { keybd_event((byte)key, 0, KeyUp, UIntPtr.Zero); }
        }

        /// <summary>The open message box (dialog class #32770) with this caption, or zero.</summary>
        static IntPtr FindMessageBox(string caption) => FindWindow("#32770", caption);

        public static void ClickOnce(this MainWindow window, BeldeVia.Point p) => Click(p, LeftDown, LeftUp);

        public static void InputKey(this MainWindow window, Keys key) => WithKeyDown(key, () => { });

        public static bool CheckMessageBox(this MainWindow window, string caption) => FindMessageBox(caption) != IntPtr.Zero;

        /// <summary>
        /// PostMessage returns without waiting, so the box may still be open right after this call;
        /// an unknown caption does nothing.
        /// </summary>
        public static void CloseMessageBox(this MainWindow window, string caption)
        {
            var box = FindMessageBox(caption);
            if (box != IntPtr.Zero)
                PostMessage(box, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
        }

        public static void SelectImageFromDatabaseExplorer(this MainWindow window, BeldeVia.Point p) => Click(p, LeftDown, LeftUp);

        public static void SelectImagesFromDatabaseExplorerWithLeftShift(this MainWindow window, BeldeVia.Point p) =>
            WithKeyDown(Keys.LShiftKey, () => Click(p, LeftDown, LeftUp));

        public static void SelectImagesFromDatabaseExplorerWithLeftCtrl(this MainWindow window, BeldeVia.Point p) =>
            WithKeyDown(Keys.LControlKey, () => Click(p, LeftDown, LeftUp));

        public static void ShowContextMenuFromDatabaseExplorer(this MainWindow window, BeldeVia.Point p) => Click(p, RightDown, RightUp);

        public static void BlueLocateSelectModel(this MainWindow window, BeldeVia.Point p) => Click(p, LeftDown, LeftUp);

        /// <summary>Drags with the left button from p to 100 pixels right of and below it (a region in the viewer).</summary>
        public static void DrawRegions(this MainWindow window, BeldeVia.Point p)
        {
            SetCursorPos((int)p.X, (int)p.Y);
            mouse_event(LeftDown, 0, 0, 0, UIntPtr.Zero);
            // The cursor jumps while the button is held, with no moves in between; from (200,150)
            // the drag ends at (300,250).
            SetCursorPos((int)p.X + 100, (int)p.Y + 100);
            mouse_event(LeftUp, 0, 0, 0, UIntPtr.Zero);
        }

        /// <summary>
        /// Opens the explorer's context menu at p and chooses its item bound to LabelViews.
        /// </summary>
        public static void MoveMouseAndSelectLabelViews(this MainWindow window, BeldeVia.Point p)
        {
            Click(p, RightDown, RightUp);
            // The pause gives the context menu time to open before its items are searched.
            Thread.Sleep(500);
            // Reading WPF visuals and executing the command must happen on the window's UI thread.
            window.Dispatcher.Invoke(() =>
            {
                // Every HwndSource is searched because a WPF context menu opens in its own popup
                // window outside the main window's tree; the first item whose Command binding path
                // is LabelViews wins.
                var item = System.Windows.PresentationSource.CurrentSources.OfType<HwndSource>()
                    .Where(s => s.RootVisual != null)
                    .SelectMany(s => s.RootVisual.FindVisualChildren<MenuItem>())
                    .FirstOrDefault(m => BindingOperations.GetBinding(m, MenuItem.CommandProperty)?.Path.Path == "LabelViews");
                // If no such item exists, it returns silently and leaves the menu open.
                if (item?.Command == null)
                    return;
                item.Command.Execute(item.CommandParameter);
                if (VisualTreeHelperUtil.FindParent<ContextMenu>(item) is ContextMenu menu)
                    menu.IsOpen = false;
            });
        }
    }
}
