/*
 * Dialog model of four flags and a zoom value used when saving an image.
 */
namespace BeldeVia.Training.UI
{
    internal class SaveImageData : DialogViewModel
    {
        public bool Marking { get; set; }
        public bool Labels { get; set; }
        public bool Image { get; set; }
        public bool Focused { get; set; }
        public double Zoom { get; set; }
    }
}
