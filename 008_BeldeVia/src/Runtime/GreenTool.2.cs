/*
 * Picks a parameter class for a green-family tool from the type that the base constructor parsed,
 * then attaches a similarity-reference list bound to the library. Known tags are read again from
 * library tool-info XML on every access. Training the similarity model is handed to the library,
 * identified by the workspace, stream and tool names.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace BeldeVia.Runtime
{
    class GreenTool : Tool, IGreenTool, BeldeVia.IGreenTool
    {
        internal GreenTool(Stream stream, Tool? tool, XmlElement element) : base(stream, tool, element)
        {
            // Type is already set here because the base constructor runs first, and both
            // high-detail variants share the high-detail parameter class.
            if (Type == ToolType.GreenHighDetail || Type == ToolType.GreenHighDetailFast)
            {
                parameters = new GreenHighDetailParameters(this);
            }
            else
            {
                parameters = new GreenToolParameters(this);
            }

            this.SimilarityReferences = new SimilarityReferenceList(this, Stream.Workspace.LibraryAccess);
        }

        public IGreenToolParameters Parameters { get { return parameters as IGreenToolParameters; } }

        public ReadOnlyCollection<string> KnownTags
        {
            get
            {
                XmlDocument xml = new XmlDocument();
                xml.LoadXml(Stream.Workspace.LibraryAccess.GetToolInfo(Stream.Workspace.UniqueName, Stream.Name, Name));

                // Each tag element's name attribute becomes one entry, and a document with no
                // matching tags gives an empty collection.
                return new ReadOnlyCollection<string>(xml.SelectNodes("tool_info/known_tags/tag").Cast<XmlElement>().Select(t => t.GetAttribute("name")).ToList());
            }
        }

        public ISimilarityReferenceList SimilarityReferences { get; }

        public void TrainSimilarityModel()
        {
            ((ILibraryAccess)Stream.Workspace.LibraryAccess).GreenTrainSimilarityModel(Stream.Workspace.UniqueName, Stream.Name, Name);
        }
    }
}
