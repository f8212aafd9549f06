/*
 * Presents read-tool result elements as match objects whose values are read from the wrapped
 * XmlElement's attributes on demand. Read-model matches parse a feature string and a six-value
 * pose. Node matches also parse a point list and derive orientation, scale, aspect ratio and shear
 * from the pose. Layout matches expose one wrapper per region child, whose features are looked up
 * by index in the owning view's labeled or unlabeled feature list.
 */
using System;
using System.Xml;
using System.Globalization;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace BeldeVia
{

    internal class ReadModelMatch : Match, IReadModelMatch, IMatch
    {

        internal ReadModelMatch(XmlElement element, BlueView parent, bool labeled) : base(element, parent, labeled) { }

        public override string FeatureString { get { return element.GetAttribute("string"); } }

        public override string PrettifiedString { get { return element.GetAttribute("prettified_string"); } }

        /// <summary>
        /// Parsed again on every access from the pose child's comma-separated matrix attribute. It
        /// is read with the invariant culture, so '.' is the decimal separator in any locale, and
        /// the first six values fill the matrix in order.
        /// </summary>
        public override Matrix Pose
        {
            get
            {
                var tokens = (element.SelectSingleNode("pose") as XmlElement).GetAttribute("matrix").Split(',');
                return new Matrix(double.Parse(tokens[0], CultureInfo.InvariantCulture),
                                  double.Parse(tokens[1], CultureInfo.InvariantCulture),
                                  double.Parse(tokens[2], CultureInfo.InvariantCulture),
                                  double.Parse(tokens[3], CultureInfo.InvariantCulture),
                                  double.Parse(tokens[4], CultureInfo.InvariantCulture),
                                  double.Parse(tokens[5], CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// This is the translation part of the pose; the linear part is ignored here, and each read
        /// parses the pose again.
        /// </summary>
        public override Point Position { get { var pose = Pose; return new Point(pose.OffsetX, pose.OffsetY); } }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////
    // Node
    /////////////////////////////////////////////////////////////////////////////////////////////

    internal class NodeModelMatch : ReadModelMatch, INodeModelMatch, IReadModelMatch, IMatch
    {
        List<Point> points;

        bool _computed;
        double _angle, _scale, _aspectRatio, _shear;

        internal NodeModelMatch(XmlElement element, BlueView parent, bool labeled) : base(element, parent, labeled) { _computed = false; }

        public ReadOnlyCollection<Point> NodePoints
        {
            get
            {
                if (points == null)
                {
                    // Entries are space-separated x,y pairs and repeated spaces are dropped, so
                    // "1.5,2  3,4" gives (1.5,2) and (3,4); an empty attribute gives no points.
                    var nodes = element.GetAttribute("node_coords").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    points = new List<Point>();
                    foreach (var node in nodes)
                    {
                        var tokens = node.Split(',');
                        points.Add(new Point(double.Parse(tokens[0], CultureInfo.InvariantCulture), double.Parse(tokens[1], CultureInfo.InvariantCulture)));
                    }
                }
                // Returns a fresh read-only wrapper on each call over the same cached list, which
                // is parsed only on the first read.
                return new ReadOnlyCollection<Point>(points);
            }
        }

        public override ReadOnlyCollection<Point> Points { get { return NodePoints; } }

        /// <summary>
        /// Splits the pose's 2x2 part into rotation, scale, aspect ratio and shear, at most once
        /// per match. Scale is the second row's rotated-back y component; aspect ratio and shear
        /// are the first row's rotated-back x and the second row's rotated-back x, each divided by
        /// scale. For example, M11 0, M12 1, M21 -1, M22 0 gives angle π/2, scale 1, aspect 1,
        /// shear 0. A zero scale yields infinite or NaN ratios, not an exception.
        /// </summary>
        void _compute()
        {
            if (_computed) { return; }
            var pose = Pose;
            _angle = Math.Atan2(pose.M12, pose.M11);
            var sin = Math.Sin(_angle); var cos = Math.Cos(_angle);
            _scale = cos * pose.M22 - sin * pose.M21;
            _aspectRatio = (cos * pose.M11 + sin * pose.M12) / _scale;
            _shear = (cos * pose.M21 + sin * pose.M22) / _scale;
            _computed = true;
        }

        public override double Orientation { get { _compute(); return _angle; } }

        public override double Scale { get { _compute(); return _scale; } }

        public override double AspectRatio { get { _compute(); return _aspectRatio; } }

        public override double Shear { get { _compute(); return _shear; } }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////
    // String
    /////////////////////////////////////////////////////////////////////////////////////////////

    internal class StringModelMatch : ReadModelMatch, IStringModelMatch, IReadModelMatch, IMatch
    {
        internal StringModelMatch(XmlElement element, BlueView parent, bool labeled) : base(element, parent, labeled) { }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////
    // Regex
    /////////////////////////////////////////////////////////////////////////////////////////////

    internal class RegexModelMatch : ReadModelMatch, IRegexModelMatch, IReadModelMatch, IMatch
    {
        internal RegexModelMatch(XmlElement element, BlueView parent, bool labeled) : base(element, parent, labeled) { }
    }

    /////////////////////////////////////////////////////////////////////////////////////////////
    // Layout
    /////////////////////////////////////////////////////////////////////////////////////////////

    internal class LayoutModelMatchRegion : ILayoutModelMatchRegion
    {
        internal XmlElement element;
        internal LayoutModelMatch parent;

        public string Name { get { return element.GetAttribute("name"); } }

        /// <summary>
        /// Origin is "x,y" and Size is "WxH" split on 'x', both parsed with the invariant culture.
        /// </summary>
        public Point Origin { get { var origin = element.GetAttribute("origin").Split(','); return new Point(double.Parse(origin[0], CultureInfo.InvariantCulture), double.Parse(origin[1], CultureInfo.InvariantCulture)); } }

        public Size Size { get { var size = element.GetAttribute("size").Split('x'); return new Size(double.Parse(size[0], CultureInfo.InvariantCulture), double.Parse(size[1], CultureInfo.InvariantCulture)); } }

        public ReadOnlyCollection<IFeature> Features { get {
                // Labeled matches index into the view's labeled feature list and others into its
                // plain Features; each feat child's idx attribute is a position in that list.
                var features = parent.labeled ? (parent.parent as IBlueLabeledView).LabeledFeatures : parent.parent.Features;
                return new ReadOnlyCollection<IFeature>(element.SelectNodes("feat").Cast<XmlElement>().Select(f => features[int.Parse(f.GetAttribute("idx"))]).ToList());
            } }

        public int Occurrences { get { return int.Parse(element.GetAttribute("occurrences")); } }
    }

    internal class LayoutModelMatch : Match, ILayoutModelMatch, IMatch
    {
        internal LayoutModelMatch(XmlElement element, BlueView parent, bool labeled) : base(element, parent, labeled) { }
        /// <summary>
        /// Builds new region wrappers on each access, one per region child in document order, each
        /// pointing back at this match for its view.
        /// </summary>
        public ReadOnlyCollection<ILayoutModelMatchRegion> Regions { get { return new ReadOnlyCollection<ILayoutModelMatchRegion>(element.SelectNodes("region").Cast<XmlElement>().Select(e => new LayoutModelMatchRegion{ element = e, parent = this }).ToList<ILayoutModelMatchRegion>()); } }
        /// <summary>
        /// True when each region's occurrences equals its number of feat children: occurrences 3
        /// with three feats passes, and with two it fails. A match with no regions also counts as
        /// passed.
        /// </summary>
        public bool AllRegionsPassed { get { var regions = Regions; return regions.Count(r => r.Occurrences == r.Features.Count) == regions.Count; } }
    }
}
