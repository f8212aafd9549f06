/*
 * Builds a new BlueReadToolModelsViewModel for the given tool on each Create call, with no caching
 * or checks.
 */
using NLog;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class BlueReadToolModelsViewModelFactory : IToolModelsViewModelFactory
    {
		public IToolModelsViewModel Create(IBlueTool tool)
        {
			return new BlueReadToolModelsViewModel(tool);
        }
    }
}
