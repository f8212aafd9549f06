/*
 * Commits the combo box's Text to its binding source when the drop-down closes, so a choice
 * reaches the source even if the binding's update trigger has not yet fired.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interactivity;

namespace BeldeVia.UI
{
    /// <summary>
    /// Add drop down closed from combo box TextProperty update support
    /// </summary>
    public class ComboBoxDropDownClosedUpdateBehavior : Behavior<ComboBox>
    {
        protected override void OnAttached()
        {
            if (AssociatedObject != null)
            {
                base.OnAttached();

                AssociatedObject.DropDownClosed += AssociatedObject_DropDownClosed;
            }
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject != null)
            {
                AssociatedObject.DropDownClosed -= AssociatedObject_DropDownClosed;
                base.OnDetaching();
            }
        }

        private void AssociatedObject_DropDownClosed(object sender, EventArgs e)
        {
            var comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                BindingExpression bindingExpression = comboBox.GetBindingExpression(ComboBox.TextProperty);
                // Does nothing when Text has no binding; otherwise writes the current text to the
                // source regardless of its UpdateSourceTrigger.
                bindingExpression?.UpdateSource();
            }
        }
    }
}
