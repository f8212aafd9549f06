/*
 * Declares the contract for moving a project's image files. Callers give it the parent folder, a
 * temp path and the class list, then call migrate, restore by group count, or sync.
 */
using PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels;
using System.Collections.Generic;

namespace PelvoNia.ProjectService.ProjectLoader.Loader
{
    public interface IImageDataLoader
    {
        string ParentImageFolder { get; set; }
        string TempImagePath { get; set; }
        IList<ClassBaseModel> ClassList { get; set; }

        void MigrationImages();
        void RestoreGroupImages(int groupCount);
        void SyncTempImages();
    }
}
