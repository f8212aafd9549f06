using BeldeVia.Training.UI.Properties;

namespace BeldeVia.Training.UI.ViewModels
{
  /// <summary>
  /// Provides the bindable properties and commands for the <see cref="StringModelEditorView"/>.
  /// </summary>
  internal class StringModelEditorViewModel : ModelEditorViewModelBase
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="StringModelEditorViewModel"/> class.
    /// </summary>
    /// <param name="tool">A reference to the selected <see cref="IBlueTool"/>.</param>
    /// <param name="model">A reference to the selected <see cref="IModel"/>.</param>
    public StringModelEditorViewModel(IBlueTool tool, IModel model) : base(tool, model)
    {
    }
  }
}
