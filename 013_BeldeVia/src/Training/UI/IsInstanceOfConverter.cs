/*
 * One-way binding converter that reports whether the bound value's runtime type implements the
 * interface Type given as parameter.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace BeldeVia.Training.UI
{
    public class IsInstanceOfConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null value yields null, and a class Type as parameter never matches.
            return value?.GetType().GetInterfaces().Contains(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
