/*
 * Static helpers that search the WPF visual tree through VisualTreeHelper: by type downward or
 * upward, by Name downward or upward, and over the open popups of the current presentation
 * sources. The downward type searches differ in order: FindDescendant prefers direct children,
 * FindChild returns the first depth-first match, and FindVisualChildren yields every match
 * breadth-first. No state is kept between calls.
 */
namespace AutomaticTest
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Interop;
    using System.Windows.Media;

    public static class VisualTreeHelperUtil
    {
        public static T FindDescendant<T>(DependencyObject obj)
            where T : DependencyObject
        {
            if (obj is T)
            {
                return obj as T;
            }

            // Search immediate children first (breadth-first)
            int childrenCount = VisualTreeHelper.GetChildrenCount(obj);
            if (childrenCount < 1)
            {
                return null;
            }

            // Direct children are tested before any recursion, so a match one level down beats a
            // deeper one that comes earlier. For root→[Panel→[Button X], Button B], a search for
            // Button returns B, whereas FindChild returns X.
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);

                if (child is T)
                {
                    return child as T;
                }
            }

            // Below the first level the search recurses depth-first, child by child, and the first
            // subtree that holds a match wins.
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = FindDescendant<T>(VisualTreeHelper.GetChild(obj, i));
                if (child != null && child is T)
                {
                    return child as T;
                }
            }

            return null;
        }

        /// <summary>
        /// The search starts at the parent, so child itself is never returned even if it is a T;
        /// the result is null once the root is passed.
        /// </summary>
        public static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            //get parent item
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null)
            {
                return null;
            }

            //check if the parent matches the type we're looking for
            T parent = parentObject as T;
            if (parent != null)
            {
                return parent;
            }
            else
            {
                return FindParent<T>(parentObject);
            }
        }

        public static IEnumerable<Popup> GetOpenPopups()
        {
            // The query is deferred, so it reads the sources and IsOpen only when enumerated. It
            // keeps the sources whose root element has an open Popup as its logical Parent.
            var query = PresentationSource.CurrentSources
                                          .OfType<HwndSource>()
                                          .Select(h => h.RootVisual)
                                          .OfType<FrameworkElement>()
                                          .Select(f => f.Parent)
                                          .OfType<Popup>()
                                          .Where(p => p.IsOpen);
            return query;
        }

        public static IEnumerable<T> FindVisualChildren<T>(this DependencyObject parent)
            where T : DependencyObject
        {
            // Because this is an iterator method, the check runs on the first MoveNext rather than
            // when the method is called.
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            // The queue yields matches level by level. Parent itself is never yielded, and the
            // children of a match are still searched.
            var queue = new Queue<DependencyObject>(new[] { parent });
            while (queue.Any())
            {
                DependencyObject reference = queue.Dequeue();
                int count = VisualTreeHelper.GetChildrenCount(reference);
                for (int i = 0; i < count; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(reference, i);
                    if (child is T e)
                    {
                        yield return e;
                    }

                    queue.Enqueue(child);
                }
            }
        }

        public static T FindChild<T>(Visual parent)
            where T : Visual
        {
            // The order is depth-first pre-order: each child is tested, then its subtree, before
            // the next sibling; default(T) is null when nothing matches.
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = FindChild<T>(v);
                }

                if (child != null)
                {
                    break;
                }
            }

            return child;
        }

        public static T FindVisualParentByName<T>(FrameworkElement _Control, string _FindControlName)
            where T : FrameworkElement
        {
            T tReference = null;

            DependencyObject _Parent = VisualTreeHelper.GetParent(_Control);

            // At most 100 ancestors, starting with the parent, are checked before the method gives
            // up with null.
            for (int i = 0; i < 100; i++)
            {
                string _Name = _Parent.GetValue(FrameworkElement.NameProperty) as string;
                if (_Name == _FindControlName)
                {
                    // The first ancestor with the name ends the walk; if it is not a T, the result
                    // is null instead of a search further up.
                    tReference = _Parent as T;
                    break;
                }

                _Parent = VisualTreeHelper.GetParent(_Parent);
                if (_Parent == null)
                {
                    break;
                }
            }

            return tReference;
        }

        public static T FindVisualChildByName<T>(DependencyObject _Control, string _FindControlName)
            where T : DependencyObject
        {
            try
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(_Control); i++)
                {
                    DependencyObject _Child = VisualTreeHelper.GetChild(_Control, i);

                    if (_Child != null)
                    {
                        string _Name = _Child.GetValue(FrameworkElement.NameProperty) as string;
                        if (_Name == _FindControlName)
                        {
                            // A name match returns at once, as null when the element is not a T.
                            // The walk is pre-order, so a match inside an earlier sibling's
                            // subtree wins over a later sibling.
                            return _Child as T;
                        }

                        T _GrandChild = FindVisualChildByName<T>(_Child, _FindControlName);
                        if (_GrandChild != null)
                        {
                            return _GrandChild;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception thrown during the walk becomes a null result.
                return null;
            }

            return null;
        }
    }
}
