/*
 * Abstract base for calibrated markings. It holds the source marking and the calibration
 * transform, and it forwards timing, image, set, product and tool details from the source
 * unchanged. Subclasses call base.Init before they wrap their views.
 */
using System;
using System.Collections.Generic;
using Cognex.VisionPro;

namespace BeldeVia.VisionPro.Calibration
{
    public abstract class CalibratedMarking : ICalibratedMarking
    {
        private IMarking _marking;
        /// <summary>
        /// Protected so that subclasses can read the transform.
        /// </summary>
        protected CogTransform2DLinear _xform;

        public CalibratedMarking()
        {
        }

        /// <summary>
        /// Must run before any property is read, because each property dereferences the stored
        /// marking.
        /// </summary>
        public virtual void Init(IMarking marking, CogTransform2DLinear xform)
        {
            _marking = marking;
            _xform = xform;
        }

        public DateTime Added => _marking.Added;

        public double Duration => _marking.Duration;

        public double DurationProcessOnly => _marking.DurationProcessOnly;

        public double DurationPostProcess => _marking.DurationPostProcess;

        public IImageInfo ImageInfo => _marking.ImageInfo;

        public IEnumerable<IImageInfo> ImageInfos => _marking.ImageInfos;

        public IEnumerable<ISetInfo> Sets => _marking.Sets;

        public IProductSetInfo Product => _marking.Product;

        public bool HasSets => _marking.HasSets;

        public bool HasProduct => _marking.HasProduct;

        public DateTime Processed => _marking.Processed;

        public string ToolName => _marking.ToolName;

        public ToolType ToolType => _marking.ToolType;
    }
}
