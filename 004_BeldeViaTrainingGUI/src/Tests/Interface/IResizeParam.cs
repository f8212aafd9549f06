/*
 * Declares a manual flag, an integer width and height, and a Clone returning Model.ResizeParam.
 */
namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface IResizeParam
    {
        bool IsManual { get; set; }
        
        int Width { get; set; }
        int Height { get; set; }

        Model.ResizeParam Clone();
    }
}
