/*
 * Drives a dialog that combines SelectedModel, MatchThreshold and NameRegex into FilterString.
 * Preview pushes that string into the explorer as its filter, and Apply passes it to the
 * database's AcceptViews. The explorer's filter at construction is saved, so both Apply and Cancel
 * put it back after a preview has replaced it, and then close Window.
 */
using System.Linq;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    internal class BlueReadLabelData : DialogViewModel
    {
        public BlueReadLabelData(BlueToolDatabaseExplorerViewModel toolDatabaseExplorerViewModel)
        {
            ToolDatabaseExplorerViewModel = toolDatabaseExplorerViewModel;
            oldFilter = ToolDatabaseExplorerViewModel.Filter;
            // Starts on the tool's first model, or null when it has none, in which case Preview
            // does nothing.
            SelectedModel = ((IBlueTool)ToolDatabaseExplorerViewModel.Tool).Models.FirstOrDefault();

            // Apply is enabled only when the filter currently lists at least one view. Any
            // exception, whether from building the string or from running the query, disables it
            // instead. The base class re-checks this on every property change.
            Apply = new RelayCommand(ApplyExecute, () =>
            {
                try
                {
                    return ToolDatabaseExplorerViewModel.Tool.Database.List(FilterString, "", true).Count > 0;
                }
                catch (System.Exception)
                {
                    return false;
                }
            });

            Cancel = new RelayCommand(CancelExecute);
        }

        private void ApplyExecute()
        {
            ToolDatabaseExplorerViewModel.Tool.Database.AcceptViews(FilterString);

            ToolDatabaseExplorerViewModel.Filter = oldFilter;

            Window.Close();
        }

        private void CancelExecute()
        {
            ToolDatabaseExplorerViewModel.Filter = oldFilter;

            Window.Close();
        }

        public BlueToolDatabaseExplorerViewModel ToolDatabaseExplorerViewModel { get; }

        public IModel SelectedModel { get => _SelectedModel; set => Set(ref _SelectedModel, value); }
        public string NameRegex { get => _NameRegex; set => Set(ref _NameRegex, value); }
        public double MatchThreshold { get => _MatchThreshold; set => Set(ref _MatchThreshold, value); }

        public System.Windows.Input.ICommand Preview
        {
            get
            {
                return new RelayCommand(() =>
                {
                    if (SelectedModel == null)
                        return;
                    ToolDatabaseExplorerViewModel.Filter = new Filter("", FilterString, $"match[name='{SelectedModel.Name}']/score", true);
                });
            }
        }

        public string FilterString
        {
            get
            {
                return $"match[name='{SelectedModel.Name}' and score > {MatchThreshold.ToString(System.Globalization.CultureInfo.InvariantCulture)}" +
                    $" and /{NameRegex}/.extract(view.filename)=feature_string] and not labeled";
            }
        }

        private Filter oldFilter;
        private IModel _SelectedModel;
        private string _NameRegex = @"(.*)\..*";
        private double _MatchThreshold = 0.9;
    }
}
