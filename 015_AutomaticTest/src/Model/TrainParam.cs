/*
 * Holds a group of training options as bindable properties that Json.NET serialises, together with
 * a list of SetInfo records that each pair a name with two flags. TrainParam's setters store
 * values and raise PropertyChanged through the MvvmLight base without validation, while SetInfo is
 * a plain data class with no notification. Clone returns a copy whose SetList holds new SetInfo
 * objects, so edits to the copy's list entries leave the source untouched.
 */
using AutomaticTest.Interface;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Windows;

namespace AutomaticTest.Model
{
    /// <summary>
    /// A plain record with auto-properties and no change notification. Bindings to an item are not
    /// told when code changes its values; only additions and removals on the containing
    /// ObservableCollection are announced.
    /// </summary>
    public class SetInfo
    {
        [JsonProperty]
        public string SetName { get; set; }

        [JsonProperty]
        public bool IsChecked { get; set; }

        [JsonProperty]
        public bool IsUsingTrainSet { get; set; }
    }

    public class TrainParam : GalaSoft.MvvmLight.ObservableObject, ITrainParam
    {
        /// <summary>
        /// IsCompletedTrain is the only field with a non-default start value, true. The other flags
        /// start false, WaitTime and Ratio start at zero, and the strings and SetList start at
        /// null.
        /// </summary>
        private bool _isCompletedTrain = true;
        private bool _isWaitMinutesTrain;
        private int _waitTime;
        /// <summary>
        /// IsFromAll and IsFromSets are independent booleans, as are the three view flags below;
        /// setting one does not clear another.
        /// </summary>
        private bool _isFromAll;
        private bool _isFromSets;
        private double _ratio;
        private string _addedSetName;
        private string _removedSetName;
        private string _changedSetName;
        private ObservableCollection<SetInfo> _setList;
        private bool _isCurrentView;
        private bool _isMultiViews;
        private bool _isAllViews;
        private string _setColor;

        [JsonProperty]
        public bool IsCompletedTrain
        {
            get => _isCompletedTrain;
            set
            {
                _isCompletedTrain = value;
                RaisePropertyChanged(nameof(IsCompletedTrain));
            }
        }

        [JsonProperty]
        public bool IsWaitMinutesTrain
        {
            get => _isWaitMinutesTrain;
            set
            {
                _isWaitMinutesTrain = value;
                RaisePropertyChanged(nameof(IsWaitMinutesTrain));
            }
        }

        [JsonProperty]
        public int WaitTime
        {
            get => _waitTime;
            set
            {
                _waitTime = value;
                RaisePropertyChanged(nameof(WaitTime));
            }
        }

        [JsonProperty]
        public bool IsFromAll
        {
            get => _isFromAll;
            set
            {
                _isFromAll = value;
                RaisePropertyChanged(nameof(IsFromAll));
            }
        }

        [JsonProperty]
        public bool IsFromSets
        {
            get => _isFromSets;
            set
            {
                _isFromSets = value;
                RaisePropertyChanged(nameof(IsFromSets));
            }
        }

        [JsonProperty]
        public double Ratio
        {
            get => _ratio;
            set
            {
                _ratio = value;
                RaisePropertyChanged(nameof(Ratio));
            }
        }

        [JsonProperty]
        public string AddedSetName
        {
            get => _addedSetName;
            set
            {
                _addedSetName = value;
                RaisePropertyChanged(nameof(AddedSetName));
            }
        }

        [JsonProperty]
        public string RemovedSetName
        {
            get => _removedSetName;
            set
            {
                _removedSetName = value;
                RaisePropertyChanged(nameof(RemovedSetName));
            }
        }

        [JsonProperty]
        public string ChangedSetName
        {
            get => _changedSetName;
            set
            {
                _changedSetName = value;
                RaisePropertyChanged(nameof(ChangedSetName));
            }
        }

        /// <summary>
        /// SetList is null on a new instance because the class has no constructor, so check it for
        /// null before enumerating, as Clone does.
        /// </summary>
        [JsonProperty]
        public ObservableCollection<SetInfo> SetList
        {
            get => _setList;
            set
            {
                _setList = value;
                RaisePropertyChanged(nameof(SetList));
            }
        }


        [JsonProperty]
        public bool IsCurrentView
        {
            get => _isCurrentView;
            set
            {
                _isCurrentView = value;
                RaisePropertyChanged(nameof(IsCurrentView));
            }
        }

        [JsonProperty]
        public bool IsMultiViews
        {
            get => _isMultiViews;
            set
            {
                _isMultiViews = value;
                RaisePropertyChanged(nameof(IsMultiViews));
            }
        }

        [JsonProperty]
        public bool IsAllViews
        {
            get => _isAllViews;
            set
            {
                _isAllViews = value;
                RaisePropertyChanged(nameof(IsAllViews));
            }
        }

        [JsonProperty]
        public string SetColor
        {
            get => _setColor;
            set
            {
                _setColor = value;
                RaisePropertyChanged(nameof(SetColor));
            }
        }

        /// <summary>
        /// Deep-copies SetList by creating a new SetInfo for each entry with its name and both
        /// flags. A null list becomes an empty one, so a clone always has a non-null SetList.
        /// </summary>
        public TrainParam Clone()
        {
            ObservableCollection<SetInfo> newSetInfos = new ObservableCollection<SetInfo>();
            if (this.SetList != null)
                foreach (var s in SetList)
                {
                    newSetInfos.Add(new SetInfo
                    {
                        IsChecked = s.IsChecked,
                        IsUsingTrainSet = s.IsUsingTrainSet,
                        SetName = s.SetName
                    });
                }
            // The other thirteen values are value types or immutable strings and copy directly.
            // Any property added to the class must be listed here, or the clone gets its field
            // default, for example true for IsCompletedTrain.
            return new TrainParam
            {
                IsCompletedTrain = this.IsCompletedTrain,
                IsWaitMinutesTrain = this.IsWaitMinutesTrain,
                WaitTime = this.WaitTime,
                IsFromAll = this.IsFromAll,
                IsFromSets = this.IsFromSets,
                Ratio = this.Ratio,
                AddedSetName = this.AddedSetName,
                RemovedSetName = this.RemovedSetName,
                SetList = newSetInfos,
                IsCurrentView = this.IsCurrentView,
                IsMultiViews = this.IsMultiViews,
                IsAllViews = this.IsAllViews,
                ChangedSetName = this.ChangedSetName,
                SetColor = this.SetColor
            };
        }
    }
}
