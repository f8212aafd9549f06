using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.UI
{
    /// <summary>
    /// Draws markings over images outside a program window: the overlays are rendered with the
    /// application's "ViewControlContentTemplateSelector" templates into a bitmap.
    /// </summary>
    public static class MarkingOverlayExtensions
    {
        private static Thread appThread;

        /// <summary>
        /// Makes sure a WPF application with a running dispatcher exists; without one, it is
        /// started on its own STA thread, waiting at most timeout milliseconds for it.
        /// </summary>
        public static void SetupWpfApp(int timeout = 100)
        {
            if (Application.Current?.Dispatcher != null)
                return;
            using (var ready = new ManualResetEventSlim())
            {
                var thread = new Thread(() =>
                {
                    new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
                    ready.Set();
                    Dispatcher.Run();
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();
                appThread = thread;
                if (!ready.Wait(timeout))
                    throw new TimeoutException("The WPF application for marking overlays did not start in time.");
            }
        }

        /// <summary>
        /// Stops the dispatcher started by SetupWpfApp, if any.
        /// </summary>
        public static void TeardownOverlayEnvironment()
        {
            var thread = appThread;
            appThread = null;
            if (thread == null)
                return;
            Dispatcher.FromThread(thread)?.InvokeShutdown();
            thread.Join();
        }

        /// <summary>
        /// The sample's image with the views of all its markings that pass predicate drawn over it.
        /// </summary>
        public static IImage OverlayImage(this ISample sample, IDrawingContext context, Func<IView, int, bool> predicate = null, ImageFormat format = ImageFormat.JPEG, double zoom = 1, bool includeImage = true)
        {
            var markings = sample.Markings.Values.ToList();
            var info = markings.FirstOrDefault()?.ImageInfo;
            var image = sample.Image;
            return Render(image, image?.Width ?? info.Width, image?.Height ?? info.Height, markings.Select(m => (m, predicate)).ToArray(), System.Windows.Media.Matrix.Identity, context, format, zoom, includeImage);
        }

        /// <summary>
        /// The marking's image with its views that pass predicate drawn over it.
        /// </summary>
        public static IImage OverlayImage(this IMarking marking, IDrawingContext context, Func<IView, int, bool> predicate = null, ImageFormat format = ImageFormat.JPEG, double zoom = 1, bool includeImage = true)
        {
            var image = includeImage ? marking.ViewImage(-1) : null;
            return Render(image, marking.ImageInfo.Width, marking.ImageInfo.Height, new[] { (marking, predicate) }, System.Windows.Media.Matrix.Identity, context, format, zoom, includeImage);
        }

        /// <summary>
        /// The view's own image (in view coordinates) with only this view of its marking drawn
        /// over it.
        /// </summary>
        public static IImage OverlayImage(this IView view, IDrawingContext context, ImageFormat format = ImageFormat.JPEG, double zoom = 1, bool includeImage = true)
        {
            var marking = view.Parent;
            var index = marking.Views.IndexOf(view);
            var image = includeImage ? marking.ViewImage(index) : null;
            // The view's pose maps view coordinates into the image; its inverse brings the view to
            // the origin of the target.
            var toView = view.Pose.toMatrix();
            toView.Invert();
            Func<IView, int, bool> onlyThis = (v, i) => i == index;
            return Render(image, view.Size.Width, view.Size.Height, new[] { (marking, onlyThis) }, toView, context, format, zoom, includeImage);
        }

        private static IImage Render(IImage image, double width, double height, (IMarking marking, Func<IView, int, bool> predicate)[] markings,
            System.Windows.Media.Matrix placement, IDrawingContext context, ImageFormat format, double zoom, bool includeImage)
        {
            var dispatcher = Application.Current?.Dispatcher ?? throw new InvalidOperationException("The overlay environment has not been set up.");
            IImage result = null;
            dispatcher.Invoke(() =>
            {
                var root = new Grid { Width = width, Height = height, ClipToBounds = true, LayoutTransform = new ScaleTransform(zoom, zoom) };
                if (includeImage && image != null)
                    root.Children.Add(new System.Windows.Controls.Image { Source = image.BitmapSource(), Stretch = Stretch.Fill });
                var selector = Application.Current.TryFindResource("ViewControlContentTemplateSelector") as DataTemplateSelector;
                var overlays = new Canvas { RenderTransform = new MatrixTransform(placement) };
                root.Children.Add(overlays);
                foreach (var (marking, predicate) in markings)
                {
                    var model = new MarkingOverlayViewModel(predicate) { Marking = marking, Context = context };
                    foreach (var view in model.Views ?? Enumerable.Empty<IViewOverlayViewModel>())
                        overlays.Children.Add(new ContentControl { Content = view, ContentTemplateSelector = selector, RenderTransform = new MatrixTransform(view.Pose) });
                }
                root.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
                root.Arrange(new System.Windows.Rect(root.DesiredSize));
                root.UpdateLayout();

                var bitmap = new RenderTargetBitmap(Math.Max(1, (int)Math.Ceiling(width * zoom)), Math.Max(1, (int)Math.Ceiling(height * zoom)), 96, 96, PixelFormats.Pbgra32);
                bitmap.Render(root);
                bitmap.Freeze();
                using (var stream = new MemoryStream())
                {
                    new WpfImage(bitmap).Save(stream, format);
                    stream.Position = 0;
                    result = new WpfImage(stream);
                }
            });
            return result;
        }
    }
}
