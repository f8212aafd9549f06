/*
 * Lists the drawing tool kinds that IShapeData.ToolType can take.
 */
namespace PelvoNia.ProjectService.ProjectLoader.OldModels.DrawingModels
{
    public enum ShapeType
    {
        Line,
        Pen,
        Rect,
        Ellipse,
        Poligon
    }
}
