// Stand-in for OxyPlot.Wpf (not served): own code written from this repo's callers. PlotView renders an
// OxyPlot.Core PlotModel (axes, series, annotations) through a small WPF render context.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://oxyplot.org/wpf", "OxyPlot.Wpf")]

namespace OxyPlot.Wpf
{
    /// <summary>Shows a PlotModel; redraws when the model calls InvalidatePlot.</summary>
    public class PlotView : FrameworkElement, IPlotView
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
            nameof(Model), typeof(PlotModel), typeof(PlotView), new PropertyMetadata(null, (d, e) => ((PlotView)d).OnModelChanged((PlotModel)e.OldValue, (PlotModel)e.NewValue)));

        private bool updateData = true;

        public PlotModel Model
        {
            get => (PlotModel)GetValue(ModelProperty);
            set => SetValue(ModelProperty, value);
        }

        public PlotModel ActualModel => Model;

        Model IView.ActualModel => Model;

        /// <summary>
        /// The controller is always null here, so no mouse or keyboard commands reach the model,
        /// unlike OxyPlot.Wpf, which falls back to a default controller when none is set.
        /// </summary>
        public IController ActualController => null;

        public OxyRect ClientArea => new OxyRect(0, 0, ActualWidth, ActualHeight);

        public void InvalidatePlot(bool updateData = true)
        {
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => InvalidatePlot(updateData)));
                return;
            }
            this.updateData |= updateData;
            InvalidateVisual();
        }

        /// <summary>
        /// The tracker, zoom-rectangle and cursor methods that follow have empty bodies in this
        /// stub, unlike OxyPlot.Wpf, which draws the tracker and the zoom rectangle over the plot
        /// and changes the mouse cursor.
        /// </summary>
        public void HideTracker()
        {
        }

        public void ShowTracker(TrackerHitResult trackerHitResult)
        {
        }

        public void HideZoomRectangle()
        {
        }

        public void ShowZoomRectangle(OxyRect rectangle)
        {
        }

        public void SetCursorType(CursorType cursorType)
        {
        }

        public void SetClipboardText(string text) => Clipboard.SetText(text);

        private void OnModelChanged(PlotModel oldModel, PlotModel newModel)
        {
            ((IPlotModel)oldModel)?.AttachPlotView(null);
            ((IPlotModel)newModel)?.AttachPlotView(this);
            InvalidatePlot(true);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            var model = Model;
            if (model == null || ActualWidth <= 0 || ActualHeight <= 0)
                return;
            lock (model.SyncRoot)
            {
                ((IPlotModel)model).Update(updateData);
                updateData = false;
                var rect = new OxyRect(0, 0, ActualWidth, ActualHeight);
                if (model.Background.IsVisible())
                    drawingContext.DrawRectangle(WpfRenderContext.Brush(model.Background), null, new Rect(0, 0, ActualWidth, ActualHeight));
                ((IPlotModel)model).Render(new WpfRenderContext(drawingContext), rect);
            }
        }
    }

    /// <summary>Draws OxyPlot primitives onto a WPF DrawingContext.</summary>
    internal class WpfRenderContext : RenderContextBase
    {
        private readonly DrawingContext dc;
        private int clipCount;

        public WpfRenderContext(DrawingContext dc)
        {
            this.dc = dc;
            RendersToScreen = true;
        }

        public override int ClipCount => clipCount;

        internal static Brush Brush(OxyColor c) => c.IsVisible() ? new SolidColorBrush(Color.FromArgb(c.A, c.R, c.G, c.B)) : null;

        private static Pen Pen(OxyColor c, double thickness, double[] dashArray, LineJoin lineJoin)
        {
            if (!c.IsVisible() || thickness <= 0)
                return null;
            var pen = new Pen(Brush(c), thickness) { LineJoin = (PenLineJoin)(int)lineJoin };
            if (dashArray != null)
                pen.DashStyle = new DashStyle(dashArray, 0);
            return pen;
        }

        private static Geometry Geometry(System.Collections.Generic.IList<ScreenPoint> points, bool closed)
        {
            var geometry = new StreamGeometry();
            using (var ctx = geometry.Open())
            {
                ctx.BeginFigure(new Point(points[0].X, points[0].Y), closed, closed);
                for (int i = 1; i < points.Count; i++)
                    ctx.LineTo(new Point(points[i].X, points[i].Y), true, false);
            }
            return geometry;
        }

        public override void DrawLine(System.Collections.Generic.IList<ScreenPoint> points, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin)
        {
            var pen = Pen(stroke, thickness, dashArray, lineJoin);
            if (pen != null && points.Count > 1)
                dc.DrawGeometry(null, pen, Geometry(points, false));
        }

        public override void DrawPolygon(System.Collections.Generic.IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness, EdgeRenderingMode edgeRenderingMode, double[] dashArray, LineJoin lineJoin)
        {
            if (points.Count > 1)
                dc.DrawGeometry(Brush(fill), Pen(stroke, thickness, dashArray, lineJoin), Geometry(points, true));
        }

        private static FormattedText Text(string text, string fontFamily, double fontSize, double fontWeight, Brush brush) =>
            new FormattedText(text ?? string.Empty, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(fontFamily != null ? new FontFamily(fontFamily) : SystemFonts.MessageFontFamily, FontStyles.Normal,
                    FontWeight.FromOpenTypeWeight(fontWeight >= 1 && fontWeight <= 999 ? (int)fontWeight : 400), FontStretches.Normal),
                fontSize > 0 ? fontSize : 12, brush ?? Brushes.Black, 1.0);

        public override void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight, double rotate, HorizontalAlignment halign, VerticalAlignment valign, OxySize? maxSize)
        {
            var brush = Brush(fill);
            if (brush == null || string.IsNullOrEmpty(text))
                return;
            var ft = Text(text, fontFamily, fontSize, fontWeight, brush);
            if (maxSize.HasValue)
            {
                ft.MaxTextWidth = Math.Max(1, maxSize.Value.Width);
                ft.MaxTextHeight = Math.Max(1, maxSize.Value.Height);
            }
            double dx = halign == HorizontalAlignment.Center ? -ft.Width / 2 : halign == HorizontalAlignment.Right ? -ft.Width : 0;
            double dy = valign == VerticalAlignment.Middle ? -ft.Height / 2 : valign == VerticalAlignment.Bottom ? -ft.Height : 0;
            dc.PushTransform(new TranslateTransform(p.X, p.Y));
            dc.PushTransform(new RotateTransform(rotate));
            dc.DrawText(ft, new Point(dx, dy));
            dc.Pop();
            dc.Pop();
        }

        public override OxySize MeasureText(string text, string fontFamily, double fontSize, double fontWeight)
        {
            if (string.IsNullOrEmpty(text))
                return OxySize.Empty;
            var ft = Text(text, fontFamily, fontSize, fontWeight, null);
            return new OxySize(ft.Width, ft.Height);
        }

        public override void PushClip(OxyRect clippingRectangle)
        {
            dc.PushClip(new RectangleGeometry(new Rect(clippingRectangle.Left, clippingRectangle.Top, clippingRectangle.Width, clippingRectangle.Height)));
            clipCount++;
        }

        public override void PopClip()
        {
            dc.Pop();
            clipCount--;
        }
    }
}
