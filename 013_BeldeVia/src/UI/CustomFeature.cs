/*
 * Draws one feature marker as an outlined rectangle or ellipse with a 2-unit pen, centred on
 * CenterX and CenterY in the element's own coordinates. Every value is a dependency property, so
 * it can be bound from XAML. CenterX, CenterY and Size invalidate both measure and render, while
 * Brush invalidates only render. MeasureOverride asks for exactly Size whatever space is offered,
 * and OnRender reads every value afresh on each pass.
 */
using System.Windows;
using System.Windows.Media;

namespace BeldeVia.UI
{
    public class CustomFeature : FrameworkElement
    {
        /// <summary>
        /// Horizontal centre of the shape in the element's local coordinates, default 0; with that
        /// default and the default 15 by 15 Size, half of the shape lies left of the element's
        /// origin.
        /// </summary>
        public static readonly DependencyProperty CenterXProperty =
            DependencyProperty.Register(
                "CenterX", typeof(double), typeof(CustomFeature),
                new FrameworkPropertyMetadata(0.0,
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender,
                    null));

        public double CenterX
        {
            get { return (double)GetValue(CenterXProperty); }
            set { SetValue(CenterXProperty, value); }
        }

        public static readonly DependencyProperty CenterYProperty =
            DependencyProperty.Register(
                "CenterY", typeof(double), typeof(CustomFeature),
                new FrameworkPropertyMetadata(0.0,
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender,
                    null));

        public double CenterY
        {
            get { return (double)GetValue(CenterYProperty); }
            set { SetValue(CenterYProperty, value); }
        }

        /// <summary>
        /// Stroke brush for the outline; the default is opaque pure blue, and no fill is ever
        /// drawn.
        /// </summary>
        public static readonly DependencyProperty BrushProperty =
            DependencyProperty.Register(
                "Brush", typeof(Brush), typeof(CustomFeature),
                new FrameworkPropertyMetadata(new SolidColorBrush(Color.FromRgb(0,0,255)),
                    FrameworkPropertyMetadataOptions.AffectsRender,
                    null));

        public Brush Brush
        {
            get { return (Brush)GetValue(BrushProperty); }
            set { SetValue(BrushProperty, value); }
        }

        public static readonly DependencyProperty ShowRectangularFeatureGraphicsProperty =
            DependencyProperty.Register("ShowRectangularFeatureGraphics", typeof(bool), typeof(CustomFeature), new FrameworkPropertyMetadata(null));

        public bool ShowRectangularFeatureGraphics
        {
            get => (bool)GetValue(ShowRectangularFeatureGraphicsProperty);
            set => SetValue(ShowRectangularFeatureGraphicsProperty, value);
        }

        /// <summary>
        /// Width and height of the drawn shape, default 15 by 15.
        /// </summary>
        public static readonly DependencyProperty SizeProperty =
            DependencyProperty.Register(
                "Size", typeof(Size), typeof(CustomFeature),
                new FrameworkPropertyMetadata(new Size(15,15),
                    FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender,
                    null));

        public Size Size
        {
            get { return (Size)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        /// <summary>
        /// Reports Size as the desired size, ignoring availableSize and the centre offset, so
        /// layout reserves room for the shape's extent but not for where CenterX and CenterY place
        /// it.
        /// </summary>
        protected override System.Windows.Size MeasureOverride(System.Windows.Size availableSize)
        {
            return Size.wpf();
        }

        protected override void OnRender(System.Windows.Media.DrawingContext dc)
        {
            // Selects the outline: a rectangle when the flag is set, an ellipse otherwise.
            if (ShowRectangularFeatureGraphics)
            {
                         // The top-left corner is the centre minus half the size, so centre (20,
                         // 20) and size 15 by 15 give a square from (12.5, 12.5) to (27.5, 27.5);
                         // the 2-unit pen straddles that edge and reaches 1 unit beyond it.
                         dc.DrawRectangle(
                        null,
                        new Pen(Brush, 2),
                        new System.Windows.Rect(new System.Windows.Point(CenterX-Size.Width/2, CenterY-Size.Height/2), Size.wpf()));
            }
            else
            {
         
                // The radii are half the width and height, so the default size draws a circle of
                // radius 7.5 around the centre.
                dc.DrawEllipse(
                    null,
                    new Pen(Brush, 2),
                    new System.Windows.Point(CenterX, CenterY),
                    Size.Width/2,
                    Size.Height/2);
            }
        }
    }
}
