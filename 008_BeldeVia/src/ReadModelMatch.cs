/*
 * Reads a match's feature string, prettified string and pose from its XML element. The pose matrix
 * text is parsed anew on each access, and the position is taken from the pose's translation.
 */
using System;
using System.Xml;
using System.Globalization;
using BeldeVia;

namespace BeldeVia
{
    internal class ReadModelMatch : Match, IReadModelMatch
    {
        internal ReadModelMatch(XmlElement element, BlueView parent, bool labeled) : base(element, parent, labeled) { }

        public override string FeatureString => element.GetAttribute("string");
        public override string PrettifiedString => element.GetAttribute("prettified_string");
        public override Matrix Pose 
        {
            get
            {
                // The pose child's matrix attribute holds six comma-separated invariant-culture
                // numbers, passed in order to the Matrix constructor. A missing pose child makes
                // this throw.
                var t = (element.SelectSingleNode("pose") as XmlElement).GetAttribute("matrix").Split(',');
                return new Matrix(double.Parse(t[0], CultureInfo.InvariantCulture), double.Parse(t[1], CultureInfo.InvariantCulture), double.Parse(t[2], CultureInfo.InvariantCulture), double.Parse(t[3], CultureInfo.InvariantCulture), double.Parse(t[4], CultureInfo.InvariantCulture), double.Parse(t[5], CultureInfo.InvariantCulture));
            }
        }

        public override Point Position
        {
            get
            {
                // Parses the pose again and keeps only its OffsetX and OffsetY.
                var m = Pose;
                return new Point(m.OffsetX, m.OffsetY);
            }
        }

    }
}
