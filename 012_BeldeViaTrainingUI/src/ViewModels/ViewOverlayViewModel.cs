/*
 * Extends the shared overlay view model with a ViewKey and typed access to the tool and drawing
 * context for training. Initialize takes the key alongside the view and stores it before the base
 * initialization runs. Afterwards it refreshes IsLabeled, which depends on the view.
 */
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

using BeldeVia.Training.UI;

namespace BeldeVia.Training.UI.ViewModels
{
    public sealed class ViewOverlayViewModel : BeldeVia.UI.ViewModels.ViewOverlayViewModel, IViewOverlayViewModel
    {
        #region Constructors
        internal ViewOverlayViewModel(IViewOverlayViewModelParent parent, ITool tool, IDrawingContext context)
            : base(parent, tool, context)
        {
        }
        #endregion Constructors

        #region Properties
        public ViewKey ViewKey { get; private set; }

        public new ITool Tool { get { return (ITool)base.Tool; } }
        public new IDrawingContext Context { get { return (IDrawingContext)base.Context; } }

        /// <summary>
        /// IsLabeled is computed from the current View and not stored, so bindings only learn of a
        /// new value through an explicit notification.
        /// </summary>
        public bool IsLabeled { get { return View is ILabeledView; } }
        #endregion Properties

        #region Labeling
        public void Accept()
        {
        }
        #endregion Labeling

        #region IViewModelBase
        public void Initialize(IView view, ViewKey viewKey)
        {
            this.ViewKey = viewKey;
            base.Initialize(view);
            // The base Initialize sets View, so IsLabeled is raised after it to report the new
            // view's labeled state.
            RaisePropertyChanged("IsLabeled");
        }
        #endregion IViewModelBase
    }
}
