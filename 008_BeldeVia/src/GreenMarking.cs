/*
 * Builds the views of a Green marking from the "view" children of its XML element. Each view
 * becomes a GreenLabeledView or a GreenView, cached once and shown both as Green views and as base
 * IView objects.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace BeldeVia
{
    /// <summary>
    /// This class represents marking of type Green.
    /// </summary>
    internal class GreenMarking : Marking, IGreenMarking, IMarking
    {
        private List<IGreenView> views;

        ReadOnlyCollection<IGreenView> IGreenMarking.Views
        {
            get
            {
                if (views == null)
                {
                    views = element.SelectNodes("view").Cast<XmlElement>().Select(v =>
                    {
                        // Uses the fixed path "green/label" to pick the labeled view.
                        if (v.SelectSingleNode($"green/label")!= null)
                        {
                            return new GreenLabeledView(this, v) as IGreenView;
                        }
                        else
                        {
                            return new GreenView(this, v) as IGreenView;
                        }
                    }).ToList();
                }
                // Each read wraps the same cached list in a new read-only collection.
                return new ReadOnlyCollection<IGreenView>(views);
            }
        }

        /// <summary>
        /// Converts the cached Green views, so both properties return the same objects.
        /// </summary>
        public override ReadOnlyCollection<IView> Views => new ReadOnlyCollection<IView>(((IGreenMarking)this).Views.Cast<IView>().ToList());
    }
}
