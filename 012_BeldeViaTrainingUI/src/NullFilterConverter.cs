/*
 * Returns the Clone() of a Filter in both directions. Any value that is not a Filter, null
 * included, yields Binding.DoNothing, which leaves the other side unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using BeldeVia.Training;

namespace BeldeVia.Training.UI
{
    class NullFilterConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Filter))
                return Binding.DoNothing;

            return (value as Filter).Clone();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Filter))
                return Binding.DoNothing;

            return (value as Filter).Clone();
        }
    }
}
