/*
 * Maps a layout match region to its counterpart in the overlay that covers the parent match. It
 * does this by matching region names. IsCovered depends on whether the parent has a covering
 * overlay.
 */
using System.Linq;

namespace BeldeVia.Training.UI.ViewModels
{
  public class LayoutMatchOverlayRegionViewModel : BeldeVia.UI.ViewModels.LayoutMatchOverlayRegionViewModel, ILayoutMatchOverlayRegionViewModel
  {
    public LayoutMatchOverlayRegionViewModel(ILayoutMatchOverlayViewModel parent, ILayoutModelMatchRegion region)
      : base(parent, region)
    {
    }

    public new ILayoutMatchOverlayViewModel Parent => (ILayoutMatchOverlayViewModel)base.Parent;
    public bool IsLabeled => ((IMatchOverlayViewModel)Parent).IsLabeled;
    /// <summary>
    /// Gives null when the parent has no covering overlay; if that overlay has no region with this
    /// name, First throws.
    /// </summary>
    public new BeldeVia.UI.ViewModels.ILayoutMatchOverlayRegionViewModel Covers => ((BeldeVia.UI.ViewModels.ILayoutMatchOverlayViewModel)Parent.Covers)?.Regions.First(r => r.Region.Name == Region.Name);
    public bool IsCovered => Covers != null;
    public new IDrawingContext Context => (IDrawingContext)base.Context;
  }
}
