/*
 * Commits a TextBox on Return by moving focus to the next element in tab order. Since TextBox.Text
 * updates its source on LostFocus by default, losing focus pushes the text to the binding source.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace BeldeVia.UI
{
    public class TextBoxEnterKeyUpdateBehavior : Behavior<TextBox>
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
                        box.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        // Marking Return handled in the preview stage keeps the TextBox and
                        // bubbling handlers from also processing it. Every other key passes
                        // through untouched.
                        e.Handled = true;
                    }
                }
            }
        }
    }
}
