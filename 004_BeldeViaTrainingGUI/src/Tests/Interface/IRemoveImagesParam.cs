/*
 * Declares one settable filter string and a Clone returning Model.RemoveImagesParam.
 */
namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface IRemoveImagesParam
    {
        string Filter { get; set; }

        Model.RemoveImagesParam Clone();
    }
}
