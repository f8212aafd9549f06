/*
 * Exposes a tag element's name, score and optional color, reading each value from the XML on every
 * access.
 */
using System;
using System.Globalization;
using System.Xml;

namespace BeldeVia
{

    class Tag : ITag
    {
        private XmlElement element;

        internal Tag(XmlElement element)
        {
            this.element = element;
        }

        public string Name
        {
            get { return element.GetAttribute("name"); }
        }

        public double Score
        {
            // The score is parsed again with the invariant culture on each read.
            get { return double.Parse(element.GetAttribute("score"), CultureInfo.InvariantCulture); }
        }

        public string Key
        {
            get { throw new NotSupportedException(); }
        }

        public double Value
        {
            get { throw new NotSupportedException(); }
        }

        public string Color
        {
            // Returns null when the color attribute is absent, so callers can tell a missing color
            // from a present one.
            get { return element.HasAttribute("color") ? element.GetAttribute("color") : null; }
        }
    }
}
