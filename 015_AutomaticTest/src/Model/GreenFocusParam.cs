/*
 * Holds one set of training and augmentation settings as bindable properties that Json.NET writes
 * and reads, and can produce an independent copy of itself. Each setter stores the value and then
 * raises PropertyChanged through the MvvmLight base so bound views refresh. No setter validates or
 * clamps its input, so any int, double or string, including null, is kept as given. Clone builds a
 * fresh instance through the same setters, so a caller can edit the copy without touching the
 * original.
 */
using AutomaticTest.Interface;
using Newtonsoft.Json;

namespace AutomaticTest.Model
{
    /// <summary>
    /// Several settings start with non-zero defaults: network, exclusivity, feature size, channel
    /// count, epochs, flip, density and threshold. Every other field begins as false or zero until
    /// it is set in code or read from JSON.
    /// </summary>
    public class GreenFocusParam : GalaSoft.MvvmLight.ObservableObject, IGreenToolFocusParam
    {
        private bool _isRandom;
        private bool _isIncremental;
        private bool _isLowPrecision;
        /// <summary>
        /// The text defaults "Large" and "None" are only starting values; the setters accept any
        /// string in their place, including null.
        /// </summary>
        private string _network = "Large";
        private bool _isExclusive = true;
        private int _featureSize = 60;
        private int _ch = 1;
        private int _epoch = 50;
        private int _rotationX;
        private int _rotationY;
        private double _scale;
        private double _aspect;
        private double _shear;
        private string _flip = "None";
        private double _lumi;
        private double _contrast;
        private double _density = 3d;
        private double _threshold = 0.5;

        /// <summary>
        /// [JsonProperty] has Json.NET write and read this member under its property name, so
        /// renaming the property changes the key, and values saved under the old key no longer
        /// reach it when read back.
        /// </summary>
        [JsonProperty]
        public bool IsRandom
        {
            get => _isRandom;
            set
            {
                _isRandom = value;
                // Notification fires on every assignment, even when the new value equals the old
                // one, so listeners get a change event each time a value is written.
                RaisePropertyChanged(nameof(IsRandom));
            }
        }

        [JsonProperty]
        public bool IsIncremental
        {
            get => _isIncremental;
            set
            {
                _isIncremental = value;
                RaisePropertyChanged(nameof(IsIncremental));
            }
        }

        [JsonProperty]
        public bool IsLowPrecision
        {
            get => _isLowPrecision;
            set
            {
                _isLowPrecision = value;
                RaisePropertyChanged(nameof(IsLowPrecision));
            }
        }

        [JsonProperty]
        public string NetworkModel
        {
            get => _network;
            set
            {
                _network = value;
                RaisePropertyChanged(nameof(NetworkModel));
            }
        }

        [JsonProperty]
        public bool IsExclusive
        {
            get => _isExclusive;
            set
            {
                _isExclusive = value;
                RaisePropertyChanged(nameof(IsExclusive));
            }
        }

        [JsonProperty]
        public int FeatureSize
        {
            // With no bounds applied here, a zero or negative size is stored exactly like the
            // default of 60.
            get => _featureSize;
            set
            {
                _featureSize = value;
                RaisePropertyChanged(nameof(FeatureSize));
            }
        }


        [JsonProperty]
        public int ColorCh
        {
            get => _ch;
            set
            {
                _ch = value;
                RaisePropertyChanged(nameof(ColorCh));
            }
        }

        [JsonProperty]
        public int Epoch
        {
            get => _epoch;
            set
            {
                _epoch = value;
                RaisePropertyChanged(nameof(Epoch));
            }
        }

        [JsonProperty]
        public int RotationX
        {
            get => _rotationX;
            set
            {
                _rotationX = value;
                RaisePropertyChanged(nameof(RotationX));
            }
        }

        [JsonProperty]
        public int RotationY
        {
            get => _rotationY;
            set
            {
                _rotationY = value;
                RaisePropertyChanged(nameof(RotationY));
            }
        }

        [JsonProperty]
        public double Scale
        {
            get => _scale;
            set
            {
                _scale = value;
                RaisePropertyChanged(nameof(Scale));
            }
        }

        [JsonProperty]
        public double AspectRatio
        {
            get => _aspect;
            set
            {
                _aspect = value;
                RaisePropertyChanged(nameof(AspectRatio));
            }
        }

        [JsonProperty]
        public double Shear
        {
            get => _shear;
            set
            {
                _shear = value;
                RaisePropertyChanged(nameof(Shear));
            }
        }

        [JsonProperty]
        public string Flip
        {
            get => _flip;
            set
            {
                _flip = value;
                RaisePropertyChanged(nameof(Flip));
            }
        }

        [JsonProperty]
        public double Luminance
        {
            get => _lumi;
            set
            {
                _lumi = value;
                RaisePropertyChanged(nameof(Luminance));
            }
        }

        [JsonProperty]
        public double Contrast
        {
            get => _contrast;
            set
            {
                _contrast = value;
                RaisePropertyChanged(nameof(Contrast));
            }
        }

        [JsonProperty]
        public double Density
        {
            get => _density;
            set
            {
                _density = value;
                RaisePropertyChanged(nameof(Density));
            }
        }

        [JsonProperty]
        public double Threshold
        {
            get => _threshold;
            set
            {
                _threshold = value;
                RaisePropertyChanged(nameof(Threshold));
            }
        }

        /// <summary>
        /// Copies all eighteen settings into a new object. Every member is a value type or an
        /// immutable string, so a member-by-member copy leaves the two objects with no editable
        /// state in common. The copy raises PropertyChanged for each property while it is being
        /// initialised, but no handler can be attached to it yet. A property added to the class
        /// must also be listed here; otherwise the clone keeps that field's default (for example 60
        /// for FeatureSize) instead of the source's value.
        /// </summary>
        public GreenFocusParam Clone()
        {
            return new GreenFocusParam
            {
                IsRandom = this.IsRandom,
                IsIncremental = this.IsIncremental,
                IsLowPrecision = this.IsLowPrecision,
                NetworkModel = this.NetworkModel,
                IsExclusive = this.IsExclusive,
                FeatureSize = this.FeatureSize,
                ColorCh =this.ColorCh,
                Epoch = this.Epoch,
                RotationX = this.RotationX,
                RotationY = this.RotationY,
                Scale = this.Scale,
                AspectRatio = this.AspectRatio,
                Shear = this.Shear,
                Flip = this.Flip,
                Luminance = this.Luminance,
                Contrast = this.Contrast,
                Density = this.Density,
                Threshold = this.Threshold,
            };
        }
    }
}
