/*
 * Wraps one map for display, turning its data into an opacity mask that is built on first read and
 * then reused.
 */
using System.Windows.Media;

using BeldeVia.UI;

namespace BeldeVia.UI.ViewModels
{
    public class MapViewModel : IMapViewModel
    {
        private IMap map;

        public MapViewModel(IMap map)
        {
            this.map = map;
        }

        private ImageSource _OpacityMask;
        public ImageSource OpacityMask => _OpacityMask ?? (_OpacityMask = map.Data.BitmapSource().ToOpacityMask());

        public string Color => map.Color;
    }
}
