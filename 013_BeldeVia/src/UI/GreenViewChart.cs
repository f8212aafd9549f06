/*
 * Turns a sequence of tags into a pie chart, where each tag becomes a filled wedge whose angle is
 * its Score as a fraction of a full turn. Each wedge is coloured from the tag's Color string and
 * carries a tooltip with its name and percentage. The chart is rebuilt only when TagsWithColor is
 * assigned, and only if the DataContext is an IGreenViewOverlayViewModel whose view is exclusive;
 * otherwise the Viewbox is emptied. The Viewbox scales the 2 by 2 canvas holding the unit-radius
 * pie to whatever space it gets.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using BeldeVia;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.UI
{
    public class GreenViewChart : Viewbox
    {
        public static readonly DependencyProperty TagsWithColorProperty =
            DependencyProperty.Register(
                "TagsWithColor", typeof(IEnumerable<ITag>), typeof(GreenViewChart),
                new FrameworkPropertyMetadata((IEnumerable<ITag>)null,
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(PropertyChangedCallback)));

        public IEnumerable<ITag> TagsWithColor
        {
            get => (IEnumerable<ITag>)GetValue(TagsWithColorProperty);
            set => SetValue(TagsWithColorProperty, value);
        }

        private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = (GreenViewChart)d;
            var viewModel = view.DataContext as IGreenViewOverlayViewModel;
            // Comparing Exclusive with != true also catches a missing view model or view, because
            // the null-conditional chain then yields null.
            if (e.NewValue == null || viewModel?.GetView()?.Exclusive != true)
            {
                view.Child = null;
                return;                
            }

            var tags = (IEnumerable<ITag>)e.NewValue;
            
            // The translate moves the circle's centre from (0, 0) to the middle of the 2 by 2
            // canvas, so the unit circle spans the whole canvas.
            var canvas = new Canvas
            {
                Width = 2,
                Height = 2,
                RenderTransform = new TranslateTransform(1, 1),
            };
                
            double cumScore = 0;
            var center = new Point(0, 0);
            // Wedges start at the top of the circle; since y grows downward, (0, -1) is twelve
            // o'clock.
            var p = center + new Vector(0, -1);
            foreach (var t in tags)
            {
                // The running total sets each wedge's end angle, so wedges follow one another
                // clockwise: for scores 0.25 then 0.5, the first ends at (1, 0), three o'clock,
                // and the second at (-1, 0), nine o'clock.
                cumScore += t.Score;
                var p2 = center+ new Vector(
                    Math.Sin(cumScore*Math.PI*2),
                    -Math.Cos(cumScore*Math.PI*2));
    
                var path = new Path 
                { 
                    Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(t.Color))
                };
                // A score of exactly 1 would make the arc start and end at the same point and draw
                // nothing, so a full circle is used instead. Otherwise the wedge runs from the
                // centre out to the previous end point, along a clockwise arc, and back, with the
                // large-arc flag set for more than half a turn.
                path.Data = t.Score != 1 ? new PathGeometry 
                { 
                    Figures = new PathFigureCollection 
                    {
                        new PathFigure{
                            StartPoint = center.wpf(),
                            Segments = new PathSegmentCollection{
                                new LineSegment(p.wpf(), false),
                                new ArcSegment(p2.wpf(), new System.Windows.Size(1, 1), 0, t.Score>0.5, SweepDirection.Clockwise, false),
                                new LineSegment(center.wpf(), false), 
                            }
                        }
                    }
                } : new EllipseGeometry(new System.Windows.Point(0, 0), 1, 1);
                // P1 formats the score as a percentage with one decimal, so 0.25 shows as 25.0
                // with the culture's percent sign.
                path.ToolTip= $"{t.Name} {t.Score:P1}";
                        
                // The next wedge begins where this one ended.
                p = p2;
                        
                canvas.Children.Add(path);
            }

            // An empty tag sequence leaves the canvas without wedges, so the child is cleared
            // instead of showing an empty canvas.
            if (canvas.Children.Count==0)
            {
                view.Child = null;
            }
            else
            {
                view.Child = canvas;
            }
        }
    }
}
