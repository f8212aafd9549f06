/*
 * Wraps a red-tool marking so that its views report regions in calibrated coordinates, while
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
    public class CalibratedRedMarking : CalibratedMarking, IRedMarking, IMarking
    {
        private IRedMarking _redMarking;
        private ReadOnlyCollection<IRedView> _redViews;
        private ReadOnlyCollection<IView> _views;

        public CalibratedRedMarking()
            : base()
        {
        }

        public override void Init(IMarking marking, CogTransform2DLinear xform)
        {
            base.Init(marking, xform);

            _redMarking = marking as IRedMarking;

            var redViews = new System.Collections.Generic.List<IRedView>();
            foreach (IRedView view in _redMarking.Views)
            {
                redViews.Add(new CalibratedRedView(view, this, xform));
            }
            _redViews = new ReadOnlyCollection<IRedView>(redViews);

            // Holds the same wrapped view objects as _redViews, copied into an array typed as
            // IView so the explicit IMarking.Views can return them.
            _views = new ReadOnlyCollection<IView>(_redViews.ToArray());
        }

        public ReadOnlyCollection<IRedView> Views => _redViews;

        ReadOnlyCollection<IView> IMarking.Views => _views;

        /// <summary>
        /// Returns the source marking's export as it is, with no calibration applied.
        /// </summary>
        public XmlElement Export()
        {
            return _redMarking.Export();
        }

        public IImage ViewImage(int viewIndex)
        {
            return _redMarking.ViewImage(viewIndex);
        }
    }
}
