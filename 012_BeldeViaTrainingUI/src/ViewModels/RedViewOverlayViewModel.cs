/*
 * Provides the training-side overlay for one view, layered over the base red overlay and an inner
 * ViewOverlayViewModel. It forwards every property change of the inner overlay and takes ViewKey
 * and Tool from it. Update rebuilds the labeled-region overlays, resets the lazily read class
 * list, broadcasts region-list changes and refreshes the label properties. Three lazily built
 * commands label a view through the label dialog, toggle its label directly, and delete selected
 * labeled regions.
 */
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using BeldeVia.Common.Utilities;
using BeldeVia.Training.UI;
using BeldeVia.UI;
using BeldeVia.UI.Properties;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public class RedViewOverlayViewModel : BeldeVia.UI.ViewModels.RedViewOverlayViewModel, IRedViewOverlayViewModel
    {
        public ObservableCollection<BeldeVia.UI.ViewModels.IRegionOverlayViewModel> LabeledRegions { get; } =
            new ObservableCollection<BeldeVia.UI.ViewModels.IRegionOverlayViewModel>();

        public RedViewOverlayViewModel(IViewOverlayViewModelParent parent, ITool tool, IDrawingContext context) : base(parent, tool, context)
        {
            // Commands are created on first access, not when the overlay is constructed.
            _LabelView = new Lazy<IRelayCommand>(() => new RelayCommand(ExecuteLabelView, CanExecuteLabelView));
            _ToggleLabel = new Lazy<IRelayCommand>(() => new RelayCommand(ExecuteToggleLabel, CanExecuteToggleLabel));
            _DeleteSelectedRegions =
                new Lazy<IRelayCommand>(() => new RelayCommand(ExecuteDeleteSelectedRegions,
                    CanExecuteDeleteSelectedRegions));
        
            // The inner overlay's PropertyChanged is relayed under the same property names, so
            // bindings to this overlay see its changes.
            ViewOverlayViewModel = new ViewOverlayViewModel(parent, tool, context);

            ((INotifyPropertyChanged)ViewOverlayViewModel).PropertyChanged += ViewOverlayViewModelOnPropertyChanged;
        }

        private void ViewOverlayViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e.PropertyName);
        }

        private IViewOverlayViewModel ViewOverlayViewModel { get; }

        private IRedTool GetTool()
        {
            return (IRedTool) base.Tool;
        }

        /// <summary>
        /// The explicit interface member returns the base tool cast to IRedTool, while the public
        /// Tool below is the inner overlay's tool.
        /// </summary>
        IRedTool IRedViewOverlayViewModel.Tool => GetTool();

        public IDrawingContext Context => (IDrawingContext) base.Context;

        public override void Initialize(IView view)
        {
            // The inner overlay is initialized before the base in both Initialize overloads.
            ViewOverlayViewModel.Initialize(view);
            base.Initialize(view);
        }

        public void Initialize(IView view, ViewKey viewKey)
        {
            ViewOverlayViewModel.Initialize(view, viewKey);
            base.Initialize(view);

            // IsLabeled and LabeledPositive depend on the newly set view, so bindings are told to
            // re-read them.
            RaisePropertyChanged("IsLabeled");
            RaisePropertyChanged("LabeledPositive");
        }

        public virtual ViewKey ViewKey => ViewOverlayViewModel.ViewKey;

        public new ITool Tool => ViewOverlayViewModel.Tool;

        public void Accept()
        {
            GetTool().Database.AcceptViews(ViewKey.ToFilterString());
        }

        public virtual bool IsLabeled => View is ILabeledView;

        public IRedLabeledView LabeledView => View as IRedLabeledView;

        /// <summary>
        /// A view that is not an IRedLabeledView gives null, and null &gt; 0 is false, so it counts
        /// as not positive.
        /// </summary>
        public virtual bool LabeledPositive => LabeledView?.LabeledRegions.Count > 0;

        public override void Update()
        {
            base.Update();

            ViewOverlayViewModel.Update();

            if (IsLabeled)
            {
                // Only labeled regions with positive area get overlays. The region list is wrapped
                // in LoadOnce so it is built at most once per update.
                base.Update(LabeledRegions, RegionOverlayViewModelFactory,
                    new LoadOnce<ReadOnlyCollection<IRegion>>(() =>
                        new ReadOnlyCollection<IRegion>(LabeledView.LabeledRegions
                            .Where(r => r.Area > 0)
                            .ToList())));
            }
            else
            {
                LabeledRegions.Clear();
            }
            
            // Known class names are read from the database summary only when KnownLabels is first
            // read after this update. There is no list when there is no tool.
            _KnownLabels = Tool == null ? null : new Lazy<List<string>>(() =>
                (from XmlAttribute a
                    in Tool.Database.Summary("").SelectNodes("/database_summary/known_classes/class/@name")
                    select a.Value).ToList());

            // Listeners are told that both the region-of-interest and the marking region lists may
            // have changed.
            Messenger.Default.Send(new RegionListCollectionChangedMessage(RegionListCollectionChangedMessage.ListType.RegionOfInterest));
            Messenger.Default.Send(new RegionListCollectionChangedMessage(RegionListCollectionChangedMessage.ListType.Marking));

            RaisePropertyChanged(() => KnownLabels);
            RaisePropertyChanged(() => IsLabeled);
            RaisePropertyChanged(() => LabeledPositive);
        }

        private IRegionOverlayViewModel RegionOverlayViewModelFactory(IRegion region)
        {
            // Each region overlay comes from a new factory instance created for this overlay.
            return ServiceLocator.Instance.GetNewInstance<IRegionOverlayViewModelFactory>()
                .Create(this, region, true);
        }

        private Lazy<List<string>> _KnownLabels;

        public List<string> KnownLabels => _KnownLabels?.Value;

        private Lazy<IRelayCommand> _LabelView;

        public IRelayCommand LabelView => _LabelView.Value;

        private void ExecuteLabelView()
        {
            // When any labeled region overlay is non-empty, the command only clears the selection;
            // otherwise it opens the label dialog for this single view.
            if (LabeledRegions.Any(r => !r.IsEmpty))
                foreach (var region in LabeledRegions)
                    region.IsSelected = false;
            else
            {
                var dialog = new Dialog
                {
                    Title = Resources.DatabaseCommands_LabelViews,
                    DataContext = new RedLabelDialogViewModel(GetTool().Database, ViewKey, 1, true)
                };

                dialog.ShowDialog();
            }
        }

        private bool CanExecuteLabelView()
        {
            return Tool != null;
        }

        private Lazy<IRelayCommand> _ToggleLabel;

        public IRelayCommand ToggleLabel => _ToggleLabel.Value;

        private void ExecuteToggleLabel()
        {
            // Confirmation is asked only when the view already has a positive label. Declining
            // leaves the label unchanged.
            if (LabeledRegions.Any(r => !r.IsEmpty))
                foreach (var region in LabeledRegions)
                    region.IsSelected = false;
            else if (!IsLabeled || !LabeledPositive ||
                     ServiceLocator.Instance.GetExistingInstanceOrDefault<IQuestionMessageBoxService>().Show(
                         Resources.DatabaseCommands_LabelConfirm, Resources.Generic_Confirm))
            {
                var label = "";
                // Standard and anomaly-detection tools, and supervised tools, label with the first
                // known class, or "defect" when there is none. Other tools label "deviation".
                if ((GetTool().Type == ToolType.RedStandard ||
                     GetTool().Type == ToolType.AnomalyDetection ||
                     GetTool().Parameters.Mode == RedMode.Supervised))
                {
                    if (GetTool().KnownClasses.Count == 0)
                        label = "defect";
                    else
                        label = GetTool().KnownClasses.First();
                }
                else
                    label = "deviation";
                // A positively labeled view is toggled to the empty label, the same value the
                // label dialog sends for a negative label. Any other view gets the chosen label.
                GetTool().Database.LabelViews(ViewKey.ToFilterString(),
                    IsLabeled && LabeledPositive ? "" : label);
            }
        }

        private bool CanExecuteToggleLabel()
        {
            return Tool != null;
        }

        private Lazy<IRelayCommand> _DeleteSelectedRegions;

        public IRelayCommand DeleteSelectedRegions => _DeleteSelectedRegions.Value;

        private void ExecuteDeleteSelectedRegions()
        {
            using (Tool.Database.DeferChangedSignal())
            {
                // Indices are removed highest first, so any shift after a removal only affects
                // indices already handled. For example, selected indices 1 and 3 are removed as 3
                // then 1.
                foreach (var i in LabeledRegions
                    .Where(r => r.IsSelected)
                    .Select(r => r.Index)
                    .OrderByDescending(i => i))
                    GetTool().Database.RemoveRegion(ViewKey, true, i);
            }
        }

        private bool CanExecuteDeleteSelectedRegions()
        {
            return LabeledRegions.Any(r => r.IsSelected) && Tool != null;
        }
    }
}
