/*
 * Bindable, Json-serialized training options. They hold flags with a wait time, source flags with
 * a ratio, names of added, removed and changed sets, view flags, a color string and a list of set
 * entries. SetInfo entries are plain auto-properties with no change notification, so editing an
 * entry's fields raises nothing. Only replacing SetList, or adding and removing entries through
 * the ObservableCollection, is observable. Clone rebuilds the set list entry by entry and copies
 * the other thirteen values directly.
 */
using BeldeVia.Training.GUI.Tests.Interface;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace BeldeVia.Training.GUI.Tests.Model
{
    /// <summary>
    /// Plain entry without PropertyChanged, so bindings to its fields won't refresh when code
    /// changes them. TrainParam.Clone copies its three values inline, so a property added here must
    /// be added there too.
    /// </summary>
    public class SetInfo
    {
        [JsonProperty]
        public string SetName { set; get; }

        [JsonProperty]
        public bool IsChecked { set; get; }

        [JsonProperty]
        public bool IsUsingTrainSet { set; get; }
    }

    public class TrainParam : GalaSoft.MvvmLight.ObservableObject, ITrainParam
    {
        /// <summary>
        /// IsCompletedTrain is the only option that starts true. The other flags start false,
        /// WaitTime starts at 0, Ratio at 0.0, and the strings and SetList at null.
        /// </summary>
        private bool _isCompletedTrain = true;
        private bool _isWaitMinutesTrain = false;
        private int _waitTime = 0;
        private bool _isFromAll = false;
        private bool _isFromSets = false;
        private double _ratio;
        private string _addedSetName;
        private string _removedSetName;
        private string _changedSetName;
        /// <summary>
        /// No constructor creates this list, so it is null on a new instance until it is assigned
        /// or deserialized.
        /// </summary>
        private ObservableCollection<SetInfo> _setList;
        private bool _isCurrentView = false;
        private bool _isMultiViews = false;
        private bool _isAllViews = false;
        private string _setColor;

        [JsonProperty]
        public bool IsCompletedTrain
        {
            set { _isCompletedTrain = value; RaisePropertyChanged("IsCompletedTrain"); }
            get { return _isCompletedTrain; }
        }

        [JsonProperty]
        public bool IsWaitMinutesTrain
        {
            set { _isWaitMinutesTrain = value; RaisePropertyChanged("IsWaitMinutesTrain"); }
            get { return _isWaitMinutesTrain; }
        }

        [JsonProperty]
        public int WaitTime
        {
            set { _waitTime = value; RaisePropertyChanged("WaitTime"); }
            get { return _waitTime; }
        }

        [JsonProperty]
        public bool IsFromAll
        {
            set { _isFromAll = value; RaisePropertyChanged("IsFromAll"); }
            get { return _isFromAll; }
        }

        [JsonProperty]
        public bool IsFromSets
        {
            set { _isFromSets = value; RaisePropertyChanged("IsFromSets"); }
            get { return _isFromSets; }
        }

        [JsonProperty]
        public double Ratio
        {
            set { _ratio = value; RaisePropertyChanged("Ratio"); }
            get { return _ratio; }
        }

        [JsonProperty]
        public string AddedSetName
        {
            set { _addedSetName = value; RaisePropertyChanged("AddedSetName"); }
            get { return _addedSetName; }
        }

        [JsonProperty]
        public string RemovedSetName
        {
            set { _removedSetName = value; RaisePropertyChanged("RemovedSetName"); }
            get { return _removedSetName; }
        }

        [JsonProperty]
        public string ChangedSetName
        {
            set { _changedSetName = value; RaisePropertyChanged("ChangedSetName"); }
            get { return _changedSetName; }
        }

        [JsonProperty]
        public ObservableCollection<SetInfo> SetList
        {
            set { _setList = value; RaisePropertyChanged("SetList"); }
            get { return _setList; }
        }

        [JsonProperty]
        public bool IsCurrentView
        {
            set { _isCurrentView = value; RaisePropertyChanged("IsCurrentView"); }
            get { return _isCurrentView; }
        }

        [JsonProperty]
        public bool IsMultiViews
        {
            set { _isMultiViews = value; RaisePropertyChanged("IsMultiViews"); }
            get { return _isMultiViews; }
        }

        [JsonProperty]
        public bool IsAllViews
        {
            set { _isAllViews = value; RaisePropertyChanged("IsAllViews"); }
            get { return _isAllViews; }
        }

        [JsonProperty]
        public string SetColor
        {
            set { _setColor = value; RaisePropertyChanged("SetColor"); }
            get { return _setColor; }
        }

        public TrainParam() : base()
        {

        }

        /// <summary>
        /// Deep copy of SetList: every SetInfo becomes a new instance with the same name and flags,
        /// so toggling IsChecked on a clone leaves the source alone. A null SetList clones to an
        /// empty list; for example, cloning a brand-new TrainParam gives SetList.Count == 0.
        /// </summary>
        public TrainParam Clone()
        {
            ObservableCollection<SetInfo> setList = new ObservableCollection<SetInfo>();
            if (this.SetList != null)
            {
                foreach (var item in this.SetList)
                {
                    setList.Add(new SetInfo()
                    {
                        IsChecked = item.IsChecked,
                        IsUsingTrainSet = item.IsUsingTrainSet,
                        SetName = item.SetName
                    });
                }
            }
            // Every other property is a number, bool or string and is copied directly. A property
            // left out here would revert to its field default in the clone; for example,
            // IsCompletedTrain would come back true.
            return new TrainParam()
            {
                IsCompletedTrain = this.IsCompletedTrain,
                IsFromAll = this.IsFromAll,
                IsFromSets = this.IsFromSets,
                AddedSetName = this.AddedSetName,
                RemovedSetName = this.RemovedSetName,
                ChangedSetName = this.ChangedSetName,
                IsAllViews = this .IsAllViews,
                IsCurrentView = this .IsCurrentView ,
                IsMultiViews = this.IsMultiViews,
                IsWaitMinutesTrain = this .IsWaitMinutesTrain ,
                Ratio = this.Ratio ,
                SetList = setList,
                WaitTime = this.WaitTime,
                SetColor = this.SetColor,
            };
        }
    }

}
