/*
 * Visual-tree searches for the nearest ancestor or the first descendant of a given type.
 */
using System.Windows;
using System.Windows.Media;

namespace BeldeVia.UI.ZoomControl
{
    public static class VisualTreeHelpers
    {
        public static T FindParentControl<T>(this DependencyObject control) where T : DependencyObject
        {
            // Starts at the parent, so the control itself is never returned; reaching the root
            // gives null.
            var parent = VisualTreeHelper.GetParent(control);

            while (parent != null)
            {
                if (parent is T) return parent as T;
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as T;
        }

        public static T FindChildControl<T>(this DependencyObject control) where T : DependencyObject
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(control);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(control, i);
                // Depth first: each child is tested, then its subtree searched, before the next
                // sibling.
                if (child is T) return (T)child;
                var result = child.FindChildControl<T>();
                if (result != null) return result;
            }

            return default;
        }
    }
}
