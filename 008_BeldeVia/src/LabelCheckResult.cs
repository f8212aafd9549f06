/*
 * Wraps one XML element describing a label check, parsing its quality value and its
 * comma-separated rect attribute into a position and size each time a property is read.
 */
using System.Globalization;
using System.Xml;

namespace BeldeVia
{
    internal class LabelCheckResult : ILabelCheckResult
    {
        private readonly XmlElement _element;

        public LabelCheckResult(XmlElement element, RedView view)
        {
            _element = element;
        }

        public double LabelQuality
        {
            get
            {
                // Unlike a defaulted read, a missing attribute gives an empty string here, so
                // double.Parse throws a FormatException.
                return double.Parse(_element.GetAttribute("label_quality"), CultureInfo.InvariantCulture);
            }
        }

        public int X
        {
            get
            {
                // The rect attribute is split on commas as x,y,width,height; "10,20,300,40" gives
                // X 10, Y 20, Width 300, Height 40.
                return int.Parse(_element.GetAttribute("rect").Split(',')[0], CultureInfo.InvariantCulture);
            }
        }

        public int Y
        {
            get
            {
                return int.Parse(_element.GetAttribute("rect").Split(',')[1], CultureInfo.InvariantCulture);
            }
        }

        public int Width
        {
            get
            {
                return int.Parse(_element.GetAttribute("rect").Split(',')[2], CultureInfo.InvariantCulture);
            }
        }

        public int Height
        {
            get
            {
                return int.Parse(_element.GetAttribute("rect").Split(',')[3], CultureInfo.InvariantCulture);
            }
        }
    }
}
