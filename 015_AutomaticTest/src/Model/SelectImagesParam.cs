/*
 * Holds image-selection options as bindable, JSON-serializable state: three mode flags and an
 * image index. The constructor turns every mode on and sets the index to 0. Clone builds on that
 * constructor and then copies the source values over it.
 */
using AutomaticTest.Interface;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;

namespace AutomaticTest.Model
{
    public class SelectImagesParam : ObservableObject, ISelectImagesParam
    {
        private bool _unitMode;
        private bool _shiftMode;
        private bool _ctrlMode;
        /// <summary>
        /// IndexOfImage accepts any int; nothing here checks it against the number of images, so -1
        /// or an index past the end is stored as given.
        /// </summary>
        private int _indexOfImage;

        [JsonProperty]
        public bool UnitMode
        {
            get
            {
                return _unitMode;
            }

            set
            {
                _unitMode = value;
                RaisePropertyChanged(nameof(UnitMode));
            }
        }

        [JsonProperty]
        public bool MultiShiftMode
        {
            get
            {
                return _shiftMode;
            }

            set
            {
                _shiftMode = value;
                RaisePropertyChanged(nameof(MultiShiftMode));
            }
        }
        [JsonProperty]
        public bool MultiCtrlMode
        {
            get
            {
                return _ctrlMode;
            }

            set
            {
                _ctrlMode = value;
                RaisePropertyChanged(nameof(MultiCtrlMode));
            }
        }

        [JsonProperty]
        public int IndexOfImage
        {
            get
            {
                return _indexOfImage;
            }

            set
            {
                _indexOfImage = value;
                RaisePropertyChanged(nameof(IndexOfImage));
            }
        }

        public SelectImagesParam()
        {
            UnitMode = true;
            MultiShiftMode = true;
            MultiCtrlMode = true;
            IndexOfImage = 0;
        }
        /// <summary>
        /// new SelectImagesParam() first sets all three modes to true and the initializer then
        /// overwrites them, so a source with UnitMode false still gives a clone with UnitMode
        /// false.
        /// </summary>
        public SelectImagesParam Clone()
        {
            return new SelectImagesParam()
            {
                MultiCtrlMode = MultiCtrlMode,
                MultiShiftMode = MultiShiftMode,
                UnitMode = UnitMode,
                IndexOfImage = IndexOfImage,
            };
        }
    }
}
