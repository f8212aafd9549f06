/*
 * Immutable description of one model type that can be added, pairing the type with its display
 * name, its description text and the command that adds it; every value is fixed at construction.
 */
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;
using BeldeVia.Training.UI.ViewModels.Models;

namespace BeldeVia.Training.UI.ViewModels
{
    public class AvailableModelType : ViewModelBase, IAvailableModelType
    {
        public BeldeVia.ModelType Type { get; }

        public string DisplayName { get; }
        public string Description { get; }

        public IRelayCommand AddModelCommand { get; }

        public AvailableModelType(BeldeVia.ModelType type, string displayName, string description, IRelayCommand addModelCommand)
        {
            Type = type;
            DisplayName = displayName;
            Description = description;
            AddModelCommand = addModelCommand;
        }
    }
}
