/*
 * Base overlay for red views that mirrors the view's regions into a reusable collection of region
 * overlays and keeps two mutually exclusive selections, labeled and plain. Selecting either one
 * clears the other and builds a padded bounding box around the chosen region. Update first clears
 * the box and both selections, then re-syncs Regions with the view and notifies every
 * score-derived property. State, Score and the other score properties read straight from the view,
 * and fall back to ok, 0 or null when there is no view.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using BeldeVia.UI;
using BeldeVia.Common.Utilities;


namespace BeldeVia.UI.ViewModels
{
    public abstract class RedViewOverlayViewModel : ViewOverlayViewModel, IRedViewOverlayViewModel
    {
        /// <summary>
        /// Only ever updated in place by Update, so bindings keep the same collection instance.
        /// </summary>
        public ObservableCollection<IRegionOverlayViewModel> Regions { get; } = new ObservableCollection<IRegionOverlayViewModel>();

        private IRegionOverlayViewModel _SelectedRegion = null;
        private IRegionOverlayViewModel _SelectedLabeledRegion = null;

        protected RedViewOverlayViewModel(IViewOverlayViewModelParent parent, ITool tool, IDrawingContext context) : base(parent, tool, context)
        {
            // The commands do not carry the selected item: they read SelectedLabeledRegion and
            // SelectedRegion, so the bound selection must be set before the command runs.
            LabeledRegionSelectionChangedCommand = new RelayCommand(LabeledRegionSelectionChanged);
            RegionSelectionChangedCommand = new RelayCommand(RegionSelectionChanged);
        }

        public IRegionOverlayViewModel SelectedRegion
        {
            get => _SelectedRegion;
            set
            {
                _SelectedRegion = value;
                RaisePropertyChanged(nameof(SelectedRegion));
            }
        }
        public IRegionOverlayViewModel SelectedLabeledRegion
        {
            get => _SelectedLabeledRegion;
            set
            {
                _SelectedLabeledRegion = value;
                RaisePropertyChanged(nameof(SelectedLabeledRegion));
            }
        }

        private RegionBoundingBoxModel _RegionBoudingBox = null;
        public RegionBoundingBoxModel RegionBoundingBox
        {
            get => _RegionBoudingBox;
            set
            {
                _RegionBoudingBox = value;
                RaisePropertyChanged(nameof(RegionBoundingBox));
            }
        }

        public IRelayCommand LabeledRegionSelectionChangedCommand { get; }
        public IRelayCommand RegionSelectionChangedCommand { get; }

        private void LabeledRegionSelectionChanged()
        {
            // A cleared selection leaves the current bounding box as it is.
            if (SelectedLabeledRegion == null)
            {
                return;
            }
            // Clearing the other selection keeps at most one of the two selections active.
            SelectedRegion = null;
            RegionBoundingBox = CreateBoundingBox(SelectedLabeledRegion, true);
        }

        private void RegionSelectionChanged()
        {
            if (SelectedRegion == null)
            {
                return;
            }
            SelectedLabeledRegion = null;
            RegionBoundingBox = CreateBoundingBox(SelectedRegion, false);
        }

        private RegionBoundingBoxModel CreateBoundingBox(IRegionOverlayViewModel regionOverlay, bool isLabeled)
        {
            if (regionOverlay == null)
            {
               return null;
            }

            var region = regionOverlay.Region;
            var outer = region.Outer;
            // A region without outer points gets no box.
            if (outer.Count == 0) return null;
            // The padding grows the box by 10 on every side. With X from 100 to 110 and Y from 50
            // to 60, the box is x 90, y 40, width 30, height 30.
            int padding = 20;
            int paddingHalf = padding / 2;
            double left = outer.Min(p => p.X);
            double right = outer.Max(p => p.X);
            double top = outer.Min(p => p.Y);
            double bottom = outer.Max(p => p.Y);

            // We want to be able to always select the entire region even if it is very small
            double newX = left - paddingHalf;
            double newY = top - paddingHalf;
            double newWidth = right - left + padding;
            double newHeight = bottom - top + padding;

            var boundingBox = new RegionBoundingBoxModel(newX, newY, newWidth, newHeight, isLabeled);
            return boundingBox;
        }

        public new IRedView GetView() => (IRedView) View;

        public override void Update()
        {
            // The selections refer to region overlays whose regions are about to be replaced, so
            // they are cleared first.
            RegionBoundingBox = null;
            SelectedLabeledRegion = null;
            SelectedRegion = null;

            var view = GetView();
            if (view != null) Update(Regions, RegionOverlayViewModelFactory, view.Regions);

            RaisePropertyChanged(nameof(Processed));
            RaisePropertyChanged(nameof(State));
            RaisePropertyChanged(nameof(Score));
            RaisePropertyChanged(nameof(Scores));
            RaisePropertyChanged(nameof(FilteredScore));
            RaisePropertyChanged(nameof(RegionThresholds));
        }

        private IRegionOverlayViewModel RegionOverlayViewModelFactory(IRegion region)
        {
            return ServiceLocator.Instance.GetNewInstance<IRegionOverlayViewModelFactory>().Create(this, region);
        }

        /// <summary>
        /// Reuses the existing overlays by index before creating or removing any. With 3 overlays
        /// and 5 regions, the first 3 get new regions and 2 are created. With 5 overlays and 2
        /// regions, the first 2 are reassigned and the item at index 2 is removed until only 2
        /// remain.
        /// </summary>
        protected void Update(ObservableCollection<IRegionOverlayViewModel> regionsToUpdate, Func<IRegion, IRegionOverlayViewModel> rovmFactory, System.Collections.ObjectModel.ReadOnlyCollection<IRegion> regionSource)
        {
            for (int idx = 0; idx < Math.Min(regionsToUpdate.Count, regionSource.Count); idx++) regionsToUpdate[idx].Region = regionSource[idx];

            if (regionsToUpdate.Count < regionSource.Count)
            {
                for (int idx = regionsToUpdate.Count; idx < regionSource.Count; idx++) regionsToUpdate.Add(rovmFactory(regionSource[idx]));
            } else while (regionsToUpdate.Count > regionSource.Count) regionsToUpdate.RemoveAt(regionSource.Count);
        }

        public RedViewState State
        {
            get
            {
                var view = GetView();
                if (view == null) return RedViewState.ok;

                if (view.Scores == null)
                {
                    // Without per-class scores the first threshold decides; a score equal to it
                    // counts as ok.
                    if (view.FilteredScore < view.RegionThresholds.FirstOrDefault().Value) return RedViewState.ok;
                    if (view.FilteredScore > view.RegionThresholds.FirstOrDefault().Value) return RedViewState.overkill;
                    return RedViewState.ok;
                }
                // With per-class scores, any class above its own threshold, looked up by class
                // name, makes the view overkill. When the threshold dictionary is empty, the
                // fallback is the default pair's value, 0.
                if (view.Scores.Any(score => score.Value > (view.RegionThresholds.Count > 0 ? view.RegionThresholds[score.Key] : view.RegionThresholds.FirstOrDefault().Value))) return RedViewState.overkill;

                return RedViewState.ok;
            }
        }

        public virtual bool MulticlassDisplay => false;

        public double Score => GetView()?.Score ?? 0.0;

        public ReadOnlyDictionary<string, double> Scores => GetView()?.Scores;

        public ReadOnlyDictionary<string, double> RegionThresholds => GetView()?.RegionThresholds;

        public double FilteredScore => GetView()?.FilteredScore ?? 0.0;

        /// <summary>
        /// A negative filtered score reads as not processed.
        /// </summary>
        public bool Processed => GetView() != null && GetView().FilteredScore >= 0.0;
    }
}
