/*
 * Converts between a NodeSelection and its list of model items for a binding.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class NodeSelectionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns null for any value that is not a NodeSelection.
            return (value as NodeSelection)?.ModelItems;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var arr = value as object[];
            // A null, non-array or empty array value gives null instead of an empty selection.
            if (arr == null || arr.Length == 0)
                return null;

            var s = new NodeSelection
            {
                ModelItems = arr.Cast<INode>().ToList()
            };
            return s;
        }
    }
}
