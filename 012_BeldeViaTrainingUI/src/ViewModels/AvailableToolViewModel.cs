/*
 * Holds one offered tool type and the command that adds it; both are fixed at construction and
 * never change.
 */
using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
    public class AvailableToolViewModel: IAvailableToolViewModel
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
