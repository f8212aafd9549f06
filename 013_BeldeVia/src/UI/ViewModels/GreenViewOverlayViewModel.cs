/*
 * Builds display text for a view's tags. The tags are split by a per-tag threshold into an above
 * list and a below list, each sorted by score from highest to lowest, and the tags that carry a
 * color are exposed separately. Update only raises change notifications; each property recomputes
 * from the view when it is read.
 */
using System.Collections.Generic;
using System.Linq;
using BeldeVia.UI;

namespace BeldeVia.UI.ViewModels
{
    public class GreenViewOverlayViewModel : ViewOverlayViewModel, IGreenViewOverlayViewModel, IViewOverlayViewModel
    {
        public GreenViewOverlayViewModel(IViewOverlayViewModelParent parent, ITool tool, IDrawingContext context) : base(parent, tool, context) { }
        public IGreenView GetView() => (IGreenView) View;

        public override void Update()
        {
            RaisePropertyChanged("TagsAboveThreshold");
            RaisePropertyChanged("TagsBelowThreshold");
            RaisePropertyChanged("TagsWithColor");
        }

        public string TagsAboveThreshold
        {
            get
            {
                var view = GetView();
                if (view == null || view.Tags == null || view.TagThresholds == null)
                    return string.Empty;

                // A tag whose name has no entry in the thresholds is left out of both lists.
                var above = from t in view.Tags
                            where view.TagThresholds.TryGetValue(t.Name, out double th) && t.Score > th
                            orderby t.Score descending
                            select t;

                if (!above.Any()) return string.Empty;
                // The format shows the score as a percentage with at most one decimal. A tag named
                // A with score 0.875 shows as "A 87.5%", and one with score 0.9 as "A 90%".
                return string.Join(", ", above.Select(t => string.Format("{0} {1:0.#%}", t.Name, t.Score)));
            }
        }

        public string TagsBelowThreshold
        {
            get
            {
                var view = GetView();
                if (view == null || view.Tags == null || view.TagThresholds == null)
                    return string.Empty;

                var below = from t in view.Tags
                            where view.TagThresholds.TryGetValue(t.Name, out double th) && t.Score <= th
                            orderby t.Score descending
                            select t;

                if (!below.Any()) return string.Empty;
                return string.Join(", ", below.Select(t => string.Format("{0} {1:0.#%}", t.Name, t.Score)));
            }
        }

        public IEnumerable<ITag> TagsWithColor
        {
            get
            {
                var view = GetView();
                // The filter is deferred, so the tags are read when the binding enumerates the
                // result.
                return view.Tags.Where(t => t.Color != null);
            }
        }
    }
}
