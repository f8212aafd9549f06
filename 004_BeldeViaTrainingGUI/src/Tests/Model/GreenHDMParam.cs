/*
 * Observable settings object for the green HDM tool, implementing IGreenToolHDMParam. Each
 * one-line property stores into its backing field and raises PropertyChanged on every assignment.
 * Clone rebuilds the augmentation list from new GreenHDMAug objects, so toggling IsChecked on a
 * copy leaves the original alone.
 */
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using BeldeVia.Training.GUI.Tests.Interface;

namespace BeldeVia.Training.GUI.Tests.Model
{
    public class GreenHDMParam : ObservableObject, IGreenToolHDMParam
    {
        /// <summary>
        /// No initializers: a new instance starts with false flags, zero counts, and null
        /// NetworkModel and Augs.
        /// </summary>
        private bool _random;
        private string _model;
        private int _epoch;
        private int _minEpoch;
        private int _patience;
        private int _ratio;
        private int _threshold;
        private bool _heatMap;
        private ObservableCollection<GreenHDMAug> _augs;
        [JsonProperty]
        public bool IsRandom { get { return _random; } set { _random = value; RaisePropertyChanged(nameof(IsRandom)); } }
        [JsonProperty]
        public string NetworkModel { get { return _model; } set { _model = value; RaisePropertyChanged(nameof(NetworkModel)); } }
        [JsonProperty]
        public int Epoch { get { return _epoch; } set { _epoch = value; RaisePropertyChanged(nameof(Epoch)); } }
        [JsonProperty]
        public int MinEpoch { get { return _minEpoch; } set { _minEpoch = value; RaisePropertyChanged(nameof(MinEpoch)); } }
        [JsonProperty]
        public int Patience { get { return _patience; } set { _patience = value; RaisePropertyChanged(nameof(Patience)); } }
        [JsonProperty]
        public int Ratio { get { return _ratio; } set { _ratio = value; RaisePropertyChanged(nameof(Ratio)); } }
        [JsonProperty]
        public int Threshold { get { return _threshold; } set { _threshold = value; RaisePropertyChanged(nameof(Threshold)); } }
        [JsonProperty]
        public bool HeatMap { get { return _heatMap; } set { _heatMap = value; RaisePropertyChanged(nameof(HeatMap)); } }
        [JsonProperty]
        public ObservableCollection<GreenHDMAug> Augs { get { return _augs; } set { _augs = value; RaisePropertyChanged(nameof(Augs)); } }

        /// <summary>
        /// Builds each new GreenHDMAug from Name and IsChecked only, so any other GreenHDMAug
        /// member keeps its default in the copy; a null Augs gives the copy an empty collection.
        /// </summary>
        public GreenHDMParam Clone()
        {
            ObservableCollection<GreenHDMAug> grenAugs = new ObservableCollection<GreenHDMAug>();
            if (Augs != null)
            {
                foreach (GreenHDMAug aug in Augs)
                {
                    grenAugs.Add(new GreenHDMAug() { Name = aug.Name, IsChecked = aug.IsChecked });
                }
            }
            // The remaining values are copied by value, and the assignment order has no effect
            // since no setter reads another property.
            return new GreenHDMParam()
            {
                HeatMap = HeatMap,
                Augs = grenAugs,
                Epoch = Epoch,
                IsRandom = IsRandom,
                Ratio = Ratio,
                Threshold = Threshold,
                Patience = Patience,
                MinEpoch = MinEpoch,
                NetworkModel = NetworkModel
            };
        }
    }
}
