/*
 * Runtime tool in a parent and children tree under a stream; its TensorRT optimization defaults
 * batch_size to 1.
 */
namespace BeldeVia.Runtime
{
    public interface ITool : BeldeVia.ITool
    {
        IStream Stream { get; }
        IToolList<ITool> Children { get; }
        ITool Parent { get; }
        void OptimizeTensorRT(TensorRTMode mode, int gpuIndex, int width, int height, int batch_size = 1);
    }
}
