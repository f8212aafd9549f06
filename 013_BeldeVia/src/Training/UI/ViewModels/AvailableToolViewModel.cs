/*
 * Read-only view model that pairs a tool type with the command that adds it; both are fixed at
 * construction.
 */
using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
  public class AvailableToolViewModel : IAvailableToolViewModel
  {
    public AvailableToolViewModel(ToolType toolType, IRelayCommand addToolCommand)
    {
      ToolType = toolType;
      AddToolCommand = addToolCommand;
    }

    public ToolType ToolType { get; }

    public IRelayCommand AddToolCommand { get; }
  }
}
