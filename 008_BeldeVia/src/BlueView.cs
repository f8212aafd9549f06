/*
 * Wraps the tool-specific part of a view element. It reads display flags from attributes and, on
 * first access, builds the features and matches found directly under that part. Each item gets
 * this view so it can look up its siblings by index.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace BeldeVia
{
    class BlueView : View, IBlueView
    {
        protected XmlElement element;

        List<IFeature> features;
        List<IMatch> matches;

        internal BlueView(Marking parent, XmlElement element)
            : base(parent, element)
        {
            // The base constructor receives the whole view element. Every member here reads from
            // the child named after the parent's tool type, so the field is reassigned after the
            // base constructor runs.
            this.element = (element.SelectSingleNode(ToolTypeExt.ToLibraryName(parent.ToolType)) as XmlElement);
        }

        public bool OrientedFeatures
        {
            // Only the exact text true counts. An absent attribute or other casing gives false,
            // and the flags below follow the same rule.
            get { return this.element.GetAttribute("oriented") == "true"; }
        }

        public bool ScaledFeatures
        {
            get { return this.element.GetAttribute("scaled") == "true"; }
        }

        public bool AspectRatioFeatures
        {
            get { return this.element.GetAttribute("aspected") == "true"; }
        }

        public bool ShowFeatureChiclets
        {
            get { return this.element.GetAttribute("show_feature_chiclets") == "true"; }
        }

        public bool ShowRectangularFeatures
        {
            get { return this.element.GetAttribute("show_rectangular_features") == "true"; }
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
