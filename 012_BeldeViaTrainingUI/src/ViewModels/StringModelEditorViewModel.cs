using BeldeVia.Training.UI.Interfaces;

namespace BeldeVia.Training.UI.ViewModels
{
	/// <summary>
	/// ViewModel for StringTool editor
	/// </summary>
	public class StringModelEditorViewModel : ModelEditorViewModelBase
	{
		/// <summary>
		/// Creates an instance of StringModelEditorViewModel.
		/// </summary>
		/// <param name="tool">Tool</param>
		/// <param name="model">Model</param>
		public StringModelEditorViewModel(IBlueTool tool, IModel model) : base(tool, model)
		{
		}
	}
}
