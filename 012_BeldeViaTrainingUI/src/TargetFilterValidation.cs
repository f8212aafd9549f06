/*
 * Rejects a target filter value that is not a string or that contains a backslash; on a backslash,
 * the offending value itself becomes the error content.
 */
using System;
using System.Globalization;
using System.Windows.Controls;

namespace BeldeVia.Training.UI
{
	internal class TargetFilterValidation : ValidationRule
	{
		public override ValidationResult Validate(
			object value,
			CultureInfo cultureInfo)
		{
			if (!(value is string strValue))
			{
				return new ValidationResult(false, "Value cannot be converted to string.");
			}

			if (strValue.Contains("\\"))
			{
				return new ValidationResult(false, value);
			}

			return new ValidationResult(true, null);
		}
	}
}
