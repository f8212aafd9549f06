/*
 * Declares a region of interest as a WPF Point position plus a Size.
 */
using System.Windows;

namespace PelvoNia.ProjectService.ProjectLoader.OldModels.DrawingModels
{
    public interface IROIModel
    {
        Size Size { get; set; }
        Point Position { get; set; }
    }
}
