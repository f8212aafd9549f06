/*
 * Maps a double v to 100 − 100·v, so 0 gives 100 and 1 gives 0; on a WPF canvas, larger values
 * therefore sit higher. ConvertBack throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BeldeVia.Training.UI
{
    public class ToCanvasYConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
           CultureInfo culture)
        {
            return 100.0 - 100.0*(double)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
           CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
