/*
 * Marks a regex model match, which inherits all string and pose reading from ReadModelMatch.
 */
using System.Xml;
using BeldeVia;

namespace BeldeVia
{
    internal class RegexModelMatch : ReadModelMatch, IRegexModelMatch
    {
        internal RegexModelMatch(XmlElement element, BlueView parent, bool labeled) : base(element, parent, labeled) { }
    }
}
