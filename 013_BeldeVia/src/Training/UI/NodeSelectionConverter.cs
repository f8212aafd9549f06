/*
 * Converts between a NodeSelection and its ModelItems for a binding. The forward direction returns
 * the items, or null for any other value, and the backward direction wraps an object array of
 * nodes in a new NodeSelection, returning null for an empty array.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI {
    public class NodeSelectionConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as NodeSelection)?.ModelItems;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var items = value as object[];
            if (items.Length == 0)
            {
                return null;
            }

            // Cast throws InvalidCastException if any item is not an INode.
            var selection = new NodeSelection() { ModelItems = items.Cast<INode>().ToList() };
            return selection;
        }
    }
}
