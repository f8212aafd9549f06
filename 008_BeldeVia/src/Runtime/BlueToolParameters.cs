/*
 * Exposes the Blue tool's settings as typed properties over the string-keyed parameter store
 * inherited from ToolParameters. Getters parse the stored text and setters format it back. Doubles
 * and intervals use the invariant culture, so a stored value reads the same under any locale. The
 * three feature flags are read-only, while the two display flags write the literals "true" or
 * "false".
 */
using System.Globalization;
using BeldeVia;
using BeldeVia.Local;
using BeldeVia.Training.Local;

namespace BeldeVia.Runtime
{
    internal class BlueToolParameters : ToolParameters, IBlueToolParameters
    {
        internal BlueToolParameters(Tool tool) : base(tool)
        {
        }

        [ParameterType(100, "%", "[0,1]")]
        public double Threshold
        {
            // With the invariant culture, "0.5" reads as one half even where the current culture
            // uses a comma as the decimal separator; text that is not a number makes double.Parse
            // throw.
            get { return double.Parse(this["processing/blue/threshold"], CultureInfo.InvariantCulture); }
            set { this["processing/blue/threshold"] = value.ToString(CultureInfo.InvariantCulture); }
        }

        [ParameterType(100, "%", "[0,1]")]
        public double Precision
        {
            get { return double.Parse(this["processing/blue/precision"], CultureInfo.InvariantCulture); }
            set { this["processing/blue/precision"] = value.ToString(CultureInfo.InvariantCulture); }
        }

        public bool OrientedFeatures
        {
            // Only the exact lowercase string "true" counts as set; "True", "1" or any other text
            // reads as false. These keys lack the processing prefix used by the writable entries.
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
            // Parse and ToString both use the invariant culture, so whatever the setter writes the
            // getter reads back.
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
            // Writes lowercase literals so the getter's exact comparison with "true" round-trips.
            set { this["post_processing/display/blue/show_feature_chiclets"] = value ? "true" : "false"; }
        }

        public bool ShowRectangularFeatures
        {
            get { return this["post_processing/display/blue/show_rectangular_features"] == "true"; }
            set { this["post_processing/display/blue/show_rectangular_features"] = value ? "true" : "false"; }
        }
    }
}
