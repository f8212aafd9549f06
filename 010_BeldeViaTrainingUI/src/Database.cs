using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using BeldeVia;
using BeldeVia.Training;
using BeldeVia.UI;

namespace BeldeVia.Training.UI
{
	// Filter is BeldeVia.Training.Filter, the same class, which the tools' recent filters hold.

    public enum EditingMode
    {
        None,
        RegionOfInterest,
        Mask,
        Regions
    }

    public delegate void FilterRequestHandler(Filter filter);
}
