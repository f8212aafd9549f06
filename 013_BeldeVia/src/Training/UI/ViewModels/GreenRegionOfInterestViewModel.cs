using BeldeVia.Training;

namespace BeldeVia.Training.UI.ViewModels
{
  /// <summary>
  /// Provides the bindable properties and commands for the <see cref="GreenRegionOfInterestView"/>
  /// </summary>
  public class GreenRegionOfInterestViewModel : RegionOfInterestViewModel
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="GreenRegionOfInterestViewModel"/> class.
    /// </summary>
    /// <param name="toolViewerViewModel">A reference to the parent <see cref="ToolViewerViewModel"/>.</param>
    public GreenRegionOfInterestViewModel(IToolViewerViewModel toolViewerViewModel)
      : base(toolViewerViewModel)
    { }

    /// <summary>
    /// Gets the <see cref="IGreenRegionOfInterest"/> interface of the selected tool.
    /// </summary>
    public IGreenRegionOfInterest RegionOfInterest =>
      Tool.RegionOfInterest as IGreenRegionOfInterest;
  }
}
