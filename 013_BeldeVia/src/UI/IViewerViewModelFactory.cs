/*
 * Declares a factory that creates a viewer view model from a database.
 */
using BeldeVia.Training;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
	public interface IViewerViewModelFactory
	{
		IViewerViewModel Create(IDatabase database);
	}
}
