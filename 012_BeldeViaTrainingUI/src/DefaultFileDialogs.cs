/*
 * Wraps the Windows Forms open and save file dialogs behind IOpenFileDialog and ISaveFileDialog,
 * so callers depend on the interfaces rather than on the dialogs themselves. Each wrapper creates
 * one dialog with itself and forwards every member to it. Settings made before ShowDialog
 * therefore apply to that call, and FileName or FileNames read afterwards report what the user
 * picked.
 */
using System.IO;
using System.Windows.Forms;
using BeldeVia.UI.Extensions;

namespace BeldeVia.UI
{
    /// <summary>
    /// IOpenFileDialog over the Windows Forms open file dialog; FileNames keeps paths longer than
    /// MAX_PATH.
    /// </summary>
    public class DefaultOpenFileDialog : IOpenFileDialog
    {
        private readonly OpenFileDialog dialog = new OpenFileDialog();

        public DialogResult ShowDialog() => dialog.ShowDialog();
        /// <summary>
        /// Opens the file picked in the last ShowDialog; the caller owns the returned stream and
        /// must dispose it.
        /// </summary>
        public Stream OpenFile() => dialog.OpenFile();
        public string FileName { get => dialog.FileName; set => dialog.FileName = value; }
        /// <summary>
        /// getLongFileNames is tried first; when it returns null, the dialog's own FileNames are
        /// used instead.
        /// </summary>
        public string[] FileNames => dialog.getLongFileNames() ?? dialog.FileNames;
        public string DefaultExt { get => dialog.DefaultExt; set => dialog.DefaultExt = value; }
        public string Filter { get => dialog.Filter; set => dialog.Filter = value; }
        public string Title { get => dialog.Title; set => dialog.Title = value; }
        public bool Multiselect { get => dialog.Multiselect; set => dialog.Multiselect = value; }
        public bool RestoreDirectory { get => dialog.RestoreDirectory; set => dialog.RestoreDirectory = value; }
        public string InitialDirectory { get => dialog.InitialDirectory; set => dialog.InitialDirectory = value; }
    }
}

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// ISaveFileDialog over the Windows Forms save file dialog.
    /// </summary>
    public class DefaultSaveFileDialog : ISaveFileDialog
    {
        private readonly SaveFileDialog dialog = new SaveFileDialog();

        /// <summary>
        /// A FileName read after this call holds the user's choice only when the result is
        /// DialogResult.OK.
        /// </summary>
        public DialogResult ShowDialog() => dialog.ShowDialog();
        public string FileName { get => dialog.FileName; set => dialog.FileName = value; }
        public string DefaultExt { get => dialog.DefaultExt; set => dialog.DefaultExt = value; }
        public string Filter { get => dialog.Filter; set => dialog.Filter = value; }
    }
}
