/*
 * Declares a region as offsets and an area size held in doubles, with IsPercent and IsPixel flags
 * beside them, plus a Clone returning Model.RoiParam.
 */
namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface IRoiParam
    {
        bool IsPercent { get; set; }
        bool IsPixel { get; set; }
        double OffsetX { get; set; }
        double OffsetY { get; set; }
        double AreaWidth { get; set; }
        double AreaHeight { get; set; }

        Model.RoiParam Clone();
    }
}
