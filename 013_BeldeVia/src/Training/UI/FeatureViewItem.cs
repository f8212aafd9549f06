/*
 * Shows the features of one view as cropped thumbnails laid out in columns. The column count
 * follows the explorer's width through a binding set in the constructor. Image loads the view
 * once, at a pixel width chosen so that the widest feature fills one column. Clips then cuts each
 * feature's enlarged rectangle out of that image on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
	class WidthToColsConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// One column per 50 units of width, rounded to nearest: a width of 1000 gives 20
			// columns.
			return (int)Math.Round((double)value / 50);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The binding is one-way, so converting back is rejected.
			throw new NotSupportedException();
		}
	}

	class FeatureViewItem : _AxisViewItem<IBlueView, IBlueLabeledView>
    {
        static WidthToColsConverter widthToColsConverter = new WidthToColsConverter();

        public FeatureViewItem(DatabaseExplorer databaseExplorer, SortedViewKey key)
            : base(databaseExplorer, key)
        {
            // Keeps Columns in step with the explorer's ActualWidth through the shared converter.
            BindingOperations.SetBinding(this, ColumnsProperty, new Binding() { Source = DatabaseExplorer, Path = new PropertyPath("ActualWidth"), Converter = widthToColsConverter});
        }
        
        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register("Columns", typeof(int), typeof(FeatureViewItem), new PropertyMetadata(0));

        public int Columns
        {
            get { return (int)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        public double MinHeight
        {
            // Equals the width of one column, so a cell is at least as tall as it is wide.
            get { return DatabaseExplorer.ActualWidth / Columns; }
        }

        List<IFeature> Features
        {
            get
            {
                // Labeled items use the labeled features. When a Filter is set, only features
                // whose names it contains are kept.
                var features = Labeled ? LabeledView.LabeledFeatures : View.Features;
                if (Filter != null)
                    return features.Where(f => Filter.Contains(f.Name)).ToList();
                return features.ToList();
            }
        }

        public BitmapSource Image
        {
            get
            {
                // The image is built once and then served from the cache; it stays null while the
                // item has no view or no features.
                if (image == null && View != null && Features.Count > 0)
                {
                    double maxDimension = Features.Max(f => f.Size.Width);
                    // Explorer properties are read through the dispatcher because this getter may
                    // run off the UI thread.
                    string format = Dispatcher.Invoke(() => DatabaseExplorer.DisplayChannelFormat);
                    var columnWidth = Dispatcher.Invoke(() => DatabaseExplorer.ActualWidth / Columns);
                    // Scales the view so the widest feature, plus 10%, spans one column: a column
                    // width of 200, widest feature 50 and view width 1000 request 200 / 55 × 1000
                    // ≈ 3636 pixels.
                    using (var viewImage = (DatabaseExplorer.Database as IToolDatabase).GetViewImage((ViewKey)Key, format, (uint)(columnWidth / (maxDimension * 1.1) * View.Size.Width)))
                        image = viewImage.BitmapSource;
                }
                return image;
            }
        }

        public List<CroppedBitmap> Clips
        { 
            get
            {
                if (View == null)
                    return null;

                var clips = new List<CroppedBitmap>();
                // Runs on the explorer's dispatcher because Image and the CroppedBitmaps are UI
                // objects.
                DatabaseExplorer.Dispatcher.Invoke(() =>
                {
                    if (Image == null)
                        return;
                    // Converts view coordinates to image pixels, since the image was loaded at a
                    // different width than the view.
                    double factor = Image.PixelWidth / View.Size.Width;
                    foreach (IFeature feature in Features)
                    {
                        // Feature positions are centres, so half the size is subtracted to get the
                        // top-left corner.
                        Rect r = new Rect(feature.Position - new Vector(feature.Size.Width, feature.Size.Height) / 2, new Size(feature.Size.Width, feature.Size.Height));
                        r.Inflate(0.05 * feature.Size.Width, 0.05 * feature.Size.Height); // Inflate 5% larger
                        // Clips to the view bounds so the crop never reaches outside the image.
                        r.Intersect(new Rect(View.Size));
                        Int32Rect ir = new Int32Rect((int)(r.X * factor), (int)(r.Y * factor), (int)(r.Width * factor), (int)(r.Height * factor));
                        // Features lying wholly outside the view give an empty rectangle and are
                        // skipped.
                        if (ir.HasArea)
                            clips.Add(new CroppedBitmap(Image, ir));
                    }
                });
                return clips;
            }
        }
	}
}
