/*
 * Holds the header of an old project: a version string, the project, inspection and input image
 * types, the project's name, folder and file name, and the latest date recorded for it.
 */
using System;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.ProjectModels
{
    public class ProjectInfoModel : IProjectInfo
    {
        public string Version { get; set; }
        public ProjectType ProjectType { get; set; }
        public InspectionType InspectionType { get; set; }
        public InputImageType InputImageType { get; set; }
        public string ProjectName { get; set; }
        public string ProjectFolder { get; set; }
        public string ProjectFileName { get; set; }
        public DateTime LatestDate { get; set; }
    }
}
