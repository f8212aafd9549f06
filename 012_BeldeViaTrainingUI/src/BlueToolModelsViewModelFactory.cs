/*
 * Creates a new BlueToolModelsViewModel wrapping the given tool on each Create call, with no
 * checks.
 */
using NLog;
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
