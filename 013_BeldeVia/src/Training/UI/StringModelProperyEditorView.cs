using System;
using System.Windows.Controls;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// XML exclusion validation for a TextBox.
    /// </summary>
    /// <example>
    /// <code>
    /// <TextBox>
    ///     <TextBox.Text>
    ///         <Binding Path="StreamHandler" UpdateSourceTrigger="PropertyChanged">
    ///             <Binding.ValidationRules>
    ///                 <local:XmlExclusionValidationRule />
    ///             </Binding.ValidationRules>
    ///         </Binding>
    ///     </TextBox.Text>
    /// </TextBox>
    /// </code>
    /// </example>
    public class XmlExclusionValidationRule : ValidationRule
    {
        /// <summary>
        /// Gets the illegal characters that are defaualty banned by XML
        /// </summary>
        public virtual string IllegalCharacters
        {
            get
            {
                return "<>'\"&";
            }
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="cultureInfo">The culture information.</param>
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // Convert.ToString turns null into an empty string, so a null value passes this rule;
            // surrounding spaces are trimmed before checking.
            var check = Convert.ToString(value).Trim();

            int idx;

            // Only the first forbidden character found is reported, e.g. "a<b&" reports '<'.
            if ((idx = check.IndexOfAny(this.IllegalCharacters.ToCharArray())) < 0)
                return new ValidationResult(true, "");

            // The message format receives the offending character as its only argument.
            return new ValidationResult(false, String.Format(Properties.Resources.InvalidCharacter, check[idx]));
        }
    }

    public class SpecialCharactersValidationRule : XmlExclusionValidationRule
    {
        public override string IllegalCharacters
        {
            get
            {
                // Verbatim string, so the backslash here is one literal character.
                return base.IllegalCharacters + @"\/*%?|";
            }
        }
    }

    /// <summary>
    /// Rejects names that begin or end with a period after trimming, e.g. " .a" fails, "a.b"
    /// passes.
    /// </summary>
    public class PeriodValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            var check = Convert.ToString(value).Trim();

            if(check.StartsWith(".") || check.EndsWith("."))
                return new ValidationResult(false, String.Format(Properties.Resources.InvalidCharacter, "."));
            return new ValidationResult(true, "");
        }
    }

    /// <summary>
    /// Blocks empty strings.
    /// </summary>
    /// <example>
    /// <code>
    /// <TextBox>
    ///     <TextBox.Text>
    ///         <Binding Path="StreamHandler" UpdateSourceTrigger="PropertyChanged">
    ///             <Binding.ValidationRules>
    ///                 <local:EmptyStringValidationRule />
    ///             </Binding.ValidationRules>
    ///         </Binding>
    ///     </TextBox.Text>
    /// </TextBox>
    /// </code>
    /// </example>
    public class EmptyStringValidationRule : ValidationRule
    {
        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="cultureInfo">The culture information.</param>
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // Whitespace-only input trims to empty and is rejected, as is null.
            var check = Convert.ToString(value).Trim();

            if (!string.IsNullOrEmpty(check))
                return new ValidationResult(true, "");

            return new ValidationResult(false, Properties.Resources.WorkspaceCommands_EmptyNameNotAllowed);
        }
    }
}
