/*
 * Overlay of one match in a blue view, with covered, correct and selected flags and the feature
 * overlays the match lacks.
 */
using System.Collections.Generic;

namespace BeldeVia.UI.ViewModels
{
    public interface IMatchOverlayViewModel : IViewModelBase
    {
        IBlueViewOverlayViewModel Parent { get; }
        IDrawingContext Context { get; }
        IMatch Match { get; set; }
        bool IsCovered { get; }
        bool IsCorrect { get; }
        bool IsSelected { get; set; }
        IEnumerable<IFeatureOverlayViewModel> MissingFeatures { get; }
    }
}
