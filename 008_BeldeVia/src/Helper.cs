using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;

namespace BeldeVia
{
    /// <summary>
    /// Helper class to for GPU device hanlding
    /// </summary>
    public class Helper
    {
        /// <summary>
        /// All: define GPU devices will automatically defined to the machine capabilities
        /// </summary>
        public static readonly string AllGPU = "All";
        /// <summary>
        /// Id (internal) of the configuration to use all the GPU devices available
        /// </summary>
        public static readonly int AllGPUId = 1000;
        /// <summary>
        /// CPU: force the module to use only the CPU
        /// </summary>
        public static readonly string NoGPU = "CPU";
        /// <summary>
        /// Id (internal) when no GPU is defined 
        /// </summary>
        public static readonly int NoGPUId = -1;

        #region Convertion from and to string
        /// <summary>
        /// Convert the list into device list string representation
        /// </summary>
        /// <param name="gpuDevices"></param>
        /// <returns></returns>
        public static string DeviceListToString(List<int> gpuDevices)
        {
            if (gpuDevices != null)
                return string.Join(",", gpuDevices.Select(x => x));
            else
                return "";
        }
        /// <summary>
        /// Convert the device list into human readable string
        /// </summary>
        /// <param name="gpuList"></param>
        /// <returns></returns>
        public static string DevicesToReadableString(List<int> gpuList)
        {
            return DevicesToReadableString(DeviceListToString(gpuList));
        }
        /// <summary>
        /// Convert the device list into human readable string
        /// </summary>
        /// <param name="gpuList"></param>
        /// <returns></returns>
        public static string DevicesToReadableString(string gpuList)
        {
            // An empty list and the AllGPUId marker both mean every device, e.g. "" or "1000"
            // gives "All".
            if (gpuList == "" || gpuList == AllGPUId.ToString())
            {
                return AllGPU;
            }
            if (gpuList == NoGPUId.ToString())
            {
                return NoGPU;
            }
            return gpuList;
        }
        /// <summary>
        /// Convert the human readable string into a device list (int)
        /// </summary>
        /// <param name="gpuDevices"></param>
        /// <returns></returns>
        public static List<int> ToDeviceList(string gpuDevices)
        {
            List<int> gpu = new List<int>();
            // Any text containing the AllGPUId digits counts as all devices and yields an empty
            // list; e.g. "0,1000" and also "10000" both give no entries.
            if (gpuDevices != AllGPU && gpuDevices != "" && gpuDevices != null && !(gpuDevices.Contains(AllGPUId.ToString())))
            {
                if (gpuDevices == NoGPU)
                {
                    gpu.Add(NoGPUId);
                }
                else
                {
                    // Entries must be plain integers; spaces are accepted by int.Parse, but an
                    // empty entry such as in "0,,1" throws FormatException.
                    string[] gpuDevicesString = gpuDevices.Split(',');
                    foreach (string gpuStr in gpuDevicesString)
                    {
                        gpu.Add(int.Parse(gpuStr));
                    }
                }
            }
            return gpu;
        }
        #endregion
        #region Path finding
        /// <summary>
        /// Retrieve RalteFen BIN Environment variable. If the value cannot be retrieved then the path to VPDL will be used
        /// </summary>
        /// <returns></returns>
        public static string GetRalteFenBinEnvironmentVariable()
        {   
            var assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
            // The variable name is built from Version.MajorForVPDLPath followed directly by the
            // assembly minor version.
            string VPDLBIN = "VPDL_BIN" + "_V" + Version.MajorForVPDLPath + assemblyVersion.Minor;
            string r = Environment.GetEnvironmentVariable(VPDLBIN);
            if (r == null)
                r = Environment.GetEnvironmentVariable(VPDLBIN, EnvironmentVariableTarget.Machine);
            if (r == null)
                r = Environment.GetEnvironmentVariable(VPDLBIN, EnvironmentVariableTarget.User);
            // Process, machine and user levels are searched in that order before this fixed
            // default is used, and the default path is returned even if it does not exist.
            if (r == null)  //it might still fail, but here more projects machine can use it
                r = "C:\\Program Files\\Cognex\\VisionPro Deep Learning\\" + Version.MajorForVPDLPath + "." + assemblyVersion.Minor + "\\bin\\";
            return r;
        }

        /// <summary>
        /// Query an Environment Variable in Process, Machine and User levels
        /// </summary>
        /// <param name="environmentVariableName"></param>
        /// <returns></returns>
        private static string ExtensiveEnvironmentVariableSearch(string environmentVariableName)
        {
            string value = Environment.GetEnvironmentVariable(environmentVariableName);
            if (value == null)
            {
                value = Environment.GetEnvironmentVariable(environmentVariableName, EnvironmentVariableTarget.Machine);
            }
            if (value == null)
            {
                value = Environment.GetEnvironmentVariable(environmentVariableName, EnvironmentVariableTarget.User);
            }
            return value;
        }

        /// <summary>
        /// Retrieve RalteFen Root Environment variable. If the value cannot be retrieved then the path to VPDL will be used
        /// </summary>
        /// <returns></returns>
        public static string GetRalteFenRootEnvironnementVariable()
        {
            var assemblyVersion = Assembly.GetExecutingAssembly().GetName().Version;
            // Unlike the BIN lookup, the major part here is fixed at 2 in the name and 1 in the
            // default path.
            string VPDLRoot = "VPDL_ROOT" + "_V" + 2 + assemblyVersion.Minor;
            string r = ExtensiveEnvironmentVariableSearch(VPDLRoot);
            if (r == null)
            {
                r = @"C:\Program Files\Cognex\Cognex Deep Learning\" + 1 + "." + assemblyVersion.Minor + @"\";
            }
            return r;
        }
        /// <summary>
        /// Get the path to the tool templates.
        /// First attempt to use the Environment variable DEBUG_TOOL_TEMPLATES.
        /// If undefined then Root Environment Variable and Cognex Deep Learning Studio path will be used
        /// </summary>
        /// <returns></returns>
        public static string GetToolTemplatesPath()
        {
            // When set, this variable takes precedence over the installed templates, at any
            // environment level.
            string r = ExtensiveEnvironmentVariableSearch("DEBUG_TOOL_TEMPLATES");
            if (r == null)
            {
                r = Path.Combine(GetRalteFenRootEnvironnementVariable(), "Cognex Deep Learning Studio", "tool_templates");
            }
            //hack for developers
            if (!Directory.Exists(r))
                r = "../../tool_templates"; //dbvisiontools
            if (!Directory.Exists(r))
                r = "../../../tool_templates"; //ServiceTOols
            if (!Directory.Exists(r))
                r = "../../../../tool_templates"; //Tools (Core)

            return r;
        }
        #endregion

        internal static Size ParseSize(string value)
        {
            // Accepts forms like "640x480" or "640 x 480"; fewer than two parts throws
            // IndexOutOfRangeException and extra parts are ignored.
            var valueSplit = value.Split(new[] { ' ', 'x' }, StringSplitOptions.RemoveEmptyEntries);
            // The invariant culture keeps '.' as the decimal separator whatever the machine
            // locale.
            return new Size(double.Parse(valueSplit[0], CultureInfo.InvariantCulture), double.Parse(valueSplit[1], CultureInfo.InvariantCulture));
        }

        internal static string SizeToString(Size value)
        {
            // Writes the same "WxH" invariant-culture form that ParseSize reads.
            return string.Format(CultureInfo.InvariantCulture, "{0}x{1}", value.Width, value.Height);
        }
    }
}
