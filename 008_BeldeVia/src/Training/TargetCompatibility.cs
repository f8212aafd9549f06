/*
 * Reads a compatibility result from an XML node. Only a compatible attribute exactly equal to
 * "true" counts as compatible. The text of each direct child element whose local name is error
 * becomes one entry in Errors.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace BeldeVia.Training
{
    internal class TargetCompatibility : ITargetCompatibility
    {
        internal TargetCompatibility(XmlNode node)
        {
            Compatible = node.Attributes["compatible"].Value == "true";
            Errors = node.ChildNodes
                .Cast<XmlNode>()
                .Where(child => child.LocalName == "error")
                .Select(child => child.InnerText)
                .ToList();
        }

        public bool Compatible { get; }

        public ICollection<string> Errors { get; }
    }
}
