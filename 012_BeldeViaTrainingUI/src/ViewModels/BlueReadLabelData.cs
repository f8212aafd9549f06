/*
 * Dialog state for accepting views that a chosen model matched, limited to unlabeled views.
 * FilterString builds the query from the selected model, the score threshold and a filename regex.
 * Preview shows that query as the explorer's filter. Apply accepts the matching views, and both
 * Apply and Cancel put back the filter captured at construction and close the window.
 */
using System;
using System.Linq;
using System.Windows.Input;
using BeldeVia.UI;


namespace BeldeVia.Training.UI.ViewModels
{
    public class BlueReadLabelData : DialogViewModel
    {
        /// <summary>
        /// Captured before any Preview changes the explorer filter, so closing the dialog can
        /// restore it.
        /// </summary>
        private Training.Filter oldFilter;

        private IModel _SelectedModel;

        private string _NameRegex = @"(.*)\..*";

        private double _MatchThreshold = 0.9;

        public BlueReadLabelData(BlueToolDatabaseExplorerViewModel toolDatabaseExplorerViewModel)
        {
            ToolDatabaseExplorerViewModel = toolDatabaseExplorerViewModel;
            oldFilter = ToolDatabaseExplorerViewModel.Filter;
            SelectedModel = ToolDatabaseExplorerViewModel.Tool.Models.FirstOrDefault();

            Apply = new RelayCommand(ApplyExecute,
                () =>
                {
                    // Any exception disables Apply, for example FilterString failing with no model
                    // selected or the database rejecting the query. Apply is also disabled when no
                    // view matches.
                    try
                    {
                        return ToolDatabaseExplorerViewModel.Tool.Database.List(FilterString).Count() > 0;
                    }
                    catch(System.Exception)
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
             
        public IModel SelectedModel
        {
            get{ return _SelectedModel; }
            set{ Set(ref _SelectedModel, value); }
        }

        public string NameRegex
        {
            get{ return _NameRegex; }
            set{ Set(ref _NameRegex, value); }
        }
        
        public double MatchThreshold
        {
            get{ return _MatchThreshold; }
            set{ Set(ref _MatchThreshold, value ); }
        }

        public ICommand Preview
        {
            get
            {
                return new RelayCommand(
                                        () =>
                                        {
                                            if (SelectedModel == null)
                                                return;
                                            // Skipped without a model because FilterString
                                            // dereferences SelectedModel.
                                            ToolDatabaseExplorerViewModel.Filter = new Filter("", FilterString , $"match[name='{SelectedModel.Name}']/score", true);
                                        }
                                        );
            }
        }

        
        public string FilterString
        {
            get
            {
                return $"match[name='{SelectedModel.Name}' and score > {MatchThreshold.ToString(System.Globalization.CultureInfo.InvariantCulture)} and /{NameRegex}/.extract(view.filename)=feature_string] and not labeled";
            }
        }
    }
}
