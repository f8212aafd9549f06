/*
 * Bindable, Json-serialized region description: an offset and an area size, plus two flags for
 * percent and pixel units. Each setter raises PropertyChanged on assignment, and Clone returns an
 * independent flat copy, since every value is a bool or a double.
 */
using BeldeVia.Training.GUI.Tests.Interface;
using Newtonsoft.Json;

namespace BeldeVia.Training.GUI.Tests.Model
{
    public class RoiParam : GalaSoft.MvvmLight.ObservableObject, IRoiParam
    {
        /// <summary>
        /// IsPercent and IsPixel are separate flags that both start false. Nothing here keeps them
        /// exclusive, so both can be true or both false at once.
        /// </summary>
        private bool _isPercent = false;
        private bool _isPixel = false;
        /// <summary>
        /// Offsets and sizes are stored as given, with no range check against the flags; for
        /// example, 150 is kept even when IsPercent is true.
        /// </summary>
        private double _offsetX = 0;
        private double _offsetY = 0;
        private double _areaWidth = 0;
        private double _areaHeight = 0;


        [JsonProperty]
        public bool IsPercent
        {
            set { _isPercent = value; RaisePropertyChanged("IsPercent"); }
            get { return _isPercent; }
        }

        [JsonProperty]
        public bool IsPixel
        {
            set { _isPixel = value; RaisePropertyChanged("IsPixel"); }
            get { return _isPixel; }
        }

        [JsonProperty]
        public double OffsetX
        {
            set { _offsetX = value; RaisePropertyChanged("OffsetX"); }
            get { return _offsetX; }
        }

        [JsonProperty]
        public double OffsetY
        {
            set { _offsetY = value; RaisePropertyChanged("OffsetY"); }
            get { return _offsetY; }
        }

        [JsonProperty]
        public double AreaWidth
        {
            set { _areaWidth = value; RaisePropertyChanged("AreaWidth"); }
            get { return _areaWidth; }
        }

        [JsonProperty]
        public double AreaHeight
        {
            set { _areaHeight = value; RaisePropertyChanged("AreaHeight"); }
            get { return _areaHeight; }
        }



        public RoiParam() : base()
        {

        }

        /// <summary>
        /// Creates a new instance with every value of this one: AreaHeight, AreaWidth, IsPercent,
        /// IsPixel, OffsetX and OffsetY.
        /// </summary>
        public RoiParam Clone()
        {
            return new RoiParam()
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
