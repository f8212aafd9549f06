/*
 * Declares a shape's stored form: the class as a UUID string and an int, the colour and kind as
 * strings, the stroke thickness and the vertex points.
 */
using System;
using System.Windows;
using System.Windows.Media;
using PelvoNia.ProjectService.ProjectLoader.OldModels.DrawingModels;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.DrawingModels
{
    public interface IShape
    {
        String ClassUUID { get; set; }
        String Color { get; set; }
        /// <summary>
        /// The kind is a plain string here, not the ShapeType enum that IShapeData uses.
        /// </summary>
        String Shape { get; set; }
        int Class { get; set; }
        double StrokeThickness { get; set; }
        Point[] Points { get; set; }
    }
}
