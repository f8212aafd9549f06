/*
 * Chooses the overview view model class from the database's runtime interface, and falls back to
 * the generic overview for any other database.
 */
using NLog;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class DatabaseOverviewViewModelFactory : IDatabaseOverviewViewModelFactory
    {
		public IDatabaseOverviewViewModel Create(IDatabase database)
        {
            // Red is tested before Blue and Green, so a database implementing more than one of
            // them gets the Red overview.
            if (database is IRedDatabase)
            {
                return new RedToolDatabaseOverviewViewModel(database as IRedDatabase);
            }
            if (database is IBlueDatabase)
            {
                return new BlueToolDatabaseOverviewViewModel(database as IBlueDatabase);
            }
            if (database is IGreenDatabase)
            {
                return new GreenToolDatabaseOverviewViewModel(database as IGreenDatabase);
            }
            // Null input returns null; any other database gets the generic overview with true as
            // its second constructor argument.
            if (database != null)
            {
	            return new DatabaseOverviewViewModel(database, true);
            }
            return null;
        }
    }
}
