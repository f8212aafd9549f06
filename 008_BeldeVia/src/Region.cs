/*
 * Represents one region element of a red view, with scalar attributes parsed on each read and the
 * outline and hole polygons parsed once and cached. Width, Height and Compactness are derived from
 * those attributes rather than stored. Covers turns a space-separated index list into regions of
 * the view's other list, labeled regions pointing at predicted ones and the reverse.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace BeldeVia
{
    internal class Region : IRegion
    {
        private XmlElement element;

        public Region(XmlElement element, RedView view, bool labeled)
        {
            this.element = element;
            View = view;
            Labeled = labeled;
        }

        private RedView View { get; }

        private bool Labeled { get; }

        public string Name
        {
            get
            {
                // A missing name gives null rather than the empty string GetAttribute would
                // return, so callers can tell absent from empty.
                if (!element.HasAttribute("name"))
                    return null;
                return element.GetAttribute("name");
            }
        }

        public string Color
        {
            get
            {
                if (!element.HasAttribute("color"))
                    return null;
                return element.GetAttribute("color");
            }
        }

        public double Score
        {
            get
            {
                return double.Parse(element.GetAttribute("score"), CultureInfo.InvariantCulture);
            }
        }

        public double Deviation
        {
            get
            {
                return Score;
            }
        }

        public double Area
        {
            get
            {
                // A missing area counts as 0, which also makes Compactness 0.
                if (!element.HasAttribute("area"))
                    return 0;
                return double.Parse(element.GetAttribute("area"), CultureInfo.InvariantCulture);
            }
        }

        public int Width
        {
            get
            {
                // Bounding-box width of the outline, truncated toward zero: X values 1.2 and 4.9
                // give 3.7, reported as 3.
                if (Outer != null && Outer.Count > 0)
                    return (int)(Outer.Max(o => o.X) - Outer.Min(o => o.X));
                return 0;
            }
        }

        public int Height
        {
            get
            {
                if (Outer != null && Outer.Count > 0)
                    return (int)(Outer.Max(o => o.Y) - Outer.Min(o => o.Y));
                return 0;
            }
        }

        public double Perimeter
        {
            get
            {
                return double.Parse(element.GetAttribute("perimeter"), CultureInfo.InvariantCulture);
            }
        }

        public double Compactness
        {
            get
            {
                var per = Perimeter;
                // Equals 1 for a circle: radius 1 has area π and perimeter 2π, giving 4π·π/(2π)² =
                // 1, and elongated or ragged shapes score lower. A zero perimeter gives Infinity
                // or NaN, not an exception.
                return 4 * Math.PI * Area / (per * per);
            }
        }

        public double Coverage
        {
            get
            {
                if (!element.HasAttribute("coverage"))
                    return 0;
                return double.Parse(element.GetAttribute("coverage"), CultureInfo.InvariantCulture);
            }
        }

        public Point Center
        {
            get
            {
                // No center attribute yields the default point rather than throwing.
                if (!element.HasAttribute("center"))
                    return default(Point);
                var xy = element.GetAttribute("center").Split(',');
                return new Point(double.Parse(xy[0], CultureInfo.InvariantCulture), double.Parse(xy[1], CultureInfo.InvariantCulture));
            }
        }

        public string CenterString
        {
            get
            {
                return Center.ToString();
            }
        }

        private System.Collections.Generic.List<Point> outerPoints;

        public ReadOnlyCollection<Point> Outer
        {
            get
            {
                if (outerPoints == null)
                {
                    outerPoints = new System.Collections.Generic.List<Point>();
                    // Splitting on both space and comma flattens "1,2 3,4" into 1, 2, 3, 4, read
                    // as the pairs (1,2) and (3,4); the bound Length - 1 drops an odd trailing
                    // token, and an empty attribute yields one empty token and no points.
                    var split = element.GetAttribute("points").Split(' ', ',');
                    for (int i = 0; i < split.Length - 1; i+=2)
                    {
                        outerPoints.Add(new Point(double.Parse(split[i], CultureInfo.InvariantCulture), double.Parse(split[i+1], CultureInfo.InvariantCulture)));
                    }
                }

                return new ReadOnlyCollection<Point>(outerPoints);
            }
        }

        private System.Collections.Generic.List<ReadOnlyCollection<Point>> innerPoints;

        public ReadOnlyCollection<ReadOnlyCollection<Point>> Inners
        {
            get
            {
                if (innerPoints == null)
                {
                    innerPoints = new System.Collections.Generic.List<ReadOnlyCollection<Point>>();
                    // Each inner element is one hole, parsed the same way as the outline into its
                    // own list.
                    foreach (var inner in element.SelectNodes("inner"))
                    {
                        var pts = new System.Collections.Generic.List<Point>();
                        var split = (inner as XmlElement).GetAttribute("points").Split(' ', ',');
                        for (int i = 0; i < split.Length - 1; i += 2)
                        {
                            pts.Add(new Point(double.Parse(split[i], CultureInfo.InvariantCulture), double.Parse(split[i + 1], CultureInfo.InvariantCulture)));
                        }
                        innerPoints.Add(new ReadOnlyCollection<Point>(pts));
                    }
                }

                return new ReadOnlyCollection<ReadOnlyCollection<Point>>(innerPoints);
            }
        }

        public bool IsSelected
        {
            get
            {
                return element.HasAttribute("selected");
            }
        }

        public ReadOnlyCollection<IRegion> Covers
        {
            get
            {
                // covers holds space-separated indices, so "2 5" selects regions 2 and 5 of the
                // other list; a missing or blank attribute yields an empty collection without
                // touching the view.
                var coveredArray = element.GetAttribute("covers").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(s => int.Parse(s)).ToList();
                if (coveredArray.Count == 0)
                    return new ReadOnlyCollection<IRegion>(new System.Collections.Generic.List<IRegion>());
                // A labeled region indexes the view's predicted regions and a predicted one the
                // labeled regions, which requires the view to be a labeled view.
                var otherRegions = Labeled ? View.Regions : (View as IRedLabeledView).LabeledRegions;
                return new ReadOnlyCollection<IRegion>(coveredArray.Select(i => otherRegions[i]).ToList());
            }
        }
    }
}
