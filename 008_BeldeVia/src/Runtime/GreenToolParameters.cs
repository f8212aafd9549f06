/*
 * Typed access to a green tool's post-processing thresholds: a single threshold stored as
 * invariant-culture text, and per-tag thresholds kept together in one key as a dictionary written
 * with Converter.ToJson and read back as a read-only string-to-double map.
 */
using System;
using System.Globalization;
using BeldeVia.Local;

namespace BeldeVia.Runtime
{
	internal class GreenToolParameters : ToolParameters, IGreenToolParameters
	{
	    internal GreenToolParameters(Tool tool) : base(tool)
	    {

	    }

		[ParameterType(100, "%", "[0,1]")]
		public double Threshold
		{
			get { return Double.Parse(this["post_processing/green/threshold"], CultureInfo.InvariantCulture); }
			set { this["post_processing/green/threshold"] = value.ToString(CultureInfo.InvariantCulture); }
		}

		public System.Collections.Generic.IReadOnlyDictionary<string, double> TagThresholds
		{
			// The map is converted from the stored text on every read, so changing one tag means
			// copying the map and assigning the full result back.
			get { return BeldeVia.Data.Converter.ToReadOnlyDictionaryStringDouble(this["post_processing/green/tag_thresholds"]); }
			set { this["post_processing/green/tag_thresholds"] = BeldeVia.Data.Converter.ToJson(value); }
		}
	}
}
