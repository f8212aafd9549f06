/*
 * Declares a project's header information: version, project type, inspection and input image
 * kinds, name, folder, file name and latest date.
 */
using System;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.ProjectModels
{
    public interface IProjectInfo
    {
        string Version { get; set; }
        /// <summary>
        /// ProjectType member names combine an image count with a task, for example
        /// OneSegmentation.
        /// </summary>
        ProjectType ProjectType { get; set; }
        InspectionType InspectionType { get; set; }
        InputImageType InputImageType { get; set; }
        string ProjectName { get; set; }
        string ProjectFolder { get; set; }
        string ProjectFileName { get; set; }
        DateTime LatestDate { get; set; }
    }
}
