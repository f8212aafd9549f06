using System.Collections.Generic;

namespace BeldeVia.VisionPro.Records
{
    /// <summary>
    /// The record of one tool run: shows the image (as a VisionPro image) and holds one record per view.
    /// </summary>
    public abstract class ToolRecord<T> : Record, IToolRecord where T : ViewRecord
    {
        protected ToolRecord(IImage image, string name)
            : base(image == null ? null : (image as Image)?.InternalImage ?? ImageExtensions.ToCogImage(image), name)
        {
        }

        public abstract IEnumerable<T> Views { get; }

        IEnumerable<ViewRecord> IToolRecord.Views => Views;

        public void SetRegionGraphicsVisibility(bool visible)
        {
            foreach (var view in Views)
            {
                view.SetGraphicVisibility(visible);
            }
        }

        public void HideGraphicsForAllViewsBut(ViewRecord toShow)
        {
            foreach (var view in Views)
            {
                if (view != toShow)
                {
                    view.SetGraphicVisibilityForSelfAndSubRecords(false);
                }
            }
        }
    }
}
