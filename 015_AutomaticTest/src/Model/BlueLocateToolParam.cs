/*
 * Holds the parameter set of a locate tool as bindable, JSON-serializable state: text settings
 * such as the network model, scale mode, border, masking mode, flip and feature filter, plus flags
 * and integer and floating-point values. Every property wraps a plain field, and its setter stores
 * the value and then raises PropertyChanged under the property's own name. Setters do not compare
 * against the old value or check any range. Clone copies all twenty-six properties into a new
 * instance; every one is a string or value type, so the copy shares nothing mutable with the
 * source.
 */
using AutomaticTest.Interface;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;

namespace AutomaticTest.Model
{
    public class BlueLocateToolParam : ObservableObject, IBlueLocateToolParam
    {
        private string _networkModel;
        private bool _isOriented;
        private bool _isScaled;
        private string _scaleMode;
        private bool _isLegacy;
        /// <summary>
        /// FeatureSize, Detail, Epoch, Density and the other int properties accept any int; nothing
        /// here rejects zero or negative values, so they are stored and serialized as given.
        /// </summary>
        private int _featureSize;
        private int _detail;
        /// <summary>
        /// _ch backs the ColorCh property; the field and property names differ, so search for both
        /// when renaming.
        /// </summary>
        private int _ch;
        private string _border;
        private string _maskingMode;
        private int _epoch;
        /// <summary>
        /// RotationX and RotationY are stored as int, unlike the double-valued Scale, AspectRatio
        /// and Shear, so a rotation can only hold whole values.
        /// </summary>
        private int _rotationX;
        private int _rotationY;
        private double _scale;
        /// <summary>
        /// _ratio backs AspectRatio, in the same way that _sizeLow and _sizeHigh back SizeRangeLow
        /// and SizeRangeHigh and _filter backs FeatureFilter.
        /// </summary>
        private double _ratio;
        private double _shear;
        private string _flip;
        private double _luminance;
        private double _contrast;
        private bool _isInvert;
        private int _density;
        private double _threshold;
        private double _precision;
        /// <summary>
        /// SizeRangeLow and SizeRangeHigh are set independently; nothing here keeps Low at or below
        /// High, so a range such as 5.0 to 2.0 is stored exactly as given.
        /// </summary>
        private double _sizeLow;
        private double _sizeHigh;
        private string _filter;

        /// <summary>
        /// [JsonProperty] makes Newtonsoft.Json read and write this property under its own name;
        /// the same attribute on each property below keeps every setting in the serialized form.
        /// </summary>
        [JsonProperty]
        public string NetworkModel
        {
            get
            {
                return _networkModel;
            }

            set
            {
                _networkModel = value;
                // RaisePropertyChanged runs after the field is written so that handlers reading
                // NetworkModel see the new value; every setter below uses the same order.
                RaisePropertyChanged(nameof(NetworkModel));
            }
        }

        [JsonProperty]
        public bool IsOriented
        {
            get
            {
                return _isOriented;
            }

            set
            {
                _isOriented = value;
                RaisePropertyChanged(nameof(IsOriented));
            }
        }

        [JsonProperty]
        public bool IsScaled
        {
            get
            {
                return _isScaled;
            }

            set
            {
                _isScaled = value;
                RaisePropertyChanged(nameof(IsScaled));
            }
        }

        /// <summary>
        /// ScaleMode, Border, MaskingMode, Flip and FeatureFilter are free text; any string,
        /// including null, is accepted and serialized unchanged.
        /// </summary>
        [JsonProperty]
        public string ScaleMode
        {
            get
            {
                return _scaleMode;
            }

            set
            {
                _scaleMode = value;
                RaisePropertyChanged(nameof(ScaleMode));
            }
        }

        [JsonProperty]
        public bool IsLegacy
        {
            get
            {
                return _isLegacy;
            }

            set
            {
                _isLegacy = value;
                RaisePropertyChanged(nameof(IsLegacy));
            }
        }

        [JsonProperty]
        public int FeatureSize
        {
            get
            {
                return _featureSize;
            }

            set
            {
                _featureSize = value;
                RaisePropertyChanged(nameof(FeatureSize));
            }
        }

        [JsonProperty]
        public int Detail
        {
            get
            {
                return _detail;
            }

            set
            {
                _detail = value;
                RaisePropertyChanged(nameof(Detail));
            }
        }

        [JsonProperty]
        public int ColorCh
        {
            get
            {
                return _ch;
            }

            set
            {
                _ch = value;
                RaisePropertyChanged(nameof(ColorCh));
            }
        }

        [JsonProperty]
        public string Border
        {
            get
            {
                return _border;
            }

            set
            {
                _border = value;
                RaisePropertyChanged(nameof(Border));
            }
        }

        [JsonProperty]
        public string MaskingMode
        {
            get
            {
                return _maskingMode;
            }

            set
            {
                _maskingMode = value;
                RaisePropertyChanged(nameof(MaskingMode));
            }
        }

        [JsonProperty]
        public int Epoch
        {
            get
            {
                return _epoch;
            }

            set
            {
                _epoch = value;
                RaisePropertyChanged(nameof(Epoch));
            }
        }

        [JsonProperty]
        public int RotationX
        {
            get
            {
                return _rotationX;
            }

            set
            {
                _rotationX = value;
                RaisePropertyChanged(nameof(RotationX));
            }
        }
        [JsonProperty]
        public int RotationY
        {
            get
            {
                return _rotationY;
            }

            set
            {
                _rotationY = value;
                RaisePropertyChanged(nameof(RotationY));
            }
        }

        [JsonProperty]
        public double Scale
        {
            get
            {
                return _scale;
            }

            set
            {
                _scale = value;
                RaisePropertyChanged(nameof(Scale));
            }
        }

        [JsonProperty]
        public double AspectRatio
        {
            get
            {
                return _ratio;
            }

            set
            {
                _ratio = value;
                RaisePropertyChanged(nameof(AspectRatio));
            }
        }

        [JsonProperty]
        public double Shear
        {
            get
            {
                return _shear;
            }

            set
            {
                _shear = value;
                RaisePropertyChanged(nameof(Shear));
            }
        }

        [JsonProperty]
        public string Flip
        {
            get
            {
                return _flip;
            }

            set
            {
                _flip = value;
                RaisePropertyChanged(nameof(Flip));
            }
        }

        [JsonProperty]
        public double Luminance
        {
            get
            {
                return _luminance;
            }

            set
            {
                _luminance = value;
                RaisePropertyChanged(nameof(Luminance));
            }
        }

        [JsonProperty]
        public double Contrast
        {
            get
            {
                return _contrast;
            }

            set
            {
                _contrast = value;
                RaisePropertyChanged(nameof(Contrast));
            }
        }

        [JsonProperty]
        public bool IsInvert
        {
            get
            {
                return _isInvert;
            }

            set
            {
                _isInvert = value;
                RaisePropertyChanged(nameof(IsInvert));
            }
        }

        [JsonProperty]
        public int Density
        {
            get
            {
                return _density;
            }

            set
            {
                _density = value;
                RaisePropertyChanged(nameof(Density));
            }
        }

        [JsonProperty]
        public double Threshold
        {
            get
            {
                return _threshold;
            }

            set
            {
                _threshold = value;
                RaisePropertyChanged(nameof(Threshold));
            }
        }

        [JsonProperty]
        public double Precision
        {
            get
            {
                return _precision;
            }

            set
            {
                _precision = value;
                RaisePropertyChanged(nameof(Precision));
            }
        }

        [JsonProperty]
        public double SizeRangeLow
        {
            get
            {
                return _sizeLow;
            }

            set
            {
                _sizeLow = value;
                RaisePropertyChanged(nameof(SizeRangeLow));
            }
        }

        [JsonProperty]
        public double SizeRangeHigh
        {
            get
            {
                return _sizeHigh;
            }

            set
            {
                _sizeHigh = value;
                RaisePropertyChanged(nameof(SizeRangeHigh));
            }
        }

        [JsonProperty]
        public string FeatureFilter
        {
            get
            {
                return _filter;
            }

            set
            {
                _filter = value;
                RaisePropertyChanged(nameof(FeatureFilter));
            }
        }

        /// <summary>
        /// Builds an independent copy. The object initializer runs each setter on the new instance,
        /// which raises PropertyChanged there before any handler can be attached, so the source
        /// receives no notifications.
        /// </summary>
        public BlueLocateToolParam Clone()
        {
            // Properties are listed here in a different order from their declarations. When adding
            // a property, add it here as well, or the clone keeps the default value (null, false
            // or 0).
            return new BlueLocateToolParam()
            {
                AspectRatio = AspectRatio,
                Border = Border,
                ColorCh = ColorCh,
                Contrast = Contrast,
                Density = Density,
                Detail = Detail,
                Epoch = Epoch,
                FeatureFilter = FeatureFilter,
                FeatureSize = FeatureSize,
                Flip = Flip,
                IsInvert = IsInvert,
                IsLegacy = IsLegacy,
                IsOriented = IsOriented,
                IsScaled = IsScaled,
                Luminance = Luminance,
                MaskingMode = MaskingMode,
                NetworkModel = NetworkModel,
                Precision = Precision,
                RotationX = RotationX,
                RotationY = RotationY,
                Scale = Scale,
                Shear = Shear,
                Threshold = Threshold,
                ScaleMode = ScaleMode,
                SizeRangeLow = SizeRangeLow,
                SizeRangeHigh = SizeRangeHigh,
            };
        }
    }
}
