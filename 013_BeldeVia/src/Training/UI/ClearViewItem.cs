/*
 * Two plain dialog models carrying a ClearViewMode; the item also has Text, and neither raises
 * change notification.
 */
namespace BeldeVia.Training.UI
{
    internal class ClearViewItem : DialogViewModel
    {
        public string Text { get; set; }
        public ClearViewMode Mode { get; set; }
    }

    internal class ClearViewData : DialogViewModel
    {
        public ClearViewMode Mode { get; set; }
    }
}
