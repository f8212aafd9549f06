/*
 * Base for the matches of a blue view, built by Create from the element's model_type and then read
 * from its attributes on each access. Features and Covers resolve index attributes against the
 * parent view's feature and match lists, so they depend on those lists being built in document
 * order and cached. Model-specific geometry and string properties are left to subclasses; on this
 * base each of them throws NotSupportedException.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace BeldeVia
{
    internal abstract class Match : IMatch
    {
        internal XmlElement element;
        internal BlueView parent;
        internal bool labeled;

        internal static IMatch Create(XmlElement element, BlueView parent, bool labeled)
        {
            // model_type is matched case-insensitively, so "node" and "NODE" both select Node; a
            // name not in ModelType makes Enum.Parse throw ArgumentException, and a defined value
            // outside the four cases below throws NotSupportedException.
            switch ((ModelType)Enum.Parse(typeof(ModelType), element.GetAttribute("model_type"), true))
            {
                case ModelType.Node:
                    return new NodeModelMatch(element, parent, labeled);
                case ModelType.Regex:
                    return new RegexModelMatch(element, parent, labeled);
                case ModelType.String:
                    return new StringModelMatch(element, parent, labeled);
                case ModelType.Layout:
                    return new LayoutModelMatch(element, parent, labeled);
                default:
                    throw new NotSupportedException("model type not supported");
            }
        }

        protected Match(XmlElement element, BlueView parent, bool labeled)
        {
            this.element = element;
            this.parent = parent;
            this.labeled = labeled;
        }

        public string ModelName
        {
            get
            {
                return element.GetAttribute("model_id");
            }
        }

        public double Score
        {
            get
            {
                return double.Parse(element.GetAttribute("score"), CultureInfo.InvariantCulture);
            }
        }

        public ReadOnlyCollection<IFeature> Features
        {
            get
            {
                // Features come from the same labeled or predicted list this match belongs to,
                // unlike Covers, which looks in the other list.
                var all = labeled ? (parent as IBlueLabeledView).LabeledFeatures : parent.Features;

                var features = new System.Collections.Generic.List<IFeature>();
                // The .// path finds feat elements at any depth below the match, not only its
                // direct children.
                foreach (var f in element.SelectNodes(".//feat").Cast<XmlElement>())
                {
                    // A feat with idx refers to the shared list, so idx="2" yields all[2]; an
                    // unparsable or negative idx is skipped without error. A feat without idx is
                    // parsed inline as a new Feature on every read.
                    if (f.HasAttribute("idx"))
                    {
                        int idx;
                        if (int.TryParse(f.GetAttribute("idx"), out idx))
                        {
                            if (idx >= 0)
                            {
                                features.Add(all[idx]);
                            }
                        }
                    }
                    else
                    {
                        features.Add(new Feature(f, parent, labeled));
                    }
                }
                return new ReadOnlyCollection<IFeature>(features);
            }
        }

        public virtual IMatch Covers
        {
            get
            {
                // covers holds one index into the other list; any negative value means no covered
                // match, and a missing attribute makes int.Parse throw.
                int idx = int.Parse(element.GetAttribute("covers"));
                if (idx < 0)
                    return null;
                var all = labeled ? parent.Matches : (parent as IBlueLabeledView).LabeledMatches;
                return all[idx];
            }
        }


        /// <summary>
        /// Each of these getters is a default for model-specific data and throws unless a subclass
        /// overrides it.
        /// </summary>
        public virtual ReadOnlyCollection<Point> Points
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public virtual Matrix Pose
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public virtual Point Position
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public virtual string FeatureString
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public virtual string PrettifiedString
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public virtual double Orientation
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public virtual double Scale
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public virtual double AspectRatio
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public virtual double Shear
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public bool IsSelected
        {
            get
            {
                return element.HasAttribute("selected");
            }
        }
    }
}
