/*
 * Presents one match on a blue view overlay and tracks which of its features the view itself
 * lacks. The parent overlay is held only weakly. Assigning Match notifies the dependent flags,
 * then rebuilds MissingFeatures: the previous feature overlays are cleaned up and new ones are
 * created through the service locator's factory, each linked back to this match.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BeldeVia.UI;
using BeldeVia.Common.Utilities;

namespace BeldeVia.UI.ViewModels
{

    public class MatchOverlayViewModel : ViewModelBase, IMatchOverlayViewModel
    {

        /// <summary>
        /// Weak, so this child does not keep its parent overlay alive.
        /// </summary>
        private WeakReference parent;

        public MatchOverlayViewModel(IBlueViewOverlayViewModel parent)
        {
            this.parent = new WeakReference(parent);
        }

        /// <summary>
        /// Returns null once the parent is collected, and also when the target is not a
        /// BlueViewOverlayViewModel, because of the as cast.
        /// </summary>
        public IBlueViewOverlayViewModel Parent => parent.Target as BlueViewOverlayViewModel;

        public IDrawingContext Context => Parent.Context;

        private IMatch match;
        protected virtual void SetMatch(IMatch value)
        {
            match = value;
            RaisePropertyChanged(nameof(Match));
            RaisePropertyChanged(nameof(IsCovered));
            RaisePropertyChanged(nameof(IsCorrect));

            SetMissingFeatures();
        }
        public IMatch Match { get => match; set => SetMatch(value); }

        public bool IsCovered => Match.Covers != null;

        /// <summary>
        /// Correct means the covering match carries the same feature string as this match.
        /// </summary>
        public bool IsCorrect => Match.Covers != null && Match.Covers.FeatureString == Match.FeatureString;

        private bool isSelected = false;
        public bool IsSelected { get => isSelected;
            set
            {
                isSelected = value;
                RaisePropertyChanged (nameof (IsSelected));
            }
        }

        protected virtual void SetMissingFeatures()
        {
            CleanupMissingFeatures();
            // Except uses set semantics, so features present in the view are dropped and duplicate
            // features yield only one overlay.
            MissingFeatures = Match.Features
                .Except(Parent.GetView().Features)
                .Select(f => {
                    var newInstance = ServiceLocator.Instance.GetNewInstance<IFeatureOverlayViewModelFactory>().Create(Parent, f);
                    newInstance.Match = this;
                    return newInstance;
                })
                .ToList();
        }

        protected void CleanupMissingFeatures()
        {
            // On the first assignment no list exists yet, so there is nothing to clean up.
            if (MissingFeatures != null)
            {
                foreach (var item in MissingFeatures)
                {
                    item?.Cleanup();
                }
            }
        }

        private IEnumerable<IFeatureOverlayViewModel> _MissingFeatures;
        public virtual IEnumerable<IFeatureOverlayViewModel> MissingFeatures { get => _MissingFeatures; protected set => Set(ref _MissingFeatures, value); }
    }
}
