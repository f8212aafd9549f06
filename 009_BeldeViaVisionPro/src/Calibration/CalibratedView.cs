using BeldeVia.VisionPro.Records;
using System.Runtime.CompilerServices;
using Cognex.VisionPro;
using Cognex.VisionPro.Exceptions;
using Cognex.VisionPro.QuickBuild;
using Cognex.VisionPro.Inspection;
using Cognex.VisionPro.PMAlign;
using Cognex.VisionPro.Blob;
using Cognex.VisionPro.Caliper;
using Cognex.VisionPro.CNLSearch;
using Cognex.VisionPro.Display;
using Cognex.VisionPro.ImageProcessing;
using Cognex.VisionPro.ImageFile;
using Cognex.VisionPro.Matcher;
using Cognex.VisionPro.OCRMax;
using Cognex.VisionPro.ID;
using Cognex.VisionPro.FGGroup.Graphic;
using BeldeVia.VisionPro.Library;
using Cognex.VisionPro.ToolGroup.Internal;
using Cognex.VisionPro.ToolGroup;
using Cognex.VisionPro.ToolBlock;
using Cognex.VisionPro.ResultsAnalysis;

namespace BeldeVia.VisionPro.Calibration
{
    /// <summary>
    /// A view in calibrated coordinates. A view contains information about one processed image.
    /// </summary>
    public class CalibratedView : IView
    {
        /// <summary>
        /// The calibration transform is composed in front of each pose, and its scale is applied to
        /// the size.
        /// </summary>
        protected CogTransform2DLinear _xform;
        private IView _view;
        private IMarking _parent;

        public CalibratedView(IView view, IMarking parent, CogTransform2DLinear xform)
        {
            _view = view;
            _parent = parent;
            _xform = xform;
        }

        #region Properties

        /// <summary>
        /// The group the view belongs to.
        /// </summary>
        public string Group { get { return _view.Group; } }

        /// <summary>
        /// If the image could not be processed at the executing machine, an exception will 
        /// be raised. The ivnocation message of this exception is forwarded to the 
        /// the client.
        /// </summary>
        public string InvalidMessage
        {
            get
            {
                return _view.InvalidMessage;
            }
        }

        /// <summary>
        /// Does this view has a segmentation mask?
        /// </summary>
        public bool HasMask { get { return _view.HasMask; } }

        /// <summary>
        /// The segmentation mask of this view.
        /// </summary>
        public IImage Mask
        {
            get
            {
                return _view.Mask;
            }
        }

        /// <summary>
        /// The marking associated with this view.
        /// </summary>
        public IMarking Parent
        {
            get
            {
                return _parent;
            }
        }

        /// <summary>
        /// The pose transformation of the image this view refers to.
        /// </summary>
        public Matrix Pose
        {
            get
            {
                // The composition is _xform applied after the view pose, so the result maps
                // straight into calibrated space. A new matrix is built on every call.
                return _xform.Compose(_view.Pose.ToLinear2DTransform()).ToMatrixTransform();
            }
        }

        /// <summary>
        /// The reference pose transformation the image this view refers to.
        /// </summary>
        public Matrix RefPose
        {
            get
            {
                return _xform.Compose(_view.RefPose.ToLinear2DTransform()).ToMatrixTransform();
            }
        }

        /// <summary>
        /// The image size of the image this view refers to.
        /// </summary>
        public Size Size
        {
            get
            {
                // Only the scaling components are used, so rotation or skew in the transform does
                // not affect the reported size. For example, 640 by 480 with a scale of 0.1 gives
                // 64 by 48.
                return new Size(_view.Size.Width * _xform.ScalingX, _view.Size.Height * _xform.ScalingY);
            }
        }

        /// <summary>
        /// Is this a labeled view?
        /// </summary>
        public bool IsLabeled
        {
            get
            {
                // This checks the wrapped view, not this wrapper, which never implements
                // ILabeledView itself.
                return _view is ILabeledView;
            }
        }

        /// <summary>
        /// Contains the cause of a processing error for this view or ViewError.None if the processing was successful.
        /// A view will have a cause only if the system was shut down during processing the image.
        /// The flag continueAfterDisconnect should be set when creating the project, so that Deep Lran can continue testing
        /// images after restarting the system.
        /// </summary>
        public ViewError ProcessingError
        {
            get
            {
                return _view.ProcessingError;
            }
        }

        public bool Bookmark
        {
            get
            {
                return _view.Bookmark;
            }
        }

        /// <summary>
        /// Returns a freely editable memo text for arbitrary information.
        /// </summary>
        public string Memo
        {
            get
            {
                return _view.Memo;
            }
        }
        #endregion
    }
}
