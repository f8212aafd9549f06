/*
 * Dialog model that labels database views from the Blue tool's match results. It builds one filter
 * string from the selected model, a score threshold and a file-name regex. Preview shows the
 * matching views in the explorer, and Apply passes the same string to the database's AcceptViews.
 * The explorer's filter is captured at construction and put back on both Apply and Cancel, so a
 * preview never outlives the dialog.
 */
using System.Linq;
using System.Windows.Input;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
  class BlueReadLabelData : DialogViewModel
  {
    /// <summary>
    /// Explorer filter as it was when the dialog opened; Preview overwrites the explorer's Filter,
    /// so both Apply and Cancel restore this value.
    /// </summary>
    private Filter oldFilter;
    /// <summary>
    /// The default keeps the greedy capture before the last dot, so "a.b.png" yields "a.b";
    /// FilterString places it between slashes.
    /// </summary>
    private string _NameRegex = @"(.*)\..*";
    private IModel _SelectedModel;
    private double _MatchThreshold = 0.9;

    public BlueReadLabelData(BlueToolDatabaseExplorerViewModel toolDatabaseExplorerViewModel)
    {
      ToolDatabaseExplorerViewModel = toolDatabaseExplorerViewModel;
      oldFilter = ToolDatabaseExplorerViewModel.Filter;
      // FirstOrDefault leaves SelectedModel null when the tool has no models; FilterString then
      // throws inside the Apply check below, which disables Apply.
      SelectedModel = ((IBlueTool)ToolDatabaseExplorerViewModel.Tool).Models.FirstOrDefault();

      // Apply is enabled only when the database lists at least one view for FilterString; any
      // exception, such as an unparsable filter, disables it instead of propagating.
      Apply = new RelayCommand(ApplyExecute, () => { try { return ToolDatabaseExplorerViewModel.Tool.Database.List(FilterString, "", true).Count > 0; } catch (System.Exception) { return false; } });

      Cancel = new RelayCommand(CancelExecute);
    }

    void ApplyExecute()
    {

      ((IToolDatabase)ToolDatabaseExplorerViewModel.Tool.Database).AcceptViews(FilterString);
      ToolDatabaseExplorerViewModel.Filter = oldFilter;
      Window.Close();

    }

    void CancelExecute()
    {

      ToolDatabaseExplorerViewModel.Filter = oldFilter;
      Window.Close();

    }

    public BlueToolDatabaseExplorerViewModel ToolDatabaseExplorerViewModel { get; }

    public IModel SelectedModel { get { return _SelectedModel; } set { Set(ref _SelectedModel, value); } }

    public string NameRegex { get { return _NameRegex; } set { Set(ref _NameRegex, value); } }

    public double MatchThreshold { get { return _MatchThreshold; } set { Set(ref _MatchThreshold, value); } }

    public ICommand Preview
    {
      // Preview shows matching views sorted by the chosen model's score; without a selected
      // model it does nothing.
      get { return new RelayCommand(() => { if (SelectedModel != null) ToolDatabaseExplorerViewModel.Filter = new Filter("", FilterString, "match[name='" + SelectedModel.Name + "']/score", true); }); }
    }

    /// <summary>
    /// InvariantCulture keeps the threshold's decimal point as ".", so 0.9 becomes "score &gt; 0.9"
    /// under any UI locale; "and not labeled" limits the match to views without labels.
    /// </summary>
    public string FilterString { get { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "match[name='{0}' and score > {1} and /{2}/.extract(view.filename)=feature_string] and not labeled", SelectedModel.Name, MatchThreshold, NameRegex); } }
  }
}
