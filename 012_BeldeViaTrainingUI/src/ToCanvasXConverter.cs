/*
 * Scales a double by 100 to give a canvas X position, so 0.25 becomes 25. The value must be a
 * boxed double, and ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BeldeVia.Training.UI
{
    public class ToCanvasXConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
           CultureInfo culture)
        {
            return 100*(double)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
           CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
