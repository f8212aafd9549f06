/*
 * Bindable, Json-serialized settings for a training run together with a list of checkable
 * augmentation entries. Each entry pairs an enum value with an IsChecked flag, and
 * StringEnumConverter writes the enum to JSON as its member name. The settings object holds the
 * list in Augs, and Clone rebuilds that list entry by entry, so a copy's checks can be toggled
 * without touching the source.
 */
using BeldeVia.Training.GUI.Tests.Interface;
using Newtonsoft.Json;
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Converters;

namespace BeldeVia.Training.GUI.Tests.Model
{
    /// <summary>
    /// One entry of the Augs list. It has no Clone, so RedHDMParam.Clone copies its two values
    /// inline.
    /// </summary>
    public class GreenHDMAug : GalaSoft.MvvmLight.ObservableObject
    {
        GreenHDMPerturbation _name;
        bool _isChecked;

        /// <summary>
        /// StringEnumConverter stores the member's name instead of its number. Renaming an enum
        /// member therefore changes the stored text, and JSON holding the old name no longer
        /// matches.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public GreenHDMPerturbation Name
        {
            set { _name = value; RaisePropertyChanged("Name"); }
            get { return _name; }
        }

        [JsonProperty]
        public bool IsChecked
        {
            set { _isChecked = value; RaisePropertyChanged("IsChecked"); }
            get { return _isChecked; }
        }
    }


    public class RedHDMParam : GalaSoft.MvvmLight.ObservableObject, IRedToolHDMParam
    {
        private bool _random;
        private string _model;
        /// <summary>
        /// Integer settings start at 0. LowThreshold, HighThreshold and IsOptimized take the type
        /// defaults (0, 0, false), and NetworkModel and RegionFilter start null.
        /// </summary>
        private int _epoch = 0;
        private int _minEpoch = 0;
        private int _patience = 0;
        private int _ratio = 0;
        private double _low;
        private double _high;
        private string _regionFilter;
        private int _maxDownSize = 0;
        private bool _isSmoothing = false;
        private bool _isOptimized;
        /// <summary>
        /// Null until assigned, since no constructor creates it.
        /// </summary>
        private ObservableCollection<GreenHDMAug> _augs;

        [JsonProperty]
        public bool IsRandom
        {
            set { _random = value; RaisePropertyChanged("IsRandom"); }
            get { return _random; }
        }

        [JsonProperty]
        public string NetworkModel
        {
            set { _model = value; RaisePropertyChanged("NetworkModel"); }
            get { return _model; }
        }

        [JsonProperty]
        public int Epoch
        {
            set { _epoch = value; RaisePropertyChanged("Epoch"); }
            get { return _epoch; }
        }

        [JsonProperty]
        public int MinEpoch
        {
            set { _minEpoch = value; RaisePropertyChanged("MinEpoch"); }
            get { return _minEpoch; }
        }

        [JsonProperty]
        public int Patience
        {
            set { _patience = value; RaisePropertyChanged("Patience"); }
            get { return _patience; }
        }

        [JsonProperty]
        public int Ratio
        {
            set { _ratio = value; RaisePropertyChanged("Ratio"); }
            get { return _ratio; }
        }

        [JsonProperty]
        public double LowThreshold
        {
            set { _low = value; RaisePropertyChanged("LowThreshold"); }
            get { return _low; }
        }

        [JsonProperty]
        public double HighThreshold
        {
            set { _high = value; RaisePropertyChanged("HighThreshold"); }
            get { return _high; }
        }

        [JsonProperty]
        public string RegionFilter
        {
            set { _regionFilter = value; RaisePropertyChanged("RegionFilter"); }
            get { return _regionFilter; }
        }

        [JsonProperty]
        public int MaxDownSize
        {
            set { _maxDownSize = value; RaisePropertyChanged("MaxDownSize"); }
            get { return _maxDownSize; }
        }

        [JsonProperty]
        public bool IsSmoothing
        {
            set { _isSmoothing = value; RaisePropertyChanged("IsSmoothing"); }
            get { return _isSmoothing; }
        }

        [JsonProperty]
        public bool IsOptimized
        {
            set { _isOptimized = value; RaisePropertyChanged("IsOptimized"); }
            get { return _isOptimized; }
        }

        [JsonProperty]
        public ObservableCollection<GreenHDMAug> Augs
        {
            set { _augs = value; RaisePropertyChanged("Augs"); }
            get { return _augs; }
        }

        /// <summary>
        /// Deep copy of Augs: each entry becomes a new GreenHDMAug with the same Name and
        /// IsChecked, and a null Augs clones to an empty list. The other twelve properties are
        /// numbers, bools or strings, copied by value or by immutable reference.
        /// </summary>
        public RedHDMParam Clone()
        {
            ObservableCollection<GreenHDMAug> augs = new ObservableCollection<GreenHDMAug>();
            if (this.Augs != null)
            {
                foreach (var item in this.Augs)
                {
                    augs.Add(new GreenHDMAug()
                    {
                        Name = item.Name,
                        IsChecked = item.IsChecked
                    });
                }
            }

            return new RedHDMParam()
            {
                Augs = augs,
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
                RegionFilter = this.RegionFilter
            };
        }
    }
}
