/*
 * Declares a factory that creates a model editor view model from an IBlueTool and an IModel.
 */
using BeldeVia.Training;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
	public interface IModelEditorViewModelFactory
	{
		IModelEditorViewModel Create(IBlueTool tool, IModel model);
	}
}
