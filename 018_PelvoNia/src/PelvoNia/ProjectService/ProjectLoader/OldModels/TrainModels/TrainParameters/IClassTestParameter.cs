/*
 * Shares its name with the IClassTestParameter in the parent TrainModels namespace, but exposes
 * only a TrainContinuousModel.
 */
namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels.TrainParameters
{
    public interface IClassTestParameter
    {
        TrainContinuousModel TrainContinuous { get; set; }
    }
}
