/*
 * Lists the train, test and validation sets plus a Total entry.
 */
namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels.TrainModels
{
    public enum TrainedImageSetType
    {
        Train,
        Test,
        Validation,
        Total
    }
}
