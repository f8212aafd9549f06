/*
 * Contract for a named item with a two-double position and no size.
 */
namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface IBlueReadModel
    {
        double PosX { get; set; }
        double PosY { get; set; }
        string Name { get; set; }
    }
}
