/*
 * Shared standard tool settings: TensorRT mode, read-only optimized batch, height and width, and a
 * sample selection string.
 */
namespace BeldeVia.Runtime
{
    public interface IToolParametersStandard : IParameters
    {
        TensorRTMode TensorRTMode { get; set; }
        int OptimizedBatch { get; }
        int OptimizedHeight { get; }
        int OptimizedWidth { get; }
        string SampleSelection { get; set; }
    }
}
