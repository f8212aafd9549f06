using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace BeldeVia.UI
{
    /// <summary>
    /// Passes a transform (such as another transform's Inverse) on as a Transform; anything else,
    /// including a missing inverse, becomes the identity.
    /// </summary>
    public class TransformConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value as Transform ?? Transform.Identity;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
