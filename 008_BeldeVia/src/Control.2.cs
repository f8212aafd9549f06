/*
 * Wraps an ILibraryAccess and answers library-wide queries by calling it and parsing the XML
 * strings or streams it returns. The device list and the license are cached, each behind its own
 * lock object, and are rebuilt on every read when LibraryAccess.UseCaching is false.
 * InitializeComputeDevices clears the device cache so the next ComputeDevices read reloads it. The
 * log getters wrap the returned text under a new log_messages root. Workspaces come from the
 * derived class through GetWorkspaces, and disposal releases the library access and the image
 * cache.
 */
namespace BeldeVia {
  using System;
  using BeldeVia.Training;
  using System.Xml;
  using System.IO;
  using System.Text;
  using System.Collections.Generic;

  /**
  * Abstract implementation of the Control class.
  * Control is the main entry point to the library. It provides access to workspaces and gives
  * information about hardware devices and licensing.
  */
  public abstract class Control : IControl, IDisposable {

    /// <summary>
    /// Cached device wrappers, guarded by computeDevicesMutex; null means the list must be loaded
    /// on the next read.
    /// </summary>
    private List<IComputeDevice> computeDevices;
    private object computeDevicesMutex = new object();

    /// <summary>
    /// Cached license, guarded by licenseMutex; null until License is first read.
    /// </summary>
    private ILicense license;
    private object licenseMutex = new object();

    ///@copydoc IControl::Workspaces  
    public INameList<IWorkspace> Workspaces {
      get { return GetWorkspaces(); }
    }

    ///@copydoc IControl::LibraryAccess  
    public ILibraryAccess LibraryAccess { get; protected set; }

    ///@copydoc BeldeVia::Training::IControl::ImageCache
    public IImageCache ImageCache { get; set; }
    
    /**
    * Constructor
    * @param[in] libraryAccess Implements the interface ILibraryAccess
    */
    public Control(ILibraryAccess libraryAccess) {
      LibraryAccess = libraryAccess;
    }

    ///@copydoc IControl::GetWorkspaces  
    protected abstract INameList<IWorkspace> GetWorkspaces();

    ///@copydoc IControl::ComputeDevices  
    public List<IComputeDevice> ComputeDevices {
      get {
        lock(computeDevicesMutex) {
          // With caching off, every read builds new wrapper objects, so lists from earlier reads
          // do not hold the same instances.
          if(computeDevices == null || !LibraryAccess.UseCaching) {
            computeDevices = new List<IComputeDevice>();

            var doc = new XmlDocument();
            var list = LibraryAccess.ListComputeDevices(null);

            doc.LoadXml(list);
            // Counts device elements in document order from 0; ComputeDevice turns this into a
            // 1-based XPath position, so the third device gets 2 and is later looked up as
            // position() = 3.
            var index = 0;
            foreach(XmlNode devElem in doc.SelectNodes("//device"))
              computeDevices.Add(new ComputeDevice(LibraryAccess, devElem as XmlElement, index++));
          }
          // Callers receive the shared list itself; the lock covers only the check and the
          // rebuild.
          return computeDevices;
        }
      }
    }

    ///@copydoc IControl::LogMessages
    public XmlDocument LogMessages {
      get {
        using(Stream stream = LibraryAccess.GetLogMessages(false, null))
        using(StreamReader reader = new StreamReader(stream, Encoding.UTF8)) {
          XmlDocument doc = new XmlDocument();
          // The text is parsed as a fragment under this root, so it may hold several sibling
          // elements without a single root of its own.
          doc.AppendChild(doc.CreateElement("log_messages"));
          XmlDocumentFragment frag = doc.CreateDocumentFragment();
          frag.InnerXml = reader.ReadToEnd();
          doc.DocumentElement.AppendChild(frag);
          return doc;
        }
      }
    }

    ///@copydoc IControl::LogDebugMessages
    public XmlDocument LogDebugMessages {
      get {
        // Same steps as LogMessages; only the first argument differs, set to true here.
        using(Stream stream = LibraryAccess.GetLogMessages(true, null))
        using(StreamReader reader = new StreamReader(stream, Encoding.UTF8)) {
          XmlDocument doc = new XmlDocument();
          doc.AppendChild(doc.CreateElement("log_messages"));
          XmlDocumentFragment frag = doc.CreateDocumentFragment();
          frag.InnerXml = reader.ReadToEnd();
          doc.DocumentElement.AppendChild(frag);
          return doc;
        }
      }
    }

    ///@copydoc IControl::LogMessagesFromStream
    public XmlDocument LogMessagesFromStream(Stream stream) {
      // The caller's stream is handed to the library, and the stream it returns is read to the end
      // and wrapped the same way as LogMessages.
      using(var reader = new StreamReader(LibraryAccess.ReadLogMessages(stream, null), Encoding.UTF8)) {
        var doc = new XmlDocument();
        doc.AppendChild(doc.CreateElement("log_messages"));
        var frag = doc.CreateDocumentFragment();
        frag.InnerXml = reader.ReadToEnd();
        doc.DocumentElement.AppendChild(frag);
        return doc;
      }
    }

    ///@copydoc IControl::License
    public ILicense License {
      get {
        lock(licenseMutex) {
          // The License constructor queries the library and throws when the license data cannot be
          // parsed, so the cached field keeps its old value in that case.
          if(license == null || !LibraryAccess.UseCaching)
            license = new License(LibraryAccess);
        }
        return license;
      }
    }

    ///@copydoc IControl::CLibraryVersion
    public IVersion CLibraryVersion {
      get {
        var document = new XmlDocument();
        document.LoadXml(LibraryAccess.Version(null));
        return new Version(document.DocumentElement);
      }
    }

    ///@copydoc IControl::DotNETWrapperVersion
    public IVersion DotNETWrapperVersion {
      get {
        return new Version(null); ;
      }
    }

    ///@copydoc IControl::OptimizedGPUMemory
    public void OptimizedGPUMemory(ulong value) {
      LibraryAccess.OptimizedGPUMemory(value, null);
    }

    ///@copydoc IControl::ExecCommand
    public string ExecCommand(string commandName, string parameters) {
      return LibraryAccess.ExecCommand(commandName, parameters, null);
    }

    ///@copydoc IControl::ExecCommandGetByte
    public byte[] ExecCommandGetByte(string commandName, string parameters) {
      return LibraryAccess.ExecCommandGetByte(commandName, parameters, null);
    }

    ///@copydoc IDisposable::Dispose  
    protected virtual void Dispose(bool disposing) {
      // Managed members are released only on the Dispose() path; the finalizer passes false and
      // releases nothing.
      if(disposing) {
        LibraryAccess.Dispose();
        ImageCache?.Dispose();
      }
    }

    ///@copydoc IDisposable::Dispose
    public virtual void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    ~Control() {
      Dispose(false);
    }

    ///@copydoc IControl::InitializeComputeDevices
    public void InitializeComputeDevices(Enum mode, List<int> devicesList) {
      if(mode is GpuMode modeTyped) {
        // Deferred skips the library call, but the device cache is still cleared below.
        if(modeTyped != GpuMode.Deferred)
          LibraryAccess.InitializeComputeDevices((int)modeTyped, Helper.DeviceListToString(devicesList), null);
      } else
        throw new NotSupportedException(mode.GetType().ToString() + " is not valid");
      // Runs whenever no exception was thrown, so the next ComputeDevices read reloads devices
      // after initialization.
      lock(computeDevicesMutex) {
        computeDevices = null;
      }
    }
  }
}
