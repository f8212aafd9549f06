/*
 * Supplies a red-type marking's views, parsed once from its view elements and cached, choosing the
 * labeled variant when a red/label child exists; the untyped Views copies them on every call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace BeldeVia
{
    internal class RedMarking : Marking, IRedMarking
    {
        List<IRedView> views;

        System.Collections.ObjectModel.ReadOnlyCollection<IRedView> IRedMarking.Views => (views ?? (views = (from XmlElement v in element.SelectNodes("view") select (v.SelectSingleNode("red/label") != null) ? (IRedView)new RedLabeledView(this, v) : new RedView(this, v)).ToList())).AsReadOnly();

        public override System.Collections.ObjectModel.ReadOnlyCollection<IView> Views => new System.Collections.ObjectModel.ReadOnlyCollection<IView>(((IRedMarking) this).Views.Cast<IView>().ToList());
    }
}
