/*
 * Observable holder of one clear-target string whose setter raises PropertyChanged on every
 * assignment, even when the value is unchanged.
 */
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using BeldeVia.Training.GUI.Tests.Interface;

namespace BeldeVia.Training.GUI.Tests.Model
{
    public class ClearViewParam : ObservableObject, IClearViewParam
    {
        private string _clearTarget;

        [JsonProperty]
        public string ClearTarget
        {
            get { return _clearTarget; }
            set
            {
                _clearTarget = value;
                RaisePropertyChanged(nameof(ClearTarget));
            }
        }

        /// <summary>
        /// Strings are immutable, so sharing the reference is already an independent copy; null
        /// stays null.
        /// </summary>
        public ClearViewParam Clone()
        {
            return new ClearViewParam { ClearTarget = ClearTarget };
        }
    }
}
