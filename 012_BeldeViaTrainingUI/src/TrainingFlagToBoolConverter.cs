/*
 * Tells whether a bound TrainingFlagMode equals the mode named by the string parameter. The name
 * is parsed case-insensitively, so the same name in any letter case matches.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace BeldeVia.Training.UI
{
	internal class TrainingFlagToBoolConverter : IValueConverter
	{
		public object Convert(
			object value,
			Type targetType,
			object parameter,
			CultureInfo culture)
		{
			var other = (TrainingFlagMode)Enum.Parse(
				typeof(TrainingFlagMode),
				(string)parameter,
				true);

			return (TrainingFlagMode)value == other;
		}

		public object ConvertBack(
			object value,
			Type targetType,
			object parameter,
			CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
