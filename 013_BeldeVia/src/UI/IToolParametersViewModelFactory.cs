using BeldeVia.Training;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.UI
{
    public interface IToolParametersViewModelFactory
    {
        /// <summary>
        /// Takes any ITool, not only an IBlueTool.
        /// </summary>
        IToolParametersViewModel Create(ITool tool);
    }
}
