/*
 * Chooses the overview view model by the database's runtime type, testing red first, then blue,
 * then green. A database matching several interfaces therefore gets the red one, an order that
 * differs from the explorer factory.
 */
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class DatabaseOverviewViewModelFactory : IDatabaseOverviewViewModelFactory
    {
        public IDatabaseOverviewViewModel Create(IDatabase database)
        {
            if (database is IRedDatabase)
                return new RedToolDatabaseOverviewViewModel(database as IRedDatabase);
            if (database is IBlueDatabase)
                return new BlueToolDatabaseOverviewViewModel(database as IBlueDatabase);
            if (database is IGreenDatabase)
                return new GreenToolDatabaseOverviewViewModel(database as IGreenDatabase);
            // Other databases fall back to the generic overview, and null returns null.
            if (database != null)
                return new DatabaseOverviewViewModel(database);
            return null;
        }
    }
}
