/*
 * Declares the feature visualizer's perplexity as an integer.
 */
namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels.TrainParameters
{
    public interface IFeatureVisualizerParameter
    {
        int Perplexity { get; set; }
    }
}
