/*
 * Declares the settable options of a Red HDM parameter set, including network model, epoch limits,
 * patience, thresholds, region filter, smoothing, an observable augmentation list and a Clone that
 * yields a Model.RedHDMParam.
 */
using System.Collections.ObjectModel;

namespace BeldeVia.Training.GUI.Tests.Interface
{
    public interface IRedToolHDMParam
    {
        bool IsRandom { get; set; }
        string NetworkModel { get; set; }
        int Epoch { get; set; }
        int MinEpoch { get; set; }
        int Patience { get; set; }
        int Ratio { get; set; }
        double LowThreshold { get; set; }
        double HighThreshold { get; set; }
        string RegionFilter { get; set; }
        int MaxDownSize { get; set; }
        bool IsSmoothing { get; set; }
        bool IsOptimized { get; set; }

        ObservableCollection<Model.GreenHDMAug> Augs { get; set; }

        Model.RedHDMParam Clone();
    }
}
