/*
 * Exposes the green region-of-interest parameters of the tool's region to the view by casting
 * Tool.RegionOfInterest.
 */
namespace BeldeVia.Training.UI.ViewModels {
    using BeldeVia.UI.ViewModels;
    using BeldeVia.Training;
    using BeldeVia.UI.Properties;


    public class GreenRegionOfInterestViewModel : RegionOfInterestViewModel {
        public GreenRegionOfInterestViewModel(IToolViewerViewModel toolViewerViewModel) : base(toolViewerViewModel) { }

        #region DATA: REGION OF INTEREST PARAMETERS
        public IGreenRegionOfInterestParameters RegionOfInterestParameters => ((IGreenRegionOfInterest)Tool.RegionOfInterest).Parameters;
        #endregion
    }
}
