/*
 * Wraps one red-tool view so that its regions are reported in calibrated space. The regions are
 * wrapped once in the constructor. Scores, thresholds, score maps and the heat map are read
 * straight from the wrapped view and are not transformed.
 */
using System;
using Cognex.VisionPro;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace BeldeVia.VisionPro.Calibration
{
    public class CalibratedRedView : CalibratedView, IRedView
    {
        private IRedView _redView;
        private ReadOnlyCollection<IRegion> _regions;

        public CalibratedRedView(IRedView redView, IMarking parent, CogTransform2DLinear xform)
            : base(redView, parent, xform)
        {
            _redView = redView;

            var regions = new List<IRegion>();
            // Each region is wrapped with the inherited _xform, which this constructor reads but
            // does not assign.
            foreach (var region in _redView.Regions)
            {
                regions.Add(new CalibratedRegion(region, _xform));
            }

            _regions = new ReadOnlyCollection<IRegion>(regions);
        }

        [Obsolete]
        public double Deviation => _redView.Deviation;

        public bool HasHeatMap => _redView.HasHeatMap;

        public IImage HeatMap => _redView.HeatMap;

        public ReadOnlyCollection<IRegion> Regions => _regions;

        public double Uncertainty => _redView.Uncertainty;

        public double Score => _redView.Score;

        public double FilteredScore => _redView.FilteredScore;

        public ReadOnlyDictionary<string, double> Scores => _redView.Scores;

        public ReadOnlyDictionary<string, double> FilteredScores => _redView.FilteredScores;

        /// <summary>
        /// Score maps are returned as the wrapped view holds them, without mapping through the
        /// transform.
        /// </summary>
        public ReadOnlyCollection<IMap> ScoreMaps => _redView.ScoreMaps;

        public ReadOnlyCollection<IMap> FilteredScoreMaps => _redView.FilteredScoreMaps;

        public ReadOnlyDictionary<string, double> RegionThresholds => _redView.RegionThresholds;

        public bool ALEncoded => _redView.ALEncoded;
    }
}
