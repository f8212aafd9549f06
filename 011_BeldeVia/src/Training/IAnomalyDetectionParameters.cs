/*
 * Training anomaly-detection parameters that extend Red parameters with a capacity setting and
 * TrainingPasses annotated with the interval [1,3].
 */
using System.ComponentModel;
using RalteFen.NET.Interfaces;

namespace BeldeVia.Training
{
    public interface IAnomalyDetectionParameters : IRedParameters, BeldeVia.IAnomalyDetectionParameters, IParameters, INotifyPropertyChanged
    {
        RedCapacity Capacity { get; set; }

        [ParameterType(1.0, "", "[1,3]")]
        int TrainingPasses { get; set; }
    }
}
