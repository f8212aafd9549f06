namespace RalteFen.NET.UI.ZoomControl
{
  /// <summary>
  /// Default is value zero, so an unset field means Default.
  /// </summary>
  public enum ZoomAndPanInitialPositionEnum
  {
    Default,
    FitScreen,
    FillScreen,
    OneHundredPercentCentered
  }
}
