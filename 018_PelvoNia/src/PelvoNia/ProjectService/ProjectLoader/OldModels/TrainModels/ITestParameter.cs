/*
 * Declares one class's test settings: its type, name and colour, weight, minimum size, score and
 * uncertainty thresholds, and the AND or OR operator that joins the filters.
 */
using System.Runtime.CompilerServices;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public interface ITestParameter
    {
        int Num { get; set; }
        ClassType ClassType { get; set; }
        string ClassName { get; set; }
        string Color { get; set; }
        int Weight { get; set; }
        int MinWidth { get; set; }
        int MinHeight { get; set; }
        FilterOperatorTypes OperatorType { get; set; }
        double MinScore { get; set; }
        double Uncertainty { get; set; }
    }
}
