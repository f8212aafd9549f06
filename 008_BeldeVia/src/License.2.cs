/*
 * Reads the license description from the library once, in the constructor, and maps the XML into
 * read-only properties. Feature flags are true when the matching child element exists. Tools maps
 * each tool type to its remaining time, with TimeSpan.MaxValue when no day count is given, and
 * Expires reports the smallest of these. Any failure while parsing is replaced by one generic
 * exception. RequestUpdate and ApplyUpdate only forward to the library and do not refresh this
 * object's properties.
 */
namespace BeldeVia {
  using System;
  using System.Collections.Generic;
  using System.Xml;

  /**
  * Internal wrapper class that represent a license.
  * Derived from interface ILicense.
  */
  internal class License : ILicense {
    
    ///@copydoc ILicense::Limit 
    public Limitation Limit { get; }
    ///@copydoc ILicense::SerialNumber 
    public string SerialNumber { get; }
    ///@copydoc ILicense::Type 
    public LicenseType Type { get; }
    ///@copydoc ILicense::PerformanceLevel 
    public PerformanceLevel PerformanceLevel { get; }
    ///@copydoc ILicense::GPUOptimization 
    public bool GPUOptimization { get; }
    ///@copydoc ILicense::MultiChannel 
    public bool MultiChannel { get; }
    ///@copydoc ILicense::PreviewChannel 
    public bool PreviewChannel { get; }
    ///@copydoc ILicense::Tools 
    public Dictionary<ToolType, TimeSpan> Tools { get { return tools; } }
    ///@copydoc ILicense::Expires 
    public TimeSpan Expires {
      get {
        // No tools yields a zero span, not MaxValue.
        if(tools.Count == 0)
          return new TimeSpan();
        // Minimum over all tools: with 30 days and MaxValue it returns 30 days; if no tool has
        // remaining_days it returns MaxValue.
        var expires = TimeSpan.MaxValue;
        foreach(var time in tools.Values)
          if(time < expires)
            expires = time;
        return expires;
      }
    }

    /// @copydoc ILicense::AOD 
    public bool AOD { get; private set; }

    private readonly Dictionary<ToolType, TimeSpan> tools;
    private readonly ILibraryAccess _libraryAccess;

    /**
    * Main constructor.
    * @param[in] libraryAccess Library access
    */
    public License(ILibraryAccess libraryAccess) {
      _libraryAccess = libraryAccess;
      try {
        var document = new XmlDocument();
        document.LoadXml(libraryAccess.LicenseGetInfo(null));
        // True only when the attribute exists and equals "success"; a missing attribute gives
        // false. The type and performance_level attributes below are required, and their enum
        // names are matched case-insensitively.
        AOD = (document.SelectSingleNode("/license/@aod")?.Value == "success");
        Type = (LicenseType)Enum.Parse(typeof(LicenseType), document.SelectSingleNode("/license/@type").Value, true);
        PerformanceLevel = (PerformanceLevel)Enum.Parse(typeof(PerformanceLevel), document.SelectSingleNode("/license/@performance_level").Value, true);
        SerialNumber = document.SelectSingleNode("/license/@serial_number")?.Value;
        GPUOptimization = document.SelectSingleNode("/license/gpu_optimization") != null;
        MultiChannel = document.SelectSingleNode("/license/multi_channel") != null;
        PreviewChannel = document.SelectSingleNode("/license/preview_channel") != null;
        Limit = new Limitation(document.SelectSingleNode("/license/limitation/labeling") != null, document.SelectSingleNode("/license/limitation/training_red_green_focused") != null, document.SelectSingleNode("/license/limitation/runtime_red_green_focused") != null);
        tools = new Dictionary<ToolType, TimeSpan>();
        // Matches tool elements anywhere in the document, not only under the license root.
        var toolNodes = document.SelectNodes("//tool");
        foreach(XmlNode toolNode in toolNodes) {
          // MaxValue stands for a tool without a day limit.
          var expiry = TimeSpan.MaxValue;
          var remaining_days = toolNode.SelectSingleNode("@remaining_days");
          if(remaining_days != null) {
            var val = int.Parse(remaining_days.Value);
            // Counts at or above TimeSpan.MaxValue.Days keep MaxValue, so the constructor only
            // receives day counts a TimeSpan can hold.
            if(val < TimeSpan.MaxValue.Days)
              expiry = new TimeSpan(int.Parse(remaining_days.Value), 0, 0, 0);
          }
          // A repeated tool type makes Add throw, which the catch below turns into the generic
          // exception.
          tools.Add(ToolTypeExt.Parse(toolNode.Attributes["type"].Value), expiry);
        }
      } catch(Exception) {
        // The original exception is dropped; callers see only this message.
        throw new Exception("Internal iicense error");
      }
    }

    /// @copydoc ILicense::RequestUpdate
    public string RequestUpdate() {
      return _libraryAccess.LicenseRequestUpdate(null);
    }

    /// @copydoc ILicense::ApplyUpdate
    public void ApplyUpdate(string data) {
      _libraryAccess.LicenseApplyUpdate(data, null);
    }
  }
}
