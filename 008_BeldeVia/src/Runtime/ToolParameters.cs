/*
 * Reads and writes one tool's parameters through the workspace's library access, addressing each
 * by a path below the tool's node. Typed properties parse and format the stored text, mostly with
 * the invariant culture. List fetches the parameter tree and narrows it to the tool's own group.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace BeldeVia.Runtime
{
    internal class ToolParameters : Parameters, IToolParameters
    {
        protected Tool tool;

        protected ToolParameters(Tool tool)
            : base(tool.Stream.Workspace.LibraryAccess)
        {
            this.tool = tool;
        }

        /// <summary>
        /// For workspace W, stream S and tool T this gives "workspaces/W/streams/S/tools/T/tool/",
        /// so "tag" maps to ".../tool/tag".
        /// </summary>
        protected override string BasePath => "workspaces/" + tool.Stream.Workspace.UniqueName + "/streams/" + tool.Stream.Name + "/tools/" + tool.Name + "/tool/";

        public override XmlDocument List
        {
            get
            {
                var toolParameters = new XmlDocument();
                toolParameters.LoadXml(LibraryAccess.ListParameters(BasePath, -1));

                // Reloads the document from the matched group's OuterXml, which makes that group
                // the root; if no node matches, SelectSingleNode returns null and this throws.
                toolParameters.LoadXml(
                    toolParameters.SelectSingleNode(string.Format(CultureInfo.InvariantCulture, @"/parameters/group[@name='workspaces']/workspace[@name={0}]/group[@name='streams']/stream[@name='{1}']/group[@name='tools']/tool[@name='{2}']/group[@name='tool']",
                               Extension.XPathLiteral(tool.Stream.Workspace.UniqueName), tool.Stream.Name, tool.Name)).OuterXml);

                return toolParameters;
            }
        }

        public override string this[string name]
        {
            get { return base[name]; }
            // Writes prefix BasePath here, while reads rely on the base indexer.
            set { LibraryAccess.SetParameter(BasePath + name, value); }
        }

        public string Tag => this["tag"];

        [ParameterType(1, "", "[0.2,10]")]
        public double SamplingDensity
        {
            get { return double.Parse(this["processing/sampling_density"], CultureInfo.InvariantCulture); }
            set { this["processing/sampling_density"] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public Size FeatureSize
        {
            // Accepts "640x480" or "640 480": splitting on spaces and 'x' gives width 640 and
            // height 480, and the setter always writes the x form.
            get { var size = this["sampling/feature_size"].Split(new[] { ' ', 'x' }, StringSplitOptions.RemoveEmptyEntries); return new Size(double.Parse(size[0], CultureInfo.InvariantCulture), double.Parse(size[1], CultureInfo.InvariantCulture)); }
            set { this["sampling/feature_size"] = string.Format(CultureInfo.InvariantCulture, "{0}x{1}", value.Width, value.Height); }
        }

        [ParameterType(1, "", "[1,4]")]
        public int ColorChannels => int.Parse(this["sampling/color_channels"]);

        public string ChannelFormat
        {
            get { return this["sampling/channel_format"]; }
            set { this["sampling/channel_format"] = value; }
        }

        /// <summary>
        /// Only the exact text "true" counts, whereas LowPrecision uses bool.Parse, which throws on
        /// other text.
        /// </summary>
        public bool Inverted => this["sampling/inverted"] == "true";

        public string TrainingMode => this["training/mode"];

        public bool LowPrecision
        {
            get { return bool.Parse(this["processing/low_precision"]); }
            set { this["processing/low_precision"] = value ? "true" : "false"; }
        }

        public virtual bool SupportsLowPrecision
        {
            get
            {
                // The count check is needed because All returns true on an empty device list,
                // which would otherwise let a workspace with no devices pass.
                return tool.Stream.Workspace.Control.ComputeDevices.Count != 0
                    && tool.Stream.Workspace.Control.ComputeDevices.All(cd => cd.SupportsLowPrecision)
                    && tool.Stream.Workspace.Control.License.GPUOptimization;
            }
        }
    }
}
