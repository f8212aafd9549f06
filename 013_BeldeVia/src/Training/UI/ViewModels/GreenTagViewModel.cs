/*
 * Dialog model that tags every view matched by the Green explorer's current filter with the
 * entered value. Apply stays disabled until the value has non-whitespace text, and any nonzero
 * Mode is passed to Database.Tag as true.
 */
using BeldeVia.Common.Utilities;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
  class GreenTagViewModel : DialogViewModel
  {
    string _Value;

    public GreenTagViewModel(GreenToolDatabaseExplorerViewModel tooDatabaseExplorerViewModel)
    {
      this.ToolDatabaseExplorerViewModel = tooDatabaseExplorerViewModel;
      Apply = new RelayCommand(ApplyExecute, () => {
        return !string.IsNullOrWhiteSpace(Value);
      });
    }

    public GreenToolDatabaseExplorerViewModel ToolDatabaseExplorerViewModel { get; }

    void ApplyExecute()
    {
      try
      {
        // On a BeldeVia.Exception the error is shown and DialogResult stays unset, so the dialog
        // remains open; other exceptions propagate.
        ToolDatabaseExplorerViewModel.Database.Tag(ToolDatabaseExplorerViewModel.Filter.Value, Value, Mode != 0);
        Window.DialogResult = true;
      }
      catch (BeldeVia.Exception ex)
      {
        ServiceLocator.Instance.GetNewInstance<IErrorMessageBoxService>().Show(ex.Message, Properties.Resources.DatabaseCommands_LabelViews);
      }
    }

    public int Mode { get; set; }
    public string Value { get { return _Value; } set { Set(ref _Value, value); } }
  }
}
