using System;
using System.Linq;
using System.Windows.Controls;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// For the red color in the color knob(0~255) case.
    /// </summary>
    public class ColorRGBNumberValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value == null) return new ValidationResult(false, "");

            var str = Convert.ToString(value).Trim();

            // it should be in range(0 to 255).
            int number;
            // The char.IsNumber check rejects signs and spaces, so "+5" and "-0" fail even though
            // TryParse would accept them.
            if (str != "" && str.All(char.IsNumber) && int.TryParse(str, out number) && 0 <= number && number <= 255)
            {
                return new ValidationResult(true, "");
            }
            else
            {
                return new ValidationResult(false, "");
            }
        }
    }

    /// <summary>
    /// For the hexadecimal case(#rrggbb).
    /// </summary>
    public class ColorHexValidationRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            if (value == null) return new ValidationResult(false, "");

            var str = Convert.ToString(value).Trim();

            // length should be 7.
            if (str.Length != 7)
            {
                return new ValidationResult(false, "");
            }

            // Both substrings are safe here because the length is exactly 7.
            var hexValue = str.Substring(1, 6);
            var headValue = str.Substring(0, 1);

            // check if it is in form of "#rrggbb".
            if (headValue != "#" || !int.TryParse(hexValue, System.Globalization.NumberStyles.HexNumber, null, out _))
            {
                return new ValidationResult(false, "");
            }

            return new ValidationResult(true, "");
        }
    }
}
