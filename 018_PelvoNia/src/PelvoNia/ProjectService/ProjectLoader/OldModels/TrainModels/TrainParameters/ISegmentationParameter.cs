/*
 * Declares the segmentation patch size as a selected index, not a pixel value.
 */
namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels.TrainParameters
{
    public interface ISegmentationParameter
    {
        int SelectedPatchSizeIndex { get; set; }
    }
}
