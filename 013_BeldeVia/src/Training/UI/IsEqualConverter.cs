/*
 * Multi-value binding converter that unboxes the first two bound values as int and returns whether
 * they are equal.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BeldeVia.Training.UI
{
  public class IsEqualConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // Both values must be boxed ints; any other type makes the cast throw.
      return ((int)values[0] == (int)values[1]) ? true : false;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
