/*
 * Overlay for one match that sits either on the labeled side or on the plain view side, as
 * isLabeled chooses, with Accept and Delete commands created on first access. Missing features,
 * Accept and Delete all compare the match's features with the feature list of that side. Accept
 * and Delete change the tool database inside a deferred-signal scope and end with one Update for
 * the current view.
 */
using System.Linq;
using BeldeVia.Common.Utilities;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public class MatchOverlayViewModel : BeldeVia.UI.ViewModels.MatchOverlayViewModel, BeldeVia.Training.UI.ViewModels.IMatchOverlayViewModel
    {
        System.Lazy<IRelayCommand> _Accept;
        System.Lazy<IRelayCommand> _Delete;
       

        public MatchOverlayViewModel(BeldeVia.UI.ViewModels.IBlueViewOverlayViewModel parent, bool isLabeled) : base(parent)
        {
            _Accept = new System.Lazy<IRelayCommand>(() => new RelayCommand(ExecuteAccept, CanExecuteAccept));
            _Delete = new System.Lazy<IRelayCommand>(() => new RelayCommand(ExecuteDelete, CanExecuteDelete));
            IsLabeled = isLabeled;
        }

        public new IBlueViewOverlayViewModel Parent => (IBlueViewOverlayViewModel) base.Parent;

        public new BeldeVia.Training.UI.IDrawingContext Context => base.Context as BeldeVia.Training.UI.IDrawingContext;
        
        public bool IsLabeled { get; }
        
        /// <summary>
        /// Finds the covering match among the other side's overlays: labeled overlays search
        /// Parent.Matches, plain ones Parent.LabeledMatches. First throws when no overlay wraps the
        /// covering match.
        /// </summary>
        public new BeldeVia.UI.ViewModels.IMatchOverlayViewModel Covers 
            => base.Match.Covers == null ? null : (IsLabeled ? Parent.Matches : Parent.LabeledMatches).Cast<BeldeVia.UI.ViewModels.IMatchOverlayViewModel>().First(m => m.Match == base.Match.Covers);
        
        /// <summary>
        /// Previous missing-feature overlays are cleaned up first. Match features absent from this
        /// side's list each get a new overlay from the factory, linked back to this match.
        /// </summary>
        protected override void SetMissingFeatures()
        {
            CleanupMissingFeatures();
            MissingFeatures = base.Match.Features
                .Except(IsLabeled
                    ? Parent.LabeledView.LabeledFeatures
                    : Parent.GetView().Features)
                .Select(f =>
                {
                    var viewModel = ServiceLocator.Instance.GetNewInstance<IFeatureOverlayViewModelFactory>().Create(Parent, f, IsLabeled);
                    viewModel.Match = this;
                    return viewModel;
                }).ToList();
        }
        
        /// <summary>
        /// Gets the accept.
        /// </summary>
        /// <value>The accept.</value>
        public IRelayCommand Accept => _Accept.Value;

        /// <summary>
        /// Executes the accept.
        /// </summary>
        protected virtual void ExecuteAccept()
        {
            // Accept does nothing on the labeled side. Each match feature present in the view is
            // removed by index and added again with its name, position, angle and width.
            var db = Parent.Tool.Database as IBlueDatabase;
            if (IsLabeled)
                return;

            // Indexes run in descending order so each removal leaves the lower pending indexes
            // valid, e.g. 3 is removed before 1; features not found (index -1) are dropped.
            var featuresToCopy =
                base.Match.Features.Select((f, i) => new {Index = Parent.GetView().Features.IndexOf(f), Feature = f})
                    .Where(t => t.Index >= 0).OrderByDescending(t => t.Index).ToList();
            using (db.DeferChangedSignal())
            {
                featuresToCopy
                    .ForEach(t =>
                    {
                        db.RemoveFeature(Parent.ViewKey, false, t.Index);
                        db.AddFeature(Parent.ViewKey, t.Feature.Name, t.Feature.Position, t.Feature.Angle, t.Feature.Size.Width);
                    });
                db.Update(Parent.ViewKey.ToFilterString(), false);
            }
        }

        /// <summary>
        /// Determines whether this instance [can execute accept].
        /// </summary>
        /// <returns><c>true</c> if this instance [can execute accept]; otherwise, <c>false</c>.</returns>
        protected virtual bool CanExecuteAccept() => !IsLabeled && Parent?.Tool != null;

        /// <summary>
        /// Gets the delete.
        /// </summary>
        /// <value>The delete.</value>
        public IRelayCommand Delete => _Delete.Value;

        private void ExecuteDelete()
        {
            var db = Parent.Tool.Database as IBlueDatabase;
            var features = IsLabeled ? Parent.LabeledView.LabeledFeatures : Parent.GetView().Features;

            // Same descending order as Accept, on the list of this overlay's side, with IsLabeled
            // passed to each removal.
            var featuresToDelete = base.Match.Features
                .Select(f => features.IndexOf(f))
                .Where(i => i >= 0)
                .OrderByDescending(i => i)
                .ToList();
            using (db.DeferChangedSignal())
            {
                featuresToDelete
                    .ForEach(i => db.RemoveFeature(Parent.ViewKey, IsLabeled, i));
                db.Update(Parent.ViewKey.ToFilterString(), false);
            }
        }

        private bool CanExecuteDelete() => Parent?.Tool != null;

        bool Training.UI.ViewModels.IMatchOverlayViewModel.IsCovered => base.IsCovered;

        bool Training.UI.ViewModels.IMatchOverlayViewModel.IsCorrect => base.IsCorrect;
    }
}
