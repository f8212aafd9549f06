/*
 * Drives a tool's region-of-interest preview through the workspace's library access. Preview
 * requests preview XML for one frame and builds a View from every view element in it, giving each
 * View a callback that loads images from the library by uuid. ApplyPreview and DiscardPreview then
 * tell the library to keep or drop that preview.
 */
namespace BeldeVia.Training
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;

    internal class RegionOfInterestHelper
    {
        public static List<IView> Preview(FrameKey key, Tool tool)
        {
            // The reader skips whitespace, comments and processing instructions, so the document
            // holds only elements and text.
            XmlReaderSettings settings = new XmlReaderSettings { IgnoreWhitespace = true, IgnoreComments = true, IgnoreProcessingInstructions = true };
            XmlReader previewXml = XmlReader.Create(new System.IO.StringReader(tool.Stream.Workspace.LibraryAccess.RoiPreview(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, key.ToString(), null)), settings);
            XmlDocument doc = new XmlDocument();
            doc.Load(previewXml);
            // The query matches view elements at any depth, and ToList runs it at once so the
            // caller gets a fixed list.
            return (from XmlElement elem in doc.SelectNodes("//view")
                    select (IView)new View(elem, (Guid uuid) => ((ILibraryAccess)tool.Stream.Workspace.LibraryAccess).ResourceGetImage(uuid.ToString(), false, null))).ToList();
        }

        public static void ApplyPreview(Tool tool)
        {
            tool.Stream.Workspace.LibraryAccess.RoiApplyPreview(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, null);
        }

        public static void DiscardPreview(Tool tool)
        {
            tool.Stream.Workspace.LibraryAccess.RoiDiscardPreview(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, null);
        }
    }
}
