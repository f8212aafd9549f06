/*
 * Edits a manual region of interest. It forwards parameter changes whose name contains
 * "manual/mode" as RegionOfInterestMode changes, and it resets the offset and angle when switching
 * to Internal mode.
 */
namespace BeldeVia.Training.UI.ViewModels {
    using BeldeVia.UI.ViewModels;
    using BeldeVia.Training;
    using System;

    public class ManualRegionOfInterestViewModel : RegionOfInterestViewModel {
        #region CONSTRUCTORS
        /// <summary>
        /// Subscribes to parameter changes for the whole life of the view model. Cleanup removes
        /// this handler.
        /// </summary>
        public ManualRegionOfInterestViewModel(IToolViewerViewModel toolViewerViewModel) : base(toolViewerViewModel) => RegionOfInterestParameters.Changed += ParametersOnChanged;

        private void ParametersOnChanged(string name) {
            // The check is a substring test, so any change name containing "manual/mode" refreshes
            // the mode binding.
            if(name.Contains("manual/mode"))
                RaisePropertyChanged(nameof(RegionOfInterestMode));
        }
        #endregion

        #region USER EDITABLE
        #region MODE
        public ManualRegionOfInterestMode RegionOfInterestMode {
            get => RegionOfInterestParameters.Mode;
            set {
                if(RegionOfInterestParameters.Mode != value) {
                    RegionOfInterestParameters.Mode = value;

                    // Switching to Internal sets the offset to (0,0) and the angle to 0. Switching
                    // to any other mode keeps them.
                    if(RegionOfInterestParameters.Mode == ManualRegionOfInterestMode.Internal) {
                        RegionOfInterestParameters.Offset = new Point(0, 0);
                        RegionOfInterestParameters.Angle = 0;
                    }

                    RaisePropertyChanged(nameof(RegionOfInterestMode));
                }
            }
        }
        #endregion
        #region PARAMETERS
        public IManualRegionOfInterestParameters RegionOfInterestParameters => ((IManualRegionOfInterest)Tool.RegionOfInterest).Parameters;
        #endregion

        public override void Cleanup() {
            RegionOfInterestParameters.Changed -= ParametersOnChanged;
            base.Cleanup();
        }
        #endregion
    }
}
