/*
 * Reads a classification result from the green child of a view element: an exclusive flag, a
 * threshold, an uncertainty, a list of scored tags and an optional heat-map image. Tags are parsed
 * anew on each read, so BestTag sorts a fresh list every time, while the heat map comes from the
 * parent's resource image provider and is kept once found.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace BeldeVia
{
    internal class GreenView : View, IGreenView
    {
        protected XmlElement element;

        internal GreenView(Marking parent, XmlElement element) :
            base(parent, element)
        {
            this.element = element.SelectSingleNode("green") as XmlElement;

        }

        public bool Exclusive
        {
            get
            {
                // bool.Parse accepts "true" or "false" in any case and throws FormatException when
                // the attribute is missing, because GetAttribute then returns an empty string.
                return bool.Parse(element.GetAttribute("exclusive"));
            }
        }

        public ReadOnlyCollection<ITag> Tags
        {
            get
            {
                return new ReadOnlyCollection<ITag>(element.SelectNodes("tag").Cast<XmlElement>().Select(t => (ITag)new Tag(t)).ToList());
            }
        }

        public ITag BestTag
        {
            get
            {
                // The highest Score wins; OrderBy is stable, so among equal top scores the last in
                // document order is chosen, and no tags gives null.
                return Tags.OrderBy(t => t.Score).LastOrDefault();
            }
        }

        public double Threshold
        {
            get
            {
                return double.Parse(element.GetAttribute("threshold"), CultureInfo.InvariantCulture);
            }
        }

        public double Uncertainty
        {
            get
            {
                return double.Parse(element.GetAttribute("uncertainty"), CultureInfo.InvariantCulture);
            }
        }

        IImage heatMap;
        public IImage HeatMap
        {
            get
            {
                // Only a non-null image is cached; with no provider, no heat_map resource or a
                // null result, the lookup runs again on the next read.
                if (heatMap == null && parent.resourceImageProvider != null)
                {
                    var heatMapElement = element.SelectSingleNode("resource[@name='heat_map']") as XmlElement;
                    if (heatMapElement == null) return null;

                    heatMap = parent.resourceImageProvider(new System.Guid(heatMapElement.GetAttribute("uuid")));
                    if (heatMap is DataImage)
                        (heatMap as DataImage).Transparency = true;
                }

                return heatMap;
            }
        }
    }
}
