/*
 * Dialog models for clearing views. ClearViewData runs ClearViews with the chosen ClearViewMode on
 * every view matched by the explorer's current filter. ClearViewItem pairs a display text with a
 * mode.
 */
using BeldeVia.UI.ViewModels;
using System;
using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
  class ClearViewItem : DialogViewModel
  {
    public String Text { get; set; }
    public Training.ClearViewMode Mode { get; set; }

    public ClearViewItem() { }
  }

  class ClearViewData : DialogViewModel
  {
    public ClearViewData(ToolDatabaseExplorerViewModel toolDatabaseExplorerViewModel)
    {
      this.ToolDatabaseExplorerViewModel = toolDatabaseExplorerViewModel;
      // Labels is the preselected mode.
      Mode = ClearViewMode.Labels;
      Apply = new RelayCommand(ApplyExecute,() =>
      {
        // Apply is disabled while the tool's processing status reports busy.
        return !ToolDatabaseExplorerViewModel.Tool.Status.Processing.IsBusy;
      });
    }

    void ApplyExecute()
    {
      ToolDatabaseExplorerViewModel.Database.ClearViews(ToolDatabaseExplorerViewModel.Filter.Value, Mode);
      Window.Close();
    }

    public ToolDatabaseExplorerViewModel ToolDatabaseExplorerViewModel { get; }

    public ClearViewMode Mode { get; set; }
  }
}
