/*
 * Declares the threshold and the minimum height and width for one-class learning.
 */
namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public interface IOneClassLearningTrainParameter
    {
        double OneClassThreshold { get; set; }
        int OneClassMinHeight { get; set; }
        int OneClassMinWidth { get; set; }
    }
}
