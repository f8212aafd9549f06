namespace RalteFen.NET.UI.ZoomControl
{
  /// <summary>
  /// FitScreen is value zero, so an unset field means FitScreen.
  /// </summary>
  public enum MinimumZoomTypeEnum
  {
    FitScreen,
    FillScreen,
    MinimumZoom
  }
}
