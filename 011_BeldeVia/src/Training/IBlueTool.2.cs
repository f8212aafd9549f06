/*
 * Training blue tool exposing its parameters and database, observable through IToolPillObservable.
 */
namespace BeldeVia.Training
{
    public interface IBlueTool : ITool, BeldeVia.IBlueTool, IToolPillObservable
    {
        IBlueToolParameters Parameters { get; }
        IBlueDatabase Database { get; }
    }
}
