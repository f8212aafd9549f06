/*
 * Dialog model carrying a single Train flag, false until set.
 */
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
  class SetTrainFlagData : DialogViewModel
  {
    public SetTrainFlagData()
    {
    }
    public bool Train { get; set; }
  }
}
