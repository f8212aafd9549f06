using GalaSoft.MvvmLight.Messaging;

namespace BeldeVia.Training.UI
{
  /// <summary>
  /// This message indicates that a user wants the gallery to change the filtered view.
  /// </summary>
  public class ChangeFilterMessage : MessageBase
  {
    /// <summary>
    /// The filter is stored unchanged, null included, and is fixed afterwards.
    /// </summary>
    public ChangeFilterMessage(Filter filter)
    {
      Filter = filter;
    }

    public Filter Filter { get; }
  }
}
