/*
 * Gives true when every bound value equals the first, or when all of them are null. An empty array
 * gives true and a null array gives false.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace BeldeVia.Training.UI
{
	public class MultiValueEqualityConverter : IMultiValueConverter
	{
		public object Convert(
			object[] values,
			Type targetType,
			object parameter,
			CultureInfo culture)
		{
			// A null first value fails the first test, so it matches only input that is entirely
			// null.
			return values?.All(o => o?.Equals(values[0]) == true) == true ||
				   values?.All(o => o == null) == true;
		}

		public object[] ConvertBack(
			object value,
			Type[] targetTypes,
			object parameter,
			CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
