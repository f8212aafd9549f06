/*
 * Describes one compute device taken from the device-list XML that
 * ILibraryAccess.ListComputeDevices returns. Init reads the fixed attributes once: index, id,
 * memory, version, low-precision support, type and, for cuda devices only, the uuid. Free memory
 * and the optimized-memory values are read again on every access by reloading the list and picking
 * the device by its position. For cuda devices with a UUID, and only when the access type's
 * namespace contains "Local", the performance state comes from the NVIDIA NVML library through the
 * nested NVML class.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using BeldeVia.Training;

namespace BeldeVia
{
    internal class ComputeDevice : IComputeDevice
    {

        private ILibraryAccess access;
        /// <summary>
        /// Later XML lookups use this position, never the Index property.
        /// </summary>
        private int xmlIndex;// als index im xml angegeben, kann abweichen!! (null indiziert bei CPU und index in der tatsächlichen Reihenfolge liegt uns hier vor, das vom Attribut index abweichen kann)

        internal ComputeDevice(ILibraryAccess access, XmlElement element, int xmlIndex)
        {
            this.access = access;
            this.xmlIndex = xmlIndex;
            Init(element);
        }
        /// <summary>
        /// Loads the device list itself and takes the node at the zero-based xmlIndex, so xmlIndex
        /// must lie within the list.
        /// </summary>
        internal ComputeDevice(ILibraryAccess access, int xmlIndex)
        {
            this.access = access;
            this.xmlIndex = xmlIndex;

            var document = new XmlDocument();
            document.LoadXml(access.ListComputeDevices());

            // Try to find the device node
            var node = document.SelectNodes("//device").Item(xmlIndex) as XmlElement;
            Init(node);
        }

        private void Init(XmlElement element)
        {
            Index = int.Parse(element.GetAttribute("index"), CultureInfo.InvariantCulture);
            Name = element.GetAttribute("id");
            // Strips every non-digit before parsing, so "4096 MB" gives 4096. A value with no
            // digits leaves an empty string, and ulong.Parse then throws.
            Memory = ulong.Parse(Regex.Replace(element.GetAttribute("memory"), @"\D", ""), CultureInfo.InvariantCulture);
            Version = element.GetAttribute("version");
            // bool.Parse accepts only "true" or "false", in any case, so a missing attribute
            // throws.
            SupportsLowPrecision = bool.Parse(element.GetAttribute("supports_low_precision"));
            Type = element.GetAttribute("type");
            // Devices that are not cuda, or that lack a 40-character uuid, keep UUID as null, and
            // PerformanceState then returns -1.
            if (!Type.Equals("cuda"))
                return;
            if (!element.HasAttribute("uuid"))
                return;
            var uuid = element.GetAttribute("uuid");
            if (uuid.Length != 40)
                return;
            UUID = Encoding.UTF8.GetBytes(uuid);
        }

        public int Index { get; private set; }
        public string Name { get; private set; }
        public byte[] UUID { get; private set; }
        public ulong Memory { get; private set; }

        public string Type { get; internal set; }

        public ulong OptimizedGpuMemory
        {
            get
            {
                if (Type != "cuda")
                {
                    return 0;
                }

                var document = new XmlDocument();
                document.LoadXml(access.ListComputeDevices());
                // XPath positions start at 1, so xmlIndex 0 selects the first device node.
                return ulong.Parse(document.SelectSingleNode($"//device[position() = {xmlIndex + 1}]").Attributes["opt_memory_size"].Value);
            }
        }

        public bool OptimizedGpuMemoryEnabled
        {
            get
            {
                if (Type != "cuda")
                {
                    return false;
                }

                var document = new XmlDocument();
                document.LoadXml(access.ListComputeDevices());
                return bool.Parse(document.SelectSingleNode($"//device[position() = {xmlIndex + 1}]").Attributes["opt_memory_enabled"].Value);
            }
        }

        public ulong FreeMemory
        {
            get
            {
                var document = new XmlDocument();
                document.LoadXml(access.ListComputeDevices());
                return ulong.Parse(document.SelectSingleNode($"//device[position() = {xmlIndex + 1}]").Attributes["free_memory"].Value);
            }
        }

        public string Version { get; private set; }
        public bool SupportsLowPrecision { get; private set; }

        private NVML nvml;
        public int PerformanceState
        {
            get
            {
                if (!access.GetType().Namespace.Contains("Local"))
                    return -1;// nicht local → kein Zugriff auf evtl. NV-Treiber
                if (!Type.Equals("cuda") || UUID == null || UUID.Length == 0)
                {
                    return -1;// cuda unterstützt pState nicht und ohne UUID geht es auch nicht
                }
                // The NVML handle is made once per device and reused for later reads.
                if (nvml == null)
                {
                    nvml = new NVML(UUID);
                }
                return nvml.pState;
            }
        }

        /// <summary>
        /// Cuda devices show only their total memory in MB. Other devices show used and total
        /// memory, and reading FreeMemory reloads the device list. For example, 8589934592 bytes of
        /// memory with 4294967296 free gives "4096/8192 MB".
        /// </summary>
        public override string ToString()
        {
            if (Type == "cuda")
                return $"{Index}: {Name} ({Memory / 1024 / 1024}MB, v{Version})";
            else
                return $"{Index}: {Name} ({(Memory - FreeMemory) / 1024 / 1024}/{Memory / 1024 / 1024} MB, v{Version}) ";
        }

        /// <summary>
        /// Holds one NVML device handle found by UUID and reads its performance state. Every
        /// failure gives -1.
        /// </summary>
        private class NVML
        {
            /// <summary>
            /// Static, so one successful initialization is shared by all instances. A failed
            /// initialization is tried again when the next instance is made.
            /// </summary>
            static bool initialized = false;
            [System.Runtime.InteropServices.DllImport("nvml.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
            internal static extern int nvmlInit_v2();
            [System.Runtime.InteropServices.DllImport("nvml.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
            internal static extern int nvmlInitWithFlags(uint flags);
            [System.Runtime.InteropServices.DllImport("nvml.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
            internal static extern int nvmlDeviceGetHandleByUUID(byte[] uuid, out IntPtr device);
            [System.Runtime.InteropServices.DllImport("nvml.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
            internal static extern int nvmlDeviceGetPerformanceState(IntPtr device, out int pState);
            IntPtr device = IntPtr.Zero;
            internal NVML(byte[] uuid)
            {
                // A return value of 0 from NVML means success, and once this is true it stays
                // true.
                initialized = initialized ? initialized : nvmlInit_v2() == 0;
                if (!initialized)
                    return;
                // Appends a zero byte so that NVML gets a null-terminated string. A lookup that
                // fails leaves the handle at IntPtr.Zero.
                if (nvmlDeviceGetHandleByUUID(uuid.Concat(new byte[] { 0 }).ToArray(), out device) != 0)
                    device = IntPtr.Zero;
            }
            public int pState
            {
                get
                {
                    if (!initialized || device == IntPtr.Zero)
                        return -1;
                    if (nvmlDeviceGetPerformanceState(device, out int pstate) == 0)
                        return pstate;
                    return -1;
                }
            }
        }

    }
}
