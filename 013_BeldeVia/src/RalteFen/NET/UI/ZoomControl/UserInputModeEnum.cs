namespace RalteFen.NET.UI.ZoomControl
{
  /// <summary>
  /// Selection is value zero, so an unset field means Selection.
  /// </summary>
  public enum UserInputModeEnum
  {
    /// <summary>
    /// Left mouse drag selects
    /// </summary>
    Selection,

    /// <summary>
    /// Left mouse drag pans the content
    /// </summary>
    Panning
  }
}
