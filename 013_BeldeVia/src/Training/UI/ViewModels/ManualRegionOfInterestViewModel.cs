using System;
using BeldeVia.Training;

namespace BeldeVia.Training.UI.ViewModels
{
  /// <summary>
  /// Provides the bindable properties and commands for the <see cref="ManualRegionOfInterestView"/>
  /// </summary>
  public class ManualRegionOfInterestViewModel : RegionOfInterestViewModel
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ManualRegionOfInterestViewModel"/> class.
    /// </summary>
    /// <param name="toolViewerViewModel">A reference to the parent <see cref="ToolViewerViewModel"/>.</param>
    public ManualRegionOfInterestViewModel(IToolViewerViewModel toolViewerViewModel)
      : base(toolViewerViewModel)
    {
      // Subscribed here and removed in Cleanup; skipping Cleanup leaves the tool's parameter set
      // holding this view model.
      Tool.Parameters.Changed += ParametersOnChanged;
    }

    private void ParametersOnChanged(string name)
    {
      // Any parameter name containing the manual mode key refreshes the binding, so changes made
      // outside this view model also show in the view.
      if (name.Contains("roi/manual/mode"))
      {
        RaisePropertyChanged(nameof(RegionOfInterestMode));
      }
    }

    /// <summary>
    /// Gets or sets the <see cref="ManualRegionOfInterestMode"/>.
    /// </summary>
    public ManualRegionOfInterestMode RegionOfInterestMode
    {
      get => RegionOfInterest.Mode;

      set
      {
        if (RegionOfInterest.Mode != value)
        {
          RegionOfInterest.Mode = value;

          // Quad mode resets the offset to the origin and the angle to zero; the mode is written
          // first so the check reads the stored value.
          if (RegionOfInterest.Mode == ManualRegionOfInterestMode.Quad)
          {
            RegionOfInterest.Offset = new Point(0, 0);
            RegionOfInterest.Angle = 0;
          }

          // Raised only when the mode actually changed; setting the same value does nothing.
          RaisePropertyChanged(nameof(RegionOfInterestMode));
        }
      }
    }

    /// <summary>
    /// Gets the <see cref="IManualRegionOfInterest"/> interface of the selected tool.
    /// </summary>
    public IManualRegionOfInterest RegionOfInterest =>
      Tool.RegionOfInterest as IManualRegionOfInterest;

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public override void Cleanup()
    {
      Tool.Parameters.Changed -= ParametersOnChanged;
      base.Cleanup();
    }
  }
}
