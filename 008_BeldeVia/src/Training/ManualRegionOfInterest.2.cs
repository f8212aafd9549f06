/*
 * Training-side manual region of interest that swaps in ManualRegionOfInterestParameters. It hides
 * Preview, ApplyPreview, DiscardPreview and Mask with versions that call RegionOfInterestHelper
 * and the Tool. Preview returns whatever list the helper produces, including an empty one.
 */
using System.Collections.Generic;

namespace BeldeVia.Training
{
    internal class ManualRegionOfInterest : BeldeVia.ManualRegionOfInterest, IManualRegionOfInterest
    {
        /// <summary>
        /// Parameters is assigned after the base constructor receives false, so the interface
        /// properties and DiscardPreview use the training parameters.
        /// </summary>
        internal ManualRegionOfInterest(ILibraryAccess libraryAccess, Tool tool) : base(libraryAccess, tool, false)
        {
            parameters = new ManualRegionOfInterestParameters(libraryAccess, tool);
        }
         
        public new List<IView> Preview(FrameKey key)
        {
            return RegionOfInterestHelper.Preview(key, tool as Tool);
        }

        public new void ApplyPreview()
        {
            RegionOfInterestHelper.ApplyPreview(tool as Tool);
        }

        public new void DiscardPreview()
        {
            RegionOfInterestHelper.DiscardPreview(tool as Tool);
            // Invalidating after a discard resets the inner cached ROI parameters and marks the
            // workspace modified.
            parameters.Invalidate();
        }

        public new IImage Mask
        {
            get
            {
                return (tool as Tool).Mask;
            }
            set
            {
                (tool as Tool).Mask = value;
            }
        }

        #region "Explicit interface declarations"

        /// <summary>
        /// The as-cast yields null if the parameters object lacks that interface.
        /// </summary>
        IManualRegionOfInterestParameters IManualRegionOfInterest.Parameters => parameters as IManualRegionOfInterestParameters;
        IRegionOfInterestParameters IRegionOfInterest.Parameters => parameters as IRegionOfInterestParameters;

        #endregion
    }
}
