/*
 * Declares a factory that creates a tool parameters view model for an ITool.
 */
using BeldeVia.Training;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public interface IToolParametersViewModelFactory
    {
        IToolParametersViewModel Create(ITool tool);
    }
}
