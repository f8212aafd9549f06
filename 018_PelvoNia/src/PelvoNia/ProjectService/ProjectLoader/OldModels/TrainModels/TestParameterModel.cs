/*
 * Holds the test settings of one class: number, type, name and color, weight, minimum width and
 * height, a filter operator, minimum score and uncertainty; the same names as ClassBaseModel, plus
 * OperatorType.
 */
namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public class TestParameterModel : ITestParameter
    {
        public int Num { get; set; }
        public ClassType ClassType { get; set; }
        public string ClassName { get; set; }
        public string Color { get; set; }
        public int Weight { get; set; }
        public int MinWidth { get; set; }
        public int MinHeight { get; set; }
        public FilterOperatorTypes OperatorType { get; set; }
        public double MinScore { get; set; }
        public double Uncertainty { get; set; }
    }
}
