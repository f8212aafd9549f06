/*
 * Picks the viewer view model from the database's runtime interface, testing Blue, then Red, then
 * the general tool database, then any other database; null yields null.
 */
using NLog;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class ViewerViewModelFactory : IViewerViewModelFactory
    {
		public IViewerViewModel Create(IDatabase database)
        {
            if (database is IBlueDatabase)
            {
                return new BlueToolViewerViewModel(database as IBlueDatabase);
            }
            if (database is IRedDatabase)
            {
                return new RedToolViewerViewModel(database as IRedDatabase);
            }
            // Blue and Red are tested first, so they win for databases that also implement
            // IToolDatabase.
            if (database is IToolDatabase)
            {
	            return new ToolViewerViewModel(database as IToolDatabase);
            }
            if (database != null)
            {
	            return new ViewerViewModel(database);
            }
            return null;
        }
    }
}
