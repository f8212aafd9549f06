/*
 * Wraps a match in the overlay view model for its kind, chosen by pattern matching on the
 * interface the match implements.
 */
using System;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.UI;

public class MatchOverlayViewModelFactory : IMatchOverlayViewModelFactory
{
    public virtual IMatchOverlayViewModel Create(IBlueViewOverlayViewModel parent, IMatch match)
    {
        switch (match)
        {
            // This case is checked before the read case, so a match implementing both interfaces
            // lands here. Under a BlueRead tool it must also be an IReadModelMatch, or the cast
            // throws InvalidCastException.
            case INodeModelMatch nodeMatch: 
                return parent.View.Parent.ToolType == ToolType.BlueRead ? 
                    new ReadMatchOverlayViewModel(parent) { Match = (IReadModelMatch)nodeMatch } : 
                    new NodeMatchOverlayViewModel(parent) { Match = nodeMatch };
            case IReadModelMatch readMatch: 
                return new ReadMatchOverlayViewModel(parent) { Match = readMatch };
            case ILayoutModelMatch layoutMatch: 
                return new LayoutMatchOverlayViewModel(parent) { Match = layoutMatch };
            // A null match or any other kind of match fails every type pattern and ends here.
            default: 
                throw new ArgumentOutOfRangeException();
        }
    }
}
