/*
 * Value converters for one-way bindings: a colour lookup turned into a brush, an enum shown by its
 * name, a running flag shown as a STOP or PLAY label, and a negated boolean. Each Convert turns
 * null into null. Every ConvertBack throws, so none of these can serve a TwoWay or OneWayToSource
 * binding.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace AutomaticTest.View
{
    public class ForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // The cast throws if the bound value is not a string. The text from
            // TestCaseHelper.GetColorOfTest must be something ColorConverter can parse, or
            // ConvertFromString throws.
            string color = (string)value;
            if (!string.IsNullOrEmpty(color))
            {
                Color _color = (Color)ColorConverter.ConvertFromString(TestCaseHelper.GetColorOfTest(color));
                return new SolidColorBrush(_color);
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class EnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // Enum ToString gives the member name, or the plain number when the value is not a
            // defined member.
            return ((Interface.GreenHDMPerturbation)value).ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class ContentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // True maps to STOP and false to PLAY; a value that is not a bool makes the cast
            // throw.
            bool isRuning = (bool)value;
            if (isRuning)
            {
                return "STOP";
            }
            else
            {
                return "PLAY";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class ReverseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            bool isRuning = (bool)value;
            return !isRuning;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
