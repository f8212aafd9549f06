/*
 * Presents one tool's settings as typed properties over string parameters kept by the library,
 * addressed by a path built from the workspace, stream and tool names. Reads go through the base
 * indexer. Writes go straight to the library's SetParameter with the path prefix added. The List
 * property fetches the parameter tree and narrows it to this tool's group.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace BeldeVia.Runtime
{
    class ToolParameters : Parameters, BeldeVia.IToolParameters, INotifyPropertyChanged
    {
        protected Tool tool;

        protected ToolParameters(Tool tool)
            : base(tool.Stream.Workspace.LibraryAccess)
        {
            this.tool = tool;
        }

        /// <summary>
        /// Ends in a slash so that a relative name such as processing/sampling_density can be
        /// appended directly.
        /// </summary>
        protected override string BasePath { get { return "workspaces/" + tool.Stream.Workspace.UniqueName + "/streams/" + tool.Stream.Name + "/tools/" + tool.Name + "/tool/"; } }
        public override XmlDocument List
        {
            get
            {
                XmlDocument xml = new XmlDocument();
                xml.LoadXml(LibraryAccess.ListParameters(BasePath, -1, null));
                // The second LoadXml replaces the whole document with only the tool's group
                // element, so callers see that group as the root.
                xml.LoadXml(xml.SelectSingleNode("/parameters/group[@name='workspaces']/workspace[@name='" + tool.Stream.Workspace.UniqueName + "']/group[@name='streams']/stream[@name='" + tool.Stream.Name + "']/group[@name='tools']/tool[@name='" + tool.Name + "']/group[@name='tool']").OuterXml);
                return xml;
            }
        }

        public override string this[string name]
        {
            get { return base[name]; }
            set { LibraryAccess.SetParameter(BasePath + name, value, null); }
        }

        [ParameterType(1d, "", "[0.2,10]")]
        public double SamplingDensity
        {
            get { return double.Parse(this["processing/sampling_density"], CultureInfo.InvariantCulture); }
            // Uses invariant culture in both directions, so 0.5 is stored as "0.5" whatever the
            // current culture is.
            set { this["processing/sampling_density"] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public string Tag { get { return this["tag"]; } }

        public Size FeatureSize
        {
            get
            {
                // Accepts "32x32" or "32 x 32", because splitting on spaces and 'x' with empty
                // entries removed gives ["32", "32"] in either case.
                string[] dims = this["sampling/feature_size"].Split(new char[] { ' ', 'x' }, StringSplitOptions.RemoveEmptyEntries);
                return new Size(double.Parse(dims[0], CultureInfo.InvariantCulture), double.Parse(dims[1], CultureInfo.InvariantCulture));
            }

            // Written back in the compact "WxH" form with invariant culture, so decimal values
            // keep a period.
            set { this["sampling/feature_size"] = string.Format(CultureInfo.InvariantCulture, "{0}x{1}", value.Width, value.Height); }
        }

        [ParameterType(1d, "", "[1,4]")]
        public int ColorChannels { get { return int.Parse(this["sampling/color_channels"]); } }

        public string ChannelFormat { get { return this["sampling/channel_format"]; } }
        /// <summary>
        /// Only the exact lower-case string "true" counts, so "True" reads as false, whereas
        /// LowPrecision uses bool.Parse.
        /// </summary>
        public bool Inverted { get { return this["sampling/inverted"] == "true"; } }

        public bool LowPrecision
        {
            get
            {
                return bool.Parse(this["processing/low_precision"]);
            }

            set
            {
                this["processing/low_precision"] = value ? "true" : "false";
            }
        }

        public string TrainingMode
        {
            get
            {
                return this["training/mode"];
            }
        }

        public virtual bool SupportsLowPrecision
        {
            get
            {
                // True only when at least one compute device exists, every device supports low
                // precision and the license enables GPU optimization. All would return true for an
                // empty device list, so the Count check is what rules that case out.
                return tool.Stream.Workspace.Control.ComputeDevices.Count > 0 && tool.Stream.Workspace.Control.ComputeDevices.All(cd => cd.SupportsLowPrecision) && tool.Stream.Workspace.Control.License.GPUOptimization;
            }
        }
    }
}
