using System.Windows.Forms;

namespace BeldeVia.UI
{
    /// <summary>
    /// Interface defining a Stream select folder dialog.
    /// </summary>
    public interface ISelectFolderDialog
    {
        /// <summary>
        /// Shows a dialog for selecting an output path. Returns the used DialogResult.
        /// </summary>
        DialogResult ShowDialog();

        /// <summary>
        /// Output location.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Selected locations.
        /// </summary>
        string[] FileNames { get; }

        /// <summary>
        /// Title for dialog.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// Label of the OK button.
        /// </summary>
        string OkButtonLabel { get; set; }

        /// <summary>
        /// States if multiselect is enabled
        /// </summary>
        bool Multiselect { get; set; }

        /// <summary>
        /// Initial directory.
        /// </summary>
        string InitialDirectory { get; set; }
    }
}
