/*
 * Runtime green tool reporting whether it was optimized with TensorRT and for which target.
 */
namespace BeldeVia.Runtime
{
    public interface IGreenTool : ITool, BeldeVia.IGreenTool
    {
        bool OptimizedTensorRT { get; }
        string OptimizeTarget { get; }
    }
}
