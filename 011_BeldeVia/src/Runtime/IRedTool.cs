/*
 * Runtime Red tool that merges three tool interfaces and exposes read-only TensorRT state and
 * target.
 */
namespace BeldeVia.Runtime
{
    public interface IRedTool : ITool, BeldeVia.ITool, BeldeVia.IRedTool
    {
        bool OptimizedTensorRT { get; }
        string OptimizeTarget { get; }
    }
}
