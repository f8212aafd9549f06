/*
 * Rejects trimmed text that contains any character from IllegalCharacters, which subclasses can
 * extend, and names the first offending character in the message.
 */
namespace BeldeVia.Training.UI
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    public class XmlExclusionValidationRule : ValidationRule
    {
        public virtual string IllegalCharacters
        {
            get
            {
                return "<>'\"&";
            }
        }

        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            string text = Convert.ToString(value).Trim();
            // The first illegal character found sets the message: "a<b>" reports '<'.
            int index = text.IndexOfAny(IllegalCharacters.ToCharArray());
            if (index < 0)
            {
                return new ValidationResult(true, "");
            }

            return new ValidationResult(false, string.Format(BeldeVia.UI.Properties.Resources.InvalidCharacter, text[index]));
        }
    }
}
