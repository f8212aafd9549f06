/*
 * Declares project-wide image settings: group count, maximum width and height, channel count, and
 * whether a model capacity is selected and which one.
 */
namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public interface IProjectConfig
    {
        int ImageGroupCount { get; set; }
        int ImageMaxWidth { get; set; }
        int ImageMaxHeight { get; set; }
        int ImageChannel { get; set; }
        bool IsModelCapacitySelected { get; set; }
        ModelCapacityTypes ModelCapacityType { get; set; }
    }
}
