/*
 * Runtime red tool reporting TensorRT optimization state and target, like the runtime green tool.
 */
namespace BeldeVia.Runtime
{
    public interface IRedTool : ITool, BeldeVia.IRedTool
    {
        bool OptimizedTensorRT { get; }
        string OptimizeTarget { get; }
    }
}
