/*
 * Rejects text that, after trimming surrounding whitespace, starts or ends with a period, and
 * reports the invalid-character message filled with the period; any other text passes.
 */
namespace BeldeVia.Training.UI
{
    using System;
    using System.Windows.Controls;

    public class PeriodValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string text = Convert.ToString(value).Trim();
            if (!text.StartsWith(".") && !text.EndsWith("."))
            {
                return new ValidationResult(true, "");
            }

            return new ValidationResult(false, string.Format(BeldeVia.UI.Properties.Resources.InvalidCharacter, "."));
        }
    }
}
