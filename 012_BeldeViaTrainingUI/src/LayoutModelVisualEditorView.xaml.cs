/*
 * Code-behind for an image editor view with mouse-wheel zoom and zoom-to-fit, plus drag handlers
 * that move and resize layout regions, and a converter between region selections and item lists.
 * Every zoom step goes through AdjustZoom, which adds a scale to the shared transformGroup and
 * moves the scroll viewer so the chosen point stays in place. Zoom is read back from that group's
 * matrix. OnLoaded fits the image and then registers the view with its LayoutModelEditorViewModel.
 * Thumb and canvas handlers select the region's ListBoxItem and pass drag deltas to its
 * LayoutModelRegionViewModel.
 */
using System.Windows.Controls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Data;
using System.Globalization;
using BeldeVia.Training.UI.ViewModels;
using BeldeVia.Training.UI.Properties;

namespace BeldeVia.Training.UI
{
	using Matrix = System.Windows.Media.Matrix;

	/// <summary>
	/// Interaction logic for LayoutModelVisualEditorView.xaml
	/// </summary>
	public partial class LayoutModelVisualEditorView : UserControl, INotifyPropertyChanged, ILayoutModelVisualEditorView
	{
		private const double ZOOM_SCALAR = 1000;
		private const int LARGE_ZOOM_SCALAR = 200;

		public LayoutModelVisualEditorView()
		{
			InitializeComponent();
			scrollViewer.Loaded += OnLoaded;
			scrollViewer.PreviewMouseWheel += (o, a) =>
			{
				a.Handled = true;

				if (zoomPanCanvas.Children.Count == 0)
					return;

				// The wheel delta becomes a multiplicative factor: a delta of 120 gives exp(0.12),
				// about 1.13, and -120 gives about 0.89. Equal steps up and down therefore cancel
				// out.
				var zoom = Math.Exp(a.Delta / ZOOM_SCALAR);
				// Caps the resulting zoom at 200. For example, at zoom 190 a factor of 1.13 is cut
				// to 200/190, about 1.05.
				if (Zoom * zoom > LARGE_ZOOM_SCALAR) {
					zoom = LARGE_ZOOM_SCALAR / Zoom;
				}

				var clickPosition = a.GetPosition(zoomPanCanvas);
				AdjustZoom(zoom, clickPosition, false);
			};
		}

		private void OnLoaded(object o, RoutedEventArgs a)
		{
			ZoomToFit();
			
			var vm = (LayoutModelEditorViewModel)DataContext;
			vm.LayoutModelVisualEditorView = this;

			a.Handled = true;
		}

		public void ZoomToFit()
		{
			var vm = (LayoutModelEditorViewModel)DataContext;

			if (vm.Image == null || zoomPanCanvas.Children.Count == 0)
				return;

			// Takes the smaller ratio so the whole image fits. A 800x600 viewport and a 1600x900
			// image give 0.5 and 0.667, so 0.5 is used.
			var zoomX = scrollViewer.ViewportWidth / vm.Image.Width;
			var zoomY = scrollViewer.ViewportHeight / vm.Image.Height;
			var zoom = Math.Min(zoomX, zoomY);

			AdjustZoom(zoom, new System.Windows.Point(vm.Image.Width / 2, vm.Image.Height / 2), true);
		}

		public double Zoom
		{
			get
			{
				Matrix m = transformGroup.Value;
				// Reads the scale as the length of the first matrix row, which still works if the
				// matrix also rotates.
				return Math.Sqrt(m.M11 * m.M11 + m.M12 * m.M12);
			}
		}
		protected void RaisePropertyChanged(string name)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void AdjustZoom(double zoomFactor, System.Windows.Point center, bool clearPrevious)
		{
			var scaleTransform = new ScaleTransform()
			{
				ScaleX = zoomFactor,
				ScaleY = zoomFactor,
				CenterX = center.X,
				CenterY = center.Y
			};

			var m = transformGroup.Value;
			// The scale's offset is what keeps its center point fixed. Mapping it through the
			// current matrix expresses that offset in screen units.
			var previousOffset = m.Transform(new System.Windows.Vector(scaleTransform.Value.OffsetX, scaleTransform.Value.OffsetY));

			if (clearPrevious)
				transformGroup.Children.Clear();
			// Index 0 places the new scale before the existing transforms, so it acts in the
			// canvas's own coordinates.
			transformGroup.Children.Insert(0, scaleTransform);

			// Scrolling back by the mapped offset keeps the point under the cursor in the same
			// place on screen.
			scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - previousOffset.X);
			scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - previousOffset.Y);

			RaisePropertyChanged(nameof(Zoom));
		}

		private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
		{
			var thumb = sender as Thumb;
			var vm = thumb.DataContext as LayoutModelRegionViewModel;
			vm.ResizeDragDelta(thumb.HorizontalAlignment, thumb.VerticalAlignment, new BeldeVia.Vector(e.HorizontalChange, e.VerticalChange));
			e.Handled = true;
		}

		private void ResizeThumb_DragCompleted(object sender, DragCompletedEventArgs e)
		{
			var thumb = sender as Thumb;
			var vm = thumb.DataContext as LayoutModelRegionViewModel;
			vm.ResizeDragCompleted();
			e.Handled = true;
		}

		private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
		{
			// Walks up the template parents from the dragged thumb to its ListBoxItem, so that a
			// region is selected as soon as it is moved.
			var lbi = ((((sender as Thumb)?.Parent as Canvas)?.Parent as Canvas)?.TemplatedParent as ContentPresenter)?.TemplatedParent as ListBoxItem;
			lbi.IsSelected = true;

			var vm = (sender as Thumb).DataContext as LayoutModelRegionViewModel;
			vm.MoveDragDelta(new BeldeVia.Vector(e.HorizontalChange, e.VerticalChange));
		}

		private void MoveThumb_DragCompleted(object sender, DragCompletedEventArgs e)
		{
			var vm = (sender as Thumb).DataContext as LayoutModelRegionViewModel;
			vm.MoveDragCompleted();
			e.Handled = true;
		}

		private void ViewCanvas_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var canvas = (Canvas) sender;
			var contentPresenter = (ContentPresenter)canvas.TemplatedParent;
			var listBoxItem = (ListBoxItem)contentPresenter.TemplatedParent;

			if (!listBoxItem.IsSelected)
				listBoxItem.IsSelected = true;
		}
	}


	public class RegionSelectionConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return (value as LayoutModelRegionSelection)?.ModelItems;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var rvms = value as object[];

			// A null or empty selection converts back to null rather than to an empty selection.
			if (rvms == null || rvms.Length == 0)
				return null;

			var res = new LayoutModelRegionSelection
			{
				ModelItems = rvms.Select(rvm => (rvm as LayoutModelRegionViewModel).Region).ToList()
			};

			return res;
		}
	}
}
