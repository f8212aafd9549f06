/*
 * Picks one of two settable styles from a bound boolean, for one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BeldeVia.UI.Converters
{
	public class BooleanToStyleConverter : IValueConverter
	{
		public Style NewStyle { get; set; }
		public Style DefaultStyle { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Null, non-boolean values and false all yield DefaultStyle; only a boxed true yields
			// NewStyle.
			if (value is bool && (bool)value)
				return NewStyle;
			else
				return DefaultStyle;
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
