/*
 * Typed view of one training tool's parameters, addressed by slash paths below the tool's node in
 * the library. The base class gets the library access and a single-value cache whose loader pulls
 * the tool's "tool" group through LoadTree. Every write goes through the indexer, which sets the
 * library value, signals the changed name and marks the workspace modified. The typed properties
 * convert to and from invariant-culture strings and add a PropertyChanged for their own name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace BeldeVia.Training
{
    /// <summary>
    /// Parameters of a tool below "workspaces/W/streams/S/tools/T/tool/". Reads ask the library,
    /// writes go to the library and signal the change.
    /// </summary>
    internal class ToolParameters : Parameters, IToolParameters
    {
        protected Tool tool;

        /// <summary>
        /// The loader runs LoadTree only when the cache asks for a value; the library's UseCaching
        /// flag is passed on to the cache.
        /// </summary>
        internal ToolParameters(Tool tool)
            : base(tool.LibraryAccess, new SingleValueCache<XmlDocument>(() => LoadTree(tool, "tool"), tool.LibraryAccess.UseCaching))
        {
            this.tool = tool;
        }

        /// <summary>
        /// The tool's element in the library's parameter listing, or its child group when group is
        /// given, as a document of its own.
        /// </summary>
        internal static XmlDocument LoadTree(Tool tool, string group)
        {
            // No resolver, so loading the library's text fetches no external resources.
            var doc = new XmlDocument { XmlResolver = null };
            // The XPath below expects this listing to keep the full nesting from /parameters down
            // to the tool.
            doc.LoadXml(tool.LibraryAccess.ListParameters("workspaces/" + tool.Stream.Workspace.UniqueName + "/streams/" + tool.Stream.Name + "/tools/" + tool.Name, -1));
            // For tool "T" and group "tool" the path ends in tool[@name='T']/group[@name='tool'];
            // with a null group it stops at the tool element.
            var node = doc.SelectSingleNode("/parameters/group[@name='workspaces']/workspace[@name=" + Extension.XPathLiteral(tool.Stream.Workspace.UniqueName) + "]/group[@name='streams']/stream[@name='" + tool.Stream.Name + "']/group[@name='tools']/tool[@name='" + tool.Name + "']" + (group == null ? "" : "/group[@name='" + group + "']"));
            // If nothing matches, the full listing is returned unchanged.
            if (node != null)
                doc.LoadXml(node.OuterXml);
            return doc;
        }

        /// <summary>
        /// The trailing slash lets names append directly: workspace W, stream S, tool T and name
        /// training/scale give workspaces/W/streams/S/tools/T/tool/training/scale.
        /// </summary>
        private static string Path(Tool tool) => "workspaces/" + tool.Stream.Workspace.UniqueName + "/streams/" + tool.Stream.Name + "/tools/" + tool.Name + "/tool/";

        protected override string BasePath => Path(tool);

        /// <summary>
        /// Reads are left to the base indexer; only writing is overridden.
        /// </summary>
        public override string this[string name]
        {
            get { return base[name]; }
            set
            {
                // The library is written first; only then are the change and the workspace
                // modification signalled.
                LibraryAccess.SetParameter(BasePath + name, value);
                SignalChanged(name);
                tool.Stream.Workspace.SignalModified();
            }
        }

        /// <summary>
        /// How label updates triggered by a setter run: in the background, and for the current view too.
        /// </summary>
        public bool UpdateAsync { get; set; } = true;

        public bool UpdateCurrentView { get; set; } = true;

        /// <summary>
        /// Each property below is one parameter path, read and written through the helpers that
        /// follow.
        /// </summary>
        public bool Incremental { get => GetBool("training_parameters/incremental"); set => SetBool("training_parameters/incremental", value, nameof(Incremental)); }

        public string PreTrainedModelName { get => this["training_parameters/pretrained_model_name"]; set => Set("training_parameters/pretrained_model_name", value, nameof(PreTrainedModelName)); }

        public string TrainingMode { get => this["training_parameters/training_mode"]; set => Set("training_parameters/training_mode", value, nameof(TrainingMode)); }

        /// <summary>
        /// Setting through the indexer signals the parameter name; this adds PropertyChanged for
        /// the property name.
        /// </summary>
        private void Set(string name, string value, string property)
        {
            this[name] = value;
            RaisePropertyChanged(property);
        }

        /// <summary>
        /// Invariant culture keeps "0.5" a half whatever the user's locale.
        /// </summary>
        private double GetDouble(string name) => double.Parse(this[name], CultureInfo.InvariantCulture);

        private void SetDouble(string name, double value, string property) => Set(name, value.ToString(CultureInfo.InvariantCulture), property);

        /// <summary>
        /// Only the exact text "true" is true; "True" or "1" read as false.
        /// </summary>
        private bool GetBool(string name) => this[name] == "true";

        private void SetBool(string name, bool value, string property) => Set(name, value ? "true" : "false", property);

        [ParameterType(1d, "", "[0.2,10]")]
        public double SamplingDensity { get => GetDouble("processing/sampling_density"); set => SetDouble("processing/sampling_density", value, nameof(SamplingDensity)); }

        /// <summary>
        /// Stored as "WxH".
        /// </summary>
        public Size FeatureSize
        {
            get
            {
                // Splits on spaces and x alike: "64x48" and "64 x 48" both give width 64, height
                // 48.
                var dims = this["sampling/feature_size"].Split(new[] { ' ', 'x' }, StringSplitOptions.RemoveEmptyEntries);
                return new Size(double.Parse(dims[0], CultureInfo.InvariantCulture), double.Parse(dims[1], CultureInfo.InvariantCulture));
            }
            // Writes without spaces, e.g. 64x48.
            set => Set("sampling/feature_size", string.Format(CultureInfo.InvariantCulture, "{0}x{1}", value.Width, value.Height), nameof(FeatureSize));
        }

        public int ColorChannels { get => int.Parse(this["sampling/color_channels"], CultureInfo.InvariantCulture); set => Set("sampling/color_channels", value.ToString(CultureInfo.InvariantCulture), nameof(ColorChannels)); }

        public string ChannelFormat { get => this["sampling/channel_format"]; set => Set("sampling/channel_format", value, nameof(ChannelFormat)); }

        /// <summary>
        /// Read case-insensitively and written as the member name in lower case.
        /// </summary>
        public BorderType BorderType { get => (BorderType)Enum.Parse(typeof(BorderType), this["sampling/border_type"], true); set => Set("sampling/border_type", value.ToString().ToLower(), nameof(BorderType)); }

        public MaskingMode MaskingMode { get => (MaskingMode)Enum.Parse(typeof(MaskingMode), this["sampling/masking_mode"], true); set => Set("sampling/masking_mode", value.ToString().ToLower(), nameof(MaskingMode)); }

        /// <summary>
        /// Integers also parse and print in invariant culture.
        /// </summary>
        public int CountEpochs { get => int.Parse(this["training/count_epochs"], CultureInfo.InvariantCulture); set => Set("training/count_epochs", value.ToString(CultureInfo.InvariantCulture), nameof(CountEpochs)); }

        public double TrainSelection { get => GetDouble("training/train_selection"); set => SetDouble("training/train_selection", value, nameof(TrainSelection)); }

        public bool KeepTrainSelection { get => GetBool("training/keep_train_selection"); set => SetBool("training/keep_train_selection", value, nameof(KeepTrainSelection)); }

        /// <summary>
        /// Space-separated intervals, e.g. "[-0.5,0.5] [3,3.2]".
        /// </summary>
        public List<Interval> Rotation
        {
            // The example in the summary gives two intervals; an empty value gives an empty list.
            get => this["training/rotation"].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(i => Interval.Parse(i, CultureInfo.InvariantCulture)).ToList();
            set => Set("training/rotation", string.Join(" ", value.Select(i => i.ToString(CultureInfo.InvariantCulture))), nameof(Rotation));
        }

        public double Scale { get => GetDouble("training/scale"); set => SetDouble("training/scale", value, nameof(Scale)); }

        public double AspectRatio { get => GetDouble("training/aspect_ratio"); set => SetDouble("training/aspect_ratio", value, nameof(AspectRatio)); }

        public double Shear { get => GetDouble("training/shear"); set => SetDouble("training/shear", value, nameof(Shear)); }

        public FlippingMode Flip { get => (FlippingMode)Enum.Parse(typeof(FlippingMode), this["training/flip"], true); set => Set("training/flip", value.ToString().ToLower(), nameof(Flip)); }

        public double Luminance { get => GetDouble("training/luminance"); set => SetDouble("training/luminance", value, nameof(Luminance)); }

        public double Contrast { get => GetDouble("training/contrast"); set => SetDouble("training/contrast", value, nameof(Contrast)); }

        public bool InvertContrast { get => GetBool("training/invert_contrast"); set => SetBool("training/invert_contrast", value, nameof(InvertContrast)); }

        /// <summary>
        /// training/low_precision and processing/low_precision, on the next line, are two separate
        /// parameters.
        /// </summary>
        public bool GenerateLowPrecisionModel { get => GetBool("training/low_precision"); set => SetBool("training/low_precision", value, nameof(GenerateLowPrecisionModel)); }

        public bool LowPrecision { get => GetBool("processing/low_precision"); set => SetBool("processing/low_precision", value, nameof(LowPrecision)); }

        /// <summary>
        /// Low precision needs every compute device to support it and the GPU optimization licence.
        /// </summary>
        public virtual bool SupportsLowPrecision
        {
            get
            {
                var control = tool.Stream.Workspace.Control;
                // The count check matters because All is true on an empty device list; with no
                // devices the answer is false.
                return control.ComputeDevices.Count > 0 && control.ComputeDevices.All(cd => cd.SupportsLowPrecision) && control.License.GPUOptimization;
            }
        }

        public string NetworkModel { get => this["training/network_model"]; set => Set("training/network_model", value, nameof(NetworkModel)); }

        /// <summary>
        /// Comma-separated in the parameter.
        /// </summary>
        public ReadOnlyCollection<string> AvailableNetworkModels => Array.AsReadOnly(this["training/available_network_models"].Split(','));
    }
}
