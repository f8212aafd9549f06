/*
 * Builds the views of a Blue marking from the "view" children of the marking's XML element, and
 * shows them both as Blue views and as the base IView collection. A view becomes a BlueLabeledView
 * when it holds a label under the name that ToolType.ToLibraryName() gives, and a BlueView
 * otherwise.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace BeldeVia
{
    /// <summary>
    /// This class represents marking of type Blue.
    /// </summary>
    internal class BlueMarking : Marking, IBlueMarking, IMarking
    {
        /// <summary>
        /// Filled on the first read of the views and kept afterwards, so later changes to the
        /// element are not picked up.
        /// </summary>
        private List<IBlueView> views;

        ReadOnlyCollection<IBlueView> IBlueMarking.Views
        {
            get
            {
                if (views == null)
                {
                    views = element.SelectNodes("view").Cast<XmlElement>().Select(v =>
                    {
                        if (v.SelectSingleNode($"{ToolType.ToLibraryName()}/label") != null)
                        {
                            return new BlueLabeledView(this, v) as IBlueView;
                        }
                        else
                        {
                            return new BlueView(this, v) as IBlueView;
                        }
                    }).ToList();
                }
                // Each read wraps the same cached list in a new read-only collection.
                return new ReadOnlyCollection<IBlueView>(views);
            }
        }

        /// <summary>
        /// Converts the Blue view list rather than parsing the XML a second time, so both
        /// properties return the same view objects.
        /// </summary>
        public override ReadOnlyCollection<IView> Views => new ReadOnlyCollection<IView>(((IBlueMarking)this).Views.Cast<IView>().ToList());
    }
}
