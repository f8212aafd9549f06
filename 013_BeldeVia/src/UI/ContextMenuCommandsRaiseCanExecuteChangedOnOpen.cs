using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace BeldeVia.UI
{
    /// <summary>
    /// Context menu behavior to raise can execute changed event of commands bound on menu items when context menu opens.
    /// </summary>
    public class ContextMenuCommandsRaiseCanExecuteChangedOnOpen : Behavior<ContextMenu>
    {
        protected override void OnAttached()
        {
            if (AssociatedObject != null)
            {
                base.OnAttached();

                // Opened fires every time the menu is shown, so commands are rechecked on each
                // opening.
                AssociatedObject.Opened += MenuItemOnSubmenuOpened;
            }
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject != null)
            {
                AssociatedObject.Opened -= MenuItemOnSubmenuOpened;
                base.OnDetaching();
            }
        }

        private static void MenuItemOnSubmenuOpened(object sender, RoutedEventArgs routedEventArgs)
        {
            // Only the menu's top-level Items are passed on. Sender is always the attached
            // ContextMenu.
            MenuItemCollectionHelpers.RaiseCanExecuteChangedOnCommandsInCollection(((ItemsControl) sender).Items);
        }
    }
}
