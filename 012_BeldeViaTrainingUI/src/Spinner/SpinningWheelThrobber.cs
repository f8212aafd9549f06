using BeldeVia.Training.UI.Spinner.Animation;

namespace BeldeVia.Training.UI.Spinner
{
    public partial class SpinningWheelThrobber
    {
        // The markup names the animation resource; a name inside resources gives no field.
        private FrameBasedAnimation _frameAnimation => (FrameBasedAnimation)Resources["FrameAnimation"];
    }
}
