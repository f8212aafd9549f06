/*
 * Wraps one green-tool view for a calibrated marking. Apart from what the base class handles,
 * every member here reads straight from the wrapped view, so tags, thresholds, scores and the heat
 * map are not transformed.
 */
using Cognex.VisionPro;
using System.Collections.ObjectModel;

namespace BeldeVia.VisionPro.Calibration
{
    public class CalibratedGreenView : CalibratedView, IGreenView
    {
        private IGreenView _greenView;

        public CalibratedGreenView(IGreenView greenView, IMarking parent, CogTransform2DLinear xform)
            : base(greenView, parent, xform)
        {
            // Stored for the pass-through members below.
            _greenView = greenView;
        }

        public ITag BestTag => _greenView.BestTag;

        public bool Exclusive => _greenView.Exclusive;

        public ReadOnlyCollection<ITag> Tags => _greenView.Tags;

        public double Threshold => _greenView.Threshold;

        public ReadOnlyDictionary<string, double> TagThresholds => _greenView.TagThresholds;

        public double Uncertainty => _greenView.Uncertainty;

        public IImage HeatMap => _greenView.HeatMap;

        public double OutlierScore => _greenView.OutlierScore;
    }
}
