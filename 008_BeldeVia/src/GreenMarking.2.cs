/*
 * Supplies a green-type marking's views, parsed once from its view elements, with a green/label
 * child selecting the labeled variant; the untyped Views copies them on every call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace BeldeVia
{
    internal class GreenMarking : Marking, IGreenMarking
    {
        List<IGreenView> views;

        System.Collections.ObjectModel.ReadOnlyCollection<IGreenView> IGreenMarking.Views => (views ?? (views = (from XmlElement v in element.SelectNodes("view") select (v.SelectSingleNode("green/label") != null) ? (IGreenView)new GreenLabeledView(this, v) : new GreenView(this, v)).ToList())).AsReadOnly();

        public override System.Collections.ObjectModel.ReadOnlyCollection<IView> Views => new System.Collections.ObjectModel.ReadOnlyCollection<IView>(((IGreenMarking)this).Views.Cast<IView>().ToList());
    }
}
