/*
 * Declares rename options, a prefix and three boolean switches, plus a Clone returning
 * Model.RenameImagesParam.
 */
namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface IRenameImagesParam
    {
        string Prefix { get; set; }
        bool IsRunningIndex { get; set; }
        bool IsShuffled { get; set; }
        bool IsOrigin { get; set; }

        Model.RenameImagesParam Clone();
    }
}
