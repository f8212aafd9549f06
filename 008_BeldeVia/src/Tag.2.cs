/*
 * Wraps one tag element of a green view, reading its name, score and optional color straight from
 * attributes on every access; Key and Value are not available for this kind of tag and throw
 * NotSupportedException.
 */
using System;
using System.Globalization;
using System.Xml;

namespace BeldeVia
{
    internal class Tag : ITag
    {
        private XmlElement element;

        internal Tag(XmlElement element)
        {
            this.element = element;
        }

        public string Name
        {
            get
            {
                return element.GetAttribute("name");
            }
        }

        public double Score
        {
            get
            {
                string attr = element.GetAttribute("score");
                // Invariant culture makes "0.75" parse the same under any thread culture; a
                // missing score throws FormatException.
                return double.Parse(attr, CultureInfo.InvariantCulture);
            }
        }

        public string Key
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public double Value
        {
            get
            {
                throw new NotSupportedException();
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
    }
}
