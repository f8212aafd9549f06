/*
 * Wraps the tool-specific child of a marking's view element and exposes its display flags and its
 * predicted features and matches. The constructor picks the child whose name comes from the
 * parent's tool type, and every property then reads from that child, not from the element handed
 * to the base class. Feature and match lists are parsed once and cached, and each read wraps the
 * cached list in a fresh read-only view.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace BeldeVia
{
    internal class BlueView : View, IBlueView
    {
        protected XmlElement element;
        private System.Collections.Generic.List<IFeature> features;
        private System.Collections.Generic.List<IMatch> matches;

        internal BlueView(Marking parent, XmlElement element) :
            base(parent, element)
        {
            this.element = element.SelectSingleNode(parent.ToolType.ToLibraryName()) as XmlElement;

        }

        public bool OrientedFeatures
        {
            get
            {
                // Flags are true only for the exact lowercase string "true"; a missing attribute,
                // "True" or "1" all read as false.
                return element.GetAttribute("oriented") == "true";
            }
        }

        public bool ScaledFeatures
        {
            get
            {
                return element.GetAttribute("scaled") == "true";
            }
        }

        public bool AspectRatioFeatures
        {
            get
            {
                return element.GetAttribute("aspected") == "true";
            }
        }

        public bool ShowFeatureChiclets
        {
            get
            {
                return element.GetAttribute("show_feature_chiclets") == "true";
            }
        }

        public bool ShowRectangularFeatures
        {
            get
            {
                return element.GetAttribute("show_rectangular_features") == "true";
            }
        }

        public ReadOnlyCollection<IFeature> Features
        {
            get
            {
                if (features == null)
                    features = element.SelectNodes("feat").Cast<XmlElement>().Select(f => (IFeature)new Feature(f, this, false)).ToList();
                return new ReadOnlyCollection<IFeature>(features);
            }
        }

        public ReadOnlyCollection<IMatch> Matches
        {
            get
            {
                if (matches == null)
                    matches = element.SelectNodes("match").Cast<XmlElement>().Select(m => Match.Create(m, this, false)).ToList();
                return new ReadOnlyCollection<IMatch>(matches);
            }
        }
    }
}
