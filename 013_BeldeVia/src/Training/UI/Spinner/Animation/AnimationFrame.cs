/*
 * A keyed animation frame: property setters applied together at its KeyTime.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Animation;

namespace BeldeVia.Training.UI.Spinner.Animation
{
    internal class AnimationFrame : ObservableCollection<Setter>
    {
        public KeyTime KeyTime { get; set; }
    }
}
