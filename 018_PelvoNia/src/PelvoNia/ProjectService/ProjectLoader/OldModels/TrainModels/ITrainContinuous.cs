/*
 * Declares a training summary with the same name, date, counts, time string and best loss and
 * epoch fields as IBaseTrain, minus its other members.
 */
namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public interface ITrainContinuous
    {
        string ModelName { get; set; }
        string CreationDate { get; set; }
        int TrainCount { get; set; }
        int TestCount { get; set; }
        string TrainTimeString { get; set; }
        double BestLoss { get; set; }
        double BestEpoch { get; set; }
    }
}
