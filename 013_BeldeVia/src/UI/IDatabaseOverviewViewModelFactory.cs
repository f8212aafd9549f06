/*
 * Declares a factory that creates an overview view model for a given database.
 */
using BeldeVia.Training;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
	public interface IDatabaseOverviewViewModelFactory
	{
		IDatabaseOverviewViewModel Create(IDatabase database);
	}
}
