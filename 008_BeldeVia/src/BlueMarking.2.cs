/*
 * Supplies a blue-type marking's views, parsed once from its view elements and cached; the untyped
 * Views copies them into a new collection on every call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace BeldeVia
{
    internal class BlueMarking : Marking, IBlueMarking
    {
        List<IBlueView> views;

        /// <summary>
        /// A view is labeled when its element named by the tool type's library name holds a label.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<IBlueView> IBlueMarking.Views => (views ?? (views = (from XmlElement v in element.SelectNodes("view") select (v.SelectSingleNode(ToolTypeExt.ToLibraryName(this.ToolType) + "/label") != null) ? (IBlueView)new BlueLabeledView(this, v) : new BlueView(this, v)).ToList())).AsReadOnly();

        public override System.Collections.ObjectModel.ReadOnlyCollection<IView> Views => new System.Collections.ObjectModel.ReadOnlyCollection<IView>(((IBlueMarking)this).Views.Cast<IView>().ToList());
    }
}
