/*
 * Declares one label drawn on an image: its numbers and Guid key, shape, position, size and class,
 * plus the highest score and uncertainty recorded for it.
 */
using System;
using System.Windows;
using PelvoNia.ProjectService.ProjectLoader.OldModels.TrainModels;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.DrawingModels
{
    public interface ILabel
    {
        int Num { get; set; }
        int Idx { get; set; }
        Guid PrimaryKey { get; set; }
        ShapeModel Shape { get; set; }
        Point Pos { get; set; }
        Size LabelSize { get; set; }
        ClassBaseModel LabelClass { get; set; }
        double MaxScore { get; set; }
        double MaxUncertainty { get; set; }
    }
}
