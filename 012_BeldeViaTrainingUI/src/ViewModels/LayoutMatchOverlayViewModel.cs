/*
 * Wraps a plain match overlay model so a layout match overlay can take part in labeling. Property
 * changes from the inner model are raised again on this object. Parent, Context, Covers, IsLabeled
 * and the Accept and Delete commands come from the inner model. Replacing the match rebuilds the
 * region models before the inner model gets the match.
 */
using System.ComponentModel;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
  public class LayoutMatchOverlayViewModel : BeldeVia.UI.ViewModels.LayoutMatchOverlayViewModel, ILayoutMatchOverlayViewModel
  {
    public LayoutMatchOverlayViewModel(IBlueViewOverlayViewModel parent, bool isLabeled)
      : base(parent)
    {
      MatchOverlayViewModel = new MatchOverlayViewModel(parent, isLabeled);
      MatchOverlayViewModel.PropertyChanged += MatchOverlayViewModelOnPropertyChanged;
    }

    private void MatchOverlayViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      RaisePropertyChanged(e.PropertyName);
    }

    private IMatchOverlayViewModel MatchOverlayViewModel { get; }
    public new IBlueViewOverlayViewModel Parent => MatchOverlayViewModel.Parent;
    public new IDrawingContext Context => MatchOverlayViewModel.Context;

    /// <summary>
    /// Calls through the interface get the layout-typed Covers below.
    /// </summary>
    BeldeVia.UI.ViewModels.IMatchOverlayViewModel IMatchOverlayViewModel.Covers => Covers;
    public new ILayoutMatchOverlayViewModel Covers => (ILayoutMatchOverlayViewModel)MatchOverlayViewModel.Covers;
    public bool IsLabeled => MatchOverlayViewModel.IsLabeled;
    public IRelayCommand Accept => MatchOverlayViewModel.Accept;
    public IRelayCommand Delete => MatchOverlayViewModel.Delete;

    /// <summary>
    /// SetMatchOnly has to run first so Match holds the new value when the regions are rebuilt from
    /// it.
    /// </summary>
    protected override void SetMatch(IMatch value)
    {
      base.SetMatchOnly(value);
      // Clearing first avoids keeping region models from the previous match.
      Regions.Clear();
      foreach (var region in Match.Regions)
      {
        Regions.Add(new LayoutMatchOverlayRegionViewModel(this, region));
      }
      MatchOverlayViewModel.Match = value;
      // The region count depends on the regions rebuilt above, so this notice is raised last.
      RaisePropertyChanged("CorrectRegionsCount");
    }

    public override void Cleanup()
    {
      MatchOverlayViewModel.PropertyChanged -= MatchOverlayViewModelOnPropertyChanged;
      base.Cleanup();
    }

    /// <summary>
    /// Through the interface, IsCovered and IsCorrect come from the base class rather than the
    /// inner model.
    /// </summary>
    bool IMatchOverlayViewModel.IsCovered => base.IsCovered;
    bool IMatchOverlayViewModel.IsCorrect => base.IsCorrect;
  }

}
