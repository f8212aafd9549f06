/*
 * Declares a factory that creates a tool models view model for an IBlueTool.
 */
using BeldeVia.Training;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
	public interface IToolModelsViewModelFactory
	{
		IToolModelsViewModel Create(IBlueTool tool);
	}
}
