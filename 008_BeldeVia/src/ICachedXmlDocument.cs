/*
 * Exposes an XML document along with the single-value cache holding it.
 */
using System.Xml;

namespace BeldeVia
{
    internal interface ICachedXmlDocument
    {
        SingleValueCache<XmlDocument> Cache { get; }
        XmlDocument CachedXml { get; }
    }
}
