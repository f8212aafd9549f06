/*
 * A toggle button that opens a context menu beneath itself when clicked. Its checked state is
 * bound to the menu's open state, so the button stays pressed while the menu shows and releases
 * when the menu closes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace BeldeVia.Training.UI
{

    internal class DropDownButton : ToggleButton
    {
        
        public DropDownButton()
        {
            // The path runs through DropDown, so the binding follows whichever menu is assigned
            // later.
            var binding = new Binding("DropDown.IsOpen") { Source = this };
            SetBinding(IsCheckedProperty, binding);
        }

        public ContextMenu DropDown
        {
            get
            {
                return (ContextMenu)GetValue(DropDownProperty);
            }
            set
            {
                SetValue(DropDownProperty, value);
            }
        }
        

        /// <summary>
        /// The base is not called, so the button neither toggles itself nor raises Click. IsChecked
        /// changes only through the binding when the menu opens.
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

        public static readonly DependencyProperty DropDownProperty = DependencyProperty.Register("DropDown", typeof(ContextMenu), typeof(DropDownButton), new UIPropertyMetadata(null));
    }
}
