/*
 * Draws an ROC plot from an XML report element whenever the control's DataContext changes. The
 * handler reads the 'bad' and 'good' class children, parses their space-separated scores into
 * lists, and traces a polygon on a 100-by-100 canvas. It then places two threshold markers from
 * each class's prediction counts, with tooltips, and shows the AUC label when the report has one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xml;

namespace BeldeVia.Training.UI
{
    using Point = System.Windows.Point;

    /// <summary>
    /// Interaction logic for RedROCGraph.xaml
    /// </summary>
    public partial class RedRocGraph : UserControl
    {
        public RedRocGraph()
        {
            this.InitializeComponent();

            // The whole plot is rebuilt on each DataContext change, so the element or node
            // collection assigned as DataContext must already be complete.
            this.DataContextChanged += (o, e) =>
            {
                if (this.DataContext == null)
                    return;
                if (this.DataContext is XmlDocument)
                    return;
                // A node collection contributes only its first node. Either way the result must be
                // an element with both class children, or the lines below throw.
                XmlElement report = this.DataContext is XmlNode ? this.DataContext as XmlElement : (this.DataContext as ICollection<XmlNode>).First() as XmlElement;
                XmlElement badRoc = report.SelectSingleNode("class[@id='bad']") as XmlElement;
                XmlElement goodRoc = report.SelectSingleNode("class[@id='good']") as XmlElement;

                
                List<double> badScores = ParseScores(badRoc.InnerText);
                List<double> goodScores = ParseScores(goodRoc.InnerText);

                if (report.HasAttribute("auc"))
                {
                    double auc = double.Parse(report.GetAttribute("auc"), CultureInfo.InvariantCulture);
                    aucLabel.Text = BeldeVia.Training.UI.Properties.Resources.AUC + auc.ToString("0.00#");
                }
                else
                {
                    aucLabel.Text = "";
                }

                // The points are cleared first so the outline from an earlier report doesn't
                // remain.
                rocPolygon.Points.Clear();
                if (goodScores.Count > 0 && badScores.Count > 0)
                {
                    rocPolygon.Points.Add(new Point(100.0, 0));

                    int g = 0;
                    int b = 0;
                    // Walks both lists together as in a merge, advancing whichever current score
                    // is lower; ties advance bad. For example, good [0.1, 0.5] and bad [0.3] give
                    // (50,0), then (50,100).
                    while (g < goodScores.Count && b < badScores.Count)
                    {
                        if (goodScores[g] < badScores[b])
                            ++g;
                        else
                            ++b;
                        rocPolygon.Points.Add(new Point(100.0 - 100.0 * g / goodScores.Count, 100.0 * b / badScores.Count));
                    }
                    // These two corners close the shape along the top and right edges so the area
                    // under the curve fills.
                    rocPolygon.Points.Add(new Point(0, 100.0));
                    rocPolygon.Points.Add(new Point(100.0, 100.0));

                    int lowerPredBad = int.Parse(goodRoc.GetAttribute("pred_bad"));
                    int lowerPredInter = int.Parse(goodRoc.GetAttribute("pred_inter"));
                    int lowerPredGood = int.Parse(goodRoc.GetAttribute("pred_good"));
                    int lowerTotal = int.Parse(goodRoc.GetAttribute("count"));

                    int upperPredBad = int.Parse(badRoc.GetAttribute("pred_bad"));
                    int upperPredInter = int.Parse(badRoc.GetAttribute("pred_inter"));
                    int upperPredGood = int.Parse(badRoc.GetAttribute("pred_good"));
                    int upperTotal = int.Parse(badRoc.GetAttribute("count"));
                    
                    // The lower threshold counts 'inter' predictions as bad, and the upper counts
                    // only 'bad'. For example, good count 10 with pred_bad 1 and pred_inter 2
                    // gives lowerFP 0.3, which places the marker at left 30.
                    double lowerFP = (double)(lowerPredBad + lowerPredInter) / (double)lowerTotal;
                    double lowerTP = (double)(upperPredBad + upperPredInter) / (double)upperTotal;

                    double upperFP = (double)lowerPredBad / (double)lowerTotal;
                    double upperTP = (double)upperPredBad / (double)upperTotal;

                    

                    Canvas.SetLeft(lowerThreshold, 100.0 * lowerFP);
                    Canvas.SetLeft(upperThreshold, 100.0 * upperFP);
                    // Canvas y grows downward, so a TP of 0.8 becomes top 20.
                    Canvas.SetTop(lowerThreshold, 100.0 * (1.0 - lowerTP));
                    Canvas.SetTop(upperThreshold, 100.0 * (1.0 - upperTP));



                    

                    lowerThreshold.ToolTip = String.Format(global::BeldeVia.Training.UI.Properties.Resources._00TruePositive10FalsePositive, lowerTP, lowerFP);
                    upperThreshold.ToolTip = String.Format(global::BeldeVia.Training.UI.Properties.Resources._00TruePositive10FalsePositive, upperTP, upperFP);
                }
                else
                {
                    // With no scores, both markers are moved above the visible area.
                    Canvas.SetTop(lowerThreshold, -100.0);
                    Canvas.SetTop(upperThreshold, -100.0);
                }
            };
        }

        /// <summary>
        /// Splits on single spaces and skips the empty pieces that repeated spaces leave. Values
        /// are parsed with the invariant culture, so a malformed value throws.
        /// </summary>
        private List<double> ParseScores(string points)
        {
            List<double> ret = new List<double>();

            string[] vals = points.Split(new char[] { ' ' });
            foreach (string val in vals)
            {
                if (val != "")
                {
                    ret.Add(double.Parse(val, CultureInfo.InvariantCulture));
                }
            }

            return ret;
        }
    }
}
