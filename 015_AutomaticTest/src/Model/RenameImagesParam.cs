/*
 * Holds renaming options as bindable, JSON-serializable state: a prefix string and three flags for
 * running index, shuffling and origin. Setters store the value and raise PropertyChanged without
 * checks, so the flags may be combined in any way. Clone copies all four properties.
 */
using AutomaticTest.Interface;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;

namespace AutomaticTest.Model
{
    public class RenameImagesParam : ObservableObject, IRenameImagesParam
    {
        /// <summary>
        /// _renameRules backs the Prefix property; the field and property names differ.
        /// </summary>
        private string _renameRules;
        private bool _isIndex;
        private bool _isShuffled;
        private bool _isOrigin;

        [JsonProperty]
        public string Prefix
        {
            get
            {
                return _renameRules;
            }

            set
            {
                _renameRules = value;
                RaisePropertyChanged(nameof(Prefix));
            }
        }

        [JsonProperty]
        public bool IsRunningIndex
        {
            get
            {
                return _isIndex;
            }

            set
            {
                _isIndex = value;
                RaisePropertyChanged(nameof(IsRunningIndex));
            }
        }

        [JsonProperty]
        public bool IsShuffled
        {
            get
            {
                return _isShuffled;
            }

            set
            {
                _isShuffled = value;
                RaisePropertyChanged(nameof(IsShuffled));
            }
        }

        [JsonProperty]
        public bool IsOrigin
        {
            get
            {
                return _isOrigin;
            }

            set
            {
                _isOrigin = value;
                RaisePropertyChanged(nameof(IsOrigin));
            }
        }

        /// <summary>
        /// All members are strings or bools, so the clone shares nothing mutable with the source; a
        /// property added later must be added to this initializer too.
        /// </summary>
        public RenameImagesParam Clone()
        {
            return new RenameImagesParam()
            {
                Prefix = Prefix,
                IsRunningIndex = IsRunningIndex,
                IsShuffled = IsShuffled,
                IsOrigin = IsOrigin,
            };
        }
    }
}
