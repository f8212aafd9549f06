/*
 * Dialog model holding a sample-name regex string and an integer frame window.
 */
namespace BeldeVia.Training.UI
{
    internal class EditSampleModeData : DialogViewModel
    {
        public string SampleNameRegex { get; set; }
        public int FrameWindow { get; set; }
    }
}
