namespace RalteFen.NET.UI.ZoomControl
{
  /// <summary>
  /// Kinds of mouse interaction the zoom control distinguishes; None is value zero.
  /// </summary>
  internal enum MouseHandlingModeEnum
  {
    None,
    DraggingRectangles,
    Panning,
    Zooming,
    DragZooming,
    DragSelecting,
  }
}
