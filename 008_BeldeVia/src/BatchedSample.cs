/*
 * Represents a batched sample that lives in the native library, reached through ILibraryAccess and
 * keyed by the stream's workspace name, the stream name and a fresh GUID name. Images are added
 * both to a local list and to the library sample. Process runs the library on the batch and drops
 * the cached result XML. Tags then fetches and parses that XML once and reads per-image tag scores
 * for one tool. Dispose or the finalizer frees the library sample, guarded by a lock and a flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BeldeVia.Runtime;
using System.Xml;

namespace BeldeVia
{
  public class BatchedSample : IBatchedSample
  {
    public string Name
    {
      get; private set;
    }

    private Runtime.ILibraryAccess LibraryAccess
    {
      get; set;
    }

    private IStream Stream
    {
      get; set;
    }

    // internal list of images
    private List<IImage> images = new List<IImage>();
    /// <summary>
    /// Cached parse of the library's XML for this sample; null until the first Tags call, and reset
    /// to null by every Process so stale results are never read.
    /// </summary>
    private XmlDocument doc;

    /// <summary>
    /// docMutex guards doc between Process and Tags; mutex guards the free in freeSample.
    /// </summary>
    private object docMutex = new object();
    private object mutex = new object();

    internal BatchedSample(Runtime.ILibraryAccess libraryAccess, IStream stream)
    {
      // A new GUID string gives the sample a name that is unique within the stream, and every
      // later library call uses it.
      Name = System.Guid.NewGuid().ToString();
      LibraryAccess = libraryAccess;

      Stream = stream;

      LibraryAccess.CreateBatchedSample(Stream.Workspace.UniqueName, Stream.Name, Name);
    }

    public int NumImages()
    {
      return images.Count;
    }

    public void AddImage(IImage image)
    {
      images.Add(image);
      // The image goes into the local list first, so NumImages counts it even if the library call
      // throws.
      LibraryAccess.BatchedSampleAddImage(Stream.Workspace.UniqueName, Stream.Name, Name, image);
    }

    public void Process(ITool Tool = null, List<int> gpuDevices = null)
    {
      if (LibraryAccess == null)
      {
        throw new NotSupportedException("can only process live sample");
      }
      // A null Tool sends an empty tool name to the library.
      LibraryAccess.BatchedSampleProcess(Stream.Workspace.UniqueName, Stream.Name, Tool != null ? Tool.Name : "", Name, Helper.DeviceListToString(gpuDevices));
      // Clearing the cache forces the next Tags call to reload the XML produced by this run.
      lock(docMutex)
      {
        doc = null;
      }
    }

    public Dictionary<string, double> Tags(ITool Tool, int index)
    {
      lock(docMutex)
      {
        if (doc == null)
        {
          var docXML = LibraryAccess.GetBatchedSample(Stream.Workspace.UniqueName, Stream.Name, Name);
          doc = new XmlDocument();
          doc.LoadXml(docXML);
        }

        var root = doc.DocumentElement;
        string tool_uuid = "";
        // Finds the uuid of the tool element whose id attribute equals Tool.Name; only the first
        // match is used.
        foreach (XmlElement tool in root.SelectNodes("tool").Cast<XmlElement>())
        {
          if (tool.GetAttribute("id") == Tool.Name)
          {
            tool_uuid = tool.GetAttribute("uuid");
            break;
          }
        }
        var ret = new Dictionary<string, double>();

        // A tool absent from the XML gives an empty dictionary rather than an error.
        if (string.IsNullOrEmpty(tool_uuid))
        {
          return ret;
        }

        // Note that at the moment the batch element contains only a "view" element
        // When the multi-view is supported, we may need to change it
        var tags = root.SelectNodes("image/marking|frame/marking").OfType<XmlElement>().Where(x => x.GetAttribute("tool_uuid") == tool_uuid).ElementAt(index).SelectNodes("view/green/tag").OfType<XmlElement>().ToList();
        // Tags come from the index-th image or frame marking carrying the tool's uuid, where index
        // counts only those markings, so ElementAt throws if it is out of range. Dictionary.Add
        // throws on a repeated tag name.
        tags.ForEach(tag =>
        {
          // Invariant culture means a score such as "0.75" parses the same under any system
          // locale.
          ret.Add(tag.GetAttribute("name"), double.Parse(tag.GetAttribute("score"), CultureInfo.InvariantCulture));
        });
        return ret;
      }
    }

    protected virtual void freeSample()
    {
      lock(mutex)
      {
        if (!disposedValue)
        {
          if (LibraryAccess != null)
          {
            LibraryAccess.FreeBatchedSample(Stream.Workspace.UniqueName, Stream.Name, Name);
            // The flag is set only after a successful free, so a call that throws leaves a later
            // retry possible.
            disposedValue = true;
          }
        }
      }
    }

    #region IDisposable Support
    private bool disposedValue = false;

    ~BatchedSample()
    {
      try
      {
        freeSample();
      }
      catch (Exception e)
      {
        Console.WriteLine("Failed to free batched sample during finalizing (" + e.Message + "), please free explicitly using IBatchedSample.Dispose()");
      }
    }

    public void Dispose()
    {
      // Finalization is suppressed before freeing, so if the free throws here the finalizer will
      // not try again.
      GC.SuppressFinalize(this);
      freeSample();
    }
    #endregion
  }
}
