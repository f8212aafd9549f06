/*
 * Builds a read-only compatibility result from an XML node. Compatible is true only when the
 * compatible attribute is exactly "true", and Errors holds the text of each child named error, in
 * document order.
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
            Errors = new List<string>(node.ChildNodes.Cast<XmlNode>()
                .Where(child => child.LocalName == "error")
                .Select(child => child.InnerText));
        }
        public bool Compatible { get; }
        public ICollection<string> Errors { get; }
    }
}
