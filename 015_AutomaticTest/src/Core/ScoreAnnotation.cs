/*
 * Draws score labels just above the plot area's top edge, positioned the same way as the
 * bottom-edge labels. A label tagged "B" gets a 15×15 ellipse behind it, and any other tag gets a
 * 35×15 rectangle. In zoom mode X is mapped into the [Min, Max] window through Rate, and labels
 * outside that window are skipped. Tag must be set before rendering, because Render calls
 * Tag.Equals on it.
 */
using OxyPlot;
using OxyPlot.Annotations;
namespace AutomaticTest.Core
{
    public class ScoreAnnotation : TextAnnotation
    {
        public ScoreAnnotation() : base()
        {
        }

        public string Text { get; set; }
        public DataPoint TextPosition { get; set; }
        public bool ZoomMode { get; set; }
        public double Rate { get; set; }
        public double Min { get; set; }
        public double Max { get; set; }
        public string Tag { get; set; }

        public override void Render(IRenderContext rc)
        {
            // The base annotation is rendered first, and the shape and text are drawn over it.
            base.Render(rc);

            double allWidth = PlotModel.PlotArea.Width;

            if (ZoomMode)
            {
                if (TextPosition.X < Min)
                    return;

                if (TextPosition.X > Max)
                    return;

                // Maps X into the visible window: with Min 10, Rate 40 and X 20, x is 0.25, so the
                // label sits a quarter of the way across the plot width.
                var x = (TextPosition.X - Min) / Rate;

                var xCoordinate = PlotModel.PlotArea.Left + allWidth * x - 6;
                // Screen y grows downward, so subtracting Y plus 14 lifts the label above the top
                // edge. With Y 0 the text starts 14 units above Top.
                var yCoordinate = PlotModel.PlotArea.Top - TextPosition.Y - 14;

                // The comparison is case-sensitive, so "b" gets the rectangle. A null Tag throws
                // here.
                if (!Tag.Equals("B"))
                {
                    rc.DrawRectangle(
                      new OxyRect(new ScreenPoint(xCoordinate - 2, yCoordinate + 1),
                                  new OxySize(35, 15)),
                        Background,
                        Stroke,
                        StrokeThickness,
                        EdgeRenderingMode);
                }
                else
                {
                    // The 15×15 ellipse fits a single character, while the 35×15 rectangle fits a
                    // longer score.
                    rc.DrawEllipse(
                      new OxyRect(new ScreenPoint(xCoordinate - 2, yCoordinate + 1),
                                  new OxySize(15, 15)),
                        Background,
                        Stroke,
                        StrokeThickness,
                        EdgeRenderingMode);
                }

                rc.DrawText(
                    new ScreenPoint(xCoordinate + 2, yCoordinate),
                    Text,
                    TextColor,
                    Font,
                    FontSize,
                    FontWeight);
            }
            else
            {
                // Outside zoom mode, X is a 0–1 fraction of the width. For example, X 0.25 with
                // width 400 and Left 40 gives 40 + 100 − 6 = 134.
                var xCoordinate = PlotModel.PlotArea.Left + allWidth * TextPosition.X - 6;
                var yCoordinate = PlotModel.PlotArea.Top - TextPosition.Y - 14;

                if (!Tag.Equals("B"))
                {
                    rc.DrawRectangle(
                       new OxyRect(new ScreenPoint(xCoordinate - 2, yCoordinate + 1),
                                   new OxySize(35, 15)),
                        Background,
                        Stroke,
                        StrokeThickness,
                        EdgeRenderingMode);
                }
                else
                {
                    rc.DrawEllipse(
                      new OxyRect(new ScreenPoint(xCoordinate - 2, yCoordinate + 1),
                                  new OxySize(15, 15)),
                        Background,
                        Stroke,
                        StrokeThickness,
                        EdgeRenderingMode);
                }

                // The text is drawn 4 units to the right of the shape's left edge, in both zoom
                // and non-zoom mode.
                rc.DrawText(
                    new ScreenPoint(xCoordinate + 2, yCoordinate),
                    Text,
                    TextColor,
                    Font,
                    FontSize,
                    FontWeight);
            }
        }
    }
}
