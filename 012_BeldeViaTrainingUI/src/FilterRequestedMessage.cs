using GalaSoft.MvvmLight.Messaging;

namespace BeldeVia.Training.UI
{
  /// <summary>
  /// This message indicates that filter is requested.
  /// </summary>
  public class FilterRequestedMessage : MessageBase
  {
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="filter">New filter.</param>
    public FilterRequestedMessage(Filter filter)
    {
      // The filter is stored as given, and null is not rejected.
      Filter = filter;
    }

    /// <summary>
    /// New filter.
    /// </summary>
    public Filter Filter { get; }
  }
}
