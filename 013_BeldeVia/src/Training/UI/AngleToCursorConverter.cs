/*
 * Maps a rotation angle in radians to one of four WPF resize cursors for a handle whose unrotated
 * cursor is named by the converter parameter, so a handle's arrow follows the rotated shape.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace BeldeVia.Training.UI
{
    /// <summary>
    /// Converts an angle to the correct cursor
    /// </summary>
    public class AngleToCursorConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            CursorType ct;
            if (!Enum.TryParse(parameter.ToString(), out ct))
                return Cursors.SizeAll;

            // Only the four resize cursor types are accepted; an unparsable parameter, any other
            // cursor type or a value that is not a double yields SizeAll.
            if (ct < CursorType.SizeNESW || ct > CursorType.SizeWE)
                return Cursors.SizeAll;

            var c = (int)ct - 8;

            if (value is double)
            {
                double angle = (double)value;

                // make the angle non-negative
                while (angle < 0)
                    angle += 2 * Math.PI;

                // shift by half a sector and count the 45 degree sectors
                angle += 22.5 * Math.PI / 180;
                // Example: π/2 is 112.5° after the shift, which is 2.5 sectors, truncated to 2, so
                // the cursor steps two places back in the four-cursor cycle; the modulo keeps
                // angles beyond a full turn in range.
                angle /= 45 * Math.PI / 180;
                c -= (int)angle;
                while (c < 0)
                    c += 4;
                c %= 4;

                switch (c)
                {
                    case 0: return Cursors.SizeNESW;
                    case 1: return Cursors.SizeNS;
                    case 2: return Cursors.SizeNWSE;
                    case 3: return Cursors.SizeWE;
                    default: return Cursors.SizeAll;
                }
            }
            return Cursors.SizeAll;
        }

        /// <summary>
        /// Binding is one-way only.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
