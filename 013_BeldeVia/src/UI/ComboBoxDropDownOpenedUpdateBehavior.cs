/*
 * Commits the combo box's Text to its binding source when the drop-down opens, so text typed
 * before opening reaches the source before the list is shown.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interactivity;

namespace BeldeVia.UI
{
    /// <summary>
    /// Add drop down opened from combo box TextProperty update support
    /// </summary>
    public class ComboBoxDropDownOpenedUpdateBehavior : Behavior<ComboBox>
    {
        protected override void OnAttached()
        {
            if (AssociatedObject != null)
            {
                base.OnAttached();

                AssociatedObject.DropDownOpened += AssociatedObject_DropDownOpened;
            }
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject != null)
            {
                AssociatedObject.DropDownOpened -= AssociatedObject_DropDownOpened;
                base.OnDetaching();
            }
        }

        private void AssociatedObject_DropDownOpened(object sender, EventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                BindingExpression bindingExpression = comboBox.GetBindingExpression(ComboBox.TextProperty);
                // Without a binding on Text this is skipped; otherwise the source receives the
                // text even if UpdateSourceTrigger would delay it.
                bindingExpression?.UpdateSource();
            }
        }
    }
}
