/*
 * Holds one trained model's display state and training settings for data binding. Num, IsChecked,
 * CreationTime, Train, TrainTime, Loss and Imported each store the new value and raise
 * PropertyChanged with their own name, so bound views refresh on every set, even when the value is
 * unchanged. IsContextual, ModelName, ClassWeights and ModelCapacity are plain auto-properties
 * that notify no view. RalteFenConvertService reads ModelCapacity and ClassWeights when filling
 * tool parameters, and both sets and reads IsContextual when it picks the network type and patch
 * size.
 */
using GalaSoft.MvvmLight;

using RalbeLor.Interface;
using System.Collections.Generic;

namespace RalbeLor.Model
{
    public class HighDetailModel : ObservableObject, IHighDetailModel
    {
        private int _num;

        public int Num
        {
            get { return _num; }
            set
            {
                _num = value;
                RaisePropertyChanged("Num");
            }
        }

        private bool _isChecked;

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        private string _creationTime;

        public string CreationTime
        {
            get { return _creationTime; }
            set
            {
                _creationTime = value;
                RaisePropertyChanged("CreationTime");
            }
        }

        private string _train;

        public string Train
        {
            get { return _train; }
            set
            {
                _train = value;
                RaisePropertyChanged("Train");
            }
        }

        private string _trainTime;

        public string TrainTime
        {
            get { return _trainTime; }
            set
            {
                _trainTime = value;
                RaisePropertyChanged("TrainTime");
            }
        }

        private string _loss;

        public string Loss
        {
            get { return _loss; }
            set
            {
                _loss = value;
                RaisePropertyChanged("Loss");
            }
        }

        /// <summary>
        /// Not observable, so a change here updates no bound view. MatchingParametersEachTool sets
        /// it to true when it switches a contextual network to sensitive, and never resets it to
        /// false.
        /// </summary>
        public bool IsContextual { get; set; }
        private bool _imported;

        public bool Imported
        {
            get { return _imported; }
            set
            {
                _imported = value;
                RaisePropertyChanged("Imported");
            }
        }

        public string ModelName { get; set; }

        public Dictionary<string,double> ClassWeights { get; set; }

        public string ModelCapacity { get; set; }
    }
}
