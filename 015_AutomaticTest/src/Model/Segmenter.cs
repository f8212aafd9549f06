/*
 * Defines the settings for two training setups as bindable objects that Json.NET serialises, plus
 * a small item type that pairs an augmentation kind with a checked flag. RedHDMParam holds numeric
 * and text training options and a collection of those items. RedFocusParam holds a longer flat
 * list of training and augmentation values, several with non-zero defaults. Every setter stores
 * its value and raises PropertyChanged through the MvvmLight base, with no validation. Each
 * parameter class offers Clone, which returns a new object, including fresh copies of any list
 * items, whose state can change without affecting the source.
 */
using AutomaticTest.Interface;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.ObjectModel;

namespace AutomaticTest.Model
{
    /// <summary>
    /// One entry of an augmentation list: which GreenHDMPerturbation it names and whether it is
    /// selected.
    /// </summary>
    public class GreenHDMAug : GalaSoft.MvvmLight.ObservableObject
    {
        private GreenHDMPerturbation _name;
        private bool _isChecked;

        /// <summary>
        /// StringEnumConverter makes Json.NET write the enum member's name instead of its number.
        /// Stored data therefore survives a reordering of GreenHDMPerturbation, but a renamed
        /// member will not map back when older data is read.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public GreenHDMPerturbation Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        [JsonProperty]
        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
                RaisePropertyChanged(nameof(IsChecked));
            }
        }
    }

    /// <summary>
    /// Has no field initialisers, so a new instance starts with every number at zero, every string
    /// and Augs at null, and every flag false. Any other starting values must come from the caller
    /// or from JSON.
    /// </summary>
    public class RedHDMParam : GalaSoft.MvvmLight.ObservableObject, IRedToolHDMParam
    {
        private bool _random;
        private string _model;
        private int _epoch;
        /// <summary>
        /// MinEpoch is not compared with Epoch anywhere in this class, so it may be set above it.
        /// </summary>
        private int _minEpoch;
        private int _patience;
        private int _ratio;
        /// <summary>
        /// LowThreshold and HighThreshold are stored independently; nothing here keeps the low
        /// value below the high one.
        /// </summary>
        private double _low;
        private double _high;
        private string _regionFilter;
        /// <summary>
        /// PatchSize is kept as text rather than a number, so the class accepts any string,
        /// including null, without parsing it.
        /// </summary>
        private string _patchSize;
        private int _maxDownSize;
        private int _stride;
        private bool _isSmoothing;
        private bool _isOptimized;
        private ObservableCollection<GreenHDMAug> _augs;

        [JsonProperty]
        public bool IsRandom
        {
            get => _random;
            set
            {
                _random = value;
                RaisePropertyChanged(nameof(IsRandom));
            }
        }

        [JsonProperty]
        public string NetworkModel
        {
            get => _model;
            set
            {
                _model = value;
                RaisePropertyChanged(nameof(NetworkModel));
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
        public int MinEpoch
        {
            get => _minEpoch;
            set
            {
                _minEpoch = value;
                RaisePropertyChanged(nameof(MinEpoch));
            }
        }

        [JsonProperty]
        public int Patience
        {
            get => _patience;
            set
            {
                _patience = value;
                RaisePropertyChanged(nameof(Patience));
            }
        }

        [JsonProperty]
        public int Ratio
        {
            get => _ratio;
            set
            {
                _ratio = value;
                RaisePropertyChanged(nameof(Ratio));
            }
        }

        [JsonProperty]
        public double LowThreshold
        {
            get => _low;
            set
            {
                _low = value;
                RaisePropertyChanged(nameof(LowThreshold));
            }
        }

        [JsonProperty]
        public double HighThreshold
        {
            get => _high;
            set
            {
                _high = value;
                RaisePropertyChanged(nameof(HighThreshold));
            }
        }

        [JsonProperty]
        public string RegionFilter
        {
            get => _regionFilter;
            set
            {
                _regionFilter = value;
                RaisePropertyChanged(nameof(RegionFilter));
            }
        }

        [JsonProperty]
        public string PatchSize
        {
            get => _patchSize;
            set
            {
                _patchSize = value;
                RaisePropertyChanged(nameof(PatchSize));
            }
        }

        [JsonProperty]
        public int MaxDownSize
        {
            get => _maxDownSize;
            set
            {
                _maxDownSize = value;
                RaisePropertyChanged(nameof(MaxDownSize));
            }
        }

        [JsonProperty]
        public int Stride
        {
            get => _stride;
            set
            {
                _stride = value;
                RaisePropertyChanged(nameof(Stride));
            }
        }

        [JsonProperty]
        public bool IsSmoothing
        {
            get => _isSmoothing;
            set
            {
                _isSmoothing = value;
                RaisePropertyChanged(nameof(IsSmoothing));
            }
        }

        [JsonProperty]
        public bool IsOptimized
        {
            get => _isOptimized;
            set
            {
                _isOptimized = value;
                RaisePropertyChanged(nameof(IsOptimized));
            }
        }

        /// <summary>
        /// Swapping the whole collection raises Augs. Toggling an entry's IsChecked raises only
        /// that entry's PropertyChanged, and adding or removing entries raises CollectionChanged on
        /// the collection.
        /// </summary>
        [JsonProperty]
        public ObservableCollection<GreenHDMAug> Augs
        {
            get => _augs;
            set
            {
                _augs = value;
                RaisePropertyChanged(nameof(Augs));
            }
        }

        /// <summary>
        /// Rebuilds the augmentation list item by item, so the clone never shares a GreenHDMAug
        /// with the source and toggling IsChecked on a cloned item leaves the original unchanged. A
        /// null Augs becomes an empty collection, so the result always has a non-null Augs even
        /// though a new RedHDMParam starts with null.
        /// </summary>
        public RedHDMParam Clone()
        {
            ObservableCollection<GreenHDMAug> newAugs = new ObservableCollection<GreenHDMAug>();
            if (Augs != null)
                foreach (var aug in Augs)
                {
                    newAugs.Add(new GreenHDMAug { Name = aug.Name, IsChecked = aug.IsChecked });
                }
            // The other fourteen members are value types or immutable strings and are copied
            // directly. A property added to the class must be listed here too, or the clone keeps
            // zero, null or false for it.
            return new RedHDMParam
            {
                Augs = newAugs,
                Epoch = this.Epoch,
                IsRandom = this.IsRandom,
                Ratio = this.Ratio,
                LowThreshold = this.LowThreshold,
                HighThreshold = this.HighThreshold,
                Patience = this.Patience,
                MinEpoch = this.MinEpoch,
                NetworkModel = this.NetworkModel,
                IsOptimized = this.IsOptimized,
                IsSmoothing = this.IsSmoothing,
                MaxDownSize = this.MaxDownSize,
                RegionFilter = this.RegionFilter,
                PatchSize = this.PatchSize,
                Stride = this.Stride
            };
        }
    }

    /// <summary>
    /// Carries the same members and defaults as GreenFocusParam, plus Mode, Capacity,
    /// TrainingPasses and IsSimpleRegion, which start at null, null, zero and false.
    /// </summary>
    public class RedFocusParam : GalaSoft.MvvmLight.ObservableObject, IRedToolFocusParam
    {
        private bool _isRandom;
        private string _mode;
        private bool _isIncremental;
        private bool _isLowPrecision;
        /// <summary>
        /// The non-zero defaults are network "Large", exclusivity on, feature size 60, one channel,
        /// 50 epochs, flip "None", density 3 and threshold 0.5. Clone overwrites all of them, and
        /// JSON reading overwrites each one whose key is present.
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
        private string _capa;
        private int _trainingPass;
        private bool _isSimpleRegion;

        /// <summary>
        /// Each [JsonProperty] member is written and read under its property name, so a renamed
        /// property will not pick up values saved under the old name.
        /// </summary>
        [JsonProperty]
        public bool IsRandom
        {
            get => _isRandom;
            set
            {
                // The setter notifies on every assignment, even when the value is unchanged, so
                // bindings re-read the value each time it is written.
                _isRandom = value;
                RaisePropertyChanged(nameof(IsRandom));
            }
        }

        [JsonProperty]
        public string Mode
        {
            get => _mode;
            set
            {
                _mode = value;
                RaisePropertyChanged(nameof(Mode));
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
        /// Capacity is held as text, not a number, so no range applies to it here.
        /// </summary>
        [JsonProperty]
        public string Capacity
        {
            get => _capa;
            set
            {
                _capa = value;
                RaisePropertyChanged(nameof(Capacity));
            }
        }

        /// <summary>
        /// Any int is stored as is, including zero or a negative count; no check is made in this
        /// class.
        /// </summary>
        [JsonProperty]
        public int TrainingPasses
        {
            get => _trainingPass;
            set
            {
                _trainingPass = value;
                RaisePropertyChanged(nameof(TrainingPasses));
            }
        }
        [JsonProperty]
        public bool IsSimpleRegion
        {
            get => _isSimpleRegion;
            set
            {
                _isSimpleRegion = value;
                RaisePropertyChanged(nameof(IsSimpleRegion));
            }
        }

        /// <summary>
        /// Copies all twenty-two values into a new instance through the setters. Every member is a
        /// value type or an immutable string, so this flat copy leaves no editable state shared. If
        /// a new property were left out here, the clone would fall back to the field default, such
        /// as 50 for Epoch or 0.5 for Threshold, instead of taking the source's value.
        /// </summary>
        public RedFocusParam Clone()
        {
            return new RedFocusParam
            {
                IsRandom = this.IsRandom,
                Mode=this.Mode,
                IsIncremental = this.IsIncremental,
                IsLowPrecision = this.IsLowPrecision,
                NetworkModel = this.NetworkModel,
                IsExclusive = this.IsExclusive,
                FeatureSize = this.FeatureSize,
                ColorCh = this.ColorCh,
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
                Capacity = this.Capacity,
                TrainingPasses = this.TrainingPasses,
                IsSimpleRegion=this.IsSimpleRegion,
            };
        }
    }
}
