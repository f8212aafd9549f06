/*
 * Two attached behaviors that counter the scaling applied by an ancestor, so the target keeps
 * about its own size on screen. Both do their work on the target's SizeChanged instead of when the
 * property is set. UnscaleBehavior looks upward for a Viewbox, whose stretch it inverts, or for an
 * element with the given name, whose layout transform it binds against. ZoomControlUnscaleBehavior
 * finds a named zoom scroll viewer and a zoom canvas among the ancestors and inverts both their
 * scales, running again on zoom and scroll.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace BeldeVia.UI
{
    public static class UnscaleBehavior
    {
        /// <summary>
        /// One converter instance serves every binding created in the named-element case.
        /// </summary>
        private static TransformConverter transformConverter = new TransformConverter();

        public static readonly DependencyProperty Reference = DependencyProperty.RegisterAttached("Reference",
                typeof(string), typeof(UnscaleBehavior),
                new UIPropertyMetadata(null, OnReference));

        public static string GetReference(DependencyObject obj)
        {
            var value = obj.GetValue(Reference);
            if (value is string)
            {
                return ((string)(value));
            }
            else
            {
                return null;
            }
        }

        public static void SetReference(DependencyObject obj, string value)
        {
            obj.SetValue(Reference, value);
        }

        /// <summary>
        /// Only a non-null name on a FrameworkElement installs the SizeChanged handler. Each such
        /// assignment adds one more handler, and setting null later leaves earlier handlers in
        /// place.
        /// </summary>
        private static void OnReference(object sender, DependencyPropertyChangedEventArgs e)
        {
            var target = sender as FrameworkElement;
            if (target == null)
            {
                return;
            }

            if (e.NewValue == null)
            {
                return;
            }

            var refName = (string)e.NewValue;

            // Shared by every run of the SizeChanged handler below, so each Viewbox gets its
            // SizeChanged subscription once instead of once per target resize.
            Viewbox hookedViewbox = null;
            target.SizeChanged += (o, e1) =>
            {
                DependencyObject current = target;
                // The walk starts at the target's parent and stops at the first match. A Viewbox
                // is tested before the name, so a nearer Viewbox wins over a named element further
                // up, and the name plays no part in the Viewbox case.
                while (current != null)
            {
                    current = VisualTreeHelper.GetParent(current);
                    if (current is Viewbox)
                {
                    // We need to go down in to the Viewbox to get the actual zoom value
                    var container = VisualTreeHelper.GetChild(current, 0) as ContainerVisual;
                    // The Viewbox handler reaches the target only through this weak reference, and
                    // apply does nothing once the target has been collected.
                    var weakTarget = new WeakReference<FrameworkElement>(target);

                        Action apply = () =>
                        {
                        // A non-invertible transform, such as a zero scale, has a null Inverse and
                        // leaves the target's transform unchanged.
                        if (weakTarget.TryGetTarget(out var t) && container.Transform.Inverse != null)
                        {
                            var TInv = ((Transform)container.Transform.Inverse).Value;
                            // The inverse is shrunk by a further 0.8. A Viewbox scaling by 2 gives
                            // an inverse of 0.5, stored as 0.4, so the target appears at 0.8 of
                            // its natural size.
                            TInv.Scale(0.8, 0.8);
                            t.LayoutTransform = new MatrixTransform(TInv);
                        }
                    };

                    apply();

                    if (hookedViewbox != current)
                    {
                        hookedViewbox = (Viewbox)current;
                        (current as Viewbox).SizeChanged += (o1, a) => apply();
                    }
                    return;
				}
                else if (current is FrameworkElement vb && vb.Name == refName)
                {
                        // Otherwise the first ancestor named refName drives the target through a
                        // binding to the inverse of its LayoutTransform, passed through the shared
                        // converter.
                        target.SetBinding(FrameworkElement.LayoutTransformProperty, new Binding("LayoutTransform.Inverse") { Source = current, Converter = transformConverter });
                        return;
                    }
                }
            };
        }
	}

    public static class ZoomControlUnscaleBehavior
    {
        public static readonly DependencyProperty Reference = DependencyProperty.RegisterAttached("Reference",
                typeof(string), typeof(ZoomControlUnscaleBehavior),
                new UIPropertyMetadata(null, OnReference));

        public static string GetReference(DependencyObject obj)
        {
            object value = obj.GetValue(Reference);
            return value is string
                ? ((string)value)
                : null;
        }

        public static void SetReference(DependencyObject obj, string value)
        {
            obj.SetValue(Reference, value);
        }

        private static void OnReference(object sender, DependencyPropertyChangedEventArgs e)
        {
            var target = sender as FrameworkElement;
            if (target == null)
            {
                return;
            }

            if (e.NewValue == null)
            {
                return;
            }

            var refName = (string)e.NewValue;
            DependencyObject current = target;
            // These locals are captured by the SizeChanged handler and by every inverseScale
            // delegate, so all hooked handlers read the most recently found zoom control. The two
            // hooked fields keep each instance from being subscribed more than once.
            RalteFen.NET.UI.ZoomControl.ZoomControlScrollViewer zoomControlScrollViewer = null;
            RalteFen.NET.UI.ZoomControl.ZoomControlScrollViewer hookedZoomControl = null;
            ScrollViewer hookedScrollViewer = null;

            target.SizeChanged += (s1, e1) =>
            {
                // We will ask for zoom scrollviewer every time size changed because first ask does not return scroll viewer 
                // control may not be initialized yet
                zoomControlScrollViewer = GetZoomControl(target, refName);
                if (zoomControlScrollViewer == null)
                {
                    return;
                }

                Action inverseScale = () =>
                {
                    if (zoomControlScrollViewer == null)
                    {
                        return;
                    }

                    double zoomScaleX = 0;
                    double zoomScaleY = 0;
                    current = target;

                    var zoomContentPresenter = ZoomControl.VisualTreeHelpers.FindChildControl<System.Windows.Controls.ContentPresenter>(zoomControlScrollViewer.ZoomAndPanContent);
                    var zoomCanvas = GetZoomCanvas(target, "multiImageZoomPanCanvas");
                    if (zoomCanvas == null)
                    {
                        // Zoom canvas not loaded yes, 
                        return;
                    }

                    // When the canvas layout transform is not a TransformGroup with exactly one
                    // child, both scales stay 0 and the check below returns without changing the
                    // target.
                    var transform = zoomCanvas.LayoutTransform as System.Windows.Media.TransformGroup;
                    if (transform != null && transform.Children.Count == 1)
                    {
                        var scaleTransform = transform.Children[0] as System.Windows.Media.ScaleTransform;
                        zoomScaleX = scaleTransform.ScaleX;
                        zoomScaleY = scaleTransform.ScaleY;
                    }

                    if (zoomScaleX == 0 || zoomScaleY == 0)
                    {
                        return;
                    }

                    // Example: a content render scale of 2 and a canvas scale of 1.25 give an
                    // inverse of 0.5, then 0.5 / 1.25 = 0.4 as the target's layout scale. With no
                    // presenter found, the target is left unchanged.
                    if (zoomContentPresenter != null)
                    {
                        // Get one zoom element used by DrawingCanvasView
                        var inverse = ((Transform)zoomContentPresenter.RenderTransform.Inverse).Value;
                        inverse.Scale(1 / zoomScaleX, 1 / zoomScaleY);
                        target.LayoutTransform = new MatrixTransform(inverse);
                    }
                };

                // Scroll may change parent size, so we need to update zoom when scroll event
                var scrollViewer = GetScrollViewer(target, "scrollViewer");
                if (scrollViewer != null && scrollViewer != hookedScrollViewer)
                {
                    hookedScrollViewer = scrollViewer;
                    scrollViewer.ScrollChanged += (s2, e2) => inverseScale();
                }

                // A different zoom control found later is subscribed as well, while the earlier
                // subscription stays. The same holds for the scroll viewer above.
                if (zoomControlScrollViewer != hookedZoomControl)
                {
                    hookedZoomControl = zoomControlScrollViewer;
                    zoomControlScrollViewer.ZoomAndPanContent.ContentZoomChanged += (s2, e2) => inverseScale();
                }
                // Runs once right away, so the target is corrected on this resize and not only on
                // the next zoom or scroll.
                inverseScale();
            };
        }

        /// <summary>
        /// Each of the three lookups starts at the target's parent and returns the first ancestor
        /// of the wanted type whose Name equals refName. It returns null once the walk passes the
        /// root.
        /// </summary>
        private static RalteFen.NET.UI.ZoomControl.ZoomControlScrollViewer GetZoomControl(FrameworkElement target, string refName)
        {
            var current = (DependencyObject)target;
            while (current != null)
            {
                current = VisualTreeHelper.GetParent(current);
                if (current is RalteFen.NET.UI.ZoomControl.ZoomControlScrollViewer && (((current as FrameworkElement)?.Name) == refName))
                {
                    return current as RalteFen.NET.UI.ZoomControl.ZoomControlScrollViewer;

                }
            }

            return null;
        }

        private static FrameworkElement GetZoomCanvas(FrameworkElement target, string refName)
        {
            var current = (DependencyObject)target;
            while (current != null)
            {
                current = VisualTreeHelper.GetParent(current);
                if (current is Canvas && ((current as Canvas).Name == refName))
                {
                    return current as Canvas;
                }
            }

            return null;
        }

        private static ScrollViewer GetScrollViewer(FrameworkElement target, string refName)
        {
            var current = (DependencyObject)target;
            while (current != null)
            {
                current = VisualTreeHelper.GetParent(current);
                if (current is ScrollViewer && ((current as ScrollViewer).Name == refName))
                {
                    return current as ScrollViewer;
                }
            }

            return null;
        }
    }
}
