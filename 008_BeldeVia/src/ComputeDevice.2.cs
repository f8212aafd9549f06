using System;

namespace BeldeVia {
  using System.Globalization;
  using System.Text.RegularExpressions;
  using System.Xml;

  /**
  * Internal class that implements interface IComputeDevice.
  * This class is used to obtain and move settings related to computing devices.
  */
  internal class ComputeDevice : IComputeDevice {
    private ILibraryAccess access;
    private int xmlIndex;

    private void Init(XmlElement element) {
      this.Index = int.Parse(element.GetAttribute("index"), System.Globalization.CultureInfo.InvariantCulture);
      this.Name = element.GetAttribute("id");
      // Every non-digit is stripped before parsing, so a unit suffix or separator is dropped: "8
      // 192 MB" becomes 8192. An attribute with no digits leaves an empty string, which
      // ulong.Parse rejects.
      this.Memory = ulong.Parse(Regex.Replace(element.GetAttribute("memory"), "\\D", ""), System.Globalization.CultureInfo.InvariantCulture);
      this.Version = element.GetAttribute("version");
      // bool.Parse accepts only "true" or "false" in any case. A missing attribute reads as empty
      // and throws.
      this.SupportsLowPrecision = bool.Parse(element.GetAttribute("supports_low_precision"));
      Type = element.GetAttribute("type");
    }

    /// @copydoc IComputeDevice::Type
    public string Type { get; internal set; }

    /**
    * Main constructor for creating a computing device.
    * @param[in] access Library access
    * @param[in] element Source data how to initialize the device
    * @param[in] xmlIndex Element index in 0-base
    */
    internal ComputeDevice(ILibraryAccess access, XmlElement element, int xmlIndex) {
      this.access = access;
      this.xmlIndex = xmlIndex;
      Init(element);
    }

    /**
    * Constructor that fetch the device from library by its index.
    * @param[in] access Library access
    * @param[in] xmlIndex Element index in 0-base
    */
    internal ComputeDevice(ILibraryAccess access, int xmlIndex) {
      this.access = access;
      this.xmlIndex = xmlIndex;
      XmlDocument deviceList = new XmlDocument();
      deviceList.LoadXml(access.ListComputeDevices(null));
      XmlNodeList nodes = deviceList.SelectNodes("//device");
      // Item returns null when xmlIndex is past the last device, and Init then fails on the null
      // element.
      XmlElement element = nodes.Item(xmlIndex) as XmlElement;
      Init(element);
    }

    ///@copydoc IComputeDevice::Index
    public int Index { get; private set; }

    ///@copydoc IComputeDevice::Name
    public string Name { get; private set; }

    ///@copydoc IComputeDevice::Memory
    public ulong Memory { get; private set; }

    ///@copydoc IComputeDevice::OptimizedGPUMemorySize
    public ulong OptimizedGpuMemory {
      get {
        // Only cuda devices report optimized memory. Other types return 0 without querying the
        // library.
        if (Type != "cuda")
          return 0;

        // The device list is queried again on every read, so the value follows the library's
        // current state.
        XmlDocument deviceList = new XmlDocument();
        deviceList.LoadXml(access.ListComputeDevices(null));
        // XPath positions are 1-based, so xmlIndex 0 selects position() = 1.
        var device = deviceList.SelectSingleNode(string.Format("//device[position() = {0}]", xmlIndex + 1));
        return ulong.Parse(device.Attributes["opt_memory_size"].Value);
      }
    }

    ///@copydoc IComputeDevice::OptimizedGPUMemory
    public bool OptimizedGpuMemoryEnabled {
      get {
        if (Type != "cuda")
          return false;

        XmlDocument deviceList = new XmlDocument();
        deviceList.LoadXml(access.ListComputeDevices(null));
        var device = deviceList.SelectSingleNode(string.Format("//device[position() = {0}]", xmlIndex + 1));
        return bool.Parse(device.Attributes["opt_memory_enabled"].Value);
      }
    }

    ///@copydoc IComputeDevice::FreeMemory
    public ulong FreeMemory {
      get {
        XmlDocument deviceList = new XmlDocument();
        deviceList.LoadXml(access.ListComputeDevices(null));
        var device = deviceList.SelectSingleNode(string.Format("//device[position() = {0}]", xmlIndex + 1));
        return ulong.Parse(device.Attributes["free_memory"].Value);
      }
    }

    ///@copydoc IComputeDevice::Version
    public string Version { get; private set; }

    ///@copydoc IComputeDevice::SupportsLowPrecision
    public bool SupportsLowPrecision { get; private set; }

    ///@copydoc IComputeDevice::ToString
    public override string ToString() {
      // A cuda device shows its total memory only. Other types show used/total, where used is
      // Memory minus a freshly queried FreeMemory. For example, 8589934592 bytes total with
      // 4294967296 free gives "4096/8192 MB".
      var format = Type == "cuda" ? "{0}: {1} ({2}MB, v{3})" : "{0}: {1} ({2}/{3} MB, v{4}) ";
      if (Type == "cuda")
        return string.Format(format, Index, Name, Memory / 1024 / 1024, Version);
      else
        return string.Format(format, Index, Name, (Memory - FreeMemory) / 1024 / 1024, Memory / 1024 / 1024, Version);
    }

  }
}
