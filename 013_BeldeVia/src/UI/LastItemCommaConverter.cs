/*
 * Supplies the separator shown after an item in an ItemsControl: a comma for every item except the
 * last, judged against the control's default collection view. It expects the item in values[0] and
 * the ItemsControl in values[1].
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace BeldeVia.UI;

public class LastItemCommaConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        var value = values[0];
        var parentControl = values[1] as ItemsControl;
        if (parentControl != null)
        {
            var itemsControlItemSource = CollectionViewSource.GetDefaultView(parentControl.ItemsSource);
            if (itemsControlItemSource != null)
            {
                // The position comes from IndexOf, so for [a, b, c] items a and b get a comma and
                // c gets an empty string. If the last item also appears earlier in the list, both
                // copies resolve to the first index and both get a comma.
                var items = itemsControlItemSource.Cast<object>().ToList();
                return items.IndexOf(value) != items.Count-1 ? "," : string.Empty;
            }
        }
        return string.Empty;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
