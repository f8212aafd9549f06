/*
 * Observable resize settings: a manual flag plus integer width and height, starting as false, 0
 * and 0, each raising PropertyChanged on every assignment.
 */
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using BeldeVia.Training.GUI.Tests.Interface;

namespace BeldeVia.Training.GUI.Tests.Model
{
    public class ResizeParam : ObservableObject, IResizeParam
    {
        private bool _isManual;
        private int _width;
        private int _height;
        [JsonProperty]
        public bool IsManual { get { return _isManual; } set { _isManual = value; RaisePropertyChanged(nameof(IsManual)); } }
        [JsonProperty]
        public int Width { get { return _width; } set { _width = value; RaisePropertyChanged(nameof(Width)); } }
        [JsonProperty]
        public int Height { get { return _height; } set { _height = value; RaisePropertyChanged(nameof(Height)); } }

        /// <summary>
        /// All three members are value types, so this plain copy is already independent of the
        /// original.
        /// </summary>
        public ResizeParam Clone()
        {
            return new ResizeParam() { IsManual = IsManual, Width = Width, Height = Height };
        }
    }
}
