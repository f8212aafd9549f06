/*
 * Keeps a boolean flag per unique-name string and serializes itself as XML: WriteXml writes one
 * element per entry with both values as attributes, and ReadXml parses them back into the
 * dictionary.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace BeldeVia.Common
{
    public class WorkspaceUniqueNameToProcessOnCIE1Map : Dictionary<string, bool>, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            while (reader.Read())
            {
                // Reading ends at the end element named after the runtime type, so nodes before it
                // are read as entries.
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == GetType().Name)
                {
                    break;
                }

                var key = reader["unique_name"];
                this[key] = bool.Parse(reader["current_value"]);
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (var pair in this)
            {
                writer.WriteStartElement("parent");
                writer.WriteAttributeString("unique_name", pair.Key);
                // For example, true is written as "True", which bool.Parse in ReadXml reads back.
                writer.WriteAttributeString("current_value", pair.Value.ToString());
                writer.WriteEndElement();
            }
        }
    }
}
