/*
 * Stores a rectangular area as a Size and a Point position.
 */
using System.Windows;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.DrawingModels
{
    public class ROIModel : IROIModel
    {
        public Size Size { get; set; }
        public Point Position { get; set; }
    }
}
