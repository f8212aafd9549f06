/*
 * Picks the explorer view model that matches the runtime type of the database and passes along the
 * optional recent filters queue, which may stay null. Checks run blue, then red, then green, so a
 * database implementing several of these interfaces gets the first match.
 */
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class DatabaseExplorerViewModelFactory : IDatabaseExplorerViewModelFactory
    {
        public IDatabaseExplorerViewModel Create(IDatabase database, RecentFiltersQueue recentFilters = null)
        {
            if (database is IBlueDatabase)
                return new BlueToolDatabaseExplorerViewModel(database as IBlueDatabase, recentFilters);
            if (database is IRedDatabase)
                return new RedToolDatabaseExplorerViewModel(database as IRedDatabase, recentFilters);
            if (database is IGreenDatabase)
                return new GreenToolDatabaseExplorerViewModel(database as IGreenDatabase, recentFilters);
            // Any other non-null database gets the generic explorer, and null yields null rather
            // than an exception.
            if (database != null)
                return new DatabaseExplorerViewModel(database, recentFilters);
            return null;
        }
    }
}
