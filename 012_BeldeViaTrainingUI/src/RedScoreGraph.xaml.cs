/*
 * Draws two draggable threshold markers and a gray zone between them on a canvas, kept in step
 * with the RedGraphViewModel found in DataContext. Threshold values become canvas X positions
 * through unscale, and positions become values again through scale. UpdateThreshold runs on
 * construction, when DataContext changes and when the view model reports a Threshold change.
 * During a drag only the markers and the zone move; the new Interval goes to SetThreshold when the
 * drag ends.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Interaction logic for RedScoreGraph.xaml
    /// </summary>
    public partial class RedScoreGraph : UserControl
    {
        /// <summary>
        /// Labels show four decimals, so 0.5 appears as 0.5000.
        /// </summary>
        private const string THRESHOLD_FORMAT = "0.0000";
        public RedScoreGraph()
        {
            InitializeComponent();
            DataContextChanged += RedScoreGraph_DataContextChanged;

            UpdateThreshold();
        }

        private void RedScoreGraph_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            }

            UpdateThreshold();
        }

        private void UpdateThreshold()
        {
            // With no RedGraphViewModel, as in the constructor before DataContext is set, nothing
            // is placed.
            if (ViewModel == null)
            {
                return;
            }

            var threshold = ViewModel.Threshold;

            // When MaxScore is zero, both markers sit at 0 instead of going through unscale.
            if (ViewModel.MaxScore != 0)
            {
                Canvas.SetLeft(lowerThreshold, ViewModel.unscale(threshold.Lower));
                Canvas.SetLeft(upperThreshold, ViewModel.unscale(threshold.Upper));
            }
            else
            {
                Canvas.SetLeft(lowerThreshold, 0);
                Canvas.SetLeft(upperThreshold, 0);
            }
            lowerThreshold.Tag = threshold.Lower.ToString(THRESHOLD_FORMAT);
            upperThreshold.Tag = threshold.Upper.ToString(THRESHOLD_FORMAT);
            // The markers may cross, so the zone takes the distance between them and starts at
            // whichever is further left. Lower at 30 and upper at 10 gives width 20 at left 10.
            grayZone.Width = System.Math.Abs(Canvas.GetLeft(upperThreshold) - Canvas.GetLeft(lowerThreshold));
            Canvas.SetLeft(grayZone, System.Math.Min(Canvas.GetLeft(lowerThreshold), Canvas.GetLeft(upperThreshold)));
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(RedGraphViewModel.Threshold))
            {
                UpdateThreshold();
            }
        }

        private RedGraphViewModel ViewModel => DataContext as RedGraphViewModel;

        private void ThresholdThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var thumb = sender as FrameworkElement;

            Canvas.SetLeft(thumb, Canvas.GetLeft(thumb) + e.HorizontalChange);

            // The label shows the value under the thumb's new position, while the view model stays
            // unchanged until the drag completes.
            thumb.Tag = ViewModel.scale(Canvas.GetLeft(thumb)).ToString(THRESHOLD_FORMAT);

            grayZone.Width = System.Math.Abs(Canvas.GetLeft(upperThreshold) - Canvas.GetLeft(lowerThreshold));
            if (Canvas.GetLeft(upperThreshold) >= Canvas.GetLeft(lowerThreshold))
            {
                Canvas.SetLeft(grayZone, Canvas.GetLeft(lowerThreshold));
            }
            else
            {
                Canvas.SetLeft(grayZone, Canvas.GetLeft(upperThreshold));
            }

            e.Handled = true;
        }

        private void ThresholdThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            var leftLimit = Canvas.GetLeft(lowerThreshold);
            var rightLimit = Canvas.GetLeft(upperThreshold);

            // Canvas.Left is NaN when it was never set, and in that case no threshold is sent.
            if (double.IsNaN(leftLimit) || double.IsNaN(rightLimit))
            {
                return;
            }

            var interval = new Interval(ViewModel.scale(leftLimit), ViewModel.scale(rightLimit));

            ViewModel.SetThreshold(interval);
        }
    }
}
