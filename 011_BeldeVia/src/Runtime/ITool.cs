/*
 * Runtime tool that narrows Stream, Children and Parent to runtime types and adds TensorRT
 * optimization, with batch_size defaulting to 1.
 */
using BeldeVia.Foundation;

namespace BeldeVia.Runtime
{
    public interface ITool : BeldeVia.ITool
    {
        new IStream Stream { get; }
        new IToolList<ITool> Children { get; }
        new ITool Parent { get; }

        void OptimizeTensorRT(TensorRTMode mode, int gpuIndex, int width, int height, int batch_size = 1);
    }
}
