/*
 * Commits a TextBox on Return without losing focus. The handler pushes the Text binding to its
 * source explicitly instead of waiting for focus loss, then marks the key handled.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace BeldeVia.UI
{
    public class TextBoxEnterKeyUpdateWithoutLosingFocusBehavior : Behavior<TextBox>
    {
        protected override void OnAttached()
        {
            if (AssociatedObject != null)
            {
                base.OnAttached();
                AssociatedObject.PreviewKeyDown += AssociatedObject_KeyDown;
            }
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject != null)
            {
                AssociatedObject.PreviewKeyDown -= AssociatedObject_KeyDown;
                base.OnDetaching();
            }
        }

        private void AssociatedObject_KeyDown(object sender, KeyEventArgs e)
        {
            var box = sender as TextBox;
            if (box != null)
            {
                if (e.Key == Key.Return)
                {
                    if (e.Key == Key.Return)
                    {
                        // UpdateSource writes immediately whatever the binding's update trigger
                        // is. A TextBox with no binding on Text gives a null expression, so Return
                        // is only swallowed and nothing is written.
                        var bindingExpression = box.GetBindingExpression(TextBox.TextProperty);
                        bindingExpression?.UpdateSource();
                        e.Handled = true;
                    }
                }
            }
        }
    }
}
