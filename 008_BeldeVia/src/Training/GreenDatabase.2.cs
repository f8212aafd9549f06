/*
 * Wraps a tool's view tagging and similarity references. Each operation lists the views matching a
 * filter, has the library act on that filter, and signals those views as changed. Setting
 * similarity references also clears the tool's cached reference list so it is read again.
 */
using System.Linq;

namespace BeldeVia.Training
{
    internal class GreenDatabase : ToolDatabase, IGreenDatabase
    {
        internal GreenDatabase(Tool tool) : base(tool)
        {
            Parameters = new GreenDatabaseParameters(tool);
        }

        IGreenDatabaseParameters IGreenDatabase.Parameters => Parameters as IGreenDatabaseParameters;

        public GreenTool Tool => tool as GreenTool;

        IGreenTool IGreenDatabase.Tool => Tool;

        public void Tag(string filter, string value, bool extractFromFilename = false)
        {
            // The matching views are captured before tagging, so the change signal covers the
            // views the filter matched at that point.
            var viewKeys = List(filter).Cast<ViewKey>().ToList();
            libraryAccess.GreenTagViews(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter, value, extractFromFilename);
            SignalChanged(viewKeys, true);
        }

        public IGreenMarking GetMarking(FrameKey frameKey)
        {
            return base.GetMarking(frameKey) as IGreenMarking;
        }

        public void SetSimilarityReference(string filter)
        {
            var viewKeys = List(filter).Cast<ViewKey>().ToList();
            // After the library call, the tool's cached similarity references are invalidated only
            // when its list is a SimilarityReferenceList; views are signalled last.
            libraryAccess.GreenDatabaseSetSimilarityReferenceViews(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter);
            (Tool.SimilarityReferences as SimilarityReferenceList)?.Cache.Invalidate(null);
            SignalChanged(viewKeys, true);
        }
    }
}
