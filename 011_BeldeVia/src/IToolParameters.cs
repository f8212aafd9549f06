/*
 * Shared tool parameters covering sampling density, feature size, color channels, channel format
 * and precision, with property change notification.
 */
using System.ComponentModel;

namespace BeldeVia
{
    public interface IToolParameters : IParameters, INotifyPropertyChanged
    {
        /// <summary>
        /// The attribute's third argument gives the interval [0.2,10].
        /// </summary>
        [ParameterType(1.0, "", "[0.2,10]")]
        double SamplingDensity { get; set; }

        [ParameterType(1.0, "", "[5,10000]")]
        Size FeatureSize { get; set; }

        /// <summary>
        /// Get-only here, annotated with the interval [1,4].
        /// </summary>
        [ParameterType(1.0, "", "[1,4]")]
        int ColorChannels { get; }

        string ChannelFormat { get; set; }

        bool LowPrecision { get; set; }

        bool SupportsLowPrecision { get; }
    }
}
