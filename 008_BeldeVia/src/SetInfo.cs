/*
 * Reads one set's name and color from its element; Color is null when the attribute is absent or
 * empty.
 */
using System.Xml;

namespace BeldeVia
{
    internal class SetInfo : ISetInfo
    {
        private XmlElement element;

        internal SetInfo(XmlElement element)
        {
            this.element = element;
        }

        public string Name => element.GetAttribute("name");

        public string Color => (element.HasAttribute("color") && element.GetAttribute("color") != "") ? element.GetAttribute("color") : null;
    }
}
