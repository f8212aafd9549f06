/*
 * Draws a ROC curve and two threshold markers from XML classification results each time the
 * control's DataContext changes. The handler takes an XML element, or the first node of a
 * collection, and reads bad and good score lists either from a "tags" element with exactly two
 * "tag" children or from "class" elements with ids "bad" and "good". ParseScores turns each
 * space-separated text into numbers, the two lists are merged into polygon points on a 100-unit
 * canvas, and the markers are placed from prediction counts or recall fractions. An "auc"
 * attribute, when present, is shown in a label.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml;
using System.Xml.XPath;
using BeldeVia.Training;
using BeldeVia.Training.UI.Properties;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for RocGraph.xaml
    /// </summary>
    public partial class RocGraph : UserControl
    {
        public RocGraph()
        {
            InitializeComponent();

            // All drawing happens in this handler; it rebuilds the polygon and markers from
            // scratch for every new DataContext.
            DataContextChanged += (o, e) =>
            {
                // A null or whole-document context leaves the current drawing unchanged.
                if (DataContext == null || DataContext is XmlDocument)
                    return;

                // An XmlNode context is used as the element itself; otherwise the first node of
                // the collection is used.
                var element = (DataContext is XmlNode) ? DataContext as XmlElement : (DataContext as ICollection<XmlNode>).First() as XmlElement;
                               
                // if not exactly two classifications, make invisible
                if ((element.Name == "tags" && element.SelectNodes("tag").Count != 2))
                {
                    // Collapsed rather than hidden, so the graph takes no layout space. The
                    // class-based form is not checked here.
                    Visibility = Visibility.Collapsed;
                    return;
                }
                Visibility = Visibility.Visible;

                // find bad and good scores
                var xmlBad = (element.Name == "tags" ? element.SelectSingleNode("tag[position()=1]") : element.SelectSingleNode("class[@id=\"bad\"]")) as XmlElement;
                // In the "tags" form the first tag is treated as the bad class and the second as
                // the good class, purely by position.
                var xmlGood = (element.Name == "tags" ? element.SelectSingleNode("tag[position()=2]") : element.SelectSingleNode("class[@id=\"good\"]")) as XmlElement;
                var badScores = ParseScores(xmlBad.InnerText);
                var goodScores = ParseScores(xmlGood.InnerText);
                if (element.HasAttribute("auc"))
                {
                    double auc = double.Parse(element.GetAttribute("auc"), CultureInfo.InvariantCulture);
                    // The "0.00#" format shows two or three decimals: 0.91234 becomes "0.912", 0.9
                    // becomes "0.90".
                    aucLabel.Text = Properties.Resources.AUC + auc.ToString("0.00#");
                }
                else
                {
                    aucLabel.Text = "";
                }

                rocPolygon.Points.Clear();
                // With either list empty no curve is drawn and both markers are moved above the
                // canvas to a top of -100.
                if (goodScores.Count > 0 && badScores.Count > 0)
                {
                    rocPolygon.Points.Add(new Point(100, 0));

                    // A single merge pass over both lists: each step advances past the smaller
                    // score (ties advance the bad list) and adds a point. Example: good [0.2,
                    // 0.8], bad [0.5] gives (50, 0) after the good 0.2, then (50, 100) after the
                    // bad 0.5, and the loop stops as the bad list is exhausted.
                    for (int i = 0, j = 0; i < goodScores.Count && j < badScores.Count;)
                    {
                        if (goodScores[i] < badScores[j])
                            ++i;
                        else
                            ++j;

                        rocPolygon.Points.Add(new Point(100 - 100.0 * i / goodScores.Count, 100.0 * j / badScores.Count));
                    }

                    // These two corners close the polygon so the region under the traced curve is
                    // filled.
                    rocPolygon.Points.Add(new Point(0, 100));
                    rocPolygon.Points.Add(new Point(100, 100));

                    double fpr;
                    double fnr;
                    double prefg;
                    double prefb;

                    if (element.Name != "tags")
                    {
                        // Count form: fnr is the share of good items predicted bad or
                        // intermediate, and prefg is the share predicted bad alone. Example: count
                        // 50, pred_bad 5, pred_inter 10 gives fnr 0.3 and prefg 0.1; fpr and prefb
                        // are taken the same way from the bad class.
                        var predBad = int.Parse(xmlGood.GetAttribute("pred_bad"));
                        var predInter = int.Parse(xmlGood.GetAttribute("pred_inter"));
                        var predGood = int.Parse(xmlGood.GetAttribute("pred_good"));
                        var nGood = int.Parse(xmlGood.GetAttribute("count"));

                        var predBadBad = int.Parse(xmlBad.GetAttribute("pred_bad"));
                        var predBadInter = int.Parse(xmlBad.GetAttribute("pred_inter"));
                        var predBadGood = int.Parse(xmlBad.GetAttribute("pred_good"));
                        var nBad = int.Parse(xmlBad.GetAttribute("count"));

                        fnr = (predBad + predInter) * 1.0 / nGood;
                        fpr = (predBadBad + predBadInter) * 1.0 / nBad;

                        prefg = predBad * 1.0 / nGood;
                        prefb = predBadBad * 1.0 / nBad;
                    }
                    else
                    {
                        // Fraction form: fnr is 1 minus good recall, fpr is bad recall plus bad
                        // not_classified, prefg is 1 minus good recall and good not_classified,
                        // and prefb is bad recall.
                        var badBad = double.Parse(xmlBad.GetAttribute("recall"), CultureInfo.InvariantCulture);
                        var badInter = double.Parse(xmlBad.GetAttribute("not_classified"), CultureInfo.InvariantCulture);
                        var goodGood = double.Parse(xmlGood.GetAttribute("recall"), CultureInfo.InvariantCulture);
                        var goodInter = double.Parse(xmlGood.GetAttribute("not_classified"), CultureInfo.InvariantCulture);

                        fnr = 1 - goodGood;
                        fpr = badBad + badInter;

                        prefg = 1 - goodGood - goodInter;
                        prefb = badBad;
                    }

                    // Markers sit at x = 100·rate and y = 100·(1 − rate); with fnr 0.3 and fpr 0.8
                    // the lower marker lands at (30, 20).
                    lowerThreshold.Visibility = upperThreshold.Visibility = Visibility.Visible;
                    Canvas.SetLeft(lowerThreshold, 100 * fnr);
                    Canvas.SetLeft(upperThreshold, 100 * prefg);
                    Canvas.SetTop(lowerThreshold, 100 * (1 - fpr));
                    Canvas.SetTop(upperThreshold, 100 * (1 - prefb));

                    // The resource format string receives the y-axis rate first and the x-axis
                    // rate second, for both markers.
                    lowerThreshold.ToolTip = string.Format(Properties.Resources._00TruePositive10FalsePositive, fpr, fnr);
                    upperThreshold.ToolTip = string.Format(Properties.Resources._00TruePositive10FalsePositive, prefb, prefg);
                }
                else
                {
                    Canvas.SetTop(lowerThreshold, -100);
                    Canvas.SetTop(upperThreshold, -100);
                }
            };
        }

        /// <summary>
        /// Splits on single spaces and skips the empty pieces, so repeated, leading or trailing
        /// spaces do no harm; numbers must use invariant-culture form, and any other token throws
        /// FormatException. Empty text gives an empty list.
        /// </summary>
        private List<double> ParseScores(string points)
        {
            var result = new List<double>();
            foreach (var p in points.Split(' '))
            {
                if (p != "")
                    result.Add(double.Parse(p, CultureInfo.InvariantCulture));
            }
            return result;
        }
    }
}
