/*
 * Shows each selected region of a view as its own tile. The tile is the bounding box of the
 * region's outer points, widened by 5% on every side and shifted to the origin.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;

using BeldeVia.Training;

using wm = System.Windows;

namespace BeldeVia.Training.UI.ViewModels.DatabaseExplorer
{
    internal class RegionViewItemViewModel : _AxisViewItemViewModel<IRedView, IRedLabeledView>
    {
        public RegionViewItemViewModel(ToolDatabaseExplorerViewModel databaseExplorerViewModel, SortedViewKey key)
            : base(databaseExplorerViewModel, key)
        { }

        private List<IRegion> Regions
        {
            get
            {
                List<IRegion> regions = View.Regions.ToList();
                if (LabeledView != null)
                    regions = regions.Concat(LabeledView.LabeledRegions).ToList();
                // Regions without outer points are dropped, which keeps First() in BoundingRect
                // from failing.
                return regions.Where(r => r.IsSelected && r.Outer.Count > 0).ToList();
            }
        }

        public override BitmapSource Image
        {
            get
            {
                // The image is loaded only when at least one usable region exists, and it stays
                // cached until UpdateImage clears it.
                if (image == null && View != null && Regions.Count > 0)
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

        private wm.Rect BoundingRect(IRegion region)
        {
            var rect = new wm.Rect(region.Outer.First().wpf(), new wm.Size(0, 0));
            foreach (var o in region.Outer)
                rect.Union(o.wpf());

            const double border = 0.05;
            // Inflate adds the amount to each side. A 100×40 box therefore grows by 5 and 2 on
            // each side to 110×44, with its X and Y moved back by 5 and 2.
            rect.Inflate(border * rect.Width, border * rect.Height);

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

                return
                    Regions.Select(r => BoundingRect(r)).Where(r => !r.IsEmpty)
                        .Select(
                            rect =>
                            {
                                var m = wm.Media.Matrix.Identity;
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
