/*
 * Bindable, Json-serialized set of label options: a tag name and a regular expression, each paired
 * with an on/off flag, plus several independent boolean states. Every setter raises
 * PropertyChanged under its property's name, and Clone produces a separate instance carrying all
 * nine values.
 */
using BeldeVia.Training.GUI.Tests.Interface;
using Newtonsoft.Json;

namespace BeldeVia.Training.GUI.Tests.Model
{
    public class LabelViewParam : GalaSoft.MvvmLight.ObservableObject, ILabelViewParam
    {
        private bool _isTag = false;
        private string _tagName;
        private string _regularExpression;
        private bool _isRegularExpression = false;
        private bool _isGood;
        private bool _isBad;
        /// <summary>
        /// The one flag that starts true; every other boolean here starts false, either set
        /// explicitly or by the type default.
        /// </summary>
        private bool _isList = true;
        private bool _isSelected;
        private bool _isCancel;
        [JsonProperty]
        public bool IsTag
        {
            set { _isTag = value; RaisePropertyChanged("IsTag"); }
            get { return _isTag; }
        }

        [JsonProperty]
        public string TagName
        {
            set { _tagName = value; RaisePropertyChanged("TagName"); }
            get { return _tagName; }
        }

        [JsonProperty]
        public string RegularExpression
        {
            set { _regularExpression = value; RaisePropertyChanged("RegularExpression"); }
            get { return _regularExpression; }
        }

        [JsonProperty]
        public bool IsRegularExpression
        {
            set { _isRegularExpression = value; RaisePropertyChanged("IsRegularExpression"); }
            get { return _isRegularExpression; }
        }

        [JsonProperty]
        public bool IsGood
        {
            set { _isGood = value; RaisePropertyChanged("IsGood"); }
            get { return _isGood; }
        }

        [JsonProperty]
        public bool IsBad
        {
            set { _isBad = value; RaisePropertyChanged("IsBad"); }
            get { return _isBad; }
        }

        [JsonProperty]
        public bool IsList
        {
            set { _isList = value; RaisePropertyChanged("IsList"); }
            get { return _isList; }
        }

        [JsonProperty]
        public bool IsSelected
        {
            set { _isSelected = value; RaisePropertyChanged("IsSelected"); }
            get { return _isSelected; }
        }

        [JsonProperty]
        public bool IsCancel
        {
            set { _isCancel = value; RaisePropertyChanged("IsCancel"); }
            get { return _isCancel; }
        }
        public LabelViewParam() : base()
        {

        }

        /// <summary>
        /// Copies every property one to one, and since there are no collections, this flat copy is
        /// fully independent. A property added to the class must be added here too, or clones will
        /// fall back to its field default; for example, IsList would come back true.
        /// </summary>
        public LabelViewParam Clone()
        {
            return new LabelViewParam()
            {
                IsTag = this.IsTag,
                IsRegularExpression = this.IsRegularExpression,
                RegularExpression = this.RegularExpression,
                TagName = this.TagName,
                IsGood = this.IsGood,
                IsBad = this.IsBad,
                IsList = this.IsList,
                IsSelected = this.IsSelected,
                IsCancel = this.IsCancel
            };
        }
    }
}
