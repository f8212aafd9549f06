/*
 * Holds the color chosen in a dialog, which is null until one is set. Setting it raises change
 * notification, and that also re-checks Apply in the base class.
 */
using System.Collections.Generic;
using System.Windows.Media;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    internal class ChooseColorData : DialogViewModel
    {
        public Color? Color { get => _Color; set => Set(ref _Color, value); }
        /// <summary>
        /// Every read parses the eight hex strings into a new list, so each caller gets its own
        /// copy.
        /// </summary>
        public List<Color> Palette => new List<Color>
        {
            (Color)ColorConverter.ConvertFromString("#5DA5DA"),
            (Color)ColorConverter.ConvertFromString("#FAA43A"),
            (Color)ColorConverter.ConvertFromString("#60BD68"),
            (Color)ColorConverter.ConvertFromString("#F17CB0"),
            (Color)ColorConverter.ConvertFromString("#B2912F"),
            (Color)ColorConverter.ConvertFromString("#B276B2"),
            (Color)ColorConverter.ConvertFromString("#DECF3F"),
            (Color)ColorConverter.ConvertFromString("#F15854")
        };

        private Color? _Color;
    }
}
