/*
 * Builds and updates OxyPlot chart models for timing results. InitLinePlot and InitBoxPlot create
 * a model with axes at index 0 (bottom) and 1 (left) and a single series at index 0. AddForLine,
 * AddForBox and Clear then work on that series and on axis 1. MoveLeft, MoveRight and ZoomGraph
 * instead change the range of axis 0, kept inside 0 to 1, copy the new range into the annotations
 * tagged Threshold, B, Avg and Min, and redraw. Every method reads axes and series by position, so
 * a model passed in must have the expected types at those indices.
 */
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Legends;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AutomaticTest.Core
{
    /// <summary>
    /// Holds no state; every method works only on the PlotModel passed in, so one instance can
    /// serve any number of charts.
    /// </summary>
    public class GraphService
    {
        public GraphService() { }
        /// <summary>
        /// Chart Xaxis move left.
        /// </summary>
        public void MoveLeft(PlotModel plot, bool flag)
        {
            // Shifts the window of axis 0 by 0.05 toward 0 without changing its width. It then
            // pushes the new range into the tagged annotations so they draw against it. flag is
            // copied unchanged into each annotation's ZoomMode.
            var axis = plot.Axes[0] as LinearAxis;
            double leftControl = axis.Minimum;
            // The shift only happens when the new minimum stays at or above 0: 0.30..0.70 becomes
            // 0.25..0.65, while 0.03..0.43 stays put. An unset Minimum is NaN in OxyPlot, so the
            // comparison fails and the axis does not move. The annotations are updated even when
            // no shift occurs.
            if (leftControl - 0.05 >= 0)
            {
                axis.Minimum -= 0.05;
                axis.Maximum -= 0.05;
            }
            // Width of the visible range, e.g. 0.65 - 0.25 = 0.40, passed to every annotation as
            // Rate.
            double rate = axis.Maximum - axis.Minimum;
            // With exactly 10 annotations, the three score annotations are updated along with the
            // threshold one. Any other count updates only the threshold annotation.
            if (plot.Annotations.Count == 10)
            {
                // These new instances are kept only if no matching tagged annotation is found. In
                // that case the values below land on objects that are not in the plot and change
                // nothing on screen.
                var thresholdControl = new CustomTextAnnotation();
                var graph1 = new ScoreAnnotation();
                var graph2 = new ScoreAnnotation();
                var graph3 = new ScoreAnnotation();
                // Takes the first CustomTextAnnotation whose Tag is Threshold and stops searching.
                for (int i = 0; i < plot.Annotations.Count; i++)
                {
                    var element = plot.Annotations[i] as CustomTextAnnotation;
                    if (element != null)
                    {
                        if (element.Tag != null)
                        {
                            if (element.Tag == "Threshold")
                            {
                                thresholdControl = element;
                                break;
                            }
                        }
                    }
                }
                // Unlike the threshold search, this loop runs to the end, so if two annotations
                // share a tag the last one wins. Annotations with other tags are skipped.
                for (int i = 0; i < plot.Annotations.Count; i++)
                {
                    var element = plot.Annotations[i] as ScoreAnnotation;
                    if (element != null)
                    {
                        if (element.Tag != null)
                        {
                            if (element.Tag == "B")
                            {
                                graph1 = element;
                                continue;
                            }
                            else if (element.Tag == "Avg")
                            {
                                graph2 = element;
                                continue;
                            }
                            else if (element.Tag == "Min")
                            {
                                graph3 = element;
                                continue;
                            }
                        }
                    }
                }
                // All four annotations get the same zoom flag, range width and bounds, read from
                // the axis after the shift.
                thresholdControl.ZoomMode = flag;
                graph1.ZoomMode = flag;
                graph2.ZoomMode = flag;
                graph3.ZoomMode = flag;
                thresholdControl.Rate = rate;
                graph1.Rate = rate;
                graph2.Rate = rate;
                graph3.Rate = rate;
                thresholdControl.Min = axis.Minimum;
                graph1.Min = axis.Minimum;
                graph2.Min = axis.Minimum;
                graph3.Min = axis.Minimum;
                thresholdControl.Max = axis.Maximum;
                graph1.Max = axis.Maximum;
                graph2.Max = axis.Maximum;
                graph3.Max = axis.Maximum;
            }
            else
            {
                var thresholdControl = new CustomTextAnnotation();
                for (int i = 0; i < plot.Annotations.Count; i++)
                {
                    var element = plot.Annotations[i] as CustomTextAnnotation;
                    if (element != null)
                    {
                        if (element.Tag != null)
                        {
                            if (element.Tag == "Threshold")
                            {
                                thresholdControl = element;
                                break;
                            }
                        }
                    }
                }
                thresholdControl.ZoomMode= flag;
                thresholdControl.Rate = rate;
                thresholdControl.Min = axis.Minimum;
                thresholdControl.Max = axis.Maximum;
            }
            // Redraws with a data update so the axis and annotations show the new range.
            plot.InvalidatePlot(true);
        }
        /// <summary>
        /// Chart Xaxis Move right.
        /// </summary>
        public void MoveRight(PlotModel plot, bool flag)
        {
            // Mirror of MoveLeft: shifts the window of axis 0 by 0.05 toward 1, keeping its width,
            // then updates the same annotations in the same way.
            var axis = plot.Axes[0] as LinearAxis;
            double leftControl = axis.Maximum;
            // Shifts only when the new maximum stays at or below 1: 0.50..0.90 becomes 0.55..0.95,
            // while 0.60..0.98 stays put.
            if (leftControl + 0.05 <= 1)
            {
                axis.Maximum += 0.05;
                axis.Minimum += 0.05;
            }
            // Range width used as Rate, e.g. 0.95 - 0.55 = 0.40.
            double rate = axis.Maximum - axis.Minimum;
            // Same 10-annotation rule as MoveLeft: only then are the B, Avg and Min annotations
            // updated too.
            if (plot.Annotations.Count == 10)
            {
                var thresholdControl = new CustomTextAnnotation();
                var graph1 = new ScoreAnnotation();
                var graph2 = new ScoreAnnotation();
                var graph3 = new ScoreAnnotation();
                for (int i = 0; i < plot.Annotations.Count; i++)
                {
                    var element = plot.Annotations[i] as CustomTextAnnotation;
                    if (element != null)
                    {
                        if (element.Tag != null)
                        {
                            if (element.Tag == "Threshold")
                            {
                                thresholdControl = element;
                                break;
                            }
                        }
                    }
                }
                // A later annotation with the same tag replaces an earlier match.
                for (int i = 0; i < plot.Annotations.Count; i++)
                {
                    var element = plot.Annotations[i] as ScoreAnnotation;
                    if (element != null)
                    {
                        if (element.Tag != null)
                        {
                            if (element.Tag == "B")
                            {
                                graph1 = element;
                                continue;
                            }
                            else if (element.Tag == "Avg")
                            {
                                graph2 = element;
                                continue;
                            }
                            else if (element.Tag == "Min")
                            {
                                graph3 = element;
                                continue;
                            }
                        }
                    }
                }
                thresholdControl.ZoomMode = flag;
                graph1.ZoomMode = flag;
                graph2.ZoomMode = flag;
                graph3.ZoomMode = flag;
                thresholdControl.Rate = rate;
                graph1.Rate = rate;
                graph2.Rate = rate;
                graph3.Rate = rate;
                thresholdControl.Min = axis.Minimum;
                graph1.Min = axis.Minimum;
                graph2.Min = axis.Minimum;
                graph3.Min = axis.Minimum;
                thresholdControl.Max = axis.Maximum;
                graph1.Max = axis.Maximum;
                graph2.Max = axis.Maximum;
                graph3.Max = axis.Maximum;
            }
            else
            {
                var thresholdControl = new CustomTextAnnotation();
                for (int i = 0; i < plot.Annotations.Count; i++)
                {
                    var element = plot.Annotations[i] as CustomTextAnnotation;
                    if (element != null)
                    {
                        if (element.Tag != null)
                        {
                            if (element.Tag == "Threshold")
                            {
                                thresholdControl = element;
                                break;
                            }
                        }
                    }
                }
                thresholdControl.ZoomMode = flag;
                thresholdControl.Rate = rate;
                thresholdControl.Min = axis.Minimum;
                thresholdControl.Max = axis.Maximum;
            }
            plot.InvalidatePlot(true);
        }
        /// <summary>
        /// Chart zoom to the given scores.
        /// </summary>
        public void ZoomGraph(PlotModel plot, float min, float avg, float max, float threshold, bool flag)
        {
            // Sets axis 0 to the span of the four values plus a 0.1 margin on each side, clamped
            // to 0..1. It then updates the tagged annotations as MoveLeft does.
            var axis = plot.Axes[0] as LinearAxis;
            List<float> list = new List<float>();
            list.Add(min);
            list.Add(avg);
            list.Add(max);
            list.Add(threshold);
            // Both bounds come from all four inputs, so the threshold widens the range just as the
            // scores do.
            var maxValue = list.Max();
            var minValue = list.Min();
            // Worked example: inputs 0.35, 0.5, 0.62 and 0.4 give a minimum of 0.35 and a maximum
            // of 0.62, so the axis becomes about 0.25..0.72; the float inputs carry small rounding
            // into the double results. A minimum of 0.05 would clamp to 0, and a maximum of 0.95
            // to 1.
            if (minValue == 0)
            {
                axis.Minimum = minValue;
            }
            else
            {
                if (minValue - 0.1 >= 0)
                {
                    axis.Minimum = minValue - 0.1;
                }
                else
                {
                    axis.Minimum = 0;
                }
            }
            if (maxValue == 1)
            {
                axis.Maximum = maxValue;
            }
            else
            {
                if (maxValue + 0.1 <= 1)
                {
                    axis.Maximum = maxValue + 0.1;
                }
                else
                {
                    axis.Maximum = 1;
                }
            }
            // Width of the new range, about 0.47 in the example above.
            double rate = axis.Maximum - axis.Minimum;
            // Here the score annotations are updated only when the plot holds exactly 4
            // annotations. Other counts update just the threshold annotation.
            if (plot.Annotations.Count == 4)
            {
                var thresholdControl = new CustomTextAnnotation();
                var graph1 = new ScoreAnnotation();
                var graph2 = new ScoreAnnotation();
                var graph3 = new ScoreAnnotation();
                for (int i = 0; i < plot.Annotations.Count; i++)
                {
                    var element = plot.Annotations[i] as CustomTextAnnotation;
                    if (element != null)
                    {
                        if (element.Tag != null)
                        {
                            if (element.Tag == "Threshold")
                            {
                                thresholdControl = element;
                                break;
                            }
                        }
                    }
                }
                // As in the move methods, a later annotation with the same tag replaces an earlier
                // one.
                for (int i = 0; i < plot.Annotations.Count; i++)
                {
                    var element = plot.Annotations[i] as ScoreAnnotation;
                    if (element != null)
                    {
                        if (element.Tag != null)
                        {
                            if (element.Tag == "B")
                            {
                                graph1 = element;
                                continue;
                            }
                            else if (element.Tag == "Avg")
                            {
                                graph2 = element;
                                continue;
                            }
                            else if (element.Tag == "Min")
                            {
                                graph3 = element;
                                continue;
                            }
                        }
                    }
                }
                thresholdControl.ZoomMode = flag;
                graph1.ZoomMode = flag;
                graph2.ZoomMode = flag;
                graph3.ZoomMode = flag;
                thresholdControl.Rate = rate;
                graph1.Rate = rate;
                graph2.Rate = rate;
                graph3.Rate = rate;
                thresholdControl.Min = axis.Minimum;
                graph1.Min= axis.Minimum;
                graph2.Min= axis.Minimum;
                graph3.Min= axis.Minimum;
                thresholdControl.Max = axis.Maximum;
                graph1.Max= axis.Maximum;
                graph2.Max= axis.Maximum;
                graph3.Max= axis.Maximum;
            }
            else
            {
                var thresholdControl = new CustomTextAnnotation();
                for (int i = 0; i < plot.Annotations.Count; i++)
                {
                    var element = plot.Annotations[i] as CustomTextAnnotation;
                    if (element != null)
                    {
                        if (element.Tag != null)
                        {
                            if (element.Tag == "Threshold")
                            {
                                thresholdControl = element;
                                break;
                            }
                        }
                    }
                }
                thresholdControl.ZoomMode = flag;
                thresholdControl.Rate = rate;
                thresholdControl.Min = axis.Minimum;
                thresholdControl.Max= axis.Maximum;
            }
            plot.InvalidatePlot(true);
        }
        /// <summary>
        /// Chart clear.
        /// </summary>
        public void Clear(PlotModel model)
        {
            // Compares exact runtime types, so a subclass of LineSeries or BoxPlotSeries is left
            // untouched. Only the data is removed; the axes keep their ranges and InvalidatePlot
            // is not called here.
            if (model.Series[0].GetType() == typeof(LineSeries))
            {
                LineSeries line = model.Series[0] as LineSeries;
                line.Points.Clear();
            }
            if (model.Series[0].GetType() == typeof(BoxPlotSeries))
            {
                BoxPlotSeries box = model.Series[0] as BoxPlotSeries;
                box.Items.Clear();
            }
        }
        /// <summary>
        /// BoxPlot Chart initialize.
        /// </summary>
        public PlotModel InitBoxPlot()
        {
            // Legend settings are filled in, but IsLegendVisible is false, so no legend is drawn
            // unless that flag is turned on.
            var plot = new PlotModel
            {
                IsLegendVisible = false,
                PlotAreaBorderColor = OxyColors.Gray,
            };
            plot.Legends.Add(new Legend
            {
                LegendSymbolLength = 15,
                LegendOrientation = LegendOrientation.Horizontal,
                LegendPlacement = LegendPlacement.Outside,
                LegendPosition = LegendPosition.TopRight,
                LegendBackground = OxyColor.FromAColor(200, OxyColors.White),
                LegendBorder = OxyColors.Black,
            });

            // Zoom and pan are disabled on both axes, so their ranges change only through code
            // such as AddForBox.
            var xaxis = new LinearAxis()
            {
                Title = "Index",
                TitleColor = OxyColors.Gray,
                Key = "x",
                Position = AxisPosition.Bottom,
                MajorGridlineStyle = LineStyle.Dot,
                MajorGridlineColor = OxyColors.Gray,
                TicklineColor = OxyColors.Gray,
                TextColor = OxyColors.LightGray,
                IsZoomEnabled = false,
                IsPanEnabled = false,
            };
            var yaxis = new LinearAxis()
            {
                Title = "Times (msec)",
                TitleColor = OxyColors.Gray,
                Position = AxisPosition.Left,
                Key = "y",
                MajorGridlineStyle = LineStyle.Dot,
                MajorGridlineColor = OxyColors.Gray,
                TickStyle = TickStyle.None,
                TextColor = OxyColors.LightGray,
                IsZoomEnabled = false,
                IsPanEnabled = false,
            };
            // Insertion order fixes the indices the other methods rely on: x axis at 0, y axis at
            // 1.
            plot.Axes.Add(xaxis);
            plot.Axes.Add(yaxis);

            // The only series, at index 0, which AddForBox and Clear look up by position.
            var series = new BoxPlotSeries
            {
                Stroke = OxyColors.OrangeRed,
                ShowBox = true,
                Fill = OxyColors.White,
                StrokeThickness = 1.0,
            };
            plot.Series.Add(series);

            return plot;
        }
        /// <summary>
        /// Line Chart initialize.
        /// </summary>
        public PlotModel InitLinePlot()
        {
            // Same layout as InitBoxPlot, with a LineSeries at index 0 instead of box plots.
            var plot = new PlotModel
            {
                IsLegendVisible = false,
                PlotAreaBorderColor = OxyColors.Gray,
            };
            plot.Legends.Add(new Legend
            {
                LegendSymbolLength = 15,
                LegendOrientation = LegendOrientation.Horizontal,
                LegendPlacement = LegendPlacement.Outside,
                LegendPosition = LegendPosition.TopRight,
                LegendBackground = OxyColor.FromAColor(200, OxyColors.White),
                LegendBorder = OxyColors.Black,
            });

            var xaxis = new LinearAxis()
            {
                Title = "Index",
                TitleColor = OxyColors.Gray,
                Key = "x",
                Position = AxisPosition.Bottom,
                MajorGridlineStyle = LineStyle.Dot,
                MajorGridlineColor = OxyColors.Gray,
                TicklineColor = OxyColors.Gray,
                TextColor = OxyColors.LightGray,
                IsZoomEnabled = false,
                IsPanEnabled = false,
            };

            // Added before the y axis, so it lands at index 0 and the time axis at index 1.
            plot.Axes.Add(xaxis);

            var yaxis = new LinearAxis()
            {
                Title = "Time (msec)",
                TitleColor = OxyColors.Gray,
                Position = AxisPosition.Left,
                Key = "y",
                MajorGridlineStyle = LineStyle.Dot,
                MajorGridlineColor = OxyColors.Gray,
                TickStyle = TickStyle.None,
                TextColor = OxyColors.LightGray,
                IsZoomEnabled = false,
                IsPanEnabled = false,
            };

            plot.Axes.Add(yaxis);

            var series = new LineSeries
            {
                Color = OxyColors.OrangeRed,
                StrokeThickness = 1.0,
            };
            plot.Series.Add(series);
            return plot;
        }
        /// <summary>
        /// Line Chart draw data plot.
        /// </summary>
        public void AddForLine(PlotModel plot, List<DataPoint> pts,double min,double max)
        {
            // Replaces all points of series 0 with pts in their given order. It sets axis 1, the
            // left time axis in plots from InitLinePlot, to min-100..max+100; e.g. min 250 and max
            // 400 give 150..500. If series 0 is not a LineSeries, nothing changes.
            LineSeries line = plot.Series[0] as LineSeries;
            LinearAxis xaxis = plot.Axes[1] as LinearAxis;
            if (line != null)
            {
                line.Points.Clear();
                pts.ForEach(element => { line.Points.Add(element); });
                xaxis.Minimum = min-100;
                xaxis.Maximum = max+100;
            }
        }

        /// <summary>
        /// Returns the median of a sorted copy, so the caller's sequence is not reordered. An odd
        /// count takes the middle item ([1,3,9] gives 3); an even count averages the two middle
        /// items ([1,2,3,4] gives 2.5). At least one value is needed, because an empty input
        /// reaches the even branch and indexing throws.
        /// </summary>
        private static double GetMedian(IEnumerable<double> values)
        {
            var half = new List<double>(values);
            half.Sort();
            var count = half.Count;
            if (count % 2 == 1)
            {
                return half[(count - 1) / 2];
            }
            else
            {
                return 0.5 * half[count / 2] + 0.5 * half[(count / 2) - 1];
            }
        }
        /// <summary>
        /// BoxPlot Chart draw data plot.
        /// </summary>
        public void AddForBox(PlotModel model, List<double> values)
        {
            // Adds one box built from values as the next item of series 0 and sets axis 1 to the
            // whisker range plus 10 on each side. values must be non-empty, or GetMedian throws.
            BoxPlotSeries box = model.Series[0] as BoxPlotSeries;
            LinearAxis xaxis = model.Axes[1] as LinearAxis;
            if (box != null)
            {
                // Sorts the caller's list in place, so the caller sees it reordered afterward. The
                // sort is what makes Take and Skip below select the lower and upper halves.
                values.Sort();
                var median = GetMedian(values);
                // 1 for an odd count and 0 for an even one; with an odd count the median value is
                // included in both halves.
                var even = values.Count % 2;
                // Worked example with [1,2,3,4,100]: even is 1, Take(3) gives [1,2,3] so q1 = 2,
                // and Skip(2) gives [3,4,100] so q3 = 4.
                var q1 = GetMedian(values.Take((values.Count + even) / 2));
                var q3 = GetMedian(values.Skip((values.Count - even) / 2));
                // Continuing: iqr is 2 and the upper fence is 7, so the upper whisker is the
                // largest value up to 7. That is 4, which leaves 100 outside. A lower fence of -1
                // gives a lower whisker of 1.
                var iqr = q3 - q1;
                var upperFence = q3 + (1.5 * iqr);
                var upperWhisker = values.Where(v => v <= upperFence).Max();
                var lowerFence = q1 - (1.5 * iqr);
                var lowerWhisker = values.Where(v => v >= lowerFence).Min();
                // The axis range follows only this call's whiskers, -9..14 in the example, so
                // boxes added earlier may fall outside it.
                xaxis.Minimum = lowerWhisker-10;
                xaxis.Maximum = upperWhisker + 10;
                // Boxes are placed at X = 1, 2, 3 and so on, in the order they are added.
                var index = box.Items.Count;
                box.Items.Add(new BoxPlotItem(index + 1, lowerWhisker, q1, median, q3, upperWhisker));
            }

        }
    }
}
