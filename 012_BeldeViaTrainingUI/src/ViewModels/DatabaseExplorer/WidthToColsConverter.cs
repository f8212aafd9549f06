/*
 * Converts a width into a column count by dividing by the fixed item width of 50 and rounding.
 * This is the same rule FeatureViewItemViewModel uses for Columns.
 */
using System;
using System.Windows.Data;

using BeldeVia.Training;


namespace BeldeVia.Training.UI.ViewModels.DatabaseExplorer
{
    internal class WidthToColsConverter : IValueConverter
    {
        public const double AxisItemWidth = 50;

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed double, or the cast throws. For example, 175 gives 3.5,
            // which rounds to 4.
            return (int)Math.Round(((double)value) / AxisItemWidth);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way conversion is supported.
            throw new NotSupportedException();
        }
    }
}
