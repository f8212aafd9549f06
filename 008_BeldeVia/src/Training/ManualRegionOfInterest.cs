/*
 * Specialises the manual region of interest for training: it installs its own parameters object
 * and forwards preview, apply, discard and mask access through RegionOfInterestHelper to the Tool
 * given at construction.
 */
using System.Collections.Generic;

namespace BeldeVia.Training
{
    internal class ManualRegionOfInterest : BeldeVia.ManualRegionOfInterest, IManualRegionOfInterest
    {
        internal ManualRegionOfInterest(ILibraryAccess libraryAccess, Tool tool)
            : base(libraryAccess, tool, false)
        {
            // Assigned after the base constructor runs, so this is the object that both explicit
            // Parameters properties cast and that DiscardPreview invalidates.
            parameters = new ManualRegionOfInterestParameters(libraryAccess, tool);
        }

        public List<IView> Preview(FrameKey key) => RegionOfInterestHelper.Preview(key, tool as Tool);

        public void ApplyPreview() => RegionOfInterestHelper.ApplyPreview(tool as Tool);

        public void DiscardPreview()
        {
            RegionOfInterestHelper.DiscardPreview(tool as Tool);
            parameters.Invalidate();
        }

        public IImage Mask
        {
            get => (tool as Tool).Mask;
            set => (tool as Tool).Mask = value;
        }

        /// <summary>
        /// An as cast yields null when parameters does not implement the requested interface.
        /// </summary>
        IManualRegionOfInterestParameters IManualRegionOfInterest.Parameters => parameters as IManualRegionOfInterestParameters;

        IRegionOfInterestParameters IRegionOfInterest.Parameters => parameters as IRegionOfInterestParameters;
    }
}
