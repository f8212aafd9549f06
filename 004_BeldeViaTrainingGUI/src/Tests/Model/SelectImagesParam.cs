/*
 * Bindable, Json-serialized image-selection options: three mode flags and an image index, each
 * raising PropertyChanged on assignment.
 */
using BeldeVia.Training.GUI.Tests.Interface;
using Newtonsoft.Json;

namespace BeldeVia.Training.GUI.Tests.Model
{
    public class SelectImagesParam : GalaSoft.MvvmLight.ObservableObject, ISelectImagesParam
    {
        /// <summary>
        /// The constructor overrides these false initializers, so a new instance actually starts
        /// with all three modes true and IndexOfImage 0.
        /// </summary>
        private bool _unitMode = false;
        private bool _shiftMode = false;
        private bool _ctrlMode = false;
        private int _indexOfImage = 0;

        [JsonProperty]
        public bool UnitMode
        {
            set { _unitMode = value;  RaisePropertyChanged("UnitMode"); }
            get { return _unitMode; }
        }

        [JsonProperty]
        public bool MultiShiftMode
        {
            set { _shiftMode = value; RaisePropertyChanged("MultiShiftMode"); }
            get { return _shiftMode; }
        }

        [JsonProperty]
        public bool MultiCtrlMode
        {
            set { _ctrlMode = value; RaisePropertyChanged("MultiCtrlMode"); }
            get { return _ctrlMode; }
        }

        [JsonProperty]
        public int IndexOfImage
        {
            set { _indexOfImage = value; RaisePropertyChanged("IndexOfImage"); }
            get { return _indexOfImage; }
        }
        public SelectImagesParam() : base()
        {
            this.UnitMode = true;
            this.MultiShiftMode = true;
            this.MultiCtrlMode = true;
            this.IndexOfImage = 0;
        }

        /// <summary>
        /// The object initializer runs after the constructor has set every mode true, so each
        /// copied value replaces those defaults; for example, a source with UnitMode false clones
        /// to false.
        /// </summary>
        public SelectImagesParam Clone()
        {
            return new SelectImagesParam()
            {
                MultiCtrlMode = this.MultiCtrlMode,
                MultiShiftMode = this.MultiShiftMode,
                UnitMode = this.UnitMode,
                IndexOfImage = this.IndexOfImage
            };
        }
    }
}
