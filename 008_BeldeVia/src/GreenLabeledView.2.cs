/*
 * Exposes the label data of a green view's XML element: the tag names under label/tag, the unknown
 * flag of the label, and the similarity_reference attribute. Each value is parsed again from the
 * XML on every read.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using BeldeVia;

namespace BeldeVia
{
    internal class GreenLabeledView : GreenView, IGreenLabeledView, IView, ILabeledView
    {
        internal GreenLabeledView(Marking parent, XmlElement element) : base(parent, element) { }
        #region IGreenLabeledView Members
        public ReadOnlyCollection<string> LabeledTags => new ReadOnlyCollection<string>(element.SelectNodes("label/tag").Cast<XmlElement>().Select(t => t.GetAttribute("name")).ToList());
        /// <summary>
        /// Reads only the first matching unknown attribute, and throws if there is none or if its
        /// text is not a boolean.
        /// </summary>
        public bool Unknown => bool.Parse(element.SelectNodes("label/@unknown")[0].Value);

        public bool SimilarityReference => bool.Parse(element.GetAttribute("similarity_reference"));

        #endregion
    }
}
