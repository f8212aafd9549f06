using System.Windows.Forms;
using BeldeVia.UI;



namespace BeldeVia.Training.UI.ViewModels
{
    /// <summary>
    /// Clear View Item
    /// </summary>
    internal class ClearViewItem : DialogViewModel
    {
        public string Text { get; set; }

        public ClearViewMode Mode { get; set; }
    }

    /// <summary>
    /// Clear View Data 
    /// </summary>
    public class ClearViewData : DialogViewModel
    {
        public ToolDatabaseExplorerViewModel ToolDatabaseExplorerViewModel { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ClearViewData" /> class.
        /// </summary>
        /// <param name="toolDatabaseExplorerViewModel">The tool database explorer view model.</param>
        public ClearViewData(ToolDatabaseExplorerViewModel toolDatabaseExplorerViewModel)
        {
            ToolDatabaseExplorerViewModel = toolDatabaseExplorerViewModel;
            
            // Defaults to clearing results.
            Mode = ClearViewMode.Marking;

            Apply = new RelayCommand(ApplyExecute,
                                     () =>
                                     {
                                         // Apply is disabled while the tool is processing.
                                         return !ToolDatabaseExplorerViewModel.Tool.Status.Processing.IsBusy;
                                     });

        }

        private void ApplyExecute()
        {
            // Clears only the views matching the explorer's current filter.
            ToolDatabaseExplorerViewModel.Database.ClearViews(ToolDatabaseExplorerViewModel.Filter.Value, Mode);
            Window.Close();
        }


        public ClearViewMode Mode { get; set; }
    }
}
