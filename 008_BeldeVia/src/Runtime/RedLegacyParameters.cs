/*
 * Maps the Red tool's region, display and auto-threshold settings onto string entries of the
 * inherited parameter store. Dictionaries are converted to and from JSON, flags to the literals
 * "true" and "false", and the enum to lowercase text. Writing RegionThresholds also switches
 * AutoThresholdOn off, so when both are wanted the flag must be set after the thresholds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using BeldeVia.Data;
using BeldeVia.Local;

namespace BeldeVia.Runtime
{
    internal class RedLegacyParameters : ToolParameters, IRedToolParameters
    {
        internal RedLegacyParameters(Tool tool) : base(tool)
        {
        }

        public IReadOnlyDictionary<string, double> RegionThresholds
        {
            get { return Converter.ToReadOnlyDictionaryStringDouble(this["post_processing/red/region_thresholds"]); }
            set
            {
                this["post_processing/red/region_thresholds"] = Converter.ToJson(value);
                // Explicit thresholds take over from automatic ones: after this setter the flag
                // reads false until it is set again.
                AutoThresholdOn = false;
            }
        }

        public IReadOnlyDictionary<string, string> RegionColors
        {
            get { return Converter.ToReadOnlyDictionaryStringString(this["post_processing/red/region_colors"]); }
            set { this["post_processing/red/region_colors"] = Converter.ToJson(value); }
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
            // Parsed as a plain integer; text that is not a whole number throws.
            get { return int.Parse(this["processing/red/sampling_iterations"]); }
            set { this["processing/red/sampling_iterations"] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public AutoThresholdMode AutoThresholdMode
        {
            // The case-insensitive parse accepts the lowercase name the setter writes, so "views"
            // reads back as AutoThresholdMode.Views.
            get { return (AutoThresholdMode)Enum.Parse(typeof(AutoThresholdMode), this["post_processing/red/auto_threshold_mode"], true); }
            set { this["post_processing/red/auto_threshold_mode"] = value.ToString().ToLower(); }
        }

        public bool AutoThresholdOn
        {
            get { return this["post_processing/red/auto_threshold_on"] == "true"; }
            set { this["post_processing/red/auto_threshold_on"] = value ? "true" : "false"; }
        }
    }
}
