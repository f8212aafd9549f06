/*
 * Wraps one blue-tool view so that its features and matches are mapped through the calibration
 * transform. Both collections are built once in the constructor, with every item wrapped using the
 * same transform, and later reads return those wrappers. The display flags are read straight from
 * the wrapped view.
 */
using Cognex.VisionPro;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace BeldeVia.VisionPro.Calibration
{
    public class CalibratedBlueView : CalibratedView, IBlueView
    {
        private IBlueView _blueView;
        private IMarking _parent;
        private ReadOnlyCollection<IFeature> _features;
        private ReadOnlyCollection<IMatch> _matches;

        public CalibratedBlueView(IBlueView blueView, IMarking parent, CogTransform2DLinear xform)
            : base(blueView, parent, xform)
        {
            _blueView = blueView;
            _parent = parent;
            // _xform is the inherited field, and it is set here because the loops below read it to
            // wrap each feature and match.
            _xform = xform;

            List<IFeature> features = new List<IFeature>();
            foreach (var feature in _blueView.Features)
            {
                features.Add(new CalibratedFeature(feature, _xform));
            }

            _features = new ReadOnlyCollection<IFeature>(features);

            List<IMatch> matches = new List<IMatch>();
            foreach (var match in _blueView.Matches)
            {
                matches.Add(new CalibratedMatch(match, _xform));
            }

            _matches = new ReadOnlyCollection<IMatch>(matches);
        }

        public ReadOnlyCollection<IFeature> Features => _features;

        public ReadOnlyCollection<IMatch> Matches => _matches;

        /// <summary>
        /// These flags pass through untransformed, so they describe the source view.
        /// </summary>
        public bool OrientedFeatures => _blueView.OrientedFeatures;

        public bool ScaledFeatures => _blueView.ScaledFeatures;

        public bool AspectRatioFeatures => _blueView.AspectRatioFeatures;

        public bool ShowFeatureChiclets => _blueView.ShowFeatureChiclets;

        public bool ShowRectangularFeatures => _blueView.ShowRectangularFeatures;
    }
}
