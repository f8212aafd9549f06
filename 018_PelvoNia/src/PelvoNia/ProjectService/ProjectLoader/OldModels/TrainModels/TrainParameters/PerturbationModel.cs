namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels.TrainParameters
{
    /// <summary>
    /// Augmentation settings of a model; kept as stored, nothing reads its fields.
    /// </summary>
    public class PerturbationModel
    {
    }
}
