/*
 * Defines a two-value choice of feature overlap measure: Distance or IoU.
 */
using GalaSoft.MvvmLight.CommandWpf;

using Microsoft.Win32;

using BeldeVia.Training;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    public enum FeatureOverlapMetric
    {
        Distance,
        IoU
    }
}
