/*
 * Node match overlay that keeps its own base overlay state and also wraps an inner match overlay
 * built from the same parent. Property changes of the inner overlay are re-raised under the same
 * names. Parent, Context, Covers, IsLabeled, MissingFeatures, Accept and Delete are read from the
 * inner overlay, while IsCovered and IsCorrect come from the base class. SetMatch keeps both in
 * step.
 */
using BeldeVia.Training;
using BeldeVia.Training.UI;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public class NodeMatchOverlayViewModel : BeldeVia.UI.ViewModels.NodeMatchOverlayViewModel, INodeMatchOverlayViewModel
    {
        public NodeMatchOverlayViewModel(BeldeVia.UI.ViewModels.IBlueViewOverlayViewModel parent, bool isLabeled) : base(parent)
        {
            MatchOverlayViewModel = new MatchOverlayViewModel(parent, isLabeled);
            MatchOverlayViewModel.PropertyChanged += MatchOverlayViewModelOnPropertyChanged;

            // Accept and Delete are captured once from the inner overlay, so they remain the inner
            // overlay's commands for this object's lifetime.
            Accept = MatchOverlayViewModel.Accept;
            Delete = MatchOverlayViewModel.Delete;
        }

        private void MatchOverlayViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e.PropertyName);
        }

        private IMatchOverlayViewModel MatchOverlayViewModel { get; }

        public new IBlueViewOverlayViewModel Parent => MatchOverlayViewModel.Parent;
        public IDrawingContext Context => MatchOverlayViewModel.Context;

        public BeldeVia.UI.ViewModels.IMatchOverlayViewModel Covers => MatchOverlayViewModel.Covers;

        public bool IsLabeled => MatchOverlayViewModel.IsLabeled;
        public override System.Collections.Generic.IEnumerable<BeldeVia.UI.ViewModels.IFeatureOverlayViewModel> MissingFeatures => MatchOverlayViewModel.MissingFeatures;

        public new IRelayCommand Accept { get; }
        public IRelayCommand Delete { get; }

        protected override void SetMatch(IMatch value)
        {
            base.SetMatch(value);
            MatchOverlayViewModel.Match = value;
        }

        public override void Cleanup()
        {
            // Detaching the handler stops the inner overlay's changes from being raised on this
            // object after cleanup.
            MatchOverlayViewModel.PropertyChanged -= MatchOverlayViewModelOnPropertyChanged;
            base.Cleanup();
        }

        bool IMatchOverlayViewModel.IsCovered => base.IsCovered;

        bool IMatchOverlayViewModel.IsCorrect => base.IsCorrect;
    }
}
