/*
 * Picks one of the four two-headed resize cursors so that a handle's cursor follows the element's
 * rotation. The converter parameter names the cursor the handle shows when it is not rotated. Both
 * Convert overloads turn that name into an offset from SizeNESW and pass it, with an angle in
 * radians, to angleToCursor. The multi-value form also adds the rotation read from a Matrix.
 * Unusable input gives SizeAll.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace BeldeVia.Training.UI
{
    public class AngleToCursorConverter : IMultiValueConverter, IValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            CursorType defaultCursor;
            if (Enum.TryParse(parameter.ToString(), out defaultCursor))
            {
                // Only SizeNESW, SizeNS, SizeNWSE and SizeWE are accepted. Their enum values are
                // consecutive, so the offset is 0 to 3 in the same order as the switch in
                // angleToCursor.
                if (defaultCursor < CursorType.SizeNESW || defaultCursor > CursorType.SizeWE)
                    return Cursors.SizeAll;
                int defaultCursorOffset = (int)defaultCursor - (int)CursorType.SizeNESW;

                double angle = 0;
                if (value[0] is double)
                {
                    angle = (double)value[0];
                    // When the second value is a Matrix, its rotation in radians, atan2(M12, M11),
                    // is added to the first value.
                    if (value[1] is Matrix)
                    {
                        Matrix matrix = (Matrix)value[1];
                        angle += Math.Atan2(matrix.M12, matrix.M11);
                    }
                    return angleToCursor(angle, defaultCursorOffset);
                }
            }
            return Cursors.SizeAll;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            CursorType defaultCursor;
            if (Enum.TryParse(parameter.ToString(), out defaultCursor))
            {
                if (defaultCursor < CursorType.SizeNESW || defaultCursor > CursorType.SizeWE)
                    return Cursors.SizeAll;
                int defaultCursorOffset = (int)defaultCursor - (int)CursorType.SizeNESW;

                if (value is double)
                {
                    double angle = (double)value;
                    return angleToCursor(angle, defaultCursorOffset);
                }
            }
            return Cursors.SizeAll;
        }

        private Cursor angleToCursor(double angle, int defaultCursorOffset)
        {
            // Adds full turns until the angle is non-negative, then rounds it to the nearest
            // 45-degree step. For example, parameter SizeNS (offset 1) with angle π/2 gives
            // (π/2+π/8)/(π/4)=2.5, truncated to 2; then 1−2=−1 wraps to 3, which is SizeWE.
            for (; angle < 0; angle += Math.PI * 2) ;
            angle += Math.PI / 8;
            angle /= (Math.PI / 4);
            defaultCursorOffset -= (int)angle;
            // The four cursors repeat every 180 degrees, so the index wraps modulo 4.
            for (; defaultCursorOffset < 0; defaultCursorOffset += 4) ;
            defaultCursorOffset %= 4;

            switch (defaultCursorOffset)
            {
                case 0:
                    return Cursors.SizeNESW;
                case 1:
                    return Cursors.SizeNS;
                case 2:
                    return Cursors.SizeNWSE;
                case 3:
                    return Cursors.SizeWE;
                default:
                    return Cursors.SizeAll;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
