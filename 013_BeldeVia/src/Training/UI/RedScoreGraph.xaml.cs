/*
 * Draws the bad and good score distributions of a result node and lets the user drag two thumbs to
 * pick a threshold interval. When the DataContext becomes an XML element, the handler reads the
 * space-separated scores, chooses the score range kept in minScore and maxScore, and lays out two
 * polygons, the thumbs and a gray zone on a 0 to 100 canvas. Dragging a thumb moves it and
 * relabels it in score units. Finishing the drag raises the bubbling ThresholdChanged event with
 * the interval mapped back through scale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Carries the interval, in score units, that the user chose by dragging.
    /// </summary>
    public class ThresholdChangedEventArgs : RoutedEventArgs
    {
        public ThresholdChangedEventArgs(RoutedEvent routedEvent, Interval threshold) : base(routedEvent)
        {
            Threshold = threshold;
        }

        public Interval Threshold { get; set; }
    }

    /// <summary>
    /// Interaction logic for RedScoreGraph.xaml
    /// </summary>
    public partial class RedScoreGraph : UserControl
    {
        /// <summary>
        /// Registered with the plain RoutedEventHandler type, so handlers cast the arguments to
        /// ThresholdChangedEventArgs to read the interval.
        /// </summary>
        public static readonly RoutedEvent ThresholdChangedEvent = EventManager.RegisterRoutedEvent("ThresholdChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RedScoreGraph));

        /// <summary>
        /// The score range shown across the canvas width; scale and unscale depend on both fields,
        /// which the DataContextChanged handler sets.
        /// </summary>
        private double minScore;
        private double maxScore = 1;

        public RedScoreGraph()
        {
            InitializeComponent();

            this.DataContextChanged += (o, e) =>
            {
                // An XmlDocument or a null context leaves the graph unchanged.
                if (DataContext is null || DataContext is XmlDocument)
                    return;

                // A single node is used directly; otherwise the context is treated as a node
                // collection and only its first element is drawn.
                var node = DataContext is XmlNode ? DataContext as XmlElement : (DataContext as ICollection<XmlNode>).First() as XmlElement;
                var badNode = node.SelectSingleNode("class[@id='bad']") as XmlElement;
                var goodNode = node.SelectSingleNode("class[@id='good']") as XmlElement;
                var badPoints = ParseScores(badNode.InnerText);
                var goodPoints = ParseScores(goodNode.InnerText);

                // Supervised mode is read from the tool element two levels above this node and
                // fixes the range to 0 to 1.
                var is_supervised_mode = node.SelectSingleNode("../../tool/@supervised_mode").Value == "true";

                if (is_supervised_mode)
                {
                    minScore = 0;
                    maxScore = 1;
                }
                else
                {
                    // Capacity includes two extra slots for the threshold bounds, so the range
                    // always contains the current threshold.
                    var allPoints = new List<double>(goodPoints.Count + badPoints.Count + 2);
                    allPoints.AddRange(goodPoints);
                    allPoints.AddRange(badPoints);

                    var initialThreshold = Interval.Parse(node.GetAttribute("threshold"), CultureInfo.InvariantCulture);
                    allPoints.Add(initialThreshold.Lower);
                    allPoints.Add(initialThreshold.Upper);

                    minScore = allPoints.Min();
                    maxScore = allPoints.Max();

                    // Pads 5% on each side: scores from 0.2 to 0.8 give a margin of 0.6 and a
                    // range of 0.17 to 0.83.
                    var margin = maxScore - minScore;
                    minScore -= 0.05 * margin;
                    maxScore += 0.05 * margin;
                }

                // Axis labels use one decimal place.
                xAxisStart.Text = minScore.ToString("0.0");
                xAxisEnd.Text = maxScore.ToString("0.0");

                positivePolygon.Points.Clear();
                // A single bad score is drawn as a vertical edge from bottom (y 100) to top (y 0).
                if (badPoints.Count == 1)
                {
                    positivePolygon.Points.Add(new Point(unscale(badPoints[0]), 100));
                    positivePolygon.Points.Add(new Point(unscale(badPoints[0]), 0));
                }
                else
                {
                    for (var i = 0; i < badPoints.Count; i++)
                    {
                        // The i-th score gets y = 100 - 100 * i / (n - 1), so three scores land at
                        // 100, 50 and 0; with no scores the loop adds nothing.
                        positivePolygon.Points.Add(new Point(unscale(badPoints[i]), 100 - 100.0 * i / (badPoints.Count - 1)));
                    }
                }
                // Closes the bad-score shape along the right edge of the canvas.
                positivePolygon.Points.Add(new Point(100, 0));
                positivePolygon.Points.Add(new Point(100, 100));

                negativePolygon.Points.Clear();
                // The good-score shape starts from the left edge, and its points run from top to
                // bottom, the reverse of the bad shape.
                negativePolygon.Points.Add(new Point(0, 100));
                negativePolygon.Points.Add(new Point(0, 0));
                if (goodPoints.Count == 1)
                {
                    negativePolygon.Points.Add(new Point(unscale(goodPoints[0]), 0));
                    negativePolygon.Points.Add(new Point(unscale(goodPoints[0]), 100));
                }
                else
                {
                    for (var i = 0; i < goodPoints.Count; i++)
                    {
                        negativePolygon.Points.Add(new Point(unscale(goodPoints[i]), 100.0 * i / (goodPoints.Count - 1)));
                    }
                }

                // Splitting "[0.3,0.7]" on the brackets and comma gives "", "0.3", "0.7", "", so
                // the bounds sit at indices 1 and 2.
                var threshold = node.SelectSingleNode("@threshold").Value.Split('[', ',', ']');
                double lowerVal = double.Parse(threshold[1], CultureInfo.InvariantCulture);
                double upperVal = double.Parse(threshold[2], CultureInfo.InvariantCulture);
                lowerThreshold.Tag = lowerVal.ToString("0.00");
                upperThreshold.Tag = upperVal.ToString("0.00");

                // Converts to canvas units: with a range of 0 to 1, 0.3 becomes 30.
                lowerVal = unscale(lowerVal);
                upperVal = unscale(upperVal);

                Canvas.SetLeft(lowerThreshold, lowerVal);
                Canvas.SetLeft(upperThreshold, upperVal);

                Canvas.SetLeft(grayZone, lowerVal);
                grayZone.Width = upperVal - lowerVal;
            };
        }

        public event RoutedEventHandler ThresholdChanged
        {
            add => AddHandler(ThresholdChangedEvent, value);
            remove => RemoveHandler(ThresholdChangedEvent, value);
        }

        /// <summary>
        /// Each drag step moves the thumb by the horizontal change and relabels it with the
        /// matching score.
        /// </summary>
        private void ThresholdThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var thumb = sender as FrameworkElement;
            Canvas.SetLeft(thumb, Canvas.GetLeft(thumb) + e.HorizontalChange);
            thumb.Tag = scale(Canvas.GetLeft(thumb)).ToString("0.00");

            // The gray zone spans the gap between the thumbs and starts at whichever thumb is
            // further left, so it stays correct when they cross.
            grayZone.Width = Math.Abs(Canvas.GetLeft(upperThreshold) - Canvas.GetLeft(lowerThreshold));
            if (Canvas.GetLeft(upperThreshold) >= Canvas.GetLeft(lowerThreshold))
            {
                Canvas.SetLeft(grayZone, Canvas.GetLeft(lowerThreshold));
            }
            else
            {
                Canvas.SetLeft(grayZone, Canvas.GetLeft(upperThreshold));
            }

            e.Handled = true;
        }

        private void RaiseThresholdChangedEvent(Interval threshold)
        {
            var newEventArgs = new ThresholdChangedEventArgs(ThresholdChangedEvent, threshold);
            RaiseEvent(newEventArgs);
        }

        private void ThresholdThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            var lower = Canvas.GetLeft(lowerThreshold);
            var upper = Canvas.GetLeft(upperThreshold);

            // Canvas.GetLeft gives NaN until a position is set, which happens only after a data
            // context has been drawn.
            if (double.IsNaN(lower) || double.IsNaN(upper))
                return;

            var newThreshold = new Interval(scale(lower), scale(upper));

            RaiseThresholdChangedEvent(newThreshold);

            e.Handled = true;
        }

        /// <summary>
        /// Maps canvas units from 0 to 100 onto scores: with a range of 0.17 to 0.83, 50 maps to
        /// 0.5; unscale below is its inverse.
        /// </summary>
        private double scale(double value) => minScore + value * (maxScore - minScore) / 100;

        private double unscale(double value) => (value - minScore) / (maxScore - minScore) * 100;

        /// <summary>
        /// Splits on single spaces and skips the empty entries left by repeated spaces; parsing
        /// uses the invariant culture, so '.' is the decimal mark, and an empty string yields an
        /// empty list.
        /// </summary>
        private List<double> ParseScores(string points)
        {
            var ret = new List<double>();
            foreach (var item in points.Split(' '))
            {
                if (item != "")
                    ret.Add(double.Parse(item, CultureInfo.InvariantCulture));
            }
            return ret;
        }
    }
}
