/*
 * Exposes label data from the XML element this view wraps, reading a property's attribute or child
 * nodes again on every access instead of caching values. The marking parent and element go
 * straight to the base view.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using BeldeVia.Data;

namespace BeldeVia
{
    internal class GreenLabeledView : GreenView, IGreenLabeledView
    {
        internal GreenLabeledView(Marking parent, XmlElement element)
            : base(parent, element)
        { }

        public ReadOnlyCollection<string> LabeledTags
        {
            get
            {
                // Collects the name attribute of each tag under the label children, in document
                // order, into a new list, so callers get a read-only snapshot.
                return new ReadOnlyCollection<string>(new List<string>(from XmlElement t in element.SelectNodes("label/tag") select t.GetAttribute("name")));
            }
        }

        public bool Unknown
        {
            get
            {
                // Only the first matching unknown attribute is read; bool.Parse accepts "true" or
                // "false" in any letter case.
                return bool.Parse(element.SelectNodes("label/@unknown")[0].Value);
            }
        }

        public bool LabelChecking
        {
            get
            {
                return bool.Parse(element.GetAttribute("label_checking"));
            }
        }

        public double LabelQuality
        {
            get
            {
                // A missing attribute yields -1; the invariant culture makes "0.75" parse the same
                // in every locale.
                if (element.HasAttribute("label_quality"))
                    return double.Parse(element.GetAttribute("label_quality"),CultureInfo.InvariantCulture);

                return -1;
            }
        }
    }
}
