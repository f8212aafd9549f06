using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace BeldeVia.Training.UI
{
    // One-way converters drawing a perturbation parameter (stored as a fraction, rotation in
    // radians) onto the preview icon of the tool parameters.

    public abstract class OneWayConverter : IValueConverter
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;

        protected static double Fraction(object value) => value is IConvertible c ? c.ToDouble(CultureInfo.InvariantCulture) : 0d;

        protected static Brush Gray(double level)
        {
            var b = (byte)Math.Round(255 * Math.Max(0d, Math.Min(1d, level)));
            return new SolidColorBrush(Color.FromRgb(b, b, b));
        }
    }

    /// <summary>Turns the icon by the largest allowed rotation.</summary>
    public class RotateTransformCreator : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var intervals = (value as IEnumerable<Interval>)?.ToList();
            var radians = intervals == null || intervals.Count == 0 ? 0d : intervals.Max(i => Math.Max(Math.Abs(i.Lower), Math.Abs(i.Upper)));
            return new RotateTransform(radians * 180d / Math.PI);
        }
    }

    /// <summary>
    /// The rotation perturbation (intervals in radians) as text in degrees, "[-10,10]" with a
    /// space between intervals, and back; text holding no valid interval is a conversion error
    /// and leaves the parameter alone.
    /// </summary>
    public class RotationIntervalsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
            string.Join(" ", ((value as IEnumerable<Interval>) ?? new Interval[0]).Select(i => new Interval(Math.Round(i.Lower * 180d / Math.PI, 3), Math.Round(i.Upper * 180d / Math.PI, 3))));

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var intervals = Regex.Matches((string)value ?? "", @"\[[^\]]*\]").Cast<Match>()
                    .Select(m => Interval.Parse(m.Value)).Select(i => new Interval(i.Lower * Math.PI / 180d, i.Upper * Math.PI / 180d)).ToList();
                return intervals.Count > 0 ? intervals : DependencyProperty.UnsetValue;
            }
            catch (FormatException)
            {
                return DependencyProperty.UnsetValue;
            }
        }
    }

    /// <summary>Grows the icon by the scale perturbation.</summary>
    public class ScaleTransformCreator : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var s = 1d + Fraction(value);
            return new ScaleTransform(s, s);
        }
    }

    /// <summary>Stretches the icon horizontally by the aspect ratio perturbation.</summary>
    public class AspectRatioTransformCreator : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => new ScaleTransform(1d + Fraction(value), 1d);
    }

    /// <summary>Shears the icon horizontally by the shear perturbation.</summary>
    public class SkewTransformCreator : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => new SkewTransform(Math.Atan(Fraction(value)) * 180d / Math.PI, 0d);
    }

    /// <summary>Mirrors the icon as the flipping mode does.</summary>
    public class FlipTransformCreator : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var mode = value is FlippingMode m ? m : FlippingMode.None;
            var horizontal = mode == FlippingMode.Horizontal || mode == FlippingMode.Both;
            var vertical = mode == FlippingMode.Vertical || mode == FlippingMode.Both;
            return new ScaleTransform(horizontal ? -1d : 1d, vertical ? -1d : 1d);
        }
    }

    /// <summary>Fills the icon with the gray brightened by the luminance perturbation.</summary>
    public class LuminanceBrushCreator : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Gray(0.5d * (1d + Fraction(value)));
    }

    /// <summary>Fills the icon with a dark-to-light ramp as wide as the contrast perturbation.</summary>
    public class ContrastBrushCreator : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var c = Fraction(value);
            var brush = new LinearGradientBrush { StartPoint = new System.Windows.Point(0, 0), EndPoint = new System.Windows.Point(1, 0) };
            brush.GradientStops.Add(new GradientStop(((SolidColorBrush)Gray(0.5d - 0.5d * c)).Color, 0d));
            brush.GradientStops.Add(new GradientStop(((SolidColorBrush)Gray(0.5d + 0.5d * c)).Color, 1d));
            return brush;
        }
    }

    /// <summary>
    /// Checks a tool pill when the chain's selected tool is the pill's tool, and selects that tool
    /// when the pill gets checked (a stream pill selects no tool).
    /// </summary>
    public class SelectToolConverter : IValueConverter
    {
        public ToolPill Parent { get; set; }

        private ITool Tool => (Parent?.ViewModel as ViewModels.IToolChainToolPillViewModel)?.Tool;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Equals(value, Tool);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => value is bool isChecked && isChecked ? Tool : Binding.DoNothing;
    }
}
