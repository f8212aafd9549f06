using System.Windows.Forms;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interface defining a save file dialog.
    /// </summary>
    public interface ISaveFileDialog
    {
        /// <summary>
        /// Shows a dialog for selecting an output path. Returns the used DialogResult.
        /// </summary>
        DialogResult ShowDialog();

        /// <summary>
        /// Output location.
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// Default extension for file names.
        /// </summary>
        string DefaultExt { get; set; }

        /// <summary>
        /// Filter for files.
        /// </summary>
        string Filter { get; set; }
    }
}
