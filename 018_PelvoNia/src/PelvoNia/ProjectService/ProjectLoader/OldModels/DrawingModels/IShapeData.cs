/*
 * Declares the drawing data for one shape: its ShapeType tool, line weight, bounds and linked
 * ShapeModel.
 */
using System.Windows;
using System.Windows.Ink;
using PelvoNia.ProjectService.ProjectLoader.OldModels.DrawingModels;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.DrawingModels
{
    public interface IShapeData
    {
        int Num { get; set; }
        ShapeType ToolType { get; set; }
        /// <summary>
        /// Points are held as a WPF ink StrokeCollection, not as a Point array.
        /// </summary>
        StrokeCollection PointList { get; set; }
        double LineWeight { get; set; }
        Point Position { get; set; }
        Size Size { get; set; }
        ShapeModel Shape { get; set; }
    }
}
