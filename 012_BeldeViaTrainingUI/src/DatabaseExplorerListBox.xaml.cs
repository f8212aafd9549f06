using System.Windows.Controls;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// A listbox showing the database content.
    /// </summary>
    public class DatabaseExplorerListBox : ListBox
    {
        /// <summary>
        /// Create a container for the listbox's items.
        /// </summary>
        /// <returns>A container for listbox items, here <see cref="DatabaseExplorerListBoxItem"/>.</returns>
        protected override System.Windows.DependencyObject GetContainerForItemOverride()
        {
            // Each item container is a DatabaseExplorerListBoxItem, so every row builds its own
            // overlay view model from its bound View.
            return new DatabaseExplorerListBoxItem();
        }
    }
}
