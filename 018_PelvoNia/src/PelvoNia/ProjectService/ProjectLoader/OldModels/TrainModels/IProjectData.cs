/*
 * Declares a project's contents: its images and classes, plus three separate train model lists,
 * the main one and those suffixed VL and TSNE.
 */
using System.Collections.Generic;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public interface IProjectData 
    {
        List<ImageModel> ImageList { get; set; }
        List<ClassBaseModel> ClassList { get; set; }
        List<TrainModel> TrainModelList { get; set; }
        List<TrainModel> TrainModelList_VL { get; set; }
        List<TrainModel> TrainModelList_TSNE { get; set; }

    }
}
