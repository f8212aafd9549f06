/*
 * Creates the overlay view model for a view. The class is chosen from the view's runtime interface
 * and, for Red views, from the tool's Red mode, and the result is then initialized with the view
 * and its key.
 */
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class ViewOverlayViewModelFactory : BeldeVia.UI.ViewOverlayViewModelFactory, IViewOverlayViewModelFactory
    {
        public override BeldeVia.UI.ViewModels.IViewOverlayViewModel Create(BeldeVia.UI.ViewModels.IViewOverlayViewModelParent parent, BeldeVia.ITool tool, BeldeVia.IView view, BeldeVia.UI.IDrawingContext context)
        {
            var derivedParent = parent as IViewOverlayViewModelParent;
            var derivedTool = tool as ITool;
            var derivedContext = context as IDrawingContext;

            // Forwarding requires the context to be the training IDrawingContext. The parent may
            // be null, but a non-null parent must implement the training interface. The tool is
            // cast with as, so a tool that is only the base type is passed on as null.
            if (parent == null && derivedContext != null
                || derivedParent != null && derivedContext != null)
            {
                // The base signature carries no view key, so null is passed for it.
                return Create(derivedParent, derivedTool, view, null, derivedContext);
            }
            throw new InvalidOperationException("Cannot create training view model within a base class context");
        }

        public IViewOverlayViewModel Create(IViewOverlayViewModelParent parent, ITool tool, BeldeVia.IView view, ViewKey viewKey, IDrawingContext context)
        {
            IViewOverlayViewModel result = null;

            if (view is BeldeVia.IRedView redView)
            {
                // With no tool, no parameters, or parameters that are not Red, the mode test fails
                // and the supervised overlay is used.
                if ((tool?.ParametersBase as IRedParameters)?.Mode == RedMode.Unsupervised)
                {
                    result = new UnsupervisedRedViewOverlayViewModel(parent, tool, context);
                }
                else
                {
                    result = new SupervisedRedViewOverlayViewModel(parent, tool, context);
                }
            }
            else if (view is BeldeVia.IBlueView)
            {
                result = new BlueViewOverlayViewModel(parent, tool, context);
            }
            else if (view is BeldeVia.IGreenView)
            {
                result = new GreenViewOverlayViewModel(parent, tool, context);
            }
            else
            {
                result = new ViewOverlayViewModel(parent, tool, context);
            }

            // Initialize runs after construction on every branch, so each result has its view and
            // key set before it is returned.
            result.Initialize(view, viewKey);
            return result;
        }
    }
}
