/*
 * Scales its content with a render transform and reports the scaled size from measure, so a parent
 * scroll viewer scrolls over the zoomed area. Coercion clamps ContentScale to the min and max
 * properties. Each change reapplies the transform, remeasures the control and raises
 * ContentZoomChanged. The mouse wheel multiplies or divides the scale by 1.1.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace RalteFen.NET.UI.ZoomControl
{
  /// <summary>
  /// Shows its content scaled by ContentScale (a RenderTransform on the content presenter) and
  /// reports the scaled size, so a surrounding scroll viewer pans over it. The mouse wheel zooms.
  /// </summary>
  public class ZoomAndPanControl : ContentControl
  {
    public static readonly DependencyProperty ContentScaleProperty = DependencyProperty.Register(
      nameof(ContentScale), typeof(double), typeof(ZoomAndPanControl),
      new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsMeasure, OnContentScaleChanged, CoerceContentScale));

    public static readonly DependencyProperty MinContentScaleProperty = DependencyProperty.Register(
      nameof(MinContentScale), typeof(double), typeof(ZoomAndPanControl), new FrameworkPropertyMetadata(0.01));

    public static readonly DependencyProperty MaxContentScaleProperty = DependencyProperty.Register(
      nameof(MaxContentScale), typeof(double), typeof(ZoomAndPanControl), new FrameworkPropertyMetadata(100.0));

    private ContentPresenter presenter;

    /// <summary>
    /// Raised whenever ContentScale changes.
    /// </summary>
    public event EventHandler ContentZoomChanged;

    public double ContentScale
    {
      get => (double)GetValue(ContentScaleProperty);
      set => SetValue(ContentScaleProperty, value);
    }

    public double MinContentScale
    {
      get => (double)GetValue(MinContentScaleProperty);
      set => SetValue(MinContentScaleProperty, value);
    }

    public double MaxContentScale
    {
      get => (double)GetValue(MaxContentScaleProperty);
      set => SetValue(MaxContentScaleProperty, value);
    }

    private static object CoerceContentScale(DependencyObject d, object value)
    {
      var c = (ZoomAndPanControl)d;
      // Clamps to the range: with the defaults 0.01 and 100, a request of 250 becomes 100.
      return Math.Max(c.MinContentScale, Math.Min(c.MaxContentScale, (double)value));
    }

    private static void OnContentScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var c = (ZoomAndPanControl)d;
      c.ApplyScale();
      c.ContentZoomChanged?.Invoke(c, EventArgs.Empty);
    }

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      // Until the template is applied the presenter is null and ApplyScale does nothing; this call
      // then applies any scale set earlier.
      presenter = BeldeVia.UI.ZoomControl.VisualTreeHelpers.FindChildControl<ContentPresenter>(this);
      ApplyScale();
    }

    private void ApplyScale()
    {
      if (presenter != null)
      {
        // A top-left origin makes the scaled content grow right and down, matching the box that
        // MeasureOverride reports.
        presenter.RenderTransformOrigin = new Point(0, 0);
        presenter.RenderTransform = new ScaleTransform(ContentScale, ContentScale);
      }
    }

    protected override Size MeasureOverride(Size constraint)
    {
      // The content is measured without limits to get its natural size; 400x300 at scale 2 is
      // reported as 800x600.
      var size = base.MeasureOverride(new Size(double.PositiveInfinity, double.PositiveInfinity));
      return new Size(size.Width * ContentScale, size.Height * ContentScale);
    }

    protected override Size ArrangeOverride(Size arrangeBounds)
    {
      // Arranges the content in unscaled space, 800x600 / 2 = 400x300, and the render transform
      // scales it back to fill the box.
      base.ArrangeOverride(new Size(arrangeBounds.Width / ContentScale, arrangeBounds.Height / ContentScale));
      return arrangeBounds;
    }

    /// <summary>
    /// Each wheel notch zooms by 10 %.
    /// </summary>
    protected override void OnMouseWheel(MouseWheelEventArgs e)
    {
      base.OnMouseWheel(e);
      // From 1.0, one notch up gives 1.1 and two give 1.21. The size of Delta is ignored, and the
      // result still passes through coercion.
      ContentScale *= e.Delta > 0 ? 1.1 : 1 / 1.1;
      // Marking the event handled keeps an enclosing scroll viewer from also scrolling on the same
      // wheel turn.
      e.Handled = true;
    }
  }
}
