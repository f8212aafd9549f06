/*
 * Marks a string model match, which inherits all string and pose reading from ReadModelMatch.
 */
using BeldeVia;
using System.Xml;

namespace BeldeVia
{
    internal class StringModelMatch : ReadModelMatch, IStringModelMatch
    {
        internal StringModelMatch(XmlElement element, BlueView parent, bool labeled) : base(element, parent, labeled) { }
    }
}
