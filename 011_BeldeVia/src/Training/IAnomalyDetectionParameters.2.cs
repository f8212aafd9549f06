/*
 * Training anomaly detection settings: training passes, tagged with range string [1,3], and a
 * RedCapacity size.
 */
namespace BeldeVia.Training
{
    public interface IAnomalyDetectionParameters : IRedParameters, BeldeVia.IAnomalyDetectionParameters
    {
        [ParameterType(1.0, "", "[1,3]")]
        int TrainingPasses { get; set; }

        RedCapacity Capacity { get; set; }
    }
}
