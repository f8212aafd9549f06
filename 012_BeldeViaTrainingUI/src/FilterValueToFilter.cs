/*
 * Binds a Filter as its Value string. Non-Filter input yields Binding.DoNothing. Converting back
 * wraps a string in a new Filter, using the text for both of the first two arguments, and returns
 * null for anything else.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using BeldeVia.Training;

namespace BeldeVia.Training.UI
{
    class FilterValueToFilter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Filter))
                return Binding.DoNothing;

            return (value as Filter).Value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string))
                return null;

            return new Filter(value.ToString(), value.ToString(), "", true);
        }
    }
}
