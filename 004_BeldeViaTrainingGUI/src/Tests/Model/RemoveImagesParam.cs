/*
 * Wraps the single filter string for a remove-images test step, raising a change notification on
 * every set; Clone returns a new instance carrying the same Filter value.
 */
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using BeldeVia.Training.GUI.Tests.Interface;

namespace BeldeVia.Training.GUI.Tests.Model
{
    public class RemoveImagesParam : GalaSoft.MvvmLight.ObservableObject, IRemoveImagesParam
    {
        #region Member Variables
        private string _filter;
        #endregion

        #region Properties
        [JsonProperty]
        public string Filter
        {
            get { return _filter; }
            set { _filter = value; RaisePropertyChanged("Filter"); }
        }
        #endregion

        #region Method
        public RemoveImagesParam Clone()
        {
            return new RemoveImagesParam { Filter = this.Filter };
        }
        #endregion

    }
}
