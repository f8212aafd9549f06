/*
 * Parameter access for high-detail tools, whose keys sit under the tool's own path,
 * workspaces/<workspace>/streams/<stream>/tools/<tool>/. The base class builds that path, narrows
 * the listed parameter tree to the tool's element, and writes values straight to the library by
 * full path. The green and red subclasses add typed properties over post_process_parameters and
 * runtime_parameters keys, and RedTool creates the red subclass for frequency and unsupervised red
 * types. Booleans are stored as "true" or "false", numbers with the invariant culture, and
 * per-class maps as serialized dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using BeldeVia.Data;

namespace BeldeVia.Runtime
{
	internal class ToolParametersHighDetail : Parameters, IToolParametersHighDetail
	{
        /// <summary>
        /// BasePath is recomputed from this tool's workspace, stream and name on every access
        /// rather than stored.
        /// </summary>
        protected Tool tool;

		public ToolParametersHighDetail(Tool tool) : base(tool.Stream.Workspace.LibraryAccess)
        {
            this.tool = tool;
        }

        protected override string BasePath
        {
            get { return "workspaces/" + tool.Stream.Workspace.UniqueName + "/streams/" + tool.Stream.Name + "/tools/" + tool.Name + "/"; }
        }

        public override XmlDocument List
        {
            get
            {
                XmlDocument xml = new XmlDocument();
                xml.LoadXml(LibraryAccess.ListParameters(BasePath, -1));
                // The library returns the tree from its root; reloading with the OuterXml of the
                // matching tool node leaves a document whose root is that tool element. If no node
                // matches, SelectSingleNode returns null and reading OuterXml throws
                // NullReferenceException.
                xml.LoadXml(xml.SelectSingleNode("/parameters/group[@name='workspaces']/workspace[@name=" + Extension.XPathLiteral(tool.Stream.Workspace.UniqueName) + "]/group[@name='streams']/stream[@name='" + tool.Stream.Name + "']/group[@name='tools']/tool[@name='" + tool.Name + "']").OuterXml);
                return xml;
            }
        }
        
        /// <summary>
        /// Reads go through the base indexer, while writes call SetParameter with the full path;
        /// for example, setting "runtime_parameters/heat_map_on" on tool T in stream S of workspace
        /// W writes "workspaces/W/streams/S/tools/T/runtime_parameters/heat_map_on".
        /// </summary>
        public override string this[string name]
        {
            get { return base[name]; }
            set { LibraryAccess.SetParameter(BasePath + name, value); }
        }
    }

    internal class GreenHighDetailParameters : ToolParametersHighDetail, IGreenHighDetailParameters
    {	
        public GreenHighDetailParameters(Tool tool) : base(tool)
        {            
        }

        public double ProbabilityThreshold
        {
            get{ return float.Parse(this["post_process_parameters/green/threshold"], CultureInfo.InvariantCulture); }
            set{ this["post_process_parameters/green/threshold"] = value.ToString(CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Each per-class map lives in one key as serialized text; a read converts it into a new
        /// dictionary, so changing one class means assigning a complete map.
        /// </summary>
        public IReadOnlyDictionary<string, double>  ClassThresholds
        {
            get { return Converter.ToReadOnlyDictionaryStringDouble( this["post_process_parameters/green/tag_thresholds"]); }
            set { this["post_process_parameters/green/tag_thresholds"] = Converter.ToJson(value); }
        }

        public IReadOnlyDictionary<string, double>  ClassUncertainties
        {
            get { return Converter.ToReadOnlyDictionaryStringDouble(this["post_process_parameters/green/tag_uncertainty"]); }
            set { this["post_process_parameters/green/tag_uncertainty"] = Converter.ToJson(value); }
        }

        /// <summary>
        /// Colors are kept as strings per class name and go through the string-to-string conversion
        /// rather than the numeric one.
        /// </summary>
        public IReadOnlyDictionary<string, string>  ClassColors
        {
            get { return Converter.ToReadOnlyDictionaryStringString(this["post_process_parameters/green/tag_colors"]); }
            set { this["post_process_parameters/green/tag_colors"] = Converter.ToJson(value); }
        }

        public bool HeatMapOn 
        {
			get { return this["runtime_parameters/heat_map_on"] == "true"; }
			set { this["runtime_parameters/heat_map_on"] = value ? "true" : "false"; }
		}
    }
    
    internal class RedHighDetailParameters : ToolParametersHighDetail, IRedHighDetailParameters
    {
        public RedHighDetailParameters(Tool tool)
            : base(tool)
        {
        }
        
        public Interval Threshold
		{
			get { return Interval.Parse(this["post_process_parameters/red/threshold"], CultureInfo.InvariantCulture); }
			// Writing a manual threshold also clears AutoThresholdOn, after the threshold itself
			// has been stored.
			set{ this["post_process_parameters/red/threshold"] = value.ToString(CultureInfo.InvariantCulture); AutoThresholdOn = false; }
		}
	
		public bool SimpleRegions
		{
			get { return this["post_process_parameters/red/simple_regions"] == "true"; }
			set { this["post_process_parameters/red/simple_regions"] = value ? "true" : "false"; }

		}
		
		public string RegionFilter
		{
			get { return this["post_process_parameters/red/region_filter"]; }
			set { this["post_process_parameters/red/region_filter"] = value; }
		}

        /// <summary>
        /// The flag is derived from max_batch_size rather than stored. Only the exact value 8192
        /// reads as on, so a stored 32 or 1024 reads as off; setting true writes 8192 and setting
        /// false writes 32.
        /// </summary>
        public bool OptimizedBatchSizeOn
        {
            get 
            {
                var maxBatchSize = int.Parse(this["runtime_parameters/max_batch_size"], CultureInfo.InvariantCulture);
                if (maxBatchSize != 8192)
                    return false;
                return true; 
                }

            set 
            {
                 this["runtime_parameters/max_batch_size"] = value ? "8192" : "32";
            }
        }

		public bool RegionSmoothing
		{
			get { return this["post_process_parameters/red/region_smoothing"] == "true"; }
			set { this["post_process_parameters/red/region_smoothing"] = value ? "true" : "false"; }
		}

		public int MaxDownSamplingSize
		{
			get { return int.Parse(this["runtime_parameters/max_downsampling_size"], CultureInfo.InvariantCulture); }
			set { this["runtime_parameters/max_downsampling_size"] = value.ToString(CultureInfo.InvariantCulture); }
		}

        public AutoThresholdMode AutoThresholdMode
        {
            get { return (AutoThresholdMode)Enum.Parse(typeof(AutoThresholdMode), this["post_process_parameters/red/auto_threshold_mode"], true); }
            // Stored lowercased; the case-insensitive parse in the getter maps it back to the same
            // member.
            set { this["post_process_parameters/red/auto_threshold_mode"] = value.ToString().ToLower(); }
        }

		public bool AutoThresholdOn 
		{
			get { return this["post_process_parameters/red/auto_threshold_on"] == "true"; }
			set { this["post_process_parameters/red/auto_threshold_on"] = value ? "true" : "false"; }
		}
    }
}
