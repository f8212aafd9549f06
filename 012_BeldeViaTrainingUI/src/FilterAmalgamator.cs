/*
 * Merges two bound lists for a multi-binding into one list. The filters from values[0] come first,
 * followed by a Separator only when that list was non-empty, then the filters from values[1]. Any
 * input that is not a non-empty List<Filter> is skipped. ConvertBack is not supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;
using BeldeVia.Training;

namespace BeldeVia.Training.UI
{
    class FilterAmalgamator : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            List<object> retVal = new List<object>();
            if (values[0] is List<Filter> && (values[0] as List<Filter>).Count > 0)
            {
                retVal.AddRange(values[0] as List<Filter>);
                retVal.Add(new Separator());
            }
            if (values[1] is List<Filter> && (values[1] as List<Filter>).Count > 0)
                retVal.AddRange(values[1] as List<Filter>);

            return retVal;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
