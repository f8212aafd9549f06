/*
 * Lists which set an image is used in, with None for an image that has no set.
 */
namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public enum ImageUseType
    {
        None,
        Train,
        Test,
        Validation
    }
}
