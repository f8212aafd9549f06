/*
 * Lets a two-way checkbox binding ask for confirmation before one direction of change reaches the
 * source. Convert passes the value through unchanged, and ConvertBack shows a Yes/No box whose
 * message is the converter parameter, reverting the change if the answer is No.
 */
using BeldeVia.Training.UI.Properties;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace BeldeVia.Training.UI
{
    class CheckBoxConfirmConverter : IValueConverter
    {
        /// <summary>
        /// Chooses which change is confirmed: true asks before unchecking, false asks before
        /// checking.
        /// </summary>
        public bool ConfirmUncheck { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool v = (bool)value;
            // Example with ConfirmUncheck true: unchecking gives v false, so !v equals
            // ConfirmUncheck and the box appears; answering No returns true, so the box stays
            // checked.
            if (!v == ConfirmUncheck && MessageBox.Show(parameter as string, Properties.Resources.Generic_Confirm,
                    MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
                return ConfirmUncheck;
            return v;
        }
    }
}
