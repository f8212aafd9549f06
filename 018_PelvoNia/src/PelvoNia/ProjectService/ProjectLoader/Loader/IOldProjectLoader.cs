/*
 * Declares a loader that takes a project's full path and returns its project information as a
 * ProjectInfoModel.
 */
using PelvoNia.ProjectService.ProjectLoader.OldModels.ProjectModels;

namespace PelvoNia.ProjectService.ProjectLoader.Loader
{
    public interface IOldProjectLoader
    {
        string ProjectFullPath { get; set; }
        ProjectInfoModel LoadOldProjectInfo();
    }
}
