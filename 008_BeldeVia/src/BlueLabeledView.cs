/*
 * Extends a tool view with its label section. Labeled features and matches under the label child
 * are built once, on first read, and marked as labeled. They are passed this view so covers and
 * idx references can resolve by index across the label and result lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace BeldeVia
{
    class BlueLabeledView : BlueView, IBlueLabeledView
    {
        List<IFeature> labeledfeatures;
        List<IMatch> labeledMatches;

        internal BlueLabeledView(Marking parent, XmlElement element)
            : base(parent, element)
        {
        }
        public ReadOnlyCollection<IFeature> LabeledFeatures
        {
            get
            {
                if (labeledfeatures == null)
                    labeledfeatures = element.SelectNodes("label/feat").Cast<XmlElement>().Select(f => (IFeature)new Feature(f, this, true)).ToList();
                return new ReadOnlyCollection<IFeature>(labeledfeatures);
            }
        }

        public ReadOnlyCollection<IMatch> LabeledMatches
        {
            get
            {
                if (labeledMatches == null)
                    labeledMatches = element.SelectNodes("label/match").Cast<XmlElement>().Select(m => Match.Create(m, this, true)).ToList();
                return new ReadOnlyCollection<IMatch>(labeledMatches);
            }
        }

        /// <summary>
        /// Returns the element as is, or null when the label has no feature_metrics child.
        /// </summary>
        public XmlElement FeatureMetrics => element.SelectSingleNode("label/feature_metrics") as XmlElement;

        public bool LabelChecking => throw new NotSupportedException();
    }
}
