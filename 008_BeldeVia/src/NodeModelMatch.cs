/*
 * Reads a node-model match. Node points come from the node_coords attribute and are cached after
 * the first parse. Orientation, scale, aspect ratio and shear are derived once from the inherited
 * pose matrix and kept in fields. Each pose getter calls _compute before returning its field, so
 * the pose is parsed at most once.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using BeldeVia;
using System.Collections.ObjectModel;

namespace BeldeVia
{
    internal class NodeModelMatch : ReadModelMatch, INodeModelMatch
    {
        List<Point> points;
        /// <summary>
        /// Set by _compute after the four pose fields are filled, and checked so later reads skip
        /// the pose.
        /// </summary>
        bool _computed;
        double _angle;
        double _scale;
        double _aspectRatio;
        double _shear;

        internal NodeModelMatch(XmlElement element, BlueView parent, bool labeled) : base(element, parent, labeled) 
        {
            _computed = false;
        }

        public ReadOnlyCollection<Point> NodePoints
        {
            get
            {
                if (points == null)
                {
                    // Pairs are separated by spaces and repeated spaces are skipped, so "1,2  3,4"
                    // gives (1,2) and (3,4).
                    var temp = element.GetAttribute("node_coords").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    points = new List<Point>();
                    foreach (var point in temp)
                    {
                        var a = point.Split(',');
                        points.Add(new Point(double.Parse(a[0], CultureInfo.InvariantCulture), double.Parse(a[1], CultureInfo.InvariantCulture)));
                    }
                }
                // Each call returns a new read-only wrapper over the same cached list.
                return new ReadOnlyCollection<Point>(points);
            }
        }

        public override ReadOnlyCollection<Point> Points { get { return NodePoints; } }

        public override double Orientation { get { _compute(); return _angle; } }
        public override double Scale { get { _compute(); return _scale; } }
        public override double AspectRatio { get { _compute(); return _aspectRatio; } }
        public override double Shear { get { _compute(); return _shear; } }


        void _compute()
        {
            if (_computed) return;

            var pose = this.Pose;

            // Example: M11=0, M12=2, M21=-2, M22=0 gives angle π/2 and ca=0, sa=1, which yields
            // scale 0*0-1*(-2)=2, aspect (0+2)/2=1 and shear (0+0)/2=0.
            _angle = Math.Atan2(pose.M12, pose.M11);
            double ca = Math.Cos(_angle);
            double sa = Math.Sin(_angle);
            _scale = ca * pose.M22 - sa * pose.M21;
            _aspectRatio = (ca * pose.M11 + sa * pose.M12) / _scale;
            // A zero scale makes both ratios infinite or NaN rather than throwing.
            _shear = (ca * pose.M21 + sa * pose.M22) / _scale;
            _computed = true;
        }

    }
}
