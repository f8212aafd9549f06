/*
 * Turns the green view's tags into display text and a filtered list. Tags are split by the view's
 * threshold into two comma-separated strings, each sorted by descending score. Update does not
 * rebuild anything: it only raises change notifications, so bindings re-run these getters against
 * the current view.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

using BeldeVia.UI;


namespace BeldeVia.UI.ViewModels
{
    public class GreenViewOverlayViewModel : ViewOverlayViewModel, IGreenViewOverlayViewModel
    {

        public GreenViewOverlayViewModel(IViewOverlayViewModelParent parent, ITool tool, IDrawingContext context) : base(parent, tool, context)
        {

        }

        public new IGreenView GetView() => (IGreenView) View;

        public override void Update()
        {
            // Every getter recomputes from the view on each read, so notifying is enough to
            // refresh them.
            RaisePropertyChanged(nameof(TagsAboveThreshold));
            RaisePropertyChanged(nameof(TagsBelowThreshold));
            RaisePropertyChanged(nameof(TagsWithColor));
        }

        public string TagsAboveThreshold
        {
            get
            {
                var sb = new StringBuilder();

                // The test is strictly greater, so a tag scoring exactly the threshold goes to the
                // below-threshold list.
                foreach (var item in GetView().Tags
                    .Where(t => t.Score > GetView().Threshold)
                    .OrderByDescending(t => t.Score))
                {
                    if (sb.Length > 0) sb.Append(", ");
                    // The percent format multiplies by 100 and keeps at most one decimal, so 0.873
                    // shows as "87.3%" and 0.5 as "50%".
                    sb.AppendFormat("{0} {1:0.#%}", item.Name, item.Score);
                }

                return sb.ToString();
            }
        }

        public string TagsBelowThreshold
        {
            get
            {
                var sb = new StringBuilder();

                // Uses the complement of the above-threshold test, so every tag lands in exactly
                // one of the two strings.
                foreach (var item in GetView().Tags
                    .Where(t => t.Score <= GetView().Threshold)
                    .OrderByDescending(t => t.Score))
                {
                    if (sb.Length > 0) sb.Append(", ");
                    sb.AppendFormat("{0} {1:0.#%}", item.Name, item.Score);
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Only tags with a non-null color are returned.
        /// </summary>
        public IEnumerable<ITag> TagsWithColor => GetView().Tags.Where(t => t.Color != null);
    }
}
