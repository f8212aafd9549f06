/*
 * Reads one feature from its XML element, parsing each attribute lazily and at most once through
 * Lazy fields. A malformed value therefore surfaces only when its property is first read, and the
 * failure is cached with the Lazy. The owning view supplies the lists used to resolve the covers
 * reference.
 */
using System;
using System.Globalization;
using System.Xml;

namespace BeldeVia
{
    class Feature : IFeature
    {
        protected XmlElement element;
        protected BlueView parent;
        bool labeled;

        Lazy<string> _Name;
        Lazy<Point> _Position;
        Lazy<double> _Score;
        Lazy<Size> _Size;
        Lazy<double> _Angle;
        Lazy<IFeature> _Covers;
        Lazy<bool> _IsSelected;

        internal Feature(XmlElement element, BlueView parent, bool labeled)
        {
            this.element = element;
            this.parent = parent;
            this.labeled = labeled;

            _Name = new Lazy<string>(() => { return element.GetAttribute("id"); });
            _Position = new Lazy<Point>(() =>
            {
                // The loc attribute holds x,y, so 12.5,40 gives Point(12.5, 40). The invariant
                // culture keeps the dot as the decimal separator on any locale.
                string[] str = element.GetAttribute("loc").Split(',');
                return (new Point(double.Parse(str[0], CultureInfo.InvariantCulture), double.Parse(str[1], CultureInfo.InvariantCulture)));
            });
            // Unlike the other numeric attributes, a missing score defaults to 0 instead of
            // failing to parse.
            _Score = new Lazy<double>(() => { return element.HasAttribute("score") ? double.Parse(element.GetAttribute("score"), CultureInfo.InvariantCulture) : 0; });
            _Size = new Lazy<Size>(() =>
            {
                // The size attribute is written as WxH, so 30x20 gives Size(30, 20).
                string[] str = element.GetAttribute("size").Split('x');
                return new Size(double.Parse(str[0], CultureInfo.InvariantCulture), double.Parse(str[1], CultureInfo.InvariantCulture));
            });
            _Angle = new Lazy<double>(() => { return double.Parse(element.GetAttribute("angle"), CultureInfo.InvariantCulture); });
            _Covers = new Lazy<IFeature>(() =>
            {
                int i = int.Parse(element.GetAttribute("covers"));
                // A negative index such as -1 means nothing is covered. A labeled feature resolves
                // the index against the view's Features, and an unlabeled one against
                // LabeledFeatures.
                if (i < 0)
                    return null;
                return labeled ? parent.Features[i] : (parent as IBlueLabeledView).LabeledFeatures[i];
            });
            _IsSelected = new Lazy<bool>(() => { return element.HasAttribute("selected"); });
        }

        public string Name => _Name.Value;
        public char Id => Name[0];
        public Point Position => _Position.Value;
        public double Score => _Score.Value;
        public Size Size => _Size.Value;
        public double Angle => _Angle.Value;
        public virtual IFeature Covers => _Covers.Value;
        public bool IsSelected => _IsSelected.Value;
    }
}
