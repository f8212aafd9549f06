/*
 * Training Blue tool with narrowed Parameters and its own Blue database.
 */
namespace BeldeVia.Training
{
    public interface IBlueTool : ITool, BeldeVia.ITool, IToolPillObservable, BeldeVia.IBlueTool
    {
        new IBlueToolParameters Parameters { get; }
        IBlueDatabase Database { get; }
    }
}
