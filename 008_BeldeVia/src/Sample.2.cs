using System;
using System.Xml;
using System.Linq;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BeldeVia
{
  /// <summary>
  /// Lives either on a native library instance, when built by the internal constructor, or on
  /// deserialized data alone. In the deserialized case LibraryAccess is null, so AddView and
  /// Process throw and freeing does nothing.
  /// </summary>
  [Serializable]
  /// <summary>
  /// A sample represents raw data (inspection image, segmentation image, or
  /// sequence of inspection frames) with associated annotations, as well as
  /// operations can be performed on the sample.
  ///
  /// In the runtime, samples are created in a <see cref="IStream"/> for purpose of inspection.
  ///
  /// In the training context, samples are added to a <see cref="ISampleModel"/>
  /// using <see cref="ISampleLoader.Add(System.IO.Stream)"/> and additional annotated using
  /// <see cref="ISampleLoader.Annotate(IMarking, int, int)"/>. Samples need to be added to
  /// stream in order to use tools for training and inspection.
  ///
  /// </summary>
  public class Sample : ISample, ISerializable
  {
    #region ISample implementation

    /// <summary>
    /// The first inspection frame of the sample (see <see cref="Frames"/>)
    /// </summary>
    public virtual Dictionary<string, IMarking> Markings
    {
      get
      {
        // Null when the sample has no frames.
        return Frames.FirstOrDefault();
      }
    }

    /// <summary>
    /// List of inspection frames in the sample. Each inspection frame includes
    /// a inspection region image, an optional background image, and annotations.
    /// The background image can be empty, just encode the foreground.
    ///
    /// </summary>
    public virtual ICollection<Dictionary<string, IMarking>> Frames
    {
      get
      {
        // Process sets frames to null under this lock, so the next read fetches the sample
        // description from the library again.
        lock (framesMutex)
        {
          if (frames == null)
          {
            var response = LibraryAccess.GetSample(Stream.Workspace.UniqueName, Stream.Name, Name, null);
            doc = new XmlDocument();
            doc.LoadXml(response);
            // Once the sample is disposed, this returns null instead of asking the library for a
            // resource.
            resourceImageProvider = new Func<Guid, IImage>(uuid =>
            {
              if (disposedValue) return null;
              return LibraryAccess.ResourceGetImage(uuid.ToString(), null);
            });
            // Frame indices are cast to uint to form the view key, so they must not be negative.
            frames = Marking.CreateSample(doc, resourceImageProvider,
              (toolName, frameIndex, viewIndex) => LibraryAccess.SampleGetViewImage(Stream.Workspace.UniqueName, Stream.Name, toolName, new BeldeVia.Training.ViewKey(new FrameKey(Name, (uint)frameIndex), viewIndex).ToString(), "", null),
              (toolName, frameIndex, viewIndex, options) => LibraryAccess.SampleGetOverlayImage(Stream.Workspace.UniqueName, Stream.Name, toolName, new BeldeVia.Training.ViewKey(new FrameKey(Name, (uint)frameIndex), viewIndex).ToString(), options, null)
              );
          }
          return frames;
        }
      }
    }

    /// <summary>
    /// Name of the sample. Read only.
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// An optional first inspection image of this sample (see <see cref="Images"/>)
    /// </summary>
    public IImage Image
    {
      get
      {
        return Images.FirstOrDefault();
      }
    }

    /// <summary>
    /// List of inspection images contained in the sample. This list should have
    /// either zero, one, or two images (for foreground and background).
    ///
    /// </summary>
    public ICollection<IImage> Images
    {
      get
      {
        // This is a read-only wrapper around the live list, so later AddImage calls show through
        // it.
        return new System.Collections.ObjectModel.ReadOnlyCollection<IImage>(this.images);
      }
    }

    /// <summary>
    /// Called during serialization of a sample by remoting framework
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      var resourceImages = new Dictionary<Guid, byte[]>();
      // Needs doc and the resource provider. Reading Frames loads both here when they are missing,
      // and the deserialization constructor sets them.
      if (resourceImageProvider == null) { var loaded = Frames; }
      foreach (XmlElement element in doc.SelectNodes("//resource"))
      {
        var uuid = new Guid(element.GetAttribute("uuid"));
        using (var ms = new MemoryStream())
        {
          var resource = resourceImageProvider(uuid);
          // A null resource, as after disposal, is stored as an empty byte array. A repeated uuid
          // overwrites the earlier entry.
          resource?.Save(ms, ImageFormat.Png);
          resourceImages[uuid] = ms.ToArray();
        }
      }

      info.AddValue("name", Name);
      info.AddValue("xmlData", doc.OuterXml);
      using (var ms = new MemoryStream())
      {
        // The streaming context may carry an ImageFormat. Otherwise PNG is used.
        Image?.Save(ms, context.Context is ImageFormat ? (ImageFormat)context.Context : ImageFormat.Png);
        info.AddValue("image", ms.ToArray(), typeof(byte[]));
      }
      info.AddValue("resourceImages", resourceImages, resourceImages.GetType());
    }

    /// <summary>
    /// Constructor used when serializing and deserializing sample
    /// </summary>
    /// <param name="info"></param>
    /// <param name="context"></param>
    public Sample(SerializationInfo info, StreamingContext context)
    {

      Name = info.GetString("name");
      doc = new XmlDocument();
      doc.LoadXml(info.GetString("xmlData"));
      var imageData = (byte[])info.GetValue("image", typeof(byte[]));
      if (imageData.Length > 0)
        images.Add(Factory.Load(new MemoryStream(imageData), ImageFormat.Png));
      var resourceImages = (Dictionary<Guid, byte[]>)info.GetValue("resourceImages", typeof(Dictionary<Guid, byte[]>));
      resourceImageProvider = new Func<Guid, IImage>(uuid =>
      {
        return Factory.Load(new MemoryStream(resourceImages[uuid]), ImageFormat.Png);
      });
      // There is no library to ask, so the view and overlay image callbacks throw
      // NotSupportedException.
      frames = Marking.CreateSample(doc,
        resourceImageProvider,
        (toolName, frameIndex, viewIndex) => { throw new NotSupportedException(); },
        (toolName, frameIndex, viewIndex, options) => { throw new NotSupportedException(); });
    }
    #endregion

    /// <summary>
    /// Tools of the sample, read from the sample's description.
    /// </summary>
    public IToolList<ITool> Tools
    {
      get
      {
        lock (framesMutex)
        {
          if (doc == null)
          {
            var response = LibraryAccess.GetSample(Stream.Workspace.UniqueName, Stream.Name, Name, null);
            doc = new XmlDocument();
            doc.LoadXml(response);
          }

          return new ToolList()
          {
            Element = doc.DocumentElement
          };
        }
      }
    }

    #region Implementation

    /// <summary>
    /// Each sample gets a fresh GUID as its name, and the native sample is created right away under
    /// that name.
    /// </summary>
    internal Sample(ILibraryAccess libraryAccess, IStream stream)
    {
      Name = Guid.NewGuid().ToString();
      LibraryAccess = libraryAccess;
      Stream = stream;
      LibraryAccess.CreateSample(Stream.Workspace.UniqueName, Stream.Name, Name, null);
    }

    public void AddImage(IImage image)
    {
      images.Add(image);
      LibraryAccess.SampleAddImage(Stream.Workspace.UniqueName, Stream.Name, Name, image, null);
    }

    private ILibraryAccess LibraryAccess { get; set; }
    protected ICollection<Dictionary<string, IMarking>> frames;
    private XmlDocument doc;
    private IStream Stream { get; set; }
    internal Func<Guid, IImage> resourceImageProvider;

    public static IImageFactory Factory { get; set; } = FormsImage.Factory;

    private List<IImage> images = new List<IImage>(1);
    private object framesMutex = new object();

    class Tool : ITool
    {
      internal System.Xml.XmlElement Element { get; set; }

      public string Name => Element.GetAttribute("id");

      /// <summary>
      /// Parsing ignores case and throws for an unknown type name.
      /// </summary>
      public ToolType Type => (ToolType)Enum.Parse(typeof(ToolType), Element.GetAttribute("type"), true);

      public Guid Uuid => Guid.Parse(Element.GetAttribute("uuid"));

      public IToolList<ITool> Children => new ToolList() { Element = Element };

      public ITool Parent
      {
        get
        {
          // Top-level tools sit directly under the document element, so they have no parent.
          if (Element.ParentNode.Name != "tool") return null;
          return new Tool() { Element = Element.ParentNode as XmlElement };
        }
      }

      public IStream Stream => throw new NotSupportedException();

      public IToolParameters Parameters => throw new NotSupportedException();
      public IParameters ParametersBase => throw new NotSupportedException();
      public IRegionOfInterest RegionOfInterest => throw new NotSupportedException();

      public ISample Process(IImage image, string parameters = "", List<int> gpuDevices = null)
      {
        throw new NotSupportedException();
      }

      public Runtime.IToolParametersHighDetail ParametersHighDetail { get { throw new NotSupportedException(); } }
    }

    class ToolList : IToolList<ITool>
    {

      internal System.Xml.XmlElement Element { get; set; }

      public int Count { get => Element.SelectNodes("tool").Count; }

      public System.Collections.ObjectModel.ReadOnlyCollection<string> Names
      {
        get => new System.Collections.ObjectModel.ReadOnlyCollection<string>(
            Element.SelectNodes("tool/@id").Cast<XmlAttribute>().Select(a => a.Value).ToList()
          );
      }

      public ITool this[string name]
      {
        get
        {
          // If ids repeat, only the first match is ever returned.
          var element = Element.SelectNodes("tool").Cast<XmlElement>().FirstOrDefault(e => e.HasAttribute("id") && e.GetAttribute("id") == name);
          if (element == null) throw new KeyNotFoundException($"Tool with name '{name}' does not exist");
          return new Tool() { Element = element };
        }
      }

      public IEnumerator<ITool> GetEnumerator()
      {
        // Each name is looked up again through the indexer, so duplicate ids yield the first tool
        // more than once.
        foreach (var name in Names)
        {
          yield return this[name];
        }
      }

      IEnumerator IEnumerable.GetEnumerator()
      {
        foreach (var name in Names)
        {
          yield return this[name];
        }
      }

      public IEnumerable<ITool> Descendants
      {
        get
        {
          // Depth-first, with each tool yielded before its children.
          foreach (var name in Names)
          {
            ITool tool = this[name];
            yield return tool;
            foreach (var child in tool.Children.Descendants) yield return child;
          }
        }
      }
    }
    #endregion
    #region runtime

    public virtual void AddView(ITool Tool, Size size, Matrix pose, IImage mask)
    {
      if (LibraryAccess == null) throw new NotSupportedException("can only add view to live sample");
      var roi = Tool.RegionOfInterest as IManualRegionOfInterest;
      // Only tools whose region of interest is manual can take views.
      if (roi == null) throw new NotSupportedException("can only add view to root tool");
      roi.AddView(Name, size, pose, mask);
    }

    public virtual void Process(ITool Tool, List<int> gpuDevice)
    {
      if (LibraryAccess == null) throw new NotSupportedException("can only process live sample");
      // A null tool is passed as an empty tool name.
      LibraryAccess.SampleProcess(Stream.Workspace.UniqueName, Stream.Name, Tool != null ? Tool.Name : "", Name, Helper.DeviceListToString(gpuDevice), null);
      lock (framesMutex)
      {
        frames = null;
      }
    }

    #endregion
    #region IDisposable
    private object mutex = new object();
    protected virtual void freeSample()
    {
      lock (mutex)
      {
        // The flag is set only after FreeSample returns, so a throwing free can be retried.
        if (!disposedValue && LibraryAccess != null)
        {
          LibraryAccess.FreeSample(Stream.Workspace.UniqueName, Stream.Name, Name, null);
          disposedValue = true;
        }
      }
    }

    #region IDisposable Support
    private bool disposedValue = false; // to detect redundant calls
    ~Sample()
    {
      // Exceptions are caught because an unhandled exception in a finalizer ends the process.
      try
      {
        freeSample();
      }
      catch (Exception e)
      {
        Console.WriteLine("Failed to free sample during finalizing (" + e.Message + "), please free explicitly using ISample.Dispose()");
      }
    }

    public void Dispose()
    {
      // The finalizer is suppressed first, so if freeSample throws here it is not retried at
      // finalization.
      GC.SuppressFinalize(this);
      freeSample();
    }
    #endregion
    #endregion
  }
}
