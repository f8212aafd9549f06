/*
 * Wraps a blue-tool marking so that its views report geometry in calibrated coordinates, while
 * timing, image and set data come through the base class unchanged. The object is built with the
 * parameterless constructor and becomes usable only after Init, which stores the source marking
 * and transform and then wraps each view with this object as its parent.
 */
using Cognex.VisionPro;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace BeldeVia.VisionPro.Calibration
{
    public class CalibratedBlueMarking : CalibratedMarking, IBlueMarking
    {
        private IBlueMarking _blueMarking;
        private ReadOnlyCollection<IBlueView> _blueViews;
        private ReadOnlyCollection<IView> _views;

        public CalibratedBlueMarking()
            : base()
        {
        }

        public override void Init(IMarking marking, CogTransform2DLinear xform)
        {
            base.Init(marking, xform);

            _blueMarking = marking as IBlueMarking;

            var blueViews = new System.Collections.Generic.List<IBlueView>();
            foreach (IBlueView view in _blueMarking.Views)
            {
                blueViews.Add(new CalibratedBlueView(view, this, xform));
            }
            _blueViews = new ReadOnlyCollection<IBlueView>(blueViews);

            // Holds the same wrapped view objects as _blueViews, copied into an array typed as
            // IView so the explicit IMarking.Views can return them.
            _views = new ReadOnlyCollection<IView>(_blueViews.ToArray());
        }

        public ReadOnlyCollection<IBlueView> Views => _blueViews;

        ReadOnlyCollection<IView> IMarking.Views => _views;

        /// <summary>
        /// Returns the source marking's export as it is, with no calibration applied.
        /// </summary>
        public XmlElement Export()
        {
            return _blueMarking.Export();
        }

        public IImage ViewImage(int viewIndex)
        {
            return _blueMarking.ViewImage(viewIndex);
        }
    }
}
