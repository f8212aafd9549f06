/*
 * Holds one label of an old project as stored: its number and index, a Guid key, the drawn shape,
 * a position and size, the class it belongs to, and the highest score and uncertainty recorded for
 * it.
 */
using System;
using System.Windows;
using PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.DrawingModels
{
    public class LabelModel : ILabel
    {
        public int Num { get; set; }
        public int Idx { get; set; }
        public Guid PrimaryKey { get; set; }
        public ShapeModel Shape { get; set; }
        public Point Pos { get; set; }
        public Size LabelSize { get; set; }
        public ClassBaseModel LabelClass { get; set; }
        public double MaxScore { get; set; }
        public double MaxUncertainty { get; set; }
    }
}
