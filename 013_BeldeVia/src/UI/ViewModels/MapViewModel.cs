/*
 * Presents a map for binding. Its color passes straight through, and its data bitmap is converted
 * to an opacity mask on the first read of OpacityMask and reused on later reads.
 */
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.UI.ViewModels
{
    public class MapViewModel : IMapViewModel
    {
        IMap map;
        public MapViewModel(IMap map)
        {
            this.map = map;
        }

        #region IMapViewModel members

        System.Windows.Media.ImageSource _OpacityMask;

        public System.Windows.Media.ImageSource OpacityMask
        {
            get { return _OpacityMask ?? (_OpacityMask = map.Data.BitmapSource().ToOpacityMask()); }
        }

        public string Color
        {
            get { return map.Color; }
        }

        #endregion
    }
}
