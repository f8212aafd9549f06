/*
 * Contract for a named item with a position and a size, all four given as doubles.
 */
namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface IBlueLocateModel
    {
        double PosX { get; set; }
        double PosY { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        string Name { get; set; }
    }
}
