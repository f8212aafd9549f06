/*
 * Drives the library's region-of-interest preview for a tool. Preview asks for preview XML for one
 * frame and turns it into view objects. ApplyPreview and DiscardPreview name only the tool, not a
 * frame.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace BeldeVia.Training
{
    internal class RegionOfInterestHelper
    {
        public static List<IView> Preview(FrameKey key, Tool tool)
        {
            // Whitespace, comments and processing instructions are skipped, so the document holds
            // only element and text content.
            var settings = new XmlReaderSettings();
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;
            settings.IgnoreProcessingInstructions = true;

            var xml = tool.Stream.Workspace.LibraryAccess.RoiPreview(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, key.ToString());
            var reader = XmlReader.Create(new StringReader(xml), settings);
            var doc = new XmlDocument();
            doc.Load(reader);
            // Each view element at any depth becomes a View, which loads its images by passing a
            // uuid string to ResourceGetImage.
            return doc.SelectNodes("//view").Cast<XmlElement>().Select(elem => (IView)new View(elem, uuid => tool.Stream.Workspace.LibraryAccess.ResourceGetImage(uuid.ToString()))).ToList();
        }

        public static void ApplyPreview(Tool tool)
        {
            tool.Stream.Workspace.LibraryAccess.RoiApplyPreview(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name);
        }

        public static void DiscardPreview(Tool tool)
        {
            tool.Stream.Workspace.LibraryAccess.RoiDiscardPreview(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name);
        }
    }
}
