/*
 * Parses the library's license XML once, when constructed, into flags, a type, a performance level
 * and a remaining time per tool. Any parse failure is replaced by a general exception. Updates go
 * straight through ILibraryAccess and do not refresh this object.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace BeldeVia
{
    internal class License : ILicense
    {
        private readonly ILibraryAccess _libraryAccess;
        private readonly Dictionary<ToolType, TimeSpan> tools;
        public License(ILibraryAccess libraryAccess)
        {
            _libraryAccess = libraryAccess;
            // Every error inside this block, including a missing type or performance_level, is
            // rethrown as a plain Exception without the original.
            try
            {
                var document = new XmlDocument();
                document.LoadXml(libraryAccess.LicenseGetInfo());
                // True only when the attribute equals "success". A missing attribute gives false.
                AOD = document.SelectSingleNode("/license/@aod")?.Value == "success";
                Type = (LicenseType)Enum.Parse(typeof(LicenseType), document.SelectSingleNode("/license/@type").Value, true);
                PerformanceLevel = (PerformanceLevel)Enum.Parse(typeof(PerformanceLevel), document.SelectSingleNode("/license/@performance_level").Value, true);
                SerialNumber = document.SelectSingleNode("/license/@serial_number")?.Value;
                GPUOptimization = document.SelectSingleNode("/license/gpu_optimization") != null;
                MultiChannel = document.SelectSingleNode("/license/multi_channel") != null;
                PreviewChannel = document.SelectSingleNode("/license/preview_channel") != null;
                // Each limitation flag is true when its element is present.
                Limit = new Limitation(document.SelectSingleNode("/license/limitation/labeling") != null, document.SelectSingleNode("/license/limitation/training_red_green_focused") != null, document.SelectSingleNode("/license/limitation/runtime_red_green_focused") != null);
                tools = new Dictionary<ToolType, TimeSpan>();
                foreach (XmlNode node in document.SelectNodes("//tool"))
                {
                    // Tools that have no remaining_days never expire, and keep TimeSpan.MaxValue.
                    var remaining = TimeSpan.MaxValue;
                    var remaining_days = node.SelectSingleNode("@remaining_days");
                    if (remaining_days != null)
                    {
                        int val = int.Parse(remaining_days.Value);
                        // Values of TimeSpan.MaxValue.Days (10675199) or more also keep MaxValue,
                        // which keeps the TimeSpan constructor in range. "30" gives 30 days.
                        if (val < TimeSpan.MaxValue.Days)
                            remaining = new TimeSpan(int.Parse(remaining_days.Value), 0, 0, 0);
                    }
                    // Two tool nodes with the same type make Add throw, which ends up as the
                    // general license exception.
                    tools.Add(ToolTypeExt.Parse(node.Attributes["type"].Value), remaining);
                }
            }
            catch (Exception)
            {
                throw new Exception("Internal iicense error");
            }
        }

        public Limitation Limit { get; }

        public string SerialNumber { get; }

        public LicenseType Type { get; }

        public PerformanceLevel PerformanceLevel { get; }

        public bool GPUOptimization { get; }

        public bool MultiChannel { get; }

        public bool PreviewChannel { get; }

        public Dictionary<ToolType, TimeSpan> Tools => tools;

        public TimeSpan Expires
        {
            get
            {
                // With no tools, the result is zero. Otherwise it is the smallest remaining time,
                // so 30 and 90 days give 30 days.
                if (tools.Count == 0)
                    return new TimeSpan(0);
                var expSpan = TimeSpan.MaxValue;
                foreach (var span in tools.Values)
                {
                    if (span < expSpan)
                        expSpan = span;
                }

                return expSpan;
            }
        }

        public bool AOD { get; private set; }

        public string RequestUpdate()
        {
            return _libraryAccess.LicenseRequestUpdate();
        }

        public void ApplyUpdate(string data)
        {
            _libraryAccess.LicenseApplyUpdate(data);
        }
    }
}
