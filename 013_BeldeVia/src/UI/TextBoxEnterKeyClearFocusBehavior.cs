/*
 * Swallows the Return key in a TextBox. The PreviewKeyDown handler marks Return handled during
 * tunnelling, so the box's own key handling and bubbling KeyDown handlers never see it. Focus and
 * bindings are left as they are.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace BeldeVia.UI
{
    public class TextBoxEnterKeyClearFocusBehavior : Behavior<TextBox>
    {
        /// <summary>
        /// With no AssociatedObject, neither base.OnAttached nor the subscription runs, and
        /// OnDetaching skips both in the same case.
        /// </summary>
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
                        e.Handled = true;
                    }
                }
            }
        }
    }
}
