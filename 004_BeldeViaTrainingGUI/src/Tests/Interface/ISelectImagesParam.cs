/*
 * Declares image selection options, three mode flags for unit, shift and ctrl selection and an
 * image index, plus a Clone.
 */
namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface ISelectImagesParam
    {
        bool UnitMode { get; set; }
        bool MultiShiftMode { get; set; }
        bool MultiCtrlMode { get; set; }
        int IndexOfImage { get; set; }

        Model.SelectImagesParam Clone();
    }
}
