/*
 * Bindable, Json-serialized training settings. They cover a network choice, size options and epoch
 * count, a group of augmentation amounts (rotation, scale, aspect, shear, flip, luminance,
 * contrast), density and threshold, and a separately grouped capacity and pass count. Each setter
 * stores its value and raises PropertyChanged under the property name. There is no explicit
 * constructor, so a new instance takes its defaults from the field initializers; Clone starts from
 * those defaults and overwrites all twenty-two properties.
 */
using System;
using BeldeVia.Training.GUI.Tests.Interface;
using Newtonsoft.Json;

namespace BeldeVia.Training.GUI.Tests.Model
{
    public class RedFocusParam : GalaSoft.MvvmLight.ObservableObject, IRedToolFocusParam
    {
        #region Random Mode
        /// <summary>
        /// Fields without an initializer (IsRandom, Mode, IsIncremental) start at the type default,
        /// false or null.
        /// </summary>
        private bool _isRandom;
        private string _mode;
        private bool _isIncremental;
        private bool _isLowPrecision = false;
        /// <summary>
        /// Default network name. It is exposed as NetworkModel, so JSON and bindings use that name,
        /// not the field's.
        /// </summary>
        private string _network = "Large";
        private bool _isExclusive = true;
        /// <summary>
        /// Defaults here, such as FeatureSize 60, ColorCh 1, Epoch 50, Density 3 and Threshold 0.5,
        /// are what a freshly created or deserialized instance holds for any property the JSON
        /// omits.
        /// </summary>
        private int _featureSize = 60;
        private int _ch = 1;
        private int _epoch = 50;
        /// <summary>
        /// Augmentation amounts start at zero and Flip starts as "None". This class applies no
        /// range check, so any int or double is kept as given.
        /// </summary>
        private int _rotationX = 0;
        private int _rotationY = 0;
        private double _scale = 0;
        private double _aspect = 0;
        private double _shear = 0;
        private string _flip = "None";
        private double _lumi = 0;
        private double _contrast = 0;
        private double _density = 3;
        private double _threshold = 0.5;
        #endregion
        #region unique Mode
        /// <summary>
        /// Capacity starts null, TrainingPasses starts at 0 and IsSimpleRegion starts false.
        /// </summary>
        private string _capa;
        private int _trainingPass;
        private bool _isSimpleRegion = false;
        #endregion

        [JsonProperty]
        public bool IsRandom
        {
            set { _isRandom = value; RaisePropertyChanged("IsRandom"); }
            get { return _isRandom; }
        }

        [JsonProperty]
        public string Mode
        {
            set { _mode = value; RaisePropertyChanged("Mode"); }
            get { return _mode; }
        }

        [JsonProperty]
        public bool IsIncremental
        {
            set { _isIncremental = value; RaisePropertyChanged("IsIncremental"); }
            get { return _isIncremental; }
        }

        [JsonProperty]
        public bool IsLowPrecision
        {
            set { _isLowPrecision = value; RaisePropertyChanged("IsLowPrecision"); }
            get { return _isLowPrecision; }
        }

        [JsonProperty]
        public string NetworkModel
        {
            set { _network = value; RaisePropertyChanged("NetworkModel"); }
            get { return _network; }
        }

        [JsonProperty]
        public bool IsExclusive
        {
            set { _isExclusive = value; RaisePropertyChanged("IsExclusive"); }
            get { return _isExclusive; }
        }

        [JsonProperty]
        public int FeatureSize
        {
            set { _featureSize = value; RaisePropertyChanged("FeatureSize"); }
            get { return _featureSize; }
        }

        /// <summary>
        /// Backed by _ch; the property name, not the field name, is what JSON and PropertyChanged
        /// carry.
        /// </summary>
        [JsonProperty]
        public int ColorCh
        {
            set { _ch = value; RaisePropertyChanged("ColorCh"); }
            get { return _ch; }
        }

        [JsonProperty]
        public int Epoch
        {
            set { _epoch = value; RaisePropertyChanged("Epoch"); }
            get { return _epoch; }
        }

        [JsonProperty]
        public int RotationX
        {
            set { _rotationX = value; RaisePropertyChanged("RotationX"); }
            get { return _rotationX; }
        }

        [JsonProperty]
        public int RotationY
        {
            set { _rotationY = value; RaisePropertyChanged("RotationY"); }
            get { return _rotationY; }
        }

        [JsonProperty]
        public double Scale
        {
            set { _scale = value; RaisePropertyChanged("Scale"); }
            get { return _scale; }
        }

        [JsonProperty]
        public double AspectRatio
        {
            set { _aspect = value; RaisePropertyChanged("AspectRatio"); }
            get { return _aspect; }
        }

        [JsonProperty]
        public double Shear
        {
            set { _shear = value; RaisePropertyChanged("Shear"); }
            get { return _shear; }
        }

        [JsonProperty]
        public string Flip
        {
            set { _flip = value; RaisePropertyChanged("Flip"); }
            get { return _flip; }
        }

        [JsonProperty]
        public double Luminance
        {
            set { _lumi = value; RaisePropertyChanged("Luminance"); }
            get { return _lumi; }
        }

        [JsonProperty]
        public double Contrast
        {
            set { _contrast = value; RaisePropertyChanged("Contrast"); }
            get { return _contrast; }
        }

        [JsonProperty]
        public double Density
        {
            set { _density = value; RaisePropertyChanged("Density"); }
            get { return _density; }
        }

        [JsonProperty]
        public double Threshold
        {
            set { _threshold = value; RaisePropertyChanged("Threshold"); }
            get { return _threshold; }
        }

        [JsonProperty]
        public string Capacity
        {
            set { _capa = value; RaisePropertyChanged("Capacity"); }
            get { return _capa; }
        }

        [JsonProperty]
        public int TrainingPasses
        {
            set { _trainingPass = value; RaisePropertyChanged("TrainingPasses"); }
            get { return _trainingPass; }
        }

        [JsonProperty]
        public bool IsSimpleRegion
        {
            set { _isSimpleRegion = value; RaisePropertyChanged("IsSimpleRegion"); }
            get { return _isSimpleRegion; }
        }
        

        /// <summary>
        /// Flat copy of all twenty-two properties. Every value is a number, bool or immutable
        /// string, so the clone shares nothing mutable. A property left out here would come back at
        /// its field default (for example Epoch 50) rather than the source's value.
        /// </summary>
        public RedFocusParam Clone()
        {
            return new RedFocusParam()
            {
                IsRandom = this.IsRandom,
                Mode = this.Mode,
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
                TrainingPasses  = this.TrainingPasses,
                IsSimpleRegion = this.IsSimpleRegion
            };
        }
    }
}
