/*
 * Exposes a blue tool's stored string parameters as typed properties, each bound to one
 * slash-separated key read and written through the inherited indexer. Numbers and intervals are
 * converted with the invariant culture, so a value like 0.5 is always written with a dot whatever
 * the machine's regional settings. Booleans are stored as the literal strings "true" and "false".
 * The three feature flags have only getters and read keys outside the processing and
 * post_processing groups.
 */
using System;
using System.Globalization;
using BeldeVia.Local;

namespace BeldeVia.Runtime
{
	internal class BlueToolParameters : ToolParameters, IBlueToolParameters
	{
		internal BlueToolParameters(Tool tool) : base(tool)
		{
		}

		/// <summary>
		/// The attribute records a unit of "%" and a range of [0,1] for this value, but the getter
		/// itself checks no range, so an out-of-range stored number is returned as parsed.
		/// </summary>
		[ParameterType(100, "%", "[0,1]")]
		public double Threshold
		{
			get { return Double.Parse(this["processing/blue/threshold"], CultureInfo.InvariantCulture); }
			set { this["processing/blue/threshold"] = value.ToString(CultureInfo.InvariantCulture); }
		}

		[ParameterType(100, "%", "[0,1]")]
		public double Precision
		{
			get { return Double.Parse(this["processing/blue/precision"], CultureInfo.InvariantCulture); }
			set { this["processing/blue/precision"] = value.ToString(CultureInfo.InvariantCulture); }
		}

		public bool OrientedFeatures
		{
			// Only the exact lowercase string "true" counts as set; any other string, such as
			// "True" or "1", reads as false.
			get { return this["blue/oriented_features"] == "true"; }
		}

		public bool ScaledFeatures
		{
			get { return this["blue/scaled_features"] == "true"; }
		}

		public bool NonUniformlyScaledFeatures
		{
			get { return this["blue/aspected_features"] == "true"; }
		}

		public Interval AngleRange
		{
			// Getter and setter both pass the invariant culture, so the stored text for a range
			// does not vary with regional settings.
			get { return Interval.Parse(this["processing/blue/angle_range"], CultureInfo.InvariantCulture); }
			set { this["processing/blue/angle_range"] = value.ToString(CultureInfo.InvariantCulture); }
		}

		public Interval SizeRange
		{
			get { return Interval.Parse(this["processing/blue/size_range"], CultureInfo.InvariantCulture); }
			set { this["processing/blue/size_range"] = value.ToString(CultureInfo.InvariantCulture); }
		}

		public Interval AspectRatioRange
		{
			get { return Interval.Parse(this["processing/blue/aspect_ratio_range"], CultureInfo.InvariantCulture); }
			set { this["processing/blue/aspect_ratio_range"] = value.ToString(CultureInfo.InvariantCulture); }
		}

		public string FeatureFilter
		{
			get { return this["post_processing/blue/feature_filter"]; }
			set { this["post_processing/blue/feature_filter"] = value; }
		}

		public bool ShowFeatureChiclets
		{
			get { return this["post_processing/display/blue/show_feature_chiclets"] == "true"; }
			set { this["post_processing/display/blue/show_feature_chiclets"] = value ? "true" : "false"; }
		}

		public bool ShowRectangularFeatures
		{
			get { return this["post_processing/display/blue/show_rectangular_features"] == "true"; }
			set { this["post_processing/display/blue/show_rectangular_features"] = value ? "true" : "false"; }
		}
	}
}
