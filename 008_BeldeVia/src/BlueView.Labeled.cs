/*
 * Wraps XML elements as labeled features and matches; each resolves its covers attribute and feat
 * children against lists held by the parent view.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace BeldeVia
{
    internal class LabeledFeature : Feature
    {
        internal LabeledFeature(XmlElement element, BlueView parent) : base(element, parent) { }

        public override IFeature Covers
        {
            // A missing or negative covers yields null; covers="2" returns parent.Features[2].
            get { int idx = element.HasAttribute("covers") ? int.Parse(element.GetAttribute("covers")) : -1; return idx >= 0 ? parent.Features[idx] : null; }
        }
    }

    internal class LabeledMatch : Match
    {

        internal LabeledMatch(XmlElement element, BlueView parent) : base(element, parent) { }

        public override ReadOnlyCollection<IFeature> Features
        {
            get
            {
                XmlNodeList featureNodes = element.SelectNodes("feat");
                // A feat child with idx reuses the parent's labeled feature at that index; one
                // without becomes a new LabeledFeature. The list is rebuilt on each read.
                return new ReadOnlyCollection<IFeature>((from XmlElement f in featureNodes select f.HasAttribute("idx") ? (parent as IBlueLabeledView).LabeledFeatures[int.Parse(f.GetAttribute("idx"))] : new LabeledFeature(f, parent)).ToList());
            }
        }

        public override IMatch Covers
        {
            // Unlike LabeledFeature, covers must be present here.
            get { int idx = int.Parse(element.GetAttribute("covers")); return idx >= 0 ? parent.Matches[idx] : null; }
        }
    }
}
