/*
 * Exposes a view's tag scores to WPF bindings. It covers a mismatch flag, the joined label text,
 * tag lists split at the view's threshold, and a pie chart of colored tags. Every property is
 * computed on read from View and LabeledView, so Update only raises change notifications for them.
 * Setting Label writes through to the database rather than storing anything here, and KnownLabels
 * reads the database summary on each access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Media;
using System.Windows.Controls;
using BeldeVia.Training;
using System.Windows;
using System.Xml;
using System.Windows.Shapes;

namespace BeldeVia.UI
{
    public class GreenViewModel : ViewModel
    {
        public GreenViewModel(DrawingContext context) : base(context)
        {
        }

        #region View

        new public IGreenView View
        {
            get { return base.View as IGreenView; }
            set { base.View = value; }
        }

        #region Overrides

        public override void Update()
        {
            // These names must match the computed properties below, or the bindings will show
            // stale values after the view changes.
            RaisePropertyChanged("Scale");
            RaisePropertyChanged("Mismatch");
            RaisePropertyChanged("Label");
            RaisePropertyChanged("TagsAboveThreshold");
            RaisePropertyChanged("TagsBelowThreshold");
            RaisePropertyChanged("Chart");
        }

        #endregion
        
        public IGreenLabeledView LabeledView
        {
            get { return View as IGreenLabeledView; }
        }

        #endregion

        #region Properties

        public bool Mismatch
        {
            get
            {
                // True only when the top-scoring tag clears the threshold but is missing from the
                // labeled tags. For example, with a best tag scoring 0.8, a threshold of 0.5 and
                // labels not containing that tag, it is true.
                return View.Tags.Count > 0 && LabeledView != null && !LabeledView.LabeledTags.Contains(View.BestTag.Name) && View.BestTag.Score > View.Threshold;
            }
        }

        #region Label

        public string Label
        {
            get
            {
                // An unlabeled view shows an empty label instead of null.
                if (LabeledView == null)
                    return "";

                var sb = new StringBuilder();
                foreach (var l in LabeledView.LabeledTags)
                {
                    if (sb.Length > 0) sb.Append(", ");
                    sb.Append(l);
                }
                return sb.ToString();
            }
            set
            {
                // The getter never reflects this assignment directly; the new text appears only
                // after the view is refreshed and Update raises Label again.
                var database = Context.Tool.Database as IGreenDatabase;
                try
                {
                    // Database errors of type BeldeVia.Exception are shown in a message box and
                    // the label is left as it was.
                    database.Tag(Context.ViewKey.ToFilterString(), value, false);
                }
                catch (BeldeVia.Exception e)
                {
                    MessageBox.Show(e.Message, BeldeVia.Training.UI.Properties.Resources.DatabaseCommands_Labeling, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        #endregion

        public IEnumerable<string> KnownLabels
        {
            get
            {
                var summary = Context.Tool.Database.Summary("");
                // Each tag element's name attribute becomes one known label; a missing attribute
                // yields an empty string.
                return summary.SelectNodes("/database_summary/tags/tag").Cast<XmlElement>().Select(e => e.GetAttribute("name"));
            }
        }
        #endregion
        #region Debug view

        public string TagsAboveThreshold
        {
            get
            {
                var sb = new StringBuilder();
                // Scores exactly at the threshold fall into the below list. Entries are ordered
                // highest first and formatted like "cat 73.4%" for a score of 0.734.
                foreach (var tag in View.Tags.Where(t => t.Score > View.Threshold).OrderByDescending(t => t.Score))
                {
                    if (sb.Length > 0) sb.Append(", ");
                    sb.AppendFormat("{0} {1:0.#%}", tag.Name, tag.Score);
                }
                return sb.ToString();
            }
        }

        public string TagsBelowThreshold
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var tag in View.Tags.Where(t => t.Score <= View.Threshold).OrderByDescending(t => t.Score))
                {
                    if (sb.Length > 0) sb.Append(", ");
                    sb.AppendFormat("{0} {1:0.#%}", tag.Name, tag.Score);
                }
                return sb.ToString();
            }
        }
        public Viewbox Chart
        {
            get
            {
                // Only exclusive views get a chart; otherwise no chart is drawn.
                if (!View.Exclusive) return null;

                // The 2×2 canvas shifted by (1,1) makes a unit circle centred on the origin fit
                // exactly, and the Viewbox scales it to the available space.
                var canv = new Canvas { Width = 2, Height = 2, RenderTransform = new TranslateTransform(1, 1) };
                double angle = 0;

                var center = new Point(0, 0);
                var start = center + new Vector(0, -1);
                // Each score is treated as a fraction of a full turn, measured clockwise from the
                // top. For scores 0.25 then 0.5, the first slice runs from (0,-1) to (1,0), and
                // the second runs from there to (-1,0) at angle 0.75.
                foreach (var tag in View.Tags.Where(x => x.Color != null))
                {
                    angle += tag.Score;
                    var end = center + new Vector(Math.Sin(angle * Math.PI * 2), -Math.Cos(angle * Math.PI * 2));
                    // The large-arc flag is set for slices over half the circle. A score of
                    // exactly 1 uses a full ellipse, because an arc whose start and end coincide
                    // would draw nothing.
                    canv.Children.Add(new Path { Fill = new SolidColorBrush((Color)ColorConverter.ConvertFromString(tag.Color)), Data = tag.Score != 1 ? new PathGeometry { Figures = new PathFigureCollection { new PathFigure { StartPoint = center, Segments = new PathSegmentCollection { new LineSegment(start, false), new ArcSegment(end, new Size(1, 1), 0, tag.Score > 0.5, SweepDirection.Clockwise, false), new LineSegment(center, false) } } } } : (Geometry)new EllipseGeometry(new Point(0, 0), 1, 1), ToolTip = string.Format("{0} {1:P1}", tag.Name, tag.Score) });
                    // The next slice starts where this one ended, so the slices tile the circle in
                    // order.
                    start = end;
                }
                // A view with no colored tags yields no chart.
                if (canv.Children.Count == 0) return null;
                return new Viewbox { Child = canv };
            }
        }

        #endregion

    }
}
