/*
 * Declares the base training settings: model type, validation ratio, stride, iteration, learning
 * type, epochs, network capacity index, model selection count, patience and minimum epoch.
 */
namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels.TrainParameters
{
    public interface ITrainBaseParameter
    {
        // Common Components
        ModelType ModelType { get; set; }

        int ValidationRatio { get; set; }
        int Stride { get; set; }
        int Iteration { get; set; }
        LearningType LearningType { get; set; }
        int Epoch { get; set; }
        int SelectedNetworkCapacityIndex { get; set; }
        int ModelSelectionCount { get; set; }
        int Patience { get; set; }
        /// <summary>
        /// MinEpoch is a double, while Epoch is an int.
        /// </summary>
        double MinEpoch { get; set; }
    }
}
