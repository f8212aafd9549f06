/*
 * Declares the base per-image evaluation fields: image name and path, plus the highest score and
 * uncertainty.
 */
namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public interface IBaseEvalResult
    {
        string ImageName { get; set; }
        string ImagePath { get; set; }
        double MaxScore { get; set; }
        double MaxUncertainty { get; set; }
    }
}
