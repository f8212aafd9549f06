/*
 * Supplies the marking overlay for the sample viewer, building a new overlay with full graphics on
 * every read, or returning null when there is no sample.
 */
namespace BeldeVia.Training.UI.ViewModels {
    using System;

    using BeldeVia.Training;
    using BeldeVia.UI;
    using BeldeVia.UI.ViewModels;

    public class SampleViewerViewModel : BeldeVia.UI.ViewModels.SampleViewerViewModel, ISampleViewerViewModel {
        #region PROPERTIES
        #region MARKING
        public override IMarkingOverlayViewModel MarkingModel {
            get {
                if(Sample != null) {
                    var drawingContext = new BeldeVia.Training.UI.DrawingContext() { PreferSimpleGraphics = false };
                    // The cast to Func<IView, int, bool> selects the constructor overload that
                    // takes a predicate, passing none.
                    return new BeldeVia.UI.ViewModels.MarkingOverlayViewModel((Func<IView, int, bool>)null) { Marking = Marking, Context = drawingContext };
                }
                else return null;
            }
        }
        #endregion
        #endregion
    }
}
