/*
 * Holds labeling options as bindable, JSON-serializable state: a tag name, a regular-expression
 * string, and boolean flags for tag, regular-expression, good, bad, list, selected and cancel
 * modes. Setters store the value and raise PropertyChanged with no equality or consistency checks,
 * so any combination of flags can be true at once. Clone copies all nine properties into a new
 * instance.
 */
using AutomaticTest.Interface;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;

namespace AutomaticTest.Model
{
    public class LabelViewParam : ObservableObject, ILabelViewParam
    {
        private bool _isTag;
        private string _tagName;
        private string _regularExpression;
        private bool _isRegularExpression;
        private bool _isGood;
        private bool _isBad;
        /// <summary>
        /// IsList is the only flag that starts true; the other flags start false and both strings
        /// start null.
        /// </summary>
        private bool _isList = true;
        private bool _isSelected;
        private bool _isCancel;

        [JsonProperty]
        public bool IsTag
        {
            get
            {
                return _isTag;
            }

            set
            {
                _isTag = value;
                RaisePropertyChanged(nameof(IsTag));
            }
        }

        [JsonProperty]
        public string TagName
        {
            get
            {
                return _tagName;
            }

            set
            {
                _tagName = value;
                RaisePropertyChanged(nameof(TagName));
            }
        }

        /// <summary>
        /// The pattern is kept as raw text and is neither compiled nor validated here, so an
        /// invalid pattern is stored and serialized unchanged.
        /// </summary>
        [JsonProperty]
        public string RegularExpression
        {
            get
            {
                return _regularExpression;
            }

            set
            {
                _regularExpression = value;
                RaisePropertyChanged(nameof(RegularExpression));
            }
        }

        [JsonProperty]
        public bool IsRegularExpression
        {
            get
            {
                return _isRegularExpression;
            }

            set
            {
                _isRegularExpression = value;
                RaisePropertyChanged(nameof(IsRegularExpression));
            }
        }

        /// <summary>
        /// IsGood and IsBad are separate bools; setting one does not clear the other, so both can
        /// be true together.
        /// </summary>
        [JsonProperty]
        public bool IsGood
        {
            get
            {
                return _isGood;
            }

            set
            {
                _isGood = value;
                RaisePropertyChanged(nameof(IsGood));
            }
        }

        [JsonProperty]
        public bool IsBad
        {
            get
            {
                return _isBad;
            }

            set
            {
                _isBad = value;
                RaisePropertyChanged(nameof(IsBad));
            }
        }

        [JsonProperty]
        public bool IsList
        {
            get
            {
                return _isList;
            }

            set
            {
                _isList = value;
                RaisePropertyChanged(nameof(IsList));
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

        [JsonProperty]
        public bool IsCancel
        {
            get
            {
                return _isCancel;
            }

            set
            {
                _isCancel = value;
                RaisePropertyChanged(nameof(IsCancel));
            }
        }

        /// <summary>
        /// The new instance is built with new LabelViewParam(), so IsList starts true and is then
        /// overwritten; a source with IsList false therefore yields a clone with IsList false.
        /// </summary>
        public LabelViewParam Clone()
        {
            // A property added to the class must also be listed here, or the clone keeps the
            // field's default value instead of the source's value.
            return new LabelViewParam()
            {
                IsTag = IsTag,
                IsRegularExpression = IsRegularExpression,
                RegularExpression = RegularExpression,
                TagName = TagName,
                IsGood = IsGood,
                IsBad = IsBad,
                IsList = IsList,
                IsSelected = IsSelected,
                IsCancel = IsCancel
            };
        }
    }
}
