/*
 * Lists tool settings, several tagged with ParameterType attributes that carry range strings;
 * ColorChannels and SupportsLowPrecision can only be read.
 */
namespace BeldeVia
{
    public interface IToolParameters : IParameters
    {
        [ParameterType(1.0, "", "[0.2,10]")]
        double SamplingDensity { get; set; }

        [ParameterType(1.0, "", "[5,10000]")]
        Size FeatureSize { get; set; }

        [ParameterType(1.0, "", "[1,4]")]
        int ColorChannels { get; }

        string ChannelFormat { get; set; }

        bool LowPrecision { get; set; }
        bool SupportsLowPrecision { get; }
    }
}
