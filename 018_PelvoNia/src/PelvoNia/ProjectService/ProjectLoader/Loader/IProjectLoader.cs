/*
 * Declares a loader that is set up with a folder, a file name and a project name, and whose
 * LoadProject returns the project's data.
 */
using PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels;

namespace PelvoNia.ProjectService.ProjectLoader.Loader
{
    public interface IProjectLoader
    {
        string ProjectFolder { get; set; }
        string ProjectFileName { get; set; }
        string ProjectName { get; set; }
        /// <summary>
        /// Unlike the three settable names, callers cannot assign this path.
        /// </summary>
        string ProjectFullPath { get; }
        ProjectDataModel LoadProject();
    }
}
