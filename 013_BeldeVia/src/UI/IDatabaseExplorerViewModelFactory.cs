/*
 * Declares a factory that creates a database explorer view model for a database; the
 * recent-filters queue is optional and defaults to null.
 */
using BeldeVia.Training;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
	public interface IDatabaseExplorerViewModelFactory
	{
		IDatabaseExplorerViewModel Create(IDatabase database, RecentFiltersQueue recentFilters = null);
	}
}
