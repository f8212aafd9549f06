/*
 * Holds a model summary under the same names and types as on TrainModel: name, creation date,
 * train and test counts, train time as text, best loss and best epoch.
 */
namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels.TrainParameters
{
    public class TrainContinuousModel : ITrainContinuous
    {
        public string ModelName { get; set; }
        public string CreationDate { get; set; }
        public int TrainCount { get; set; }
        public int TestCount { get; set; }
        public string TrainTimeString { get; set; }
        public double BestLoss { get; set; }
        public double BestEpoch { get; set; }
    }
}
