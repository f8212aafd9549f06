/*
 * Represents a red tool built from its stream's XML element. The constructor picks the parameter
 * object from the tool type, and KnownClasses asks the library for tool info on each access and
 * extracts the class names.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using BeldeVia.Data;

namespace BeldeVia.Runtime
{
    internal class RedTool : Tool, IRedTool
    {
        internal RedTool(Stream stream, Tool parent, XmlElement element) : base(stream, parent, element)
        {
            // Frequency and unsupervised red tools use the high-detail key layout and get
            // RedHighDetailParameters; every other type gets RedToolParameters.
            switch (this.Type)
            {
                case ToolType.FrequencyRed:
                case ToolType.UnsupervisedRed:
                    this.parameters = new RedHighDetailParameters(this);
                    break;
                default:
                    this.parameters = new RedToolParameters(this);
                    break;
            }
        }

        public IRedToolParameters Parameters
        {
            // The cast uses as, so if the stored parameter object does not implement
            // IRedToolParameters the property returns null instead of throwing.
            get { return parameters as IRedToolParameters; }
        }

        public ReadOnlyCollection<string> KnownClasses
        {
            get
            {
                XmlDocument xml = new XmlDocument();
                xml.LoadXml(Stream.Workspace.LibraryAccess.GetToolInfo(Stream.Workspace.UniqueName, Stream.Name, Name));
                // Names come from the name attribute of each tool_info/known_classes/class element
                // in document order; nothing is cached, so each read costs a library call and a
                // fresh parse.
                return new ReadOnlyCollection<string>(xml.SelectNodes("tool_info/known_classes/class").Cast<XmlElement>().Select(f =>f.GetAttribute("name")).ToList());                
            }
        }
    }
}
