/*
 * Shows the selected features of a view as separate tiles. Each ViewPort matrix centres one
 * feature, undoes its rotation and shrinks it slightly. Columns and MinHeight derive a tile grid
 * from the explorer's item width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;

using BeldeVia.Training;


namespace BeldeVia.Training.UI.ViewModels.DatabaseExplorer
{
    internal class FeatureViewItemViewModel : _AxisViewItemViewModel<IBlueView, IBlueLabeledView>
    {
        private static WidthToColsConverter widthToColsConverter = new WidthToColsConverter();

        public FeatureViewItemViewModel(ToolDatabaseExplorerViewModel databaseExplorer, SortedViewKey key)
            : base(databaseExplorer, key)
        {
        }

        public int Columns
        {
            // Math.Round uses banker's rounding: ItemWidth 220 gives 4.4, so 4 columns, and 125
            // gives 2.5, so 2. A width under 25 gives 0 columns.
            get { return (int)Math.Round(DatabaseExplorerViewModel.ItemWidth / WidthToColsConverter.AxisItemWidth); }
        }

        public double MinHeight
        {
            // For example, 220 / 4 = 55. With 0 columns, the double division yields infinity
            // rather than throwing.
            get { return DatabaseExplorerViewModel.ItemWidth / Columns; }
        }

        private List<BeldeVia.IFeature> Features
        {
            get
            {
                // Merges the view's own features with the labeled ones, when present, and keeps
                // only those marked selected.
                var features = View.Features.ToList();
                if (LabeledView != null)
                    features = features.Concat(LabeledView.LabeledFeatures).ToList();
                return features.Where(f => f.IsSelected).ToList();
            }
        }

        public override BitmapSource Image
        {
            get
            {
                // The image is loaded only when at least one feature is selected, and it stays
                // cached until UpdateImage clears it.
                if (image == null && View != null && Features.Count > 0)
                {
                    var channelFormat = DatabaseExplorerViewModel.DisplayChannelFormat;
                    using (var img = DatabaseExplorerViewModel.Database.GetViewImage(Key, channelFormat, 0))
                    {
                        image = img.BitmapSource();
                    }
                }
                return image;
            }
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
                    Features.Select(
                        f =>
                        {
                            // The transforms apply in order. Moving the feature centre to the
                            // origin, rotating by minus its angle (radians converted to degrees)
                            // and scaling by 0.95 leaves a margin. The final shift then puts the
                            // centre at the middle of the tile. Example: a feature at (100,40),
                            // angle 0 and size 20×10 maps the point (110,45) to (19.5,9.75).
                            var m = System.Windows.Media.Matrix.Identity;
                            m.Translate(-f.Position.X, -f.Position.Y);
                            m.Rotate(-f.Angle * 180 / Math.PI);
                            m.Scale(0.95, 0.95);
                            m.Translate(f.Size.Width / 2, f.Size.Height / 2);
                            return new ViewPort
                                   {
                                       Matrix = m,
                                       Size = f.Size.wpf()
                                   };
                        }).ToList();
            }
        }
    }
}
