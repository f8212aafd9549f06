/*
 * Training Blue tool parameters that merge base and training parameter interfaces and add
 * orientation, scaling, non-uniform scaling, detail and legacy switches.
 */
using System.ComponentModel;
using RalteFen.NET.Interfaces;

namespace BeldeVia.Training
{
    public interface IBlueToolParameters : BeldeVia.IBlueToolParameters, IParameters, INotifyPropertyChanged, BeldeVia.IToolParameters, IToolParameters
    {
        bool OrientedFeatures { get; set; }

        bool ScaledFeatures { get; set; }

        bool NonUniformlyScaledFeatures { get; set; }

        double FeatureDetail { get; set; }

        bool LegacyMode { get; set; }
    }
}
