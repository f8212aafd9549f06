/*
 * Wraps a green-tool marking so that its views sit under a calibrated parent, while timing, image
 * and set data come through the base class unchanged. The object is built with the parameterless
 * constructor and becomes usable only after Init, which stores the source marking and transform
 * and then wraps each view with this object as its parent.
 */
using Cognex.VisionPro;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;

namespace BeldeVia.VisionPro.Calibration
{
    public class CalibratedGreenMarking : CalibratedMarking, IGreenMarking
    {
        private IGreenMarking _greenMarking;
        private ReadOnlyCollection<IGreenView> _greenViews;
        private ReadOnlyCollection<IView> _views;

        public CalibratedGreenMarking()
            : base()
        {
        }

        public override void Init(IMarking marking, CogTransform2DLinear xform)
        {
            base.Init(marking, xform);

            _greenMarking = marking as IGreenMarking;

            var greenViews = new System.Collections.Generic.List<IGreenView>();
            foreach (IGreenView view in _greenMarking.Views)
            {
                greenViews.Add(new CalibratedGreenView(view, this, xform));
            }
            _greenViews = new ReadOnlyCollection<IGreenView>(greenViews);

            // Holds the same wrapped view objects as _greenViews, copied into an array typed as
            // IView so the explicit IMarking.Views can return them.
            _views = new ReadOnlyCollection<IView>(_greenViews.ToArray());
        }

        public ReadOnlyCollection<IGreenView> Views => _greenViews;

        ReadOnlyCollection<IView> IMarking.Views => _views;

        /// <summary>
        /// Returns the source marking's export as it is, with no calibration applied.
        /// </summary>
        public XmlElement Export()
        {
            return _greenMarking.Export();
        }

        public IImage ViewImage(int viewIndex)
        {
            return _greenMarking.ViewImage(viewIndex);
        }
    }
}
