/*
 * Wraps an inner RedViewOverlayViewModel inside the unsupervised overlay base, so that this type
 * also satisfies IRedViewOverlayViewModel. Labeling state, labeled regions, view key and label
 * commands are forwarded to the inner model. Tool and Context come from the base. Property changes
 * on the inner model are re-raised under the same names, so bindings on this object see them.
 * Initialize, Update and Cleanup each call both the inner model and the base, and Cleanup removes
 * the handler subscribed in the constructor.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using BeldeVia.Training.UI;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public class UnsupervisedRedViewOverlayViewModel : global::BeldeVia.UI.ViewModels.UnsupervisedRedViewOverlayViewModel, IRedViewOverlayViewModel
    {
        public UnsupervisedRedViewOverlayViewModel(IViewOverlayViewModelParent parent, ITool tool, IDrawingContext context) 
            : base(parent, tool, context)
        {
            // The inner model shares the same parent, tool and drawing context as the base.
            ViewOverlayViewModel = new RedViewOverlayViewModel(parent, tool, context);
            ((INotifyPropertyChanged)ViewOverlayViewModel).PropertyChanged += ViewOverlayViewModelOnPropertyChanged;
        }

        private void ViewOverlayViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs e) => RaisePropertyChanged(e.PropertyName);

        private IRedViewOverlayViewModel ViewOverlayViewModel { get; }

        /// <summary>
        /// Initializes the inner model before the base.
        /// </summary>
        public override void Initialize(IView view)
        {
            ViewOverlayViewModel.Initialize(view);
            base.Initialize(view);
        }
        /// <summary>
        /// Only the inner model receives the view key, while the base gets just the view.
        /// </summary>
        public void Initialize(IView view, ViewKey viewKey)
        {
            ViewOverlayViewModel.Initialize(view, viewKey);
            base.Initialize(view);
        }
        public ViewKey ViewKey => ViewOverlayViewModel.ViewKey;
        /// <summary>
        /// The explicit interface member returns the inner model's tool, while the public Tool
        /// casts the base tool to IRedTool.
        /// </summary>
        ITool IViewOverlayViewModel.Tool => ViewOverlayViewModel.Tool;
        public new IRedTool Tool => (IRedTool)base.Tool;
        public new IDrawingContext Context => (IDrawingContext)base.Context;
        public bool IsLabeled => ViewOverlayViewModel.IsLabeled;
        public void Accept()
        {
            ViewOverlayViewModel.Accept();
        }
        public List<string> KnownLabels => ViewOverlayViewModel.KnownLabels;
        public bool LabeledPositive => ViewOverlayViewModel.LabeledPositive;

        /// <summary>
        /// Updates the base first and then the inner model, the reverse of the order Initialize
        /// uses.
        /// </summary>
        public override void Update()
        {
            base.Update();
            ViewOverlayViewModel.Update();
        }

        public ObservableCollection<BeldeVia.UI.ViewModels.IRegionOverlayViewModel> LabeledRegions => ViewOverlayViewModel.LabeledRegions;
        public IRelayCommand LabelView => ViewOverlayViewModel.LabelView;
        public IRelayCommand ToggleLabel => ViewOverlayViewModel.ToggleLabel;
        public IRelayCommand DeleteSelectedRegions => ViewOverlayViewModel.DeleteSelectedRegions;
        ObservableCollection<BeldeVia.UI.ViewModels.IRegionOverlayViewModel> IRedViewOverlayViewModel.LabeledRegions => ViewOverlayViewModel.LabeledRegions;

        /// <summary>
        /// Unsubscribes from the inner model, then cleans up the inner model, then the base.
        /// </summary>
        public override void Cleanup()
        {
            ((INotifyPropertyChanged)ViewOverlayViewModel).PropertyChanged -= ViewOverlayViewModelOnPropertyChanged;
            ViewOverlayViewModel.Cleanup();
            base.Cleanup();
        }
    }
}
