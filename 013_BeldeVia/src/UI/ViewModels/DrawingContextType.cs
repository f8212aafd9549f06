/*
 * Lists three kinds of drawing context: a base one, one for the tool viewer and one for the
 * database explorer.
 */
namespace BeldeVia.UI.ViewModels
{
    public enum DrawingContextType
    {
        DrawingContextBase,
        ToolViewerDrawingContext,
        DatabaseExplorerDrawingContext
    }
}
