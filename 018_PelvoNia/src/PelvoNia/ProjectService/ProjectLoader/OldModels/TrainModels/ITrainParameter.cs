/*
 * Groups the three parts of a training setup: perturbation settings, the training parameters and
 * the trained information.
 */
using PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels.TrainModels;
using PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels.TrainParameters;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public interface ITrainParameter
    {
        PerturbationModel Perturbation { get; set; }
        TrainParameterModel TrainParameter { get; set; }
        TrainedInfoModel TrainedInfo { get; set; }
    }
}
