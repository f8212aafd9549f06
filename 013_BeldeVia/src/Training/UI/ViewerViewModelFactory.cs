/*
 * Chooses a viewer view model by the database's runtime type. It tries blue, then red, then any
 * IToolDatabase, and finally falls back to a generic viewer.
 */
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class ViewerViewModelFactory : IViewerViewModelFactory
    {
        public IViewerViewModel Create(IDatabase database)
        {
            if (database is IBlueDatabase)
                return new BlueToolViewerViewModel(database as IBlueDatabase);
            if (database is IRedDatabase)
                return new RedToolViewerViewModel(database as IRedDatabase);
            // Blue and red are tested before this, so they get their specific viewers even if they
            // also implement IToolDatabase. Null returns null.
            if (database is IToolDatabase)
                return new ToolViewerViewModel(database as IToolDatabase);
            if (database != null)
                return new ViewerViewModel(database);
            return null;
        }
    }
}
