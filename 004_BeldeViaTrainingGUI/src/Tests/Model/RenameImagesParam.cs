/*
 * Carries the options of a rename-images test step: a prefix and three flags, each raising a
 * change notification whenever set. Clone copies all four values into a new instance; since they
 * are a string and booleans, the copy shares no mutable state with the source.
 */
using Newtonsoft.Json;
using BeldeVia.Training.GUI.Tests.Interface;

namespace BeldeVia.Training.GUI.Tests.Model
{
    public class RenameImagesParam : GalaSoft.MvvmLight.ObservableObject, IRenameImagesParam
    {
        #region Member Variables
        /// <summary>
        /// Backs the Prefix property; _isIndex below backs IsRunningIndex.
        /// </summary>
        private string _renameRules;
        private bool _isIndex;
        private bool _isShuffled;
        private bool _isOrigin;
        #endregion

        #region Properties
        [JsonProperty]
        public string Prefix
        {
            get { return _renameRules; }
            set { _renameRules = value; RaisePropertyChanged("Prefix"); }
        }
        [JsonProperty]
        public bool IsRunningIndex
        {
            get { return _isIndex; }
            set { _isIndex = value; RaisePropertyChanged("IsRunningIndex"); }
        }
        [JsonProperty]
        public bool IsShuffled
        {
            get { return _isShuffled; }
            set { _isShuffled = value; RaisePropertyChanged("IsShuffled"); }
        }
        [JsonProperty]
        public bool IsOrigin
        {
            get { return _isOrigin; }
            set { _isOrigin = value; RaisePropertyChanged("IsOrigin"); }
        }
        #endregion

        #region Method
        /// <summary>
        /// Property names, not field names, are used here, so a new property must be added to this
        /// initializer to survive cloning.
        /// </summary>
        public RenameImagesParam Clone()
        {
            return new RenameImagesParam
            {
                Prefix = this.Prefix,
                IsRunningIndex = this.IsRunningIndex,
                IsShuffled = this.IsShuffled,
                IsOrigin = this.IsOrigin,
            };
        }
        #endregion
    }
}
