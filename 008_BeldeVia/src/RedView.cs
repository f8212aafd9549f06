/*
 * Reads the red-specific part of a view: scores, threshold, mode, heat map, score maps and
 * regions. The base View keeps the whole view element while this class works on its red child.
 * Images are fetched through the parent marking's resource provider.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace BeldeVia
{
    internal class RedView : View, IRedView
    {
        /// <summary>
        /// Hides the base field: here it is the view's red child, so members below read from that
        /// child while base members read the full view element.
        /// </summary>
        protected XmlElement element;
        IImage heatMap;
        List<IMap> scoreMaps;
        List<IRegion> regions;

        internal RedView(Marking parent, XmlElement element) : base(parent, element)
        {
            this.element = element.SelectSingleNode("red") as XmlElement;
        }

        public double Score => double.Parse(element.GetAttribute("score"), CultureInfo.InvariantCulture);

        public double FilteredScore => double.Parse(element.GetAttribute("filtered_score"), CultureInfo.InvariantCulture);

        /// <summary>
        /// Maps each score child's name to its value; two children with the same name make
        /// ToDictionary throw.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyDictionary<string, Double> Scores => new System.Collections.ObjectModel.ReadOnlyDictionary<String, Double>((from XmlElement e in element.SelectNodes("score") select new { Name = e.GetAttribute("name"), Score = double.Parse(e.GetAttribute("score"), CultureInfo.InvariantCulture) }).ToDictionary(a => a.Name, a => a.Score));

        public double Deviation => Score;

        public Interval Threshold => Interval.Parse(element.GetAttribute("threshold"), CultureInfo.InvariantCulture);

        public bool HasHeatMap
        {
            get
            {
                return element.SelectSingleNode("resource[@name='heat_map']") != null;
            }
        }

        public IImage HeatMap
        {
            get
            {
                // Loaded once and kept; with no provider the field stays null and null is
                // returned.
                if ((heatMap == null) && parent.resourceImageProvider != null)
                {
                    var heatmapNode = element.SelectSingleNode("resource[@name='heat_map']") as XmlElement;
                    if (heatmapNode == null)
                        return null;
                    heatMap = parent.resourceImageProvider(new Guid(heatmapNode.GetAttribute("uuid")));
                    if (heatMap is DataImage)
                        (heatMap as DataImage).Transparency = true;
                }
                return heatMap;
            }
        }

        /// <summary>
        /// Only resources whose name starts with score_map: are maps; the list is built on first
        /// access and reused.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<IMap> ScoreMaps => (scoreMaps ?? (scoreMaps = (from XmlElement r in element.SelectNodes("resource") where r.GetAttribute("name").StartsWith("score_map:") select new Map(r, parent.resourceImageProvider)).ToList<IMap>())).AsReadOnly();

        private class Map : IMap
        {
            private XmlElement element;
            private Func<Guid, IImage> resource;

            public Map(XmlElement element, Func<Guid, IImage> resource)
            {
                this.element = element;
                this.resource = resource;
            }

            /// <summary>
            /// Drops the ten-character score_map: prefix, so score_map:edges gives edges.
            /// </summary>
            public string Name => element.GetAttribute("name").Substring(10);

            /// <summary>
            /// Not cached: every access calls the provider again.
            /// </summary>
            public IImage Data => resource(new Guid(element.GetAttribute("uuid")));

            public double Scale => double.Parse(element.GetAttribute("scale"), CultureInfo.InvariantCulture);

            public string Color => (element.HasAttribute("color")) ? element.GetAttribute("color") : null;
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<IRegion> Regions => (regions ?? (regions = (from XmlElement r in element.SelectNodes("region") select new Region(r, this, false)).ToList<IRegion>())).AsReadOnly();

        /// <summary>
        /// Only the exact value deviation gives Deviation; any other value, or a missing attribute,
        /// gives Gray.
        /// </summary>
        public RedMode Mode => element.GetAttribute("mode") == "deviation" ? RedMode.Deviation : RedMode.Gray;
    }
}
