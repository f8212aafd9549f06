/*
 * WPF value converters and proxies for bindings in XAML. The string converters parse
 * invariant-culture numbers and format them as percentages, integers or pixel areas.
 * RatioConverter turns an XML attribute into a share of its element's count attribute.
 * BindingProxy and ConverterProxy are Freezables that carry a bound object or converter into
 * places where binding needs a resource instance. ConvertBack is either unsupported or returns
 * value.ToString().
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Collections.Generic;
using System.Xml;

namespace BeldeVia.Training.UI
{
    class StringToPercentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Parsing uses the invariant culture, so "0.5" means one half whatever the UI culture
            // is; the output is formatted in the current culture.
            var fvalue = double.Parse((string)value, CultureInfo.InvariantCulture);

            // Values above .99 may show a second decimal: "0.9995" gives 99.95, shown as "99.95",
            // while "0.5" gives "50.0".
            if (fvalue > .99)
            {
                return (100 * fvalue).ToString("0.0#");
            }
            else
            {
                return (100 * fvalue).ToString("0.0");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    [ValueConversion(typeof(string), typeof(int))]
    class StringToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unlike the other converters, int.Parse here uses the current culture.
            return int.Parse((string)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }
    }

    class StringToAreaConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var fvalue = double.Parse((string)value, CultureInfo.InvariantCulture);

            // The unit is chosen by thresholds; for example, "2500" fails the first test and gives
            // 2500 × 1E-3 = 2.5, shown as "2.5 kPx".
            if (fvalue < 1000)
                return $"{fvalue:0.#} Px";

            if (fvalue < 1E6)
                return $"{fvalue * 1E-3:0.#} kPx";

            if (fvalue < 1E9)
                return $"{fvalue * 1E-6:0.#} MPx";

            return $"{fvalue * 1E-9:0.#} GPx";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString();
        }
    }

    class RatioConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects a collection whose first node is an attribute other than "count", and
            // divides it by the count attribute on the same element; value "3" with count "4"
            // gives 0.75, shown as "75%".
            if (value is ICollection<XmlNode> xn && xn.Count > 0)
            {
                var xa = xn.First() as XmlAttribute;
                if (xa.Name != "count")
                {
                    var cStr = xa.OwnerElement.GetAttribute("count");
                    var countTotal = int.Parse(cStr);
                    if (countTotal > 0)
                    {
                        return ((double)int.Parse(xa.Value) / countTotal).ToString("0.#%");
                    }
                }
            }

            // UnsetValue makes the binding use its fallback value when there is no ratio, for
            // example when count is 0 or the first node is count itself.
            return DependencyProperty.UnsetValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// As a Freezable placed in resources, it takes on the inheritance context, so Data can bind to
    /// a DataContext that elements outside the visual tree cannot reach.
    /// </summary>
    public class BindingProxy : Freezable
    {
        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        public object Data
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy));
    }

    /// <summary>
    /// Lets a converter be supplied through a binding on Data; Convert returns null until Data is
    /// set, and ConvertBack is not supported.
    /// </summary>
    public class ConverterProxy : Freezable, IValueConverter
    {
        protected override Freezable CreateInstanceCore()
        {
            return new ConverterProxy();
        }

        public IValueConverter Data
        {
            get { return (IValueConverter)GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }

        public static readonly DependencyProperty DataProperty =
            DependencyProperty.Register("Data", typeof(IValueConverter), typeof(ConverterProxy));

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (Data == null)
            {
                return null;
            }
            return Data.Convert(value, targetType, parameter, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
