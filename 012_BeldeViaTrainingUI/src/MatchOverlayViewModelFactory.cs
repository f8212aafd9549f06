/*
 * Maps a match to an overlay view model by its runtime interface. Calls made through the base
 * signature are forwarded here unlabeled, and a parent without the training interface throws.
 */
using System;
using BeldeVia.Training.UI.ViewModels;

namespace BeldeVia.Training.UI
{
    public class MatchOverlayViewModelFactory : BeldeVia.UI.MatchOverlayViewModelFactory, IMatchOverlayViewModelFactory
    {
        public override BeldeVia.UI.ViewModels.IMatchOverlayViewModel Create(BeldeVia.UI.ViewModels.IBlueViewOverlayViewModel parent, BeldeVia.IMatch match)
        {
            var derivedParent = parent as IBlueViewOverlayViewModel;

            if (derivedParent != null)
            {
                return Create(derivedParent, match, false);
            }

            throw new InvalidOperationException("Cannot create training view model within a base class context");
        }

        public IMatchOverlayViewModel Create(IBlueViewOverlayViewModel parent, IMatch match, bool isLabeled)
        {
            switch (match)
            {
                // Case order matters. A node match under a BlueRead tool is taken first and cast
                // to IReadModelMatch, which throws InvalidCastException unless the match
                // implements both interfaces. Node matches elsewhere get the node overlay, and
                // only then are plain read and layout matches tested.
                case INodeModelMatch readNodeMatch when parent.View.Parent.ToolType == ToolType.BlueRead:
                    return new ReadMatchOverlayViewModel(parent, isLabeled) { Match = (IReadModelMatch)match };
                case INodeModelMatch nodeMatch:
                    return new NodeMatchOverlayViewModel(parent, isLabeled) { Match = nodeMatch };
                case IReadModelMatch readMatch:
                    return new ReadMatchOverlayViewModel(parent, isLabeled) { Match = readMatch };
                case ILayoutModelMatch layoutMatch:
                    return new LayoutMatchOverlayViewModel(parent, isLabeled) { Match = layoutMatch };
                // A null match, or any other match type, ends here with
                // ArgumentOutOfRangeException.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
