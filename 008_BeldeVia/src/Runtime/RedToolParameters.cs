/*
 * Typed view of a standard red tool's parameters, each property bound to one stored key. Enum
 * values are parsed case-insensitively and written back lowercased, numbers and intervals use the
 * invariant culture, and booleans are stored as "true" or "false". Writing either manual
 * threshold, the interval Threshold or the per-region RegionThresholds, also clears the
 * AutoThresholdOn flag.
 */
using System;
using System.Globalization;
using BeldeVia.Local;

namespace BeldeVia.Runtime
{
	internal class RedToolParameters : ToolParameters, IRedToolParameters
	{
		internal RedToolParameters(Tool tool) : base(tool)
		{			
		}

        public RedMode Mode
        {
            // The parse ignores case, so a stored name matches its member regardless of casing; a
            // name that matches no member makes Enum.Parse throw ArgumentException.
            get { return (RedMode)Enum.Parse(typeof(RedMode), TrainingMode, true); }
        }

		public bool Exclusive 
		{ 
			get { return this["red/exclusive"] == "true"; }
		}

		public RedCapacity Capacity
		{
			get { return (RedCapacity)Enum.Parse(typeof(RedCapacity), this["training/red/capacity"], true); }
		}

		public Interval Threshold
		{
			get { return Interval.Parse(this["post_processing/red/threshold"], CultureInfo.InvariantCulture); }
			// The threshold is stored first and the auto flag cleared second, as two separate
			// indexer writes.
			set{ this["post_processing/red/threshold"] = value.ToString(CultureInfo.InvariantCulture); AutoThresholdOn = false; }
		}
	
		public System.Collections.Generic.IReadOnlyDictionary<string, double> RegionThresholds
		{
			get { return BeldeVia.Data.Converter.ToReadOnlyDictionaryStringDouble(this["post_processing/red/region_thresholds"]); }
			set { this["post_processing/red/region_thresholds"] = BeldeVia.Data.Converter.ToJson(value); AutoThresholdOn = false; }
		}

		public System.Collections.Generic.IReadOnlyDictionary<string, string> RegionColors
		{
			get { return BeldeVia.Data.Converter.ToReadOnlyDictionaryStringString(this["post_processing/red/region_colors"]); }
			set { this["post_processing/red/region_colors"] = BeldeVia.Data.Converter.ToJson(value); }
		}

		public bool SimpleRegions
		{
			get { return this["post_processing/red/simple_regions"] == "true"; }
			set { this["post_processing/red/simple_regions"] = value ? "true" : "false"; }

		}
		
		public string RegionFilter
		{
			get { return this["post_processing/red/region_filter"]; }
			set { this["post_processing/red/region_filter"] = value; }
		}
		
		[ParameterType(1, "", "[1,10]")]
		public int SamplingIterations
		{
			get { return int.Parse(this["processing/red/sampling_iterations"]); }
			set { this["processing/red/sampling_iterations"] = value.ToString(CultureInfo.InvariantCulture); }
		}

		public AutoThresholdMode AutoThresholdMode 
		{
			get { return (AutoThresholdMode)Enum.Parse(typeof(AutoThresholdMode), this["post_processing/red/auto_threshold_mode"], true); }
			// Written lowercased; the getter's case-insensitive parse maps that text back to the
			// same member.
			set { this["post_processing/red/auto_threshold_mode"] = value.ToString().ToLower(); }
		}

		public bool AutoThresholdOn 
		{
			get { return this["post_processing/red/auto_threshold_on"] == "true"; }
			set { this["post_processing/red/auto_threshold_on"] = value ? "true" : "false"; }
		}
	}
}
