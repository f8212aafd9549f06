/*
 * Represents one feature element and reads each attribute lazily the first time its property is
 * read, keeping the result. The labeled flag and the parent view decide which of the view's two
 * feature lists Covers indexes into: a labeled feature points into the predicted list, and a
 * predicted one points into the labeled list.
 */
using System;
using System.Globalization;
using System.Xml;

namespace BeldeVia
{
    internal class Feature : IFeature
    {
        protected XmlElement element;
        protected BlueView parent;
        private bool labeled;

        internal Feature(XmlElement element, BlueView parent, bool labeled)
        {
            this.element = element;
            this.parent = parent;
            this.labeled = labeled;

            // Lazy also keeps a factory's exception, so an unparsable attribute throws on its
            // first read and again on every later read, never at construction.
            _Name = new Lazy<string>(() => element.GetAttribute("id"));

            _Position = new Lazy<Point>(() => {
                var split = element.GetAttribute("loc").Split(',');
                return new Point(double.Parse(split[0], CultureInfo.InvariantCulture),
                    double.Parse(split[1], CultureInfo.InvariantCulture));
            });

            _Score = new Lazy<double>(() => element.HasAttribute("score") ? double.Parse(element.GetAttribute("score"), CultureInfo.InvariantCulture) : 0
               );

            _Size = new Lazy<Size>(() => {
                // Size is written as width x height, so "12.5x3" gives width 12.5 and height 3.
                var split = element.GetAttribute("size").Split('x');
                return new Size(double.Parse(split[0], CultureInfo.InvariantCulture),
                    double.Parse(split[1], CultureInfo.InvariantCulture));
            });

            _Angle = new Lazy<double>(() => double.Parse(element.GetAttribute("angle"), CultureInfo.InvariantCulture));

            _Covers = new Lazy<IFeature>(() => {
                int idx = int.Parse(element.GetAttribute("covers"));
                // A negative index such as -1 means nothing is covered. For a predicted feature
                // the parent must be a labeled view, or the cast below yields null.
                if (idx < 0)
                    return null;
                var all = labeled ? parent.Features : ((parent as IBlueLabeledView).LabeledFeatures);
                return all[idx];
            });

            _IsSelected = new Lazy<bool>(() => element.HasAttribute("selected"));
        }

        private Lazy<string> _Name;
        public string Name => _Name.Value;

        public char Id => Name[0];

        private Lazy<Point> _Position;
        public Point Position => _Position.Value;

        private Lazy<double> _Score;
        public double Score => _Score.Value;


        private Lazy<Size> _Size;
        public Size Size => _Size.Value;

        private Lazy<double> _Angle;
        public double Angle => _Angle.Value;

        private Lazy<IFeature> _Covers;
        public virtual IFeature Covers => _Covers.Value;

        private Lazy<bool> _IsSelected;
        public bool IsSelected => _IsSelected.Value;
    }
}
