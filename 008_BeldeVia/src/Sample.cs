/*
 * A sample is either live or detached. A live sample is created in the library under a new GUID
 * name and loads its marking XML lazily into frames of tool-name-to-marking dictionaries. A
 * detached sample comes from deserialization, which restores the name, XML, first image and
 * resource images from BMP bytes and builds frames at once. Serialization writes those same
 * values, pulling resource images through resourceImageProvider. Dispose or the finalizer frees
 * the library sample, at most once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;

using BeldeVia.Training;

namespace BeldeVia 
{
    [Serializable]
    public class Sample : ISample, ISerializable
    {
        /// <summary>
        /// Static, so every deserialized sample decodes images with the same factory.
        /// </summary>
        public static IImageFactory Factory { get; set; } = FormsImage.Factory;

        /// <summary>
        /// Null means not loaded yet or cleared by Process; the next read of Frames rebuilds it.
        /// </summary>
        protected ICollection<Dictionary<string, IMarking>> frames = null;
        readonly List<IImage> images = new List<IImage>(1);

        /// <summary>
        /// framesMutex guards frames and doc; mutex only serializes freeing the library sample.
        /// </summary>
        readonly private object framesMutex = new object();
        readonly private object mutex = new object();
        private XmlDocument doc;
        internal Func<Guid, IImage> resourceImageProvider;

        internal Sample(ILibraryAccess libraryAccess, IStream stream)
        {
            // The random GUID is the key the library uses for this sample in every call.
            Name = Guid.NewGuid().ToString();
            LibraryAccess = libraryAccess;
            Stream = stream;
            LibraryAccess.CreateSample(Stream.Workspace.UniqueName, Stream.Name, Name);
        }

        public void AddImage(IImage image)
        {
            // The image is kept locally for Image and Images and also sent to the library.
            images.Add(image);
            LibraryAccess.SampleAddImage(Stream.Workspace.UniqueName, Stream.Name, Name, image);
        }

        /// <summary>
        /// LibraryAccess and Stream stay null here, so Process and AddView throw
        /// NotSupportedException. Because frames and doc are set, Frames and Tools never reach the
        /// library.
        /// </summary>
        public Sample(SerializationInfo info, StreamingContext context)
        {
            Name = info.GetString("name");

            doc = new XmlDocument();
            doc.LoadXml(info.GetString("xmlData"));

            var imageData = (Byte[])info.GetValue("image", typeof(Byte[]));
            // A zero-length array means no image was written, which happens when Image was null at
            // serialization.
            if (imageData.Length > 0)
                images.Add(Factory.Load(new MemoryStream(imageData), ImageFormat.BMP));

            var resourceImages = (Dictionary<Guid, byte[]>)info.GetValue("resourceImages", typeof(Dictionary<Guid, byte[]>));
            // Looking up a uuid missing from the dictionary throws KeyNotFoundException from the
            // indexer.
            resourceImageProvider = uuid => Factory.Load(new MemoryStream(resourceImages[uuid]), ImageFormat.BMP);
            // A detached sample has no library to render view or overlay images, so both callbacks
            // throw.
            frames = Marking.CreateSample(doc, resourceImageProvider, (toolName, frameIndex, viewIndex) => { throw new NotSupportedException(); },
                                          (toolName, frameIndex, viewIndex, options) => { throw new NotSupportedException(); });
        }

        /// <summary>
        /// The first frame's markings, or null when there are no frames.
        /// </summary>
        public virtual Dictionary<string, IMarking> Markings => Frames.FirstOrDefault();

        public virtual ICollection<Dictionary<string, IMarking>> Frames
        {
            get
            {
                lock (framesMutex)
                {
                    // Runs the first time, and again after Process has set frames back to null.
                    if (frames == null)
                    {
                        var result = LibraryAccess.GetSample(Stream.Workspace.UniqueName, Stream.Name, Name);

                        doc = new XmlDocument();
                        doc.LoadXml(result);

                        // After disposal this returns null, so no call is made for a freed library
                        // sample.
                        resourceImageProvider = uuid => disposedValue ? null : LibraryAccess.ResourceGetImage(uuid.ToString(), true);

                        frames = Marking.CreateSample(doc, resourceImageProvider, (toolName, frameIndex, viewIndex) => {
                            // The view key combines this sample's name, the frame index and the
                            // view index.
                            var viewKey = new ViewKey(new FrameKey(Name, (uint)frameIndex), viewIndex);
                            return LibraryAccess.SampleGetViewImage(Stream.Workspace.UniqueName, Stream.Name, toolName, viewKey.ToString(), "");
                        }, (toolName, frameIndex, viewIndex, options) => {
                            var viewKey = new ViewKey(new FrameKey(Name, (uint)frameIndex), viewIndex);
                            return LibraryAccess.SampleGetOverlayImage(Stream.Workspace.UniqueName, Stream.Name, toolName, viewKey.ToString(), options);
                        });
                    }

                    return frames;
                }
            }
        }

        public string Name { get; private set; }

        public IImage Image => Images.FirstOrDefault();
        /// <summary>
        /// A new read-only wrapper over the live list; images added later show through it.
        /// </summary>
        public ICollection<IImage> Images => new ReadOnlyCollection<IImage>(images);

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            var resourceImages = new Dictionary<Guid, byte[]>();
            // Needs doc and the resource provider. Reading Frames loads both on a live sample when
            // they are missing, and the deserialization constructor sets them.
            if (resourceImageProvider == null) _ = Frames;
            // Collects every resource element at any depth, keyed by its uuid attribute.
            foreach (XmlElement resourceElement in doc.SelectNodes("//resource").Cast<XmlElement>())
            {
                var uuid = new Guid(resourceElement.GetAttribute("uuid"));
                using (var ms = new MemoryStream())
                {
                    // If the provider returns null, nothing is written and an empty array is
                    // stored for that uuid.
                    resourceImageProvider(uuid)?.Save(ms, ImageFormat.BMP);
                    resourceImages[uuid] = ms.ToArray();
                }
            }

            info.AddValue("name", Name);
            info.AddValue("xmlData", doc.OuterXml);
            using (var ms = new MemoryStream())
            {
                // The image format comes from the streaming context when it holds an ImageFormat,
                // otherwise BMP.
                Image?.Save( ms, (context.Context is ImageFormat) ? (ImageFormat)context.Context : ImageFormat.BMP);
                info.AddValue("image", ms.ToArray(), typeof(Byte[]));
            }
            info.AddValue("resourceImages", resourceImages, resourceImages.GetType());
        }

        public IToolList<ITool> Tools
        {
            get
            {
                lock (framesMutex)
                {
                    // Only doc is loaded, not frames. Process clears frames but not doc, so Tools
                    // keeps reading the document loaded earlier.
                    if (doc == null)
                    {
                        var result = LibraryAccess.GetSample(Stream.Workspace.UniqueName, Stream.Name, Name);
                        doc = new XmlDocument();
                        doc.LoadXml(result);
                    }
                    return new ToolList { Element = doc.DocumentElement };
                }
            }
        }

        /// <summary>
        /// Read-only view over the direct tool children of one XML element.
        /// </summary>
        class ToolList : IToolList<ITool>
        {
            internal XmlElement Element { get; set; }

            public int Count => Element.SelectNodes("tool").Count;

            /// <summary>
            /// Takes the id attribute of each direct tool child, in document order.
            /// </summary>
            public ReadOnlyCollection<string> Names => new ReadOnlyCollection<string>(Element.SelectNodes("tool/@id").Cast<XmlAttribute>().Select(a => a.Value).ToList());

            public ITool this[string name]
            {
                get 
                { 
                    // If several tools share an id, the first in document order wins.
                    var e = Element.SelectNodes("tool").Cast<XmlElement>().FirstOrDefault(t => t.GetAttribute("id") == name);
                    if (e == null)
                        throw new KeyNotFoundException("Tool with name '" + name + "' does not exist");

                    return new Tool { Element = e };
                }
            }

            public IEnumerator<ITool> GetEnumerator()
            {
                foreach (var toolName in Names)
                    yield return this[toolName];
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                foreach (var toolName in Names)
                    yield return this[toolName];
            }

            /// <summary>
            /// Depth-first pre-order: each tool comes before its own descendants, reached through
            /// Children.
            /// </summary>
            public IEnumerable<ITool> Descendants
            {
                get
                {
                    foreach (var tname in Names)
                    {
                        var t = this[tname];
                        yield return t;

                        foreach (var d in t.Children.Descendants)
                            yield return d;
                    }
                }
            }
        }

        /// <summary>
        /// XML-backed tool exposing only name, type, uuid, children and parent; every other member
        /// throws NotSupportedException.
        /// </summary>
        class Tool : ITool
        {
            internal XmlElement Element { get; set; }
            public string Name => Element.GetAttribute("id");

            /// <summary>
            /// Parsing ignores case and throws if the type attribute is not a ToolType name.
            /// </summary>
            public ToolType Type => (ToolType)Enum.Parse(typeof(ToolType), Element.GetAttribute("type"), true);

            public Guid Uuid => Guid.Parse(Element.GetAttribute("uuid"));

            public IToolList<ITool> Children => new ToolList { Element = Element };

            /// <summary>
            /// Top-level tools, whose parent element is not a tool, return null.
            /// </summary>
            public ITool Parent => (Element.ParentNode.Name == "tool") ? new Tool { Element = Element.ParentNode as XmlElement } : null;

            public IStream Stream => throw new NotSupportedException();

            public IToolParameters Parameters => throw new NotSupportedException();

            public IParameters ParametersBase => throw new NotSupportedException();

            public IRegionOfInterest RegionOfInterest => throw new NotSupportedException();

            public ISample Process(IImage image, string parameters = "", List<int> gpuDevices = null)
            { throw new NotSupportedException(); }

            public ToolTrainingStatus TrainingStatus => throw new NotSupportedException();
        }

        /// <summary>
        /// A null Tool is sent as an empty tool name. Clearing frames afterwards makes the next
        /// Frames read fetch the processed markings.
        /// </summary>
        public virtual void Process(ITool Tool, List<int> gpuDevice)
        {
            if(LibraryAccess == null)
            {
                throw new NotSupportedException("can only process live sample");
            }
            LibraryAccess.SampleProcess(Stream.Workspace.UniqueName, Stream.Name, Tool != null ? Tool.Name : "", Name, Helper.DeviceListToString(gpuDevice));
            lock (framesMutex)
            {
                frames = null;
            }
        }

        public virtual void AddView(ITool Tool, Size size, Matrix pose, IImage mask)
        {
            if (LibraryAccess == null)
            {
                throw new NotSupportedException("can only add view to live sample");
            }
            // Only tools whose region of interest is manual can take views.
            var roi = Tool.RegionOfInterest as IManualRegionOfInterest;
            if (roi == null)
            {
                throw new NotSupportedException("can only add view to root tool");
            }
            roi.AddView(Name, size, pose, mask); 
        }

        private ILibraryAccess LibraryAccess { get; set; }

        private IStream Stream { get; set; }
        /// <summary>
        /// Runs the library call once, guarded by disposedValue. A detached sample has no
        /// LibraryAccess, so it makes no call and disposedValue stays false.
        /// </summary>
        protected virtual void freeSample()
        {
            lock (mutex)
            {
                if (!disposedValue && LibraryAccess != null)
                {
                    LibraryAccess.FreeSample(Stream.Workspace.UniqueName, Stream.Name, Name);
                    disposedValue = true;
                }
            }
        }

        /// <summary>
        /// The finalizer logs failures instead of throwing, because an exception escaping a
        /// finalizer would end the process.
        /// </summary>
        ~Sample()
        {
            try
            {
                freeSample();
            }
            catch (Exception e)
            {
                Console.WriteLine("Failed to free sample during finalizing (" + e.Message + "), please free explicitly using ISample.Dispose()");
            }
        }

        #region IDisposable Support
        private bool disposedValue = false;

        public void Dispose()
        {
            // The finalizer is suppressed first, so it does not repeat the free, even if
            // freeSample then throws.
            GC.SuppressFinalize(this);
            freeSample();
        }
        #endregion
    }
}
