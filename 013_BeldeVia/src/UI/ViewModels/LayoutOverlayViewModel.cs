/*
 * Overlay view models for a single match. The base class keeps a weak link to the parent overlay
 * and raises notifications when the match changes. It also builds overlays for the match's
 * features that the parent view does not contain. The layout subclass rebuilds one region overlay
 * per match region whenever its match is set, and counts the correct ones.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BeldeVia.Common.Utilities;
using BeldeVia.UI;

namespace BeldeVia.UI.ViewModels
{
    public class LayoutMatchOverlayViewModel : MatchOverlayViewModel, ILayoutMatchOverlayViewModel
	{
        public ObservableCollection<ILayoutMatchOverlayRegionViewModel> Regions { get; } = new ObservableCollection<ILayoutMatchOverlayRegionViewModel>();

		public LayoutMatchOverlayViewModel(IBlueViewOverlayViewModel parent) : base(parent) { }

        /// <summary>
        /// base.SetMatch runs first, so the Match getter below already returns the new match when
        /// its regions are read.
        /// </summary>
        protected override void SetMatch(IMatch value)
		{
            base.SetMatch(value);
            Regions.Clear();
            foreach (ILayoutModelMatchRegion region in Match.Regions)
            {
                Regions.Add(new LayoutMatchOverlayRegionViewModel(this, region));
            }
        }

        /// <summary>
        /// Stores the match through the base logic only and leaves Regions unchanged.
        /// </summary>
        protected void SetMatchOnly(IMatch value)
        {
            base.SetMatch(value);
        }

        public new ILayoutModelMatch Match
        {
            // This is a direct cast, so reading Match throws InvalidCastException if a match of
            // another kind was assigned.
            get { return (ILayoutModelMatch)base.Match; }
            set { base.Match = value; }
        }

        public int CorrectRegionsCount { get { return Regions.Count(r => r.IsCorrect); } }
	}

    public class MatchOverlayViewModel : ViewModelBase, IMatchOverlayViewModel
    {
        /// <summary>
        /// Only a weak reference is held; once the parent has been collected, Parent returns null.
        /// </summary>
        WeakReference parent;
        IMatch match;
        public MatchOverlayViewModel(IBlueViewOverlayViewModel parent)
        {
            this.parent = new WeakReference(parent);
        }

        /// <summary>
        /// The target is cast to the concrete BlueViewOverlayViewModel, so any other implementation
        /// of the interface gives null here.
        /// </summary>
        public IBlueViewOverlayViewModel Parent { get { return parent.Target as BlueViewOverlayViewModel; } }
        public IDrawingContext Context { get { return Parent.Context; } }

        protected virtual void SetMatch(IMatch value)
        {
            match = value;
            RaisePropertyChanged("Match");
            RaisePropertyChanged("IsCovered");
            RaisePropertyChanged("IsCorrect");
            SetMissingFeatures();
        }

        public IMatch Match { get { return match; } set { SetMatch(value); } }
        public bool IsCovered { get { return Match.Covers != null; } }
        /// <summary>
        /// True only when a covering match exists and its feature string equals this match's.
        /// </summary>
        public bool IsCorrect { get { return Match.Covers != null && Match.Covers.FeatureString == Match.FeatureString; } }

        bool isSelected;
		public bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
                isSelected = value;
                RaisePropertyChanged("IsSelected");
			}
		}

		protected virtual void SetMissingFeatures()
		{
            CleanupMissingFeatures();
            // Except yields each feature of the match that is not among the view's features, with
            // duplicates removed. ToList runs the factory once per feature, and each new overlay
            // points back to this match.
            MissingFeatures = Match.Features.Except(Parent.GetView().Features).Select(f =>
                {
                    var vm = ServiceLocator.Instance.GetNewInstance<IFeatureOverlayViewModelFactory>().Create(Parent, f);
                    vm.Match = this;
                    return vm;
                }).ToList();
		}

        protected void CleanupMissingFeatures()
        {
            if (MissingFeatures != null)
            {
                foreach (var feature in MissingFeatures)
                {
                    if (feature == null)
                        continue;
                    feature.Cleanup();
                }
            }
        }

        IEnumerable<IFeatureOverlayViewModel> _MissingFeatures;
        public virtual IEnumerable<IFeatureOverlayViewModel> MissingFeatures
		{
			get
			{
				return _MissingFeatures;
			}
			protected set
			{
				Set(ref _MissingFeatures, value, false, "MissingFeatures");
			}
		}
    }
}
