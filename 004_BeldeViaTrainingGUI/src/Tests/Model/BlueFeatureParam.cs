/*
 * Observable holder of a feature-name list that raises PropertyChanged when the list reference is
 * replaced, while edits inside the list raise only the collection's own events; Clone gives an
 * independent list.
 */
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using BeldeVia.Training.GUI.Tests.Interface;


namespace BeldeVia.Training.GUI.Tests.Model
{
    public class BlueFeatureParam : ObservableObject,  IBlueFeatureParam
    {
        private ObservableCollection<string> _features;
        [JsonProperty]
        public ObservableCollection<string> Features { get { return _features; } set { _features = value; RaisePropertyChanged(nameof(Features)); } }
        /// <summary>
        /// Copies the names into a new collection, so adding or removing on either list leaves the
        /// other unchanged; a null Features gives the copy an empty list rather than null.
        /// </summary>
        public BlueFeatureParam Clone()
        {
            ObservableCollection<string> features = new ObservableCollection<string>();
            if (Features != null)
            {
                foreach (string feature in Features)
                {
                    features.Add(feature);
                }
            }
            return new BlueFeatureParam() { Features = features };
        }
    }
}
