/*
 * Base overlay for views that score regions. It keeps one region overlay per region of the view
 * and reuses them by index on each Update. It tracks a selection that is either a plain region or
 * a labeled region, and builds a padded box around the one that was picked. Score properties
 * forward to the view and fall back to zero or null when there is no view.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using BeldeVia.Common.Utilities;
using BeldeVia.UI;

namespace BeldeVia.UI.ViewModels
{
    public abstract class RedViewOverlayViewModel : ViewOverlayViewModel, IRedViewOverlayViewModel
    {

        /// <summary>
        /// Kept in step with the view's regions by Update; existing items are reused rather than
        /// replaced.
        /// </summary>
        public ObservableCollection<IRegionOverlayViewModel> Regions { get; } = new ObservableCollection<IRegionOverlayViewModel>();



        IRegionOverlayViewModel _SelectedRegion = null;
        IRegionOverlayViewModel _SelectedLabeledRegion = null;

        RegionBoundingBoxModel _RegionBoudingBox = null;

        protected RedViewOverlayViewModel(IViewOverlayViewModelParent parent, ITool tool, IDrawingContext context) : base(parent, tool, context)
        {
            LabeledRegionSelectionChangedCommand = new RelayCommand(LabeledRegionSelectionChanged);
            RegionSelectionChangedCommand = new RelayCommand(RegionSelectionChanged);
        }

        public IRegionOverlayViewModel SelectedRegion
        {
            get
            {
                return _SelectedRegion;
            }
            set
            {
                _SelectedRegion = value;
                RaisePropertyChanged("SelectedRegion");
            }
        }

        public IRegionOverlayViewModel SelectedLabeledRegion
        {
            get
            {
                return _SelectedLabeledRegion;
            }
            set
            {
                _SelectedLabeledRegion = value;
                RaisePropertyChanged("SelectedLabeledRegion");
            }
        }

        public RegionBoundingBoxModel RegionBoundingBox
        {
            get
            {
                return _RegionBoudingBox;
            }
            set
            {
                _RegionBoudingBox = value;
                RaisePropertyChanged("RegionBoundingBox");
            }
        }
     

        public IRelayCommand LabeledRegionSelectionChangedCommand { get; }

        public IRelayCommand RegionSelectionChangedCommand { get; }

        /// <summary>
        /// Does nothing when the labeled selection was cleared. Otherwise it drops the plain
        /// selection, so at most one of the two stays selected, and boxes the labeled region.
        /// </summary>
        void LabeledRegionSelectionChanged()
        {
            if (SelectedLabeledRegion == null)
            {
                return;
            }

            SelectedRegion = null;
            RegionBoundingBox = CreateBoundingBox(SelectedLabeledRegion, true);
        }

        /// <summary>
        /// Mirrors the method above for a plain region and builds a box flagged as not labeled.
        /// </summary>
        void RegionSelectionChanged()
        {
            if (SelectedRegion == null)
            {
                return;
            }

            SelectedLabeledRegion = null;
            RegionBoundingBox = CreateBoundingBox(SelectedRegion, false);
        }

        /// <summary>
        /// Pads the extent of the outer ring by 10 on each side. For example, x from 100 to 150 and
        /// y from 40 to 60 give a start of (90, 30), a width of 70 and a height of 40. Returns null
        /// when there is no region or the ring is empty.
        /// </summary>
        RegionBoundingBoxModel CreateBoundingBox(IRegionOverlayViewModel regionOverlay, bool isLabeled)
        {
            if (regionOverlay == null)
            {
                return null;
            }

            var region = regionOverlay.Region;
            var outer = region.Outer;
            if (outer.Count == 0)
                return null;
            int boxPaddingInPixel = 20;
            int size = boxPaddingInPixel / 2;
            double minX = outer.Min(p => p.X);
            double maxX = outer.Max(p => p.X);
            double minY = outer.Min(p => p.Y);
            double maxY = outer.Max(p => p.Y);

            double startX = minX - size;
            double startY = minY - size;
            double width = maxX - minX + boxPaddingInPixel;
            double height = maxY - minY + boxPaddingInPixel;
            var model = new RegionBoundingBoxModel(startX, startY, width, height, isLabeled);
            return model;
        }

        public IRedView GetView() => (IRedView) View;

        /// <summary>
        /// Selection and box are cleared first. When there is no view, the region list is left as
        /// it was, but the score properties are still notified.
        /// </summary>
        public override void Update()
        {
            RegionBoundingBox = null;
            SelectedLabeledRegion = null;
            SelectedRegion = null;

            var redView = GetView();

            if (redView != null)
                Update(Regions, RegionOverlayViewModelFactory, redView.Regions);

            RaisePropertyChanged("Processed");
            RaisePropertyChanged("State");
            RaisePropertyChanged("Score");
            RaisePropertyChanged("Scores");
            RaisePropertyChanged("FilteredScore");
            RaisePropertyChanged("FilteredScores");
            RaisePropertyChanged("RegionThresholds");
        }

        IRegionOverlayViewModel RegionOverlayViewModelFactory(IRegion region)
        {
            return ServiceLocator.Instance.GetNewInstance<IRegionOverlayViewModelFactory>().Create(this, region);
        }

        /// <summary>
        /// Keeps existing items: the first min(count) items get the new region at the same index,
        /// then the tail is grown with the factory or trimmed. With 5 items and 3 regions, items 0
        /// to 2 are reassigned and index 3 is removed twice.
        /// </summary>
        protected void Update(ObservableCollection<IRegionOverlayViewModel> regionsToUpdate, Func<IRegion, IRegionOverlayViewModel> rovmFactory, ReadOnlyCollection<IRegion> regionSource)
        {
            for (int i = 0; i < Math.Min(regionsToUpdate.Count, regionSource.Count); i++)
                regionsToUpdate[i].Region = regionSource[i];

            if (regionsToUpdate.Count < regionSource.Count)
            {
                // add whats missing
                for (int i = regionsToUpdate.Count; i < regionSource.Count; i++)
                    regionsToUpdate.Add(rovmFactory(regionSource[i]));
            }
            else
            {
                // remove whats no longer there
                while (regionsToUpdate.Count > regionSource.Count)
                    regionsToUpdate.RemoveAt(regionSource.Count);
            }
        }

        public RedViewState State
        {
            get
            {
                var view = GetView();
                if (view == null) return RedViewState.NotProcessed;
                // Pass when any filtered score exceeds its region's threshold. When thresholds are
                // present, the indexer throws KeyNotFoundException for a score key that has none.
                // When there are no thresholds, FirstOrDefault gives a default pair whose value is
                // 0, so any positive score passes.
                if (view.FilteredScores.Any(score => score.Value > (view.RegionThresholds.Count > 0 ? view.RegionThresholds[score.Key] : view.RegionThresholds.FirstOrDefault().Value)))
                    return RedViewState.Pass;
                return RedViewState.NotProcessed;
            }
        }

        public virtual bool MulticlassDisplay { get { return false; } }
        public double Score { get { return GetView() == null ? 0 : GetView().Score; } }
        public ReadOnlyDictionary<string, double> Scores { get { return GetView()?.Scores; } }
        public double FilteredScore { get { return GetView() == null ? 0 : GetView().FilteredScore; } }
        public ReadOnlyDictionary<string, double> FilteredScores { get { return GetView()?.FilteredScores; } }
        public ReadOnlyDictionary<string, double> RegionThresholds { get { return GetView()?.RegionThresholds; } }
        /// <summary>
        /// A negative filtered score marks the view as not yet processed.
        /// </summary>
        public bool Processed { get { return GetView() != null && GetView().FilteredScore >= 0; } }
    }
}
