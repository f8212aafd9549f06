/*
 * Observable settings object for the green focus tool, implementing IGreenToolFocusParam. Each
 * property reads and writes a private backing field and, on every assignment, raises
 * PropertyChanged with its own name through MVVM Light's ObservableObject so bound views refresh;
 * no setter checks ranges or compares with the old value. Field initializers supply the values a
 * new instance starts with, and Clone builds a separate instance carrying every current value.
 */
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using BeldeVia.Training.GUI.Tests.Interface;


namespace BeldeVia.Training.GUI.Tests.Model
{
    public class GreenFocusParam : ObservableObject, IGreenToolFocusParam
    {
        /// <summary>
        /// These three flags have no initializer and start false.
        /// </summary>
        private bool _isRandom;
        private bool _isIncremental;
        private bool _isLowPrecision;
        /// <summary>
        /// Backs NetworkModel; several fields are named differently from their properties (_ch for
        /// ColorCh, _aspect for AspectRatio, _lumi for Luminance), so search by property name when
        /// editing.
        /// </summary>
        private string _network = "Large";
        /// <summary>
        /// IsExclusive starts true, the only flag in this class that does.
        /// </summary>
        private bool _isExclusive = true;
        /// <summary>
        /// Integer defaults: FeatureSize 60, ColorCh 1, Epoch 50, and 0 for both rotations.
        /// </summary>
        private int _featureSize = 60;
        private int _ch = 1;
        private int _epoch = 50;
        private int _rotationX = 0;
        private int _rotationY = 0;

        /// <summary>
        /// Flip is free text starting as "None"; nothing here limits it to particular values.
        /// </summary>
        private string _flip = "None";

        /// <summary>
        /// Scale, aspect, shear, luminance and contrast start at 0.0, while density starts at 3.0
        /// and threshold at 0.5.
        /// </summary>
        private double _scale = 0.0;
        private double _aspect = 0.0;
        private double _shear = 0.0;
        private double _lumi = 0.0;
        private double _contrast = 0.0;
        private double _density = 3.0;
        private double _threshold = 0.5;

        /// <summary>
        /// Every property below follows one pattern: [JsonProperty] has Newtonsoft.Json write it
        /// under the property name, the getter returns the field, and the setter stores then
        /// notifies. Renaming a property therefore changes both the JSON key and the notified name.
        /// </summary>
        [JsonProperty]
        public bool IsRandom
        {
            get
            {
                return _isRandom;
            }
            set
            {
                _isRandom = value;
                RaisePropertyChanged(nameof(IsRandom));
            }
        }
        [JsonProperty]
        public bool IsIncremental
        {
            get
            {
                return _isIncremental;
            }
            set
            {
                _isIncremental = value;
                RaisePropertyChanged(nameof(IsIncremental));
            }
        }
        [JsonProperty]
        public bool IsLowPrecision
        {
            get
            {
                return _isLowPrecision;
            }
            set
            {
                _isLowPrecision = value;
                RaisePropertyChanged(nameof(IsLowPrecision));
            }
        }
        /// <summary>
        /// Starts as "Large" but accepts any string, null included.
        /// </summary>
        [JsonProperty]
        public string NetworkModel
        {
            get
            {
                return _network;
            }
            set
            {
                _network = value;
                RaisePropertyChanged(nameof(NetworkModel));
            }
        }
        [JsonProperty]
        public bool IsExclusive
        {
            get
            {
                return _isExclusive;
            }
            set
            {
                _isExclusive = value;
                RaisePropertyChanged(nameof(IsExclusive));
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
        /// <summary>
        /// RotationX and RotationY are ints, unlike the double-valued scale and shear below, so
        /// fractional rotations can't be stored.
        /// </summary>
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
                return _aspect;
            }
            set
            {
                _aspect = value;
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
                return _lumi;
            }
            set
            {
                _lumi = value;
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
        public double Density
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
        /// <summary>
        /// Threshold is a double here but an int in GreenHDMParam, so a value can't pass between
        /// the two tools without conversion.
        /// </summary>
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
        /// Copies all eighteen properties through their setters, so the new instance raises a
        /// PropertyChanged for each before anyone can subscribe. Every value is a bool, number or
        /// immutable string, so the copy shares no mutable state with the original. A property
        /// added to this class must be added here too, or clones keep the field default.
        /// </summary>
        public GreenFocusParam Clone()
        {
            return new GreenFocusParam()
            {
                IsRandom = IsRandom,
                IsIncremental = IsIncremental,
                IsLowPrecision = IsLowPrecision,
                NetworkModel = NetworkModel,
                IsExclusive = IsExclusive,
                FeatureSize = FeatureSize,
                ColorCh = ColorCh,
                Epoch = Epoch,
                RotationX = RotationX,
                RotationY = RotationY,
                Scale = Scale,
                AspectRatio = AspectRatio,
                Shear = Shear,
                Flip = Flip,
                Luminance = Luminance,
                Contrast = Contrast,
                Density = Density,
                Threshold = Threshold
            };
        }
    }
}
