/*
 * Training-side region of interest for a tool whose parent may be an IBlueTool. It swaps in a
 * BlueRegionOfInterestParameters object and hides Preview, ApplyPreview, DiscardPreview and Mask
 * with versions that call RegionOfInterestHelper and the Tool. Preview checks preconditions before
 * and after the helper call, so an empty result becomes an exception with a message chosen by
 * target mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BeldeVia.Properties;

namespace BeldeVia.Training
{
    internal class BlueRegionOfInterest : BeldeVia.BlueRegionOfInterest, IBlueRegionOfInterest
    {
        /// <summary>
        /// False goes to the base constructor and parameters is assigned right after, so the field
        /// holds the training parameters that DiscardPreview and the explicit interface properties
        /// use.
        /// </summary>
        internal BlueRegionOfInterest(ILibraryAccess libraryAccess, Tool tool) : base(libraryAccess, tool, false)
        {
            parameters = new BlueRegionOfInterestParameters(libraryAccess, tool);
        }
         
        public new List<IView> Preview(FrameKey key)
        {
            // Parent is null when the tool has no parent or it is not an IBlueTool, and then the
            // model check below is skipped.
            var parent = tool.Parent as IBlueTool;
            var check = parameters as BlueRegionOfInterestParameters;

            // In Matches mode a preceding tool with zero models fails before
            // RegionOfInterestHelper is called at all.
            if (check.TargetMode == BlueRegionOfInterestTargetMode.Matches && parent != null && parent.Models.Count < 1)
                throw new InvalidOperationException(Resources.NoModelDefinedInPrecedingBlueTool);

            var results = RegionOfInterestHelper.Preview(key, tool as Tool);
            // An empty result always throws: for example, Features mode with no views gives the
            // no-features message, and a mode not listed gets a generic exception.
            if (results.Count < 1)
            {
                switch (check.TargetMode)
                {
                    case BlueRegionOfInterestTargetMode.Matches:
                        throw new ArgumentException(Resources.CannotDefineROIPrecedingBlueToolHasNoMatches);
                    case BlueRegionOfInterestTargetMode.Features:
                        throw new ArgumentException(Resources.CannotDefineROIPrecedingBlueToolHasNoFeatures);
                    case BlueRegionOfInterestTargetMode.MatchItems:
                        throw new ArgumentException(Resources.CannotDefineROIPrecedingBlueToolHasNoNodesRegions);
                    default:
                        throw new Exception("created 0 views");
                }
            }
            return results;
        }

        public new void ApplyPreview()
        {
            RegionOfInterestHelper.ApplyPreview(tool as Tool);
        }

        public new void DiscardPreview()
        {
            RegionOfInterestHelper.DiscardPreview(tool as Tool);
            // Invalidate runs on both this object's base and the inner cached ROI parameters,
            // which also marks the workspace modified.
            parameters.Invalidate();
        }

        public new IImage Mask
        {
            get
            {
                // Mask reads and writes the Tool's mask; this object keeps no copy of its own.
                return (tool as Tool).Mask;
            }
            set
            {
                (tool as Tool).Mask = value;
            }
        }

        #region "Explicit interface declarations"

        /// <summary>
        /// Both interface views return the same parameters object; the as-cast yields null if it
        /// lacks that interface.
        /// </summary>
        IBlueRegionOfInterestParameters IBlueRegionOfInterest.Parameters => parameters as IBlueRegionOfInterestParameters;
        IRegionOfInterestParameters IRegionOfInterest.Parameters => parameters as IRegionOfInterestParameters;

        #endregion
    }
}
