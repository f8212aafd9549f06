/*
 * Creates the overlay view model that matches a view's interface, then initialises it with that
 * view.
 */
using BeldeVia.UI.ViewModels;

namespace BeldeVia.UI;

public class ViewOverlayViewModelFactory : IViewOverlayViewModelFactory
{
    public virtual IViewOverlayViewModel Create(IViewOverlayViewModelParent parent, ITool tool, IView view, IDrawingContext context)
    {
        IViewOverlayViewModel item = null;
        switch (view)
        {
            // This guarded case must stay above the plain IRedView case, which would otherwise
            // catch every red view; the guard runs only after the type test succeeds.
            case IRedView _ when view.Parent.ToolType == ToolType.AnomalyDetection:
                item = new AnomalyDetectionViewOverlayViewModel(parent, tool, context);
                break;
            case IRedView _:
                item = new SupervisedRedViewOverlayViewModel(parent, tool, context);
                break;
            case IBlueView _:
                item = new BlueViewOverlayViewModel(parent, tool, context);
                break;
            case IGreenView _:
                item = new GreenViewOverlayViewModel(parent, tool, context);
                break;
            // Any view that matches none of the three interfaces, including null, gets the base
            // ViewOverlayViewModel.
            default:
                item = new ViewOverlayViewModel(parent, tool, context);
                break;
        }
                        
        // Every branch is initialised here after construction: the constructors receive only
        // parent, tool and context, and the view is passed in afterwards.
        item.Initialize(view);

        return item;
    }
}
