/*
 * Adds the labeled side of a red view: labeled regions, per-class background scores and the raw
 * metrics element, all read from the label child of the view's element.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace BeldeVia
{
    internal class RedLabeledView : RedView, IRedLabeledView
    {
        internal RedLabeledView(Marking parent, XmlElement element)
            :base(parent, element)
        {
        }

        public ReadOnlyCollection<IRegion> LabeledRegions
        {
            get
            {
                if (labeledRegions == null)
                {
                    // Built once and reused so that Region.Covers indices into this list return
                    // the same objects on every call.
                    labeledRegions = element.SelectNodes("label/region").Cast<XmlElement>().Select(r => (IRegion) new Region(r, this, true)).ToList();
                }
                return new ReadOnlyCollection<IRegion>(labeledRegions);
            }
        }

        private System.Collections.Generic.List<IRegion> labeledRegions;

        public ReadOnlyDictionary<string, double> Background
        {
            get
            {
                // Maps each background's name to its score; a repeated name makes ToDictionary
                // throw ArgumentException, and the dictionary is rebuilt on every read.
                return new ReadOnlyDictionary<string, double>(
                    element.SelectNodes("label/background").Cast<XmlElement>()
                        .ToDictionary(
                            e => e.GetAttribute("name"),
                            e => double.Parse(e.GetAttribute("score"), CultureInfo.InvariantCulture)));
            }
        }

        public XmlElement Metrics
        {
            get
            {
                return element.SelectSingleNode("label/metrics") as XmlElement;
            }
        }
    }
}
