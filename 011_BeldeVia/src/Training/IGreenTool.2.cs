/*
 * Training green tool with parameters, a database, and a call that calculates the maximum buffer
 * size.
 */
namespace BeldeVia.Training
{
    public interface IGreenTool : ITool, BeldeVia.IGreenTool, IToolPillObservable
    {
        IGreenToolParameters Parameters { get; }
        IGreenDatabase Database { get; }

        void CalculateMaxBuffSize();
    }
}
