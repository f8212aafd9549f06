/*
 * Exposes a green-kind tool. The constructor picks the parameter class from the tool type. Each
 * other property loads the tool info XML from the library afresh and reads one item from it: the
 * listed tag names, whether the tool is marked optimized, or the optimize target.
 */
using System;
using System.Linq;
using System.Xml;
using System.Collections.ObjectModel;

namespace BeldeVia.Runtime
{
    internal class GreenTool : Tool, IGreenTool
    {
        internal GreenTool(Stream stream, Tool parent, ToolModel tool)
            : base(stream, parent, tool)
        {
            // For any type not listed, nothing is assigned here, and Parameters yields null unless
            // the field already holds an IGreenToolParameters.
            switch (Type)
            {
                // High-detail quick tools share the standard parameter set.
                case ToolType.GreenHighDetailQuick:
                case ToolType.GreenStandard:
                    parameters = new GreenStandardParameters(this);
                    break;


                case ToolType.GreenLegacy:
                    parameters = new GreenLegacyParameters(this);
                    break;

                case ToolType.GreenProductVariant:
                    parameters = new GreenProductVariantParameters(this);
                    break;
            }
        }

        public IGreenToolParameters Parameters => parameters as IGreenToolParameters;

        public ReadOnlyCollection<string> KnownTags
        {
            get
            {
                var toolInfo = new XmlDocument();
                toolInfo.LoadXml(Stream.Workspace.LibraryAccess.GetToolInfo(Stream.Workspace.UniqueName, Stream.Name, Name));

                return new ReadOnlyCollection<string>(toolInfo.SelectNodes("tool_info/known_tags/tag").Cast<XmlElement>().Select(t => t.GetAttribute("name")).ToList());
            }
        }

        public bool OptimizedTensorRT
        {
            get
            {
                var toolInfo = new XmlDocument();
                toolInfo.LoadXml(Stream.Workspace.LibraryAccess.GetToolInfo(Stream.Workspace.UniqueName, Stream.Name, Name));

                // True only for the exact text "true"; a missing attribute or another value such
                // as "True" gives false.
                return toolInfo?.SelectSingleNode("tool_info/@optimized")?.Value == "true";
            }
        }

        public string OptimizeTarget
        {
            get
            {
                var toolInfo = new XmlDocument();
                toolInfo.LoadXml(Stream.Workspace.LibraryAccess.GetToolInfo(Stream.Workspace.UniqueName, Stream.Name, Name));

                // Null when the root element has no optimize_target attribute.
                return toolInfo?.SelectSingleNode("tool_info/@optimize_target")?.Value;
            }
        }
    }
}
