/*
 * Formats a byte count as a short decimal-unit string in kB, MB or GB for WPF data binding.
 */
using System;
using System.Windows.Data;

namespace BeldeVia.Training.UI
{
    class BytesConverter : IValueConverter
    {

        private string format(double value, string unit)
        {
            // Values above 10 get no decimals and the rest get one, so 2500 bytes gives "2.5 kB".
            return value.ToString(value > 10 ? "F0" : "F1") + unit;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast works only if the bound source is a boxed long; an int source
            // fails here.
            var bytes = (long)value;
            // Each unit covers values below 100 of it, so 300000 bytes shows as "0.3 MB".
            if (bytes < 100e3)
                return format(bytes / 1e3, " kB");
            else if (bytes < 100e6)
                return format(bytes / 1e6, " MB");
            else
                return format(bytes / 1e9, " GB");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
