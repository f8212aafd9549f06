/*
 * Dialog view model holding one boolean training flag.
 */
using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
    internal class SetTrainFlagData : DialogViewModel
    {
        public bool Train { get; set; }
    }
}
