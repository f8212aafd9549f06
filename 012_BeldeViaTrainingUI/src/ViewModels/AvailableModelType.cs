/*
 * Holds one model type that the user can add, with its display name, description and add command.
 * All four values are set in the constructor and never change afterwards.
 */
using System;
using BeldeVia.Training;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public class AvailableModelType : ViewModelBase, IAvailableModelType
    {
        public AvailableModelType(ModelType type, string displayName, string description, IRelayCommand addModelCommand) : base(false)
        {
            Type = type;
            DisplayName = displayName;
            Description = description;
            AddModelCommand = addModelCommand;
        }

        public ModelType Type { get; }

        public string DisplayName { get; }

        public string Description { get; }

        public IRelayCommand AddModelCommand { get; }
    }
}
