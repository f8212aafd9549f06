/*
 * Shows its FrameworkElement only while the bound ToolType is the red or green product variant,
 * and collapses it otherwise. Both a ToolType change and the attach step recompute visibility
 * through the same method.
 */
using System.Windows;
using System.Windows.Interactivity;

namespace BeldeVia.UI
{
    public class ProductVariantVisibilityBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// The default is null, which counts as no product variant and keeps the element collapsed.
        /// </summary>
        public static readonly DependencyProperty ToolTypeProperty =
            DependencyProperty.Register(nameof(ToolType), typeof(ToolType?), typeof(ProductVariantVisibilityBehavior),
                                        new PropertyMetadata(null, OnToolTypeChanged));

        /// <summary>
        /// CLR wrapper over ToolTypeProperty. Setting it from code triggers the same visibility
        /// update as a binding does.
        /// </summary>
        public ToolType? ToolType
        {
            get => (ToolType?)GetValue(ToolTypeProperty);
            set => SetValue(ToolTypeProperty, value);
        }

        /// <summary>
        /// The element starts collapsed. Visibility is then computed from the current ToolType on
        /// attaching, because a change seen before attaching finds no AssociatedObject and returns.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();

            if (AssociatedObject != null)
            {
                AssociatedObject.Visibility = Visibility.Collapsed;
            }

            UpdateVisibility();
        }

        private static void OnToolTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ProductVariantVisibilityBehavior beh)
            {
                beh.UpdateVisibility();
            }
        }

        private static void OnToolTypesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ProductVariantVisibilityBehavior beh)
            {
                beh.UpdateVisibility();
            }
        }

        /// <summary>
        /// Lifted nullable comparisons decide the case. A null ToolType, or any other value, is
        /// unequal to both variants, so the element collapses. RedProductVariant or
        /// GreenProductVariant makes it visible.
        /// </summary>
        private void UpdateVisibility()
        {
            if (AssociatedObject == null)
                return;

            if (ToolType == BeldeVia.ToolType.RedProductVariant
                    || ToolType == BeldeVia.ToolType.GreenProductVariant)
            {
                AssociatedObject.Visibility = Visibility.Visible;
            }
            else
            {
                AssociatedObject.Visibility = Visibility.Collapsed;
            }
        }
    }
}
