/*
 * Holds one class of an old project: its numbers, UUID, type and name, its display color, opacity
 * and short key, and the weight, minimum width and height, minimum score and uncertainty it
 * carries, read through two interfaces.
 */
namespace PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels
{
    public class ClassBaseModel : IClassBaseModel, IClassTestParameter
    {
        public int Num { get; set; }
        public int Idx { get; set; }
        public string UUID { get; set; }
        public ClassType ClassType { get; set; }
        public string ClassName { get; set; }
        public string Color { get; set; }
        public double Opacity { get; set; }
        public int ShortKey { get; set; }
        public int Weight { get; set; }
        public int MinWidth { get; set; }
        public int MinHeight { get; set; }
        public double MinScore { get; set; }
        public double Uncertainty { get; set; }
    }
}
