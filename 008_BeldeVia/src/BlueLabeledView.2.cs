/*
 * Extends the blue view with the labeled side of the same tool element: features and matches read
 * from its label child, plus that child's raw feature_metrics element. Both lists are built once
 * on first read and then reused, so the index lookups made by Feature and Match resolve to the
 * same object instances on every call.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace BeldeVia
{
    internal class BlueLabeledView : BlueView, IBlueLabeledView
    {
        private System.Collections.Generic.List<IFeature> labeledfeatures;
        private System.Collections.Generic.List<IMatch> labeledMatches;

        public ReadOnlyCollection<IFeature> LabeledFeatures
        {
            get
            {
                // Built from label/feat beneath the tool child chosen in the base constructor; the
                // flag true marks these features as labeled.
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

        public XmlElement FeatureMetrics
        {
            get
            {
                return element.SelectSingleNode("label/feature_metrics") as XmlElement;
            }
        }

        internal BlueLabeledView(Marking parent, XmlElement element) :
            base(parent, element)
        {
        }
    }
}
