/*
 * Keeps the enabled state of menu commands current. When a submenu opens, the behavior walks that
 * menu's items depth first. It asks each IRelayCommand bound to a MenuItem to raise
 * CanExecuteChanged, so the items show up-to-date state as the menu appears.
 */
using System.Collections;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace BeldeVia.UI
{
    public static class MenuItemCollectionHelpers
    {
        public static void RaiseCanExecuteChangedOnCommandsInCollection(IEnumerable enumerable)
        {
            foreach (var item in enumerable)
            {
                // Items that are not MenuItems, such as separators, are skipped together with
                // everything beneath them.
                if (item is MenuItem menuItem)
                {
                    if (menuItem.Command is IRelayCommand relayCommand)
                    {
                        relayCommand.RaiseCanExecuteChanged();
                    }

                    RaiseCanExecuteChangedOnCommandsInCollection(menuItem.Items);
                }
            }
        }
    }

    public class MenuItemSubmenuCommandsRaiseCanExecuteChangedOnOpen : Behavior<MenuItem>
    {
        protected override void OnAttached()
        {
            if (AssociatedObject == null)
                return;

            base.OnAttached();
            AssociatedObject.SubmenuOpened += MenuItemOnSubmenuOpened;
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject != null)
            {
                AssociatedObject.SubmenuOpened -= MenuItemOnSubmenuOpened;
                base.OnDetaching();
            }
        }

        /// <summary>
        /// SubmenuOpened bubbles, so sender is the associated item. The whole tree below it is
        /// refreshed whenever any nested submenu under it opens.
        /// </summary>
        private static void MenuItemOnSubmenuOpened(object sender, System.Windows.RoutedEventArgs routedEventArgs)
        {
            MenuItemCollectionHelpers.RaiseCanExecuteChangedOnCommandsInCollection(((ItemsControl)sender).Items);
        }
    }
}
