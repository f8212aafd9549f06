/*
 * Runtime Green tool that merges three tool interfaces and exposes read-only TensorRT state and
 * target.
 */
using BeldeVia.Foundation;

namespace BeldeVia.Runtime
{
    public interface IGreenTool : ITool, BeldeVia.ITool, BeldeVia.IGreenTool
    {
        bool OptimizedTensorRT { get; }
        string OptimizeTarget { get; }
    }
}
