using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Xml;

namespace BeldeVia.IO
{
    /// <summary>
    /// Orders XML nodes by the value at an XPath (e.g. "@count") read as a number; values that are
    /// not numbers sort as text after all numbers.
    /// </summary>
    public class XmlStringAttributeToDoubleSorter : IComparer
    {
        private readonly string xpath;
        private readonly ListSortDirection direction;

        public XmlStringAttributeToDoubleSorter(string xpath, ListSortDirection direction)
        {
            this.xpath = xpath;
            this.direction = direction;
        }

        public int Compare(object x, object y)
        {
            var result = Compare(Value(x), Value(y));
            return direction == ListSortDirection.Ascending ? result : -result;
        }

        private string Value(object item) => string.IsNullOrEmpty(xpath) ? (item as XmlNode)?.InnerText : (item as XmlNode)?.SelectSingleNode(xpath)?.Value;

        private static int Compare(string a, string b)
        {
            var aIsNumber = double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out var da);
            var bIsNumber = double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out var db);
            if (aIsNumber && bIsNumber)
                return da.CompareTo(db);
            if (aIsNumber != bIsNumber)
                return aIsNumber ? -1 : 1;
            return string.CompareOrdinal(a, b);
        }
    }
}
