/*
 * Dialog model carrying a single Train flag, without change notification.
 */
namespace BeldeVia.Training.UI
{
    internal class SetTrainFlagData : DialogViewModel
    {
        public bool Train { get; set; }
    }
}
