/*
 * Builds the corner radius for a tool pill's inner border from two bound values: a manual
 * region-of-interest mode and a base CornerRadius.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BeldeVia.Training.UI
{
	public class ManualRegionOfInterestModeToToolPillInnerBorderCornerRadiusConverter : IMultiValueConverter
	{
		public object Convert(
			object[] values,
			Type targetType,
			object parameter,
			CultureInfo culture)
		{
			object result;

			try
			{
				if (Equals(values[0], DependencyProperty.UnsetValue))
				{
					return 0;
				}

				// Only TopLeft is read. With TopLeft 4 and a mode other than Internal, the result
				// is (0,4,4,0), which rounds just the right-hand side.
				var cornerRadius = (CornerRadius)values[1];
				var radius = cornerRadius.TopLeft;

				var mode = values[0];
				if (mode is ManualRegionOfInterestMode v &&
					v != ManualRegionOfInterestMode.Internal)
				{
					return new CornerRadius(
						0,
						radius,
						radius,
						0);
				}

				result = new CornerRadius(radius);
			}
			catch (Exception)
			{
				// A missing second value, or one that is not a CornerRadius, fails the cast and
				// ends up here as null.
				result = null;
			}

			return result;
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
