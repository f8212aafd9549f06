/*
 * A coloured map, drawn through an image used as its opacity mask.
 */
using System.Windows.Media;

namespace BeldeVia.UI.ViewModels
{
    public interface IMapViewModel
    {
        ImageSource OpacityMask { get; }
        string Color { get; }
    }
}
