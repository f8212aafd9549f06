/*
 * Code-behind for the layout model region list and its rename text box. On each new non-null data
 * context it hands itself to the LayoutModelEditorViewModel, which can then call
 * FocusSelectedItem. Double-clicking a row checks the rename toggle and focuses that row's text
 * box. The box moves its caret to the end when it becomes visible, and losing focus unchecks the
 * toggle.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
	/// <summary>
	/// Interaction logic for LayoutModelPropertyEditorView.xaml
	/// </summary>
	public partial class LayoutModelPropertyEditorView : UserControl, ILayoutModelPropertyEditorView
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="LayoutModelPropertyEditorView"/> class.
		/// </summary>
		public LayoutModelPropertyEditorView()
        {
            InitializeComponent();
	        DataContextChanged += OnDataContextChanged;
        }

		private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (DataContext != null)
			{
				// This is a hard cast, so a non-null DataContext of any other type throws
				// InvalidCastException.
				var vm = (LayoutModelEditorViewModel)DataContext;
				vm.LayoutModelPropertyEditorView = this;
			}
		}

        void LayoutModelRegionRenameTextBox_OnLostFocus(object sender, RoutedEventArgs e)
        {
			// Leaving the rename box ends rename mode by unchecking the toggle.
			RenameButton.IsChecked = false;
        }

		void RenameTextBox_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
	        var textBox = (TextBox) sender;

	        if (textBox.IsVisible)
	        {
		        textBox.Focus();
		        // Putting the caret after the last character makes editing start at the end of the
		        // current name.
		        textBox.CaretIndex = textBox.Text.Length;
	        }
		}

		/// <summary>
		/// Depth-first search that checks each child before descending into it, and returns the
		/// first descendant of the requested type, or null if there is none.
		/// </summary>
		private TChildItem FindVisualChild<TChildItem>(DependencyObject obj) where TChildItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child is TChildItem item)
                    return item;
                var childOfChild = FindVisualChild<TChildItem>(child);
                if (childOfChild != null)
                    return childOfChild;
            }
            return null;
        }

	    public void FocusSelectedItem()
	    {
			// Layout is updated and the item scrolled into view first so that, under
			// virtualization, a container exists for it; otherwise ContainerFromItem can return
			// null and nothing gets focused.
			ListBox.UpdateLayout();
			ListBox.ScrollIntoView(ListBox.SelectedItem);

			var itemContainer = ListBox.ItemContainerGenerator.ContainerFromItem(ListBox.SelectedItem);

			if (itemContainer is ListBoxItem listBoxItem)
			{
				// Updating the item's layout builds its template's visual children so
				// FindVisualChild can find them.
				listBoxItem.UpdateLayout();

				var textBox = FindVisualChild<TextBox>(listBoxItem);

				// The row template must contain a TextBox, because the search result is used
				// without a null check.
				textBox.Focus();
				textBox.CaretIndex = textBox.Text.Length;
			}
	    }

		void ListBoxItemGrid_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Only double clicks act here, and marking the event handled keeps the ListBox from
			// also processing the second press.
			if (e.ClickCount == 2)
			{
				e.Handled = true;
				RenameButton.IsChecked = true;

				// Focus requires an updated view reference, we trigger the various steps
				// explicitly here instead of doing them in asynchronous events

				FocusSelectedItem();
			}
		}
	}
}
