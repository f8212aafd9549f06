namespace BeldeVia.UI
{
    /// <summary>
    /// Side of a feature box whose resize handle is nearest to the pointer.
    /// </summary>
    public enum SideDragThumb
    {
        Right,
        Bottom,
        Left,
        Top
    }
}
