/*
 * Picks the explorer view model class from the runtime interface the database implements, and
 * passes the optional recent-filters queue through unchanged.
 */
using NLog;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class DatabaseExplorerViewModelFactory : IDatabaseExplorerViewModelFactory
    {
		public IDatabaseExplorerViewModel Create(IDatabase database, RecentFiltersQueue recentFilters = null)
        {
            // The checks run in order and the first match wins, so a database implementing several
            // of these interfaces gets the Blue explorer before Red or Green.
            if (database is IBlueDatabase)
            {
                return new BlueToolDatabaseExplorerViewModel(database as IBlueDatabase, recentFilters);
            }
            if (database is IRedDatabase)
            {
                return new RedToolDatabaseExplorerViewModel(database as IRedDatabase, recentFilters);
            }
            if (database is IGreenDatabase)
            {
                return new GreenToolDatabaseExplorerViewModel(database as IGreenDatabase, recentFilters);
            }
            // A database matching none of the three gets the generic explorer, and a null database
            // yields null rather than an exception.
            if (database != null)
            {
                return new DatabaseExplorerViewModel(database, recentFilters);
            }
            return null;
        }
    }
}
