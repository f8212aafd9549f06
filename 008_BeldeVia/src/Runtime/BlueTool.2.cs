/*
 * Attaches a model list and a blue parameter set to a tool at construction, both tied to the
 * workspace's library access, and exposes them only through explicit interface members. Known
 * features are not cached: each read asks the library for tool-info XML and parses it again.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace BeldeVia.Runtime
{
    class BlueTool : Tool, IBlueTool, BeldeVia.IBlueTool
    {
        private ModelList modelList;

        internal BlueTool(Stream stream, Tool? parent, XmlElement element)
            : base(stream, parent, element)
        {
            modelList = new ModelList(this, stream.Workspace.LibraryAccess);
            parameters = new BlueToolParameters(this);
        }

        BeldeVia.IModelList BeldeVia.IBlueTool.Models { get { return modelList; } }
        BeldeVia.IBlueToolParameters BeldeVia.IBlueTool.Parameters { get { return this.parameters as IBlueToolParameters; } }

        public ReadOnlyCollection<string> KnownFeatures
        {
            get
            {
                XmlDocument xml = new XmlDocument();
                xml.LoadXml(Stream.Workspace.LibraryAccess.GetToolInfo(Stream.Workspace.UniqueName, Stream.Name, Name));

                // Each feature element's name attribute becomes one entry, and an element without
                // that attribute gives an empty string.
                return new ReadOnlyCollection<string>(xml.SelectNodes("tool_info/known_features/feature").Cast<XmlElement>().Select(f => f.GetAttribute("name")).ToList());
            }
        }
    }
}
