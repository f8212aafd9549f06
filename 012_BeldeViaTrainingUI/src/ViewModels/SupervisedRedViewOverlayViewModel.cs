/*
 * Combines the supervised overlay base with a red-tool overlay that it holds internally. The
 * red-overlay members are served by forwarding to that inner overlay. The inner overlay's property
 * changes are re-raised as this object's own. Initialize, Update and Cleanup drive both the inner
 * overlay and the base.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using BeldeVia.Training.UI;

// ReSharper disable once CheckNamespace
namespace BeldeVia.Training.UI.ViewModels
{
    public class SupervisedRedViewOverlayViewModel :
        BeldeVia.UI.ViewModels.SupervisedRedViewOverlayViewModel,
        IRedViewOverlayViewModel

    {
        public SupervisedRedViewOverlayViewModel(IViewOverlayViewModelParent parent, ITool tool, IDrawingContext context) : base(parent, tool, context)
        {
            // The inner overlay gets the same parent, tool and context as the base.
            ViewOverlayViewModel = new RedViewOverlayViewModel(parent, tool, context);
            ((INotifyPropertyChanged)ViewOverlayViewModel).PropertyChanged += ViewOverlayViewModelOnPropertyChanged;
        }

        /// <summary>
        /// Re-raises the inner overlay's change under the same property name, so bindings to the
        /// forwarded members refresh.
        /// </summary>
        private void ViewOverlayViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(e.PropertyName);
        }

        private IRedViewOverlayViewModel ViewOverlayViewModel { get; }
        /// <summary>
        /// The inner overlay is initialized before the base.
        /// </summary>
        public override void Initialize(IView view)
        {
            ((BeldeVia.UI.ViewModels.IViewOverlayViewModel)ViewOverlayViewModel).Initialize(view);
            base.Initialize(view);
        }

        /// <summary>
        /// Only the inner overlay receives the view key; the base gets just the view.
        /// </summary>
        public void Initialize(IView view, ViewKey viewKey)
        {
            ((IViewOverlayViewModel)ViewOverlayViewModel).Initialize(view, viewKey);
            base.Initialize(view);
        }

        public ViewKey ViewKey => ((IViewOverlayViewModel)ViewOverlayViewModel).ViewKey;
        /// <summary>
        /// Through the interface, Tool comes from the inner overlay, while the public Tool below
        /// casts the base's tool to IRedTool.
        /// </summary>
        ITool IViewOverlayViewModel.Tool => ((IViewOverlayViewModel)ViewOverlayViewModel).Tool;
        public new IRedTool Tool => (IRedTool)base.Tool;
        public new IDrawingContext Context => (IDrawingContext)base.Context;
        public bool IsLabeled => ((IViewOverlayViewModel)ViewOverlayViewModel).IsLabeled;
        public void Accept() => ((IViewOverlayViewModel)ViewOverlayViewModel).Accept();

        public List<string> KnownLabels => ViewOverlayViewModel.KnownLabels;
        public bool LabeledPositive => ViewOverlayViewModel.LabeledPositive;

        /// <summary>
        /// The order is reversed from Initialize: the base updates first, then the inner overlay.
        /// </summary>
        public override void Update()
        {
            base.Update();
            ((BeldeVia.UI.ViewModels.IViewOverlayViewModel)ViewOverlayViewModel).Update();
        }

        public ObservableCollection<BeldeVia.UI.ViewModels.IRegionOverlayViewModel> LabeledRegions
            => ViewOverlayViewModel.LabeledRegions;

        public BeldeVia.UI.IRelayCommand LabelView => ViewOverlayViewModel.LabelView;

        public BeldeVia.UI.IRelayCommand ToggleLabel => ViewOverlayViewModel.ToggleLabel;

        public BeldeVia.UI.IRelayCommand DeleteSelectedRegions => ViewOverlayViewModel.DeleteSelectedRegions;

        ObservableCollection<BeldeVia.UI.ViewModels.IRegionOverlayViewModel> IRedViewOverlayViewModel.LabeledRegions => ViewOverlayViewModel.LabeledRegions;

        /// <summary>
        /// Unsubscribes before cleaning the inner overlay, so no change it raises during cleanup is
        /// forwarded.
        /// </summary>
        public override void Cleanup()
        {
            ((INotifyPropertyChanged)ViewOverlayViewModel).PropertyChanged -= ViewOverlayViewModelOnPropertyChanged;
            ((BeldeVia.UI.ViewModels.IViewOverlayViewModel)ViewOverlayViewModel).Cleanup();
            base.Cleanup();
        }
    }
}
