/*
 * Blue tool training settings: orientation, scale and non-uniform scale switches, a feature detail
 * value, and a legacy mode flag.
 */
namespace BeldeVia.Training
{
    public interface IBlueToolParameters : BeldeVia.IBlueToolParameters, IToolParameters
    {
        bool OrientedFeatures { get; set; }
        bool ScaledFeatures { get; set; }
        bool NonUniformlyScaledFeatures { get; set; }
        double FeatureDetail { get; set; }
        bool LegacyMode { get; set; }
    }
}
