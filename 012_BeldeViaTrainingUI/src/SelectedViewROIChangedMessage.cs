using GalaSoft.MvvmLight.Messaging;

namespace BeldeVia.Training.UI
{
  /// <summary>
  /// This message indicates that the userchanged the selected view's ROI.
  /// </summary>
  public class SelectedViewROIChangedMessage : MessageBase
  {
    /// <summary>
    /// Carries no data; the message type alone signals the change.
    /// </summary>
    public SelectedViewROIChangedMessage()
    {
    }
  }
}
