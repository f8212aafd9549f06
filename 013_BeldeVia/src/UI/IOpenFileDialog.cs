using System.Windows.Forms;
using System.IO;

namespace BeldeVia.UI
{
    /// <summary>
    /// Interface defining a Stream open file dialog.
    /// </summary>
    public interface IOpenFileDialog
    {
        /// <summary>
        /// Shows a dialog for selecting a file. Returns the used DialogResult.
        /// </summary>
        DialogResult ShowDialog();

        /// <summary>
        /// Opens the selected file.
        /// </summary>
        Stream OpenFile();

        /// <summary>
        /// Selected file.
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// Selected files.
        /// </summary>
        string[] FileNames { get; }

        /// <summary>
        /// Default extension for file names.
        /// </summary>
        string DefaultExt { get; set; }

        /// <summary>
        /// Filter for files.
        /// </summary>
        string Filter { get; set; }

        /// <summary>
        /// Title for dialog.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// States if multiselect is enabled
        /// </summary>
        bool Multiselect { get; set; }

        /// <summary>
        /// States if restoring to the last valid directory is enabled.
        /// </summary>
        bool RestoreDirectory { get; set; }

        /// <summary>
        /// Initial directory.
        /// </summary>
        string InitialDirectory { get; set; }
    }
}
