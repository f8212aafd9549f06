/*
 * Overlay of a green view, giving as text its tags above and below the threshold.
 */
using System.Collections.Generic;

namespace BeldeVia.UI.ViewModels
{
    public interface IGreenViewOverlayViewModel : IViewOverlayViewModel
    {
        IGreenView GetView();
        string TagsAboveThreshold { get; }
        string TagsBelowThreshold { get; }
        IEnumerable<ITag> TagsWithColor { get; }
    }
}
