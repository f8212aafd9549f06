/*
 * Wraps one marking element of a result XML document and reads its tool, image, set, timing and
 * view data on demand. Create builds a single marking from a document's root, and CreateSample
 * builds one dictionary per frame or image. Both pick the subclass from tool_type and attach the
 * image provider delegates that later view and image lookups call. Subclasses supply typed views;
 * the base class reports none.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using BeldeVia.Properties;

namespace BeldeVia
{
    internal class Marking : IMarking
    {
        /// <summary>
        /// Delegates that load images; the sample path binds the frame index into the view and
        /// overlay ones, so every marking sees the same two-argument shape.
        /// </summary>
        internal Func<Guid, IImage> resourceImageProvider;
        protected Func<string, int, IImage> viewImageProvider;
        protected Func<string, int, string, IImage> overlayImageProvider;

        /// <summary>
        /// Returns a deep copy, so changes made by the caller do not reach the wrapped element.
        /// </summary>
        public XmlElement Export()
        {
            return element.Clone() as XmlElement;
        }

        protected XmlElement element;

        internal static IMarking Create(XmlDocument document, Func<Guid, IImage> resourceImageProvider, Func<string, int, IImage> viewImageProvider, Func<string, int, string, IImage> overlayImageProvider)
        {
            var element = document.DocumentElement;
            var type = ToolTypeExt.Parse(element.GetAttribute("tool_type"));

            Marking result = null;
            // Tool types outside the three families still get a plain Marking, whose Views is
            // empty.
            switch (type)
            {
                case (ToolType.Red):
                case (ToolType.Segmentation):
                case (ToolType.Heatmap):
                    result = new RedMarking();
                    break;
                case (ToolType.Blue):
                case (ToolType.Texture):
                    result = new BlueMarking();
                    break;
                case (ToolType.Green):
                case (ToolType.Context):
                case (ToolType.Contour):
                        result = new GreenMarking();
                        break;
                default:
                    result = new Marking();
                    break;
            }

            result.element = element;
            result.resourceImageProvider = resourceImageProvider;
            result.viewImageProvider = viewImageProvider;
            result.overlayImageProvider = overlayImageProvider;
            return result;
        }

        internal static ICollection<Dictionary<string, IMarking>> CreateSample(XmlDocument document, Func<Guid, IImage> resourceImageProvider, Func<string, int, int, IImage> viewImageProvider, Func<string, int, int, string, IImage> overlayImageProvider)
        {
            var list = new List<Dictionary<string, IMarking>>();
            // Frames and images are gathered from anywhere in the document, in document order, and
            // each one adds exactly one dictionary, even if it stays empty.
            foreach (XmlElement frame in document.SelectNodes("//frame|//image").OfType<XmlElement>())
            {
                var dict = new Dictionary<string, IMarking>();
                foreach (XmlElement marking in frame.SelectNodes("marking").OfType<XmlElement>())
                {
                    var type = ToolTypeExt.Parse(marking.GetAttribute("tool_type"));
                    Marking m = null;
                    switch (type)
                    {
                        case (ToolType.Red):
                        case (ToolType.Segmentation):
                        case (ToolType.Heatmap):
                            m = new RedMarking();
                            break;
                        case (ToolType.Blue):
                        case (ToolType.Texture):
                            m = new BlueMarking();
                            break;
                        case (ToolType.Green):
                        case (ToolType.Context):
                        case (ToolType.Contour):
                            m = new GreenMarking();
                            break;
                        // Markings of other tool types are skipped here, unlike in Create.
                        default:
                            continue;
                    }

                    // Read before this frame's dictionary is added, so it is the frame's
                    // zero-based index: the third frame sees 2.
                    int frameIndex = list.Count;
                    m.element = marking;
                    m.resourceImageProvider = resourceImageProvider;
                    m.viewImageProvider = (string toolName, int viewIndex) => viewImageProvider(toolName, frameIndex, viewIndex);
                    m.overlayImageProvider = (string toolName, int viewIndex, string options) => overlayImageProvider(toolName, frameIndex, viewIndex, options);
                    // Keyed by tool name; a second marking with the same tool name in one frame
                    // makes Add throw.
                    dict.Add(m.ToolName, m);
                }
                list.Add(dict);
            }
            return list;
        }

        /// <summary>
        /// Finds the tool whose uuid matches tool_uuid anywhere in the owning document and returns
        /// its id, or null if none matches.
        /// </summary>
        public string ToolName => element.OwnerDocument.SelectSingleNode("//tool[@uuid='" + element.GetAttribute("tool_uuid") + "']/@id")?.Value;

        /// <summary>
        /// Throws if the marking has no image_info element.
        /// </summary>
        public IImageInfo ImageInfo => ImageInfos.First();

        public IEnumerable<IImageInfo> ImageInfos => from XmlElement e in element.SelectNodes("image_info") select new ImageInfo(e);

        public IEnumerable<ISetInfo> Sets => from XmlElement e in element.SelectNodes("sets/set") select new SetInfo(e);

        /// <summary>
        /// A missing attribute yields DateTime.MinValue instead of an error.
        /// </summary>
        public DateTime Added => element.HasAttribute("added") ? DateTime.Parse(element.GetAttribute("added"), CultureInfo.InvariantCulture) : DateTime.MinValue;

        public DateTime Processed => element.HasAttribute("processed") ? DateTime.Parse(element.GetAttribute("processed"), CultureInfo.InvariantCulture) : DateTime.MinValue;

        /// <summary>
        /// A negative value in either part gives -1; e.g. 0.5 and 0.2 give 0.7, while -1 and 0.2
        /// give -1.
        /// </summary>
        public double Duration =>
            DurationProcessOnly < 0 || DurationPostProcess < 0 ? -1 : DurationProcessOnly + DurationPostProcess;

        public double DurationProcessOnly => double.Parse(element.GetAttribute("duration_process_only"), CultureInfo.InvariantCulture);

        public double DurationPostProcess => double.Parse(element.GetAttribute("duration_post_process"), CultureInfo.InvariantCulture);

        public ToolType ToolType => ToolTypeExt.Parse(element.GetAttribute("tool_type"));
        
        public IImage ViewImage(int viewIndex)
        {
            // In sample markings the provider also passes this marking's frame index.
            return viewImageProvider(ToolName, viewIndex);
        }

        public virtual System.Collections.ObjectModel.ReadOnlyCollection<IView> Views => new System.Collections.ObjectModel.ReadOnlyCollection<IView>(new List<IView>());
    }
}
