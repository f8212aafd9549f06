/*
 * Turns thumb drag events in the ROI preview into calls on the RoiViewViewModel held in each
 * thumb's DataContext. Resize, move and rotate drags report their changes and then their
 * completion to that view model. The scale thumb resizes a Grid directly while dragging and writes
 * a new ROI scale only when the drag completes. Handlers that need the view model return quietly
 * when the DataContext is something else.
 */
namespace BeldeVia.Training.UI
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;

    public partial class RoiPreviewControl : UserControl
    {
        public RoiPreviewControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The thumb's own alignment tells the view model which edges to drag: for example Right
        /// and Bottom move the right and bottom edges, and Center leaves that axis alone.
        /// </summary>
        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var thumb = sender as Thumb;
            var viewModel = thumb.DataContext as RoiViewViewModel;
            if (viewModel == null)
            {
                return;
            }

            viewModel.ResizeDragDelta(thumb.HorizontalAlignment, thumb.VerticalAlignment, new Vector(e.HorizontalChange, e.VerticalChange));
            // Marking the event handled stops it from routing further up the element tree once the
            // view model has applied the change.
            e.Handled = true;
        }

        private void ResizeThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            var thumb = sender as Thumb;
            var viewModel = thumb.DataContext as RoiViewViewModel;
            if (viewModel == null)
            {
                return;
            }

            viewModel.ResizeDragCompleted();
            e.Handled = true;
        }

        /// <summary>
        /// Only adds the change to the view model's running Move vector; the ROI itself is updated
        /// once, in MoveDragCompleted.
        /// </summary>
        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var viewModel = (sender as Thumb).DataContext as RoiViewViewModel;
            if (viewModel == null)
            {
                return;
            }

            viewModel.MoveDragDelta(new Vector(e.HorizontalChange, e.VerticalChange));
        }

        private void MoveThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            var viewModel = (sender as Thumb).DataContext as RoiViewViewModel;
            if (viewModel == null)
            {
                return;
            }

            viewModel.MoveDragCompleted();
            e.Handled = true;
        }

        private void RotateThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            var thumb = sender as Thumb;
            var viewModel = thumb.DataContext as RoiViewViewModel;
            if (viewModel == null)
            {
                return;
            }

            // The pointer is measured against the canvas two levels above the thumb, and
            // RotateThumb_DragDelta uses the same canvas, so the start angle and each later angle
            // come from one coordinate frame.
            var canvas = (thumb.Parent as Canvas).Parent as Canvas;
            viewModel.RotateDragStarted(Mouse.GetPosition(canvas));
        }

        private void RotateThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var thumb = sender as Thumb;
            var viewModel = thumb.DataContext as RoiViewViewModel;
            if (viewModel == null)
            {
                return;
            }

            var canvas = (thumb.Parent as Canvas).Parent as Canvas;
            viewModel.RotateDragDelta(Mouse.GetPosition(canvas));
            e.Handled = true;
        }

        private void RotateThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            var thumb = sender as Thumb;
            var viewModel = thumb.DataContext as RoiViewViewModel;
            if (viewModel == null)
            {
                return;
            }

            viewModel.RotateDragCompleted();
            e.Handled = true;
        }

        /// <summary>
        /// Moves the dragged element itself by the drag change on its canvas and leaves the view
        /// model untouched.
        /// </summary>
        private void ScaleIconThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var element = sender as FrameworkElement;
            Canvas.SetLeft(element, Canvas.GetLeft(element) + e.HorizontalChange);
            Canvas.SetTop(element, Canvas.GetTop(element) + e.VerticalChange);
        }

        private void ScaleThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var thumb = sender as Thumb;
            var viewModel = thumb.DataContext as RoiViewViewModel;
            if (viewModel == null)
            {
                return;
            }

            // The thumb's Tag carries the Grid whose size this drag changes.
            var grid = thumb.Tag as Grid;
            // Clamps the change so the grid can shrink to 2 but not below: with width 10 and a
            // change of -15, Max(-15, -8) gives -8 and the width ends at 2.
            double deltaX = Math.Max(e.HorizontalChange, 2 - grid.Width);
            double deltaY = Math.Max(e.VerticalChange, 2 - grid.Height);
            Canvas.SetLeft(thumb, Canvas.GetLeft(thumb) + deltaX);
            Canvas.SetTop(thumb, Canvas.GetTop(thumb) + deltaY);
            grid.Width += deltaX;
            grid.Height += deltaY;
            e.Handled = true;
        }

        private void ScaleThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            var thumb = sender as Thumb;
            var viewModel = thumb.DataContext as RoiViewViewModel;
            if (viewModel == null)
            {
                return;
            }

            var toolParameters = viewModel.Tool.Parameters;
            if (toolParameters == null)
            {
                return;
            }

            var grid = thumb.Tag as Grid;
            var scale = new BeldeVia.Size(grid.Width, grid.Height);
            var roiParameters = viewModel.Tool.RegionOfInterest.Parameters;
            var featureSize = toolParameters.FeatureSize;
            // New scale is old scale times feature size divided by grid size, so a larger grid
            // gives a smaller scale: old 1, feature 100 and grid 200 give 0.5.
            scale.Width = roiParameters.Scale.Width * featureSize.Width / scale.Width;
            scale.Height = roiParameters.Scale.Height * featureSize.Height / scale.Height;
            // The finished size is assigned as a whole to Scale, after both width and height have
            // been computed.
            roiParameters.Scale = scale;
            e.Handled = true;
        }
    }
}
