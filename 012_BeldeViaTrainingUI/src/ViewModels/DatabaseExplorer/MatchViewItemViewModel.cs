/*
 * Shows each selected match of a view as its own tile. Each tile is an axis-aligned rectangle
 * shifted to the origin, with no rotation or scaling. Layout-model matches are bounded by their
 * regions, and other matches by their features with 10% padding.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;

using BeldeVia.Training;

using wm = System.Windows;

namespace BeldeVia.Training.UI.ViewModels.DatabaseExplorer
{
    internal class MatchViewItemViewModel : _AxisViewItemViewModel<IBlueView, IBlueLabeledView>
    {
        public MatchViewItemViewModel(ToolDatabaseExplorerViewModel databaseExplorerViewModel, SortedViewKey key)
            : base(databaseExplorerViewModel, key)
        { }

        private List<IMatch> Matches
        {
            get
            {
                List<IMatch> matches = View.Matches.ToList();
                if (LabeledView != null)
                    matches = matches.Concat(LabeledView.LabeledMatches).ToList();
                // Merges the view's matches with the labeled ones, when present, and keeps only
                // those marked selected.
                return matches.Where(m => m.IsSelected).ToList();
            }
        }

        public override BitmapSource Image
        {
            get
            {
                // The image is loaded only when at least one match is selected, and it stays
                // cached until UpdateImage clears it.
                if (image == null && View != null && Matches.Count > 0)
                {
                    var channelFormat = DatabaseExplorerViewModel.DisplayChannelFormat;
                    using (BeldeVia.IImage img = DatabaseExplorerViewModel.Database.GetViewImage(Key, channelFormat, 0))
                    {
                        image = img.BitmapSource();
                    }
                }
                return image;
            }
        }

        private wm.Rect BoundingRect(IMatch match)
        {
            // The cast gives the argument the static type ILayoutModelMatch, so the region-based
            // overload runs instead of this method recursing.
            if (match is ILayoutModelMatch)
                return BoundingRect(match as ILayoutModelMatch);

            // First() requires at least one feature; ViewPorts only passes non-layout matches that
            // have features.
            var rect = new wm.Rect(match.Features.First().Position.wpf(), new wm.Size(0, 0));
            foreach (var feature in match.Features)
            {
                // Half of the feature size enlarged by 1.1, ignoring the feature's angle. Example:
                // a feature at (50,50) sized 20×10 adds the points (61,55.5) and (39,44.5).
                var corner = ((wm.Vector)feature.Size.wpf() * 1.1) / 2.0;
                var center = feature.Position.wpf();
                rect.Union(center + corner);
                rect.Union(center - corner);
            }

            return rect;
        }

        private wm.Rect BoundingRect(ILayoutModelMatch match)
        {
            // Starting from Rect.Empty means the first Union simply takes the first region's
            // rectangle. A match with no regions returns Rect.Empty.
            wm.Rect rect = wm.Rect.Empty;

            foreach (var region in match.Regions)
            {
                var r = new wm.Rect(region.Origin.wpf(), region.Size.wpf());
                rect.Union(r);
            }

            return rect;
        }

        /// <summary>
        /// Gets the <see cref="ViewPort"/> of the image.
        /// </summary>
        public override List<ViewPort> ViewPorts
        {
            get
            {
                if (View == null)
                    return null;

                // Non-layout matches without features are skipped, so BoundingRect never calls
                // First() on an empty feature list.
                return
                    Matches.Where(match => match is ILayoutModelMatch || match.Features.Any()).Select(
                        match =>
                        {
                            var rect = BoundingRect(match);
                            var m = System.Windows.Media.Matrix.Identity;
                            // Shifts the rectangle's top-left corner to the origin; Size then
                            // crops the tile to the rectangle.
                            m.Translate(-rect.X, -rect.Y);
                            return new ViewPort
                                   {
                                       Matrix = m,
                                       Size = rect.Size
                                   };
                        }).ToList();
            }
        }
    }
}
