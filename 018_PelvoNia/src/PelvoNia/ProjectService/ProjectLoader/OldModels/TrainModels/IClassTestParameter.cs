/*
 * Declares per-class test thresholds: a weight, a minimum width and height, a minimum score and an
 * uncertainty value.
 */
namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public interface IClassTestParameter
    {
        int Weight { get; set; }
        int MinWidth { get; set; }
        int MinHeight { get; set; }
        double MinScore { get; set; }
        double Uncertainty { get; set; }
    }
}
