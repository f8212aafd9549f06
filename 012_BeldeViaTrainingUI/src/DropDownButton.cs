using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// A generic toggle button that can show a context menu when clicked
    /// </summary>
    internal class DropDownButton : ToggleButton
    {
        // Using a DependencyProperty as the backing store for DropDown.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DropDownProperty =
            DependencyProperty.Register("DropDown", typeof(ContextMenu),
            typeof(DropDownButton), new UIPropertyMetadata(null));

        /// <summary>
        /// The binding keeps the button's checked state matching whether the menu is open, so the
        /// button unchecks when the menu closes.
        /// </summary>
        public DropDownButton()
        {
            // Bind the toggle button's IsChecked property to  
            // the context menu's IsOpen property 
            var binding = new Binding("DropDown.IsOpen") { Source = this };
            SetBinding(IsCheckedProperty, binding);
        }

        /// <summary>
        /// The drop down
        /// </summary>
        public ContextMenu DropDown
        {
            get { return (ContextMenu)GetValue(DropDownProperty); }
            set { SetValue(DropDownProperty, value); }
        }

        /// <summary>
        /// The base toggle is skipped, so IsChecked changes only through the binding to the menu;
        /// without a menu, a click does nothing.
        /// </summary>
        protected override void OnClick()
        {
            if (DropDown != null)
            {
                DropDown.PlacementTarget = this;
                DropDown.Placement = PlacementMode.Bottom;
                DropDown.IsOpen = true;
            }
        }
    }
}
