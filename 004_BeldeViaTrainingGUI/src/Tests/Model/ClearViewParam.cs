/*
 * Bindable, Json-serialized holder for a single text value, ClearTarget, whose setter raises
 * PropertyChanged on each assignment.
 */
using BeldeVia.Training.GUI.Tests.Interface;
using Newtonsoft.Json;

namespace BeldeVia.Training.GUI.Tests.Model
{
    public class ClearViewParam : GalaSoft.MvvmLight.ObservableObject, IClearViewParam
    {
        private string _clearTarget;
        [JsonProperty]
        public string ClearTarget
        {
            set { _clearTarget = value; RaisePropertyChanged("ClearTarget"); }
            get { return _clearTarget; }
        }

        public ClearViewParam() : base()
        {

        }
        /// <summary>
        /// Strings are immutable, so copying the reference gives an independent clone.
        /// </summary>
        public ClearViewParam Clone()
        {
            return new ClearViewParam() { ClearTarget = this.ClearTarget };
        }
    }
}
