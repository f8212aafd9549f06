/*
 * Keeps a map from a parent id to the id of its current child and round-trips it through
 * XmlSerializer. Each entry is written as a parent element with uuid and current_child attributes,
 * and reading collects those elements until the closing tag of the enclosing element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BeldeVia.Training.UI
{
    public class CurrentItemTable : Dictionary<Guid, Guid>, IXmlSerializable
    {
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            // Stops at the end tag whose local name equals the runtime type name, so the wrapping
            // element must carry that name.
            while (reader.Read() && !(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == this.GetType().Name))
            {
                var uuid = Guid.Parse(reader["uuid"]);
                // The indexer overwrites, so a repeated uuid keeps its last current_child.
                this[uuid] = Guid.Parse(reader["current_child"]);
            }
            reader.Read();
        }

        public void WriteXml(XmlWriter writer)
        {
            foreach (var entry in this)
            {
                writer.WriteStartElement("parent");
                writer.WriteAttributeString("uuid", entry.Key.ToString());
                writer.WriteAttributeString("current_child", entry.Value.ToString());
                writer.WriteEndElement();
            }
        }
    }
}
