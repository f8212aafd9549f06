/*
 * Exposes a blue-kind tool: the constructor sets up a model list and a parameters object on the
 * workspace's library access, and the IBlueTool members return them.
 */
#nullable disable
using System.Linq;
using System.Xml;
using System.Collections.ObjectModel;

namespace BeldeVia.Runtime
{
    internal class BlueTool : Tool, IBlueTool
    {
        private readonly ModelList _modelList;

        internal BlueTool(Stream stream, Tool parent, ToolModel tool)
            : base(stream, parent, tool)
        {
            _modelList = new ModelList(this, stream.Workspace.LibraryAccess);
            parameters = new BlueToolParameters(this);
        }

        IModelList BeldeVia.IBlueTool.Models => _modelList;
        IBlueToolParameters BeldeVia.IBlueTool.Parameters => parameters as IBlueToolParameters;

        public ReadOnlyCollection<string> KnownFeatures
        {
            get
            {
                // Fetched from the library on every read, so the list reflects its current tool
                // info; a feature element without a name attribute yields an empty string.
                var toolInfo = new XmlDocument();
                toolInfo.LoadXml(Stream.Workspace.LibraryAccess.GetToolInfo(Stream.Workspace.UniqueName, Stream.Name, Name));

                return new ReadOnlyCollection<string>(toolInfo.SelectNodes("tool_info/known_features/feature").Cast<XmlElement>().Select(f => f.GetAttribute("name")).ToList());
            }
        }
    }
}
