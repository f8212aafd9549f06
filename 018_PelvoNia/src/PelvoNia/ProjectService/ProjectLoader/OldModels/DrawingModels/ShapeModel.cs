/*
 * Holds one drawn shape as stored: a class UUID and class number, color and shape kind as strings,
 * a stroke thickness and the shape's point array.
 */
using System;
using System.Windows;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.DrawingModels
{
    public class ShapeModel : IShape
    {
        public String ClassUUID { get; set; }
        public String Color { get; set; }
        public String Shape { get; set; }
        public int Class { get; set; }
        public double StrokeThickness { get; set; }
        public Point[] Points { get; set; }
    }
}
