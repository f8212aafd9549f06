/*
 * Shows a ViewKey as its ToString text and passes null through. The direct cast throws for any
 * other type, and ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ViD = BeldeVia;
using VDL = BeldeVia.Training;
using VDR = BeldeVia.Runtime;

namespace BeldeVia.Training.UI
{
    public class ViewKeyStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string returnValue = ((ViewKey)value)?.ToString();
            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
