/*
 * Green tool database adding tags by filter, optionally taken from file names, reading green
 * markings, and updating unknown views.
 */
namespace BeldeVia.Training
{
    public interface IGreenDatabase : IToolDatabase
    {
        IGreenTool Tool { get; }
        IGreenDatabaseParameters Parameters { get; }

        void Tag(string filter, string value, bool extractFromFilename = false);
        IGreenMarking GetMarking(FrameKey frameKey);
        void UpdateUnknownViews(string filter);
    }
}
