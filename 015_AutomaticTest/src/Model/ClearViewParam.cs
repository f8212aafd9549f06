/*
 * Holds a clear-target string and a selection flag as bindable, JSON-serializable state; each
 * setter stores its value and raises PropertyChanged, and Clone returns a new instance with both
 * values copied.
 */
using AutomaticTest.Interface;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;

namespace AutomaticTest.Model
{
    public class ClearViewParam : ObservableObject, IClearViewParam
    {
        private string _clearTarget;
        private bool _isSelected;

        [JsonProperty]
        public string ClearTarget
        {
            get
            {
                return _clearTarget;
            }

            set
            {
                _clearTarget = value;
                RaisePropertyChanged(nameof(ClearTarget));
            }
        }

        [JsonProperty]
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Both members are a string and a bool, so the copy shares nothing mutable with the
        /// source.
        /// </summary>
        public ClearViewParam Clone()
        {
            return new ClearViewParam()
            {
                ClearTarget = ClearTarget,
                IsSelected = IsSelected
            };
        }
    }
}
