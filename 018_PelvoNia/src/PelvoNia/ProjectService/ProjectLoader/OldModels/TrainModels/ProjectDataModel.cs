/*
 * Holds the body of an old project: its images and classes, three separate lists of trained
 * models, the image group count, the largest image width and height, the channel count and the
 * chosen model capacity.
 */
using System.Collections.Generic;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public class ProjectDataModel : IProjectData, IProjectConfig
    {
        public List<ImageModel> ImageList { get; set; }
        public List<ClassBaseModel> ClassList { get; set; }
        public List<TrainModel> TrainModelList { get; set; }
        public List<TrainModel> TrainModelList_VL { get; set; }
        public List<TrainModel> TrainModelList_TSNE { get; set; }
        public int ImageGroupCount { get; set; }
        public int ImageMaxWidth { get; set; }
        public int ImageMaxHeight { get; set; }
        public int ImageChannel { get; set; }
        public bool IsModelCapacitySelected { get; set; }
        public ModelCapacityTypes ModelCapacityType { get; set; }
    }
}
