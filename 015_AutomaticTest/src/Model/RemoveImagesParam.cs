/*
 * Wraps a single filter string as bindable, JSON-serializable state. The setter stores it and
 * raises PropertyChanged without parsing or checking the text, and Clone returns a new instance
 * holding the same string.
 */
using AutomaticTest.Interface;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;

namespace AutomaticTest.Model
{
    public class RemoveImagesParam : ObservableObject, IRemoveImagesParam
    {
        private string _filter;

        [JsonProperty]
        public string Filter
        {
            get
            {
                return _filter;
            }
            set
            {
                _filter = value;
                RaisePropertyChanged(nameof(Filter));
            }
        }
        public RemoveImagesParam Clone()
        {
            return new RemoveImagesParam()
            {
                Filter = Filter
            };
        }
    }
}
