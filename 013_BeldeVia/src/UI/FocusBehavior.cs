/*
 * Attached bool property for a TextBox. When it changes to true, the box's whole text is selected
 * and a Focus call is queued on the box's dispatcher, so focusing runs after the current work
 * finishes.
 */
using System.Windows;
using System.Windows.Controls;

namespace BeldeVia.UI
{
    public static class FocusBehavior
    {
        public static readonly DependencyProperty Focused =
            DependencyProperty.RegisterAttached("Focused",
                                                typeof(bool), typeof(FocusBehavior), new UIPropertyMetadata(false, OnFocused));
        public static bool GetFocused(DependencyObject obj)
        {
            var val = obj.GetValue(Focused);
            if (val is bool)
            {
                return ((bool)(val));
            }
            else
            {
                return false;
            }
        }

        public static void SetFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(Focused, value);
        }

        /// <summary>
        /// Only a change to true does anything. Because the callback runs only when the value
        /// changes, focusing again needs the value set back to false first. Setting it to true
        /// expects a TextBox target.
        /// </summary>
        private static void OnFocused(object sender, DependencyPropertyChangedEventArgs e)
        {
            var val = ((bool)(e.NewValue));
            if (val)
            {
                var textBox = sender as TextBox;
                textBox.SelectAll();
#pragma warning disable VSTHRD100 // Avoid async void methods
                textBox.Dispatcher.BeginInvoke(new System.Action(() => textBox.Focus()));
#pragma warning restore VSTHRD100 // Avoid async void methods
            }
        }
    }
}
