/*
 * Rejects a bound value that is null, empty or only whitespace, returning the localized empty-name
 * message. Convert.ToString turns null into an empty string, so null fails as well.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using BeldeVia.UI.Properties;

namespace BeldeVia.Training.UI
{
    public class EmptyStringValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var result = Convert.ToString(value).Trim();
            return string.IsNullOrEmpty(result) ?
                new ValidationResult(false, Resources.WorkspaceCommands_EmptyNameNotAllowed) :
                new ValidationResult(true, "");
        }
    }
}
