/*
 * Models one match read from a view's XML. A factory chooses the subclass from the model_type
 * attribute. The base class answers the members every model shares and resolves referenced
 * features and covered matches by index into the owning view's lists. Geometry and string members
 * throw unless a subclass overrides them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml;

namespace BeldeVia
{
    abstract class Match : IMatch
    {
        internal XmlElement element;
        internal BlueView parent;
        internal bool labeled;

        internal static IMatch Create(XmlElement element, BlueView parent, bool labeled)
        {
            // Enum.Parse ignores case here. A name the enum lacks makes it throw, while a defined
            // value with no case below gives NotSupportedException.
            switch ((ModelType)Enum.Parse(typeof(ModelType), element.GetAttribute("model_type"), true))
            {
                case (ModelType.Node): return new NodeModelMatch(element, parent, labeled);
                case (ModelType.Regex): return new RegexModelMatch(element, parent, labeled);
                case (ModelType.String): return new StringModelMatch(element, parent, labeled);
                case (ModelType.Layout): return new LayoutModelMatch(element, parent, labeled);
                default: throw new NotSupportedException("model type not supported");
            }
        }

        protected Match(XmlElement element, BlueView parent, bool labeled)
        {
            this.element = element;
            this.parent = parent;
            this.labeled = labeled;
        }

        public string ModelName => element.GetAttribute("model_id");
        /// <summary>
        /// There is no default, so a match without a usable score fails when Score is read.
        /// </summary>
        public double Score => double.Parse(element.GetAttribute("score"), CultureInfo.InvariantCulture);

        public ReadOnlyCollection<IFeature> Features
        {
            get
            {
                var source = labeled ? (parent as IBlueLabeledView).LabeledFeatures : parent.Features;
                List<IFeature> list = new List<IFeature>();
                // This searches all descendant feat elements, not only direct children. The list
                // is rebuilt on every read, so inline features come back as new objects each time.
                foreach (XmlElement feat in element.SelectNodes(".//feat"))
                {
                    if (feat.HasAttribute("idx"))
                    {
                        // A feat with idx points at an existing feature, so idx 2 adds source[2].
                        // A negative or unparseable idx is skipped, and a feat without idx is read
                        // as a feature of its own.
                        if (int.TryParse(feat.GetAttribute("idx"), out var i) && i >= 0)
                            list.Add(source[i]);
                    }
                    else
                        list.Add(new Feature(feat, parent, labeled));
                }
                return new ReadOnlyCollection<IFeature>(list);
            }
        }

        public virtual IMatch Covers
        {
            get
            {
                int i = int.Parse(element.GetAttribute("covers"));
                // Any negative value means there is no covered match. A labeled match looks up the
                // view's Matches, and an unlabeled one LabeledMatches.
                if (i < 0)
                    return null;
                return labeled ? parent.Matches[i] : (parent as IBlueLabeledView).LabeledMatches[i];
            }
        }

        public virtual ReadOnlyCollection<Point> Points => throw new NotSupportedException();

        public virtual Matrix Pose => throw new NotSupportedException();

        public virtual Point Position => throw new NotSupportedException();

        public virtual string FeatureString => throw new NotSupportedException();

        public virtual string PrettifiedString => throw new NotSupportedException();

        public virtual double Orientation => throw new NotSupportedException();

        public virtual double Scale => throw new NotSupportedException();

        public virtual double AspectRatio => throw new NotSupportedException();

        public virtual double Shear => throw new NotSupportedException();

        public bool IsSelected => element.HasAttribute("selected");
    }
}
