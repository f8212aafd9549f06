/*
 * An observable, ordered list of animation frames, one per key time.
 */
using System.Collections.ObjectModel;

namespace BeldeVia.Training.UI.Spinner.Animation
{
    internal class AnimationFrameCollection : ObservableCollection<AnimationFrame>
    {
    }
}
