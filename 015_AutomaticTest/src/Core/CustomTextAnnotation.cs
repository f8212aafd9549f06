/*
 * Draws an OxyPlot text annotation as a boxed label just below the bottom edge of the plot area,
 * placed by a horizontal fraction of the plot width rather than by axis data. In zoom mode the X
 * value is first mapped into the visible window using Min and Rate, and a label outside [Min, Max]
 * is not drawn at all.
 */
using OxyPlot;

using OxyPlot.Annotations;

namespace AutomaticTest.Core
{
    public class CustomTextAnnotation : TextAnnotation
    {
        public CustomTextAnnotation()
           : base()
        {

        }

        /// <summary>
        /// Text and TextPosition share their names with TextAnnotation members; Render reads the
        /// ones declared here.
        /// </summary>
        public string Text { get; set; }
        public DataPoint TextPosition { get; set; }
        public bool ZoomMode { get; set; }
        public double Rate { get; set; }
        public double Min { get; set; }
        public double Max { get; set; }
        public string Tag { get; set; }

        public override void Render(IRenderContext rc)
        {
            // The base annotation is drawn first, and the custom box and text are painted on top
            // of it.
            base.Render(rc);

            double allWidth = PlotModel.PlotArea.Width;

            if (ZoomMode)
            {
                if (TextPosition.X < Min)
                    return;

                if (TextPosition.X > Max)
                    return;

                // x is the position within the visible window. With Min 100, Rate 200 and X 150, x
                // is 0.25, so the label starts a quarter of the way across the plot width, 30
                // units to the left of that point.
                var x = (TextPosition.X - Min) / Rate;

                var xCoordinate = PlotModel.PlotArea.Left + allWidth * x - 30;
                // Y is a screen offset below the plot area's bottom edge, not a data value.
                var yCoordinate = PlotModel.PlotArea.Bottom + TextPosition.Y;

                // In zoom mode the 55×15 box starts 6 units to the right of xCoordinate, and the
                // text is drawn at that same x.
                rc.DrawRectangle(
                  new OxyRect(new ScreenPoint(xCoordinate+6, yCoordinate + 1),
                              new OxySize(55, 15)),
                    Background,
                    Stroke,
                    StrokeThickness,
                    EdgeRenderingMode);

                rc.DrawText(
                    new ScreenPoint(xCoordinate + 6, yCoordinate),
                    Text,
                    TextColor,
                    Font,
                    FontSize,
                    FontWeight);
            }
            else
            {
                // Outside zoom mode, X must already be a 0–1 fraction of the plot width. For
                // example, X 0.5 with width 400 and Left 50 gives 50 + 200 − 25 = 225. Here the
                // box starts 2 units to the left of the text.
                var xCoordinate = PlotModel.PlotArea.Left + allWidth * TextPosition.X - 25;
                var yCoordinate = PlotModel.PlotArea.Bottom + TextPosition.Y;

                rc.DrawRectangle(
                  new OxyRect(new ScreenPoint(xCoordinate - 2, yCoordinate + 1),
                              new OxySize(55, 15)),
                    Background,
                    Stroke,
                    StrokeThickness,
                    EdgeRenderingMode);

                rc.DrawText(
                    new ScreenPoint(xCoordinate, yCoordinate),
                    Text,
                    TextColor,
                    Font,
                    FontSize,
                    FontWeight);
            }
        }
    }
}
