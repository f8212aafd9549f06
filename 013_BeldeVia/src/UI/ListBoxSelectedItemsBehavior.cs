using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace BeldeVia.UI
{
    /// <summary>
    /// Binds the selected items from a MultiSelect ListBox.
    /// The SelectedItems property is read only, so we can't use databinding. The SelectedItems collection can be bound in the MVVM pattern, together with this behavior.
    /// </summary>
    public class ListBoxSelectedItemsBehavior : Behavior<ListBox>
    {
        #region Public Properties

        /// <summary>
        /// This replaces the SelectedValue property, which doesn't exist on a MultiSelect ListBox.
        /// </summary>
        public IEnumerable SelectedItems
        {
            get => (IEnumerable)GetValue(SelectedItemsProperty);
            set => SetValue(SelectedItemsProperty, value);
        }

        /// <summary>
        /// The DependencyProperty must be registered. It is the storage for the SelectedItems property, which can be databound.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.Register("SelectedItems", typeof(IEnumerable), typeof(ListBoxSelectedItemsBehavior),
                                        new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        #endregion

        #region Base Class Overrides

        protected override void OnAttached()
        {
            AssociatedObject.SelectionChanged += AssociatedObjectSelectionChanged;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.SelectionChanged -= AssociatedObjectSelectionChanged;
        }

        #endregion

        #region Eventhandler

        /// <summary>
        /// Publishes a fresh array snapshot on every change. The bound source therefore gets a new
        /// reference each time, which the two-way binding pushes. Later ListBox changes never
        /// mutate what the view model holds. An empty selection gives an empty array, not null.
        /// </summary>
        private void AssociatedObjectSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedItems = new object[AssociatedObject.SelectedItems.Count];
            AssociatedObject.SelectedItems.CopyTo(selectedItems, 0);
            SelectedItems = selectedItems;
        }

        #endregion
    }
}
