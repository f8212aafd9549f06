/*
 * Holds the parameter set of a read tool as bindable, JSON-serializable state. It covers feature
 * size, polarity, border and masking text, numeric values for epoch, aspect ratio, shear,
 * luminance, contrast, density and threshold, an inversion flag, and low and high bounds for angle
 * and size. Each setter writes its field and then raises PropertyChanged under the property's
 * name, without comparing to the old value or checking ranges. Clone copies all seventeen
 * properties into a new instance; every member is a string or value type, so nothing mutable is
 * shared.
 */
using AutomaticTest.Interface;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;

namespace AutomaticTest.Model
{
    public class BlueReadToolParam : ObservableObject, IBlueReadToolParam
    {
        private int _featureSize;
        private string _polarity;
        private string _border;
        /// <summary>
        /// _masking backs MaskingMode, _ratio backs AspectRatio, _low and _high back AngleRangeLow
        /// and AngleRangeHigh, and _filter backs FeatureFilter; the field and property names
        /// differ.
        /// </summary>
        private string _masking;
        private int _epoch;
        private double _ratio;
        private double _shear;
        private double _luminance;
        private double _contrast;
        private bool _isInvert;
        private int _density;
        private double _threshold;
        /// <summary>
        /// The angle bounds are ints while the size bounds are doubles, so the angle limits hold
        /// only whole values; for example, 10.5 cannot be kept.
        /// </summary>
        private int _low;
        private int _high;
        private double _sizeLow;
        private double _sizeHigh;
        private string _filter;

        /// <summary>
        /// Every property carries [JsonProperty], so Newtonsoft.Json writes and reads it under the
        /// property's own name.
        /// </summary>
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
                // The event is raised after the write so that handlers see the new value, and it
                // fires even when the same value is assigned again.
                RaisePropertyChanged(nameof(FeatureSize));
            }
        }

        [JsonProperty]
        public string Polarity
        {
            get
            {
                return _polarity;
            }

            set
            {
                _polarity = value;
                RaisePropertyChanged(nameof(Polarity));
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
                return _masking;
            }

            set
            {
                _masking = value;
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

        /// <summary>
        /// AngleRangeLow and AngleRangeHigh are independent, as are SizeRangeLow and SizeRangeHigh;
        /// nothing here keeps Low at or below High, so a pair such as 30 and -30 is stored as
        /// given.
        /// </summary>
        [JsonProperty]
        public int AngleRangeLow
        {
            get
            {
                return _low;
            }

            set
            {
                _low = value;
                RaisePropertyChanged(nameof(AngleRangeLow));
            }
        }

        [JsonProperty]
        public int AngleRangeHigh
        {
            get
            {
                return _high;
            }

            set
            {
                _high = value;
                RaisePropertyChanged(nameof(AngleRangeHigh));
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
        /// Returns a copy for independent editing. The object initializer calls each setter on the
        /// new object, so PropertyChanged fires there before any handler is attached.
        /// </summary>
        public BlueReadToolParam Clone()
        {
            // Properties appear here in a different order from the declarations; a new property
            // must be added here too, or clones fall back to null, false or 0.
            return new BlueReadToolParam()
            {
                FeatureFilter = FeatureFilter,
                AngleRangeHigh = AngleRangeHigh,
                AngleRangeLow = AngleRangeLow,
                AspectRatio = AspectRatio,
                Border = Border,
                Contrast = Contrast,
                Density = Density,
                Epoch = Epoch,
                FeatureSize = FeatureSize,
                IsInvert = IsInvert,
                Luminance = Luminance,
                MaskingMode = MaskingMode,
                Polarity = Polarity,
                Shear = Shear,
                SizeRangeHigh = SizeRangeHigh,
                SizeRangeLow = SizeRangeLow,
                Threshold = Threshold,
            };
        }
    }
}
