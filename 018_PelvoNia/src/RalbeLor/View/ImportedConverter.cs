/*
 * One-way converter that shows a bool as "O" for true and "X" for false.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace RalbeLor.View
{
    public class ImportedConverter : IValueConverter
    {
        /// <summary>
        /// Only a boxed bool converts; null or a value of any other type yields null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //한글 고려이슈로 'O' 또는 'X'를 표시

            if(value == null || value.GetType() != typeof(bool))
            {
                return null;
            }

            bool isImported = (bool)value;

            if(isImported == true)
            {
                return "O";
            }
            else
            {
                return "X";
            }
        }

        /// <summary>
        /// Returns null, so no bool is recovered from the displayed text.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

   
}
