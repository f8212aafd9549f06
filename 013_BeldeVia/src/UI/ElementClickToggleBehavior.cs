using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace BeldeVia.UI
{
    /// <summary>
    /// Toggles IsChecked of the TargetCheckBox on mouse left click on the associated element.
    /// </summary>
    public class ElementClickToggleBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty TargetCheckBoxProperty = DependencyProperty.Register(
            nameof(TargetCheckBox), typeof(CheckBox), typeof(ElementClickToggleBehavior), new PropertyMetadata(null));

        public static readonly DependencyProperty ExcludedElementProperty = DependencyProperty.Register(
            nameof(ExcludedElement), typeof(FrameworkElement), typeof(ElementClickToggleBehavior), new PropertyMetadata(null));

        /// <summary>
        /// The check box that gets the IsChecked value toggled on mouse left click on the associated element.
        /// </summary>
        public CheckBox TargetCheckBox
        {
            get { return (CheckBox)GetValue(TargetCheckBoxProperty); }
            set { SetValue(TargetCheckBoxProperty, value); }
        }

        /// <summary>
        /// If set, elements below this element don't count.
        /// </summary>
        public FrameworkElement ExcludedElement
        {
            get { return (FrameworkElement)GetValue(ExcludedElementProperty); }
            set { SetValue(ExcludedElementProperty, value); }
        }

        protected override void OnAttached()
        {
            // Requires an associated element; there is no null check. e.Handled is left unset, so
            // the click keeps bubbling.
            AssociatedObject.MouseLeftButtonDown += OnElementClick;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.MouseLeftButtonDown -= OnElementClick;
        }

        private void OnElementClick(object sender, MouseButtonEventArgs e)
        {
            // Only a FrameworkElement source can be excluded. A click whose OriginalSource is
            // another type, such as a text Run, still toggles.
            if (ExcludedElement != null && (e.OriginalSource as FrameworkElement)?.IsDescendantOf(ExcludedElement) == true) return;

            // An indeterminate (null) state counts as unchecked, so it becomes true. This toggle
            // never produces null.
            if (TargetCheckBox != null) TargetCheckBox.IsChecked = !TargetCheckBox.IsChecked.GetValueOrDefault();
        }
    }
}
