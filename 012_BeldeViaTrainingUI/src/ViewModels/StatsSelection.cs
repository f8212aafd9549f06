/*
 * Lists four statistics subjects: views or regions, each counted in total or only untrained.
 */
using BeldeVia.Training.UI;
using BeldeVia.UI;

namespace BeldeVia.Training.UI.ViewModels
{
    public enum StatsSelection
    {
        Views,
        UntrainedViews,
        Regions,
        UntrainedRegions
    }
}
