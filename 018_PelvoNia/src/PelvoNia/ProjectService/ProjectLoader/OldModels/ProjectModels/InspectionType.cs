/*
 * Lists the inspection tasks: segmentation, classification, detection and defect.
 */
namespace PelvoNia.ProjectService.ProjectLoader.OldModels.ProjectModels
{
    public enum InspectionType
    {
        Segmentation,
        Classification,
        Detection,
        Defect
    }
}
