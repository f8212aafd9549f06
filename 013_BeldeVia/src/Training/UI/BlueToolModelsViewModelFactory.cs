/*
 * Builds a BlueToolModelsViewModel for a given blue tool, returning a new instance on every call.
 */
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class BlueToolModelsViewModelFactory : IToolModelsViewModelFactory
    {
        public IToolModelsViewModel Create(IBlueTool tool)
        {
            return new BlueToolModelsViewModel(tool);
        }
    }
}
