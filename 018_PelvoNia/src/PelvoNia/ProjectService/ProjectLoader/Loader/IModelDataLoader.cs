/*
 * Declares the contract for reading a project's train models and migrating their confusion
 * matrices, test parameters and train image paths. It also exposes the version, folder, inspection
 * type and project type.
 */
using PelvoNia.ProjectService.ProjectLoader.OldModels.ProjectModels;
using PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels;
using System;
using System.Collections.Generic;

namespace PelvoNia.ProjectService.ProjectLoader.Loader
{
    public interface IModelDataLoader
    {
        string Version { get; set; }
        string ProjectFolder { get; set; }
        string ImageFolder { get; set; }
        InspectionType InspectionType { get; set; }
        ProjectType ProjectType { get; set; }

        void MigrateConfusionMatrix(IList<TrainModel> trainModels);
        List<TrainModel> GetTrainModelList();
        void MigrateTestParameters(IList<TrainModel> trainModels);
        /// <summary>
        /// Takes two lists, the train models and a second list named vl_trainModels, and migrates
        /// both in one call.
        /// </summary>
        void MigrateTrainImagePath(IList<TrainModel> trainModels, IList<TrainModel> vl_trainModels);
    }
}
