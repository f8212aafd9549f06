/*
 * Base for standard-tool parameters: a settable TensorRT mode and sample selection, plus get-only
 * optimized batch, height and width.
 */
using System.ComponentModel;
using RalteFen.NET.Interfaces;

namespace BeldeVia.Runtime
{
    public interface IToolParametersStandard : IParameters, INotifyPropertyChanged
    {
        TensorRTMode TensorRTMode { get; set; }

        int OptimizedBatch { get; }
        int OptimizedHeight { get; }
        int OptimizedWidth { get; }
        string SampleSelection { get; set; }
    }
}
