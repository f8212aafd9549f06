/*
 * Holds a region as an offset and an area size plus two unit flags, all as bindable properties
 * that Json.NET serialises, and can copy itself. Each setter stores the value and raises
 * PropertyChanged without checking it.
 */
using AutomaticTest.Interface;
using Newtonsoft.Json;

namespace AutomaticTest.Model
{
    public class RoiParam : GalaSoft.MvvmLight.ObservableObject, IRoiParam
    {
        /// <summary>
        /// IsPercent and IsPixel are independent flags. Setting one does not clear the other, so
        /// both may be true, or both false, at once.
        /// </summary>
        private bool _isPercent;
        private bool _isPixel;
        private double _offsetX;
        private double _offsetY;
        private double _areaWidth;
        private double _areaHeight;

        [JsonProperty]
        public bool IsPercent
        {
            get => _isPercent;
            set
            {
                _isPercent = value;
                RaisePropertyChanged(nameof(IsPercent));
            }
        }

        [JsonProperty]
        public bool IsPixel
        {
            get => _isPixel;
            set
            {
                _isPixel = value;
                RaisePropertyChanged(nameof(IsPixel));
            }
        }

        [JsonProperty]
        public double OffsetX
        {
            get => _offsetX;
            set
            {
                _offsetX = value;
                RaisePropertyChanged(nameof(OffsetX));
            }
        }

        [JsonProperty]
        public double OffsetY
        {
            get => _offsetY;
            set
            {
                _offsetY = value;
                RaisePropertyChanged(nameof(OffsetY));
            }
        }

        [JsonProperty]
        public double AreaWidth
        {
            get => _areaWidth;
            set
            {
                _areaWidth = value;
                RaisePropertyChanged(nameof(AreaWidth));
            }
        }

        [JsonProperty]
        public double AreaHeight
        {
            get => _areaHeight;
            set
            {
                _areaHeight = value;
                RaisePropertyChanged(nameof(AreaHeight));
            }
        }

        /// <summary>
        /// All six members are value types, so copying them one by one gives an object that shares
        /// nothing with the source.
        /// </summary>
        public RoiParam Clone()
        {
            return new RoiParam
            {
                AreaHeight = this.AreaHeight,
                AreaWidth = this.AreaWidth,
                IsPercent = this.IsPercent,
                IsPixel = this.IsPixel,
                OffsetX = this.OffsetX,
                OffsetY = this.OffsetY,
            };
        }
    }
}
