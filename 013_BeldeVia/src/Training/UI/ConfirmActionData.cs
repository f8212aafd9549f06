/*
 * Dialog model adding only a Text string, set without change notification.
 */
namespace BeldeVia.Training.UI
{
    internal class ConfirmActionData : DialogViewModel
    {
        public string Text { get; set; }
    }
}
