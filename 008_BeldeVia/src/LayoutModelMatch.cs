/*
 * Reads layout-model match results from XML. LayoutModelMatch wraps a match element and builds one
 * LayoutModelMatchRegion for each region child, and each region keeps that child and a
 * back-reference to the match. Region geometry is parsed from invariant-culture attribute text on
 * every access. Region features are looked up by index in the owning view's feature list.
 */
using System;
using System.Linq;
using System.Xml;
using BeldeVia;
using System.Globalization;
using System.Collections.ObjectModel;

namespace BeldeVia
{
    internal class LayoutModelMatchRegion : ILayoutModelMatchRegion
    {
        internal XmlElement element;
        internal LayoutModelMatch parent;

        public string Name => element.GetAttribute("name");
        public Point Origin {
            get
            {
                // The origin is stored as "x,y", so "12.5,3" gives Point(12.5, 3).
                var o = element.GetAttribute("origin").Split(',');
                return new Point(double.Parse(o[0], CultureInfo.InvariantCulture), double.Parse(o[1], CultureInfo.InvariantCulture));
            }
        }
        public Size Size
        {
            get
            {
                // The size is stored as "widthxheight", so "4x2.5" gives width 4 and height 2.5.
                var s = element.GetAttribute("size").Split('x');
                return new Size(double.Parse(s[0], CultureInfo.InvariantCulture), double.Parse(s[1], CultureInfo.InvariantCulture));
            }
        }
        public ReadOnlyCollection<IFeature> Features
        {
            get
            {
                // Labeled matches take their idx values from the view's labeled feature list, and
                // other matches from its plain feature list.
                var features = parent.labeled ? (parent.parent as IBlueLabeledView).LabeledFeatures : parent.parent.Features;
                return new ReadOnlyCollection<IFeature>((from f in element.SelectNodes("feat").Cast<XmlElement>() select features[int.Parse(f.GetAttribute("idx"))]).ToList());
            }
        }

        public int Occurrences => int.Parse(element.GetAttribute("occurrences"));
    }

    internal class LayoutModelMatch : Match, ILayoutModelMatch
    {
        internal LayoutModelMatch(XmlElement element, BlueView parent, bool labeled) : base(element, parent, labeled)
        {
        }
        public ReadOnlyCollection<ILayoutModelMatchRegion> Regions { get { return new ReadOnlyCollection<ILayoutModelMatchRegion>((from e in element.SelectNodes("region").Cast<XmlElement>() select new LayoutModelMatchRegion() { element = e, parent = this }).ToList<ILayoutModelMatchRegion>()); } }

        public bool AllRegionsPassed { get {
            var r = Regions;
            // True when each region's occurrence count equals its feature count, which also makes
            // it true when there are no regions.
            return r.Count(v => v.Occurrences == v.Features.Count) == r.Count;
        } }
    }
}
