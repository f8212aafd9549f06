/*
 * Passes a tool's class labels and region annotations to the native library, by filter or by a
 * single view. Calls that change data end by signalling the affected views as changed; reading a
 * region image does not. Regions are given as one outer point ring plus any number of inner rings.
 */
using System.Collections.Generic;
using System.Linq;

namespace BeldeVia.Training
{
    internal class RedDatabase : ToolDatabase, IRedDatabase
    {
        internal RedDatabase(Tool tool) : base(tool)
        {
        }

        public RedTool Tool => tool as RedTool;

        IRedTool IRedDatabase.Tool => Tool;

        public void LabelViews(string filter, string className)
        {
            // View keys are taken before labeling, so the signal covers what the filter matched
            // before the call.
            var viewKeys = List(filter).Cast<ViewKey>().ToList();
            libraryAccess.RedLabelViews(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter, className);
            SignalChanged(viewKeys, true);
        }

        public void SetRegionsImage(ViewKey viewKey, string className, IImage regionImage)
        {
            // This call identifies the view with ToFilterString, whereas the other calls here use
            // ToString.
            libraryAccess.RedSetRegionImage(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToFilterString(), className, regionImage);
            SignalChanged(new List<ViewKey> { viewKey }, true);
        }

        public IImage GetRegionsImage(ViewKey viewKey, string className)
        {
            // This is a read only, so no change is signalled.
            return libraryAccess.RedGetRegionImage(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString(), className);
        }

        public void AddRegion(ViewKey viewKey, string className, IEnumerable<Point> outer, IEnumerable<IEnumerable<Point>> inners)
        {
            // The outer ring and each inner ring are copied into new lists; a null outer or inners
            // throws ArgumentNullException before the library is called.
            libraryAccess.RedAddRegion(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString(), className, new List<Point>(outer), inners.Select(i => new List<Point>(i)).ToList());
            SignalChanged(new List<ViewKey> { viewKey }, true);
        }

        public void RemoveRegion(ViewKey viewKey, bool labeled, int index)
        {
            // The labeled flag and index together pick which region of the view is removed.
            libraryAccess.RedRemoveRegion(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString(), labeled, index);
            SignalChanged(new List<ViewKey> { viewKey }, true);
        }

        public IRedMarking GetMarking(FrameKey frameKey)
        {
            // Gives null when the base marking is not an IRedMarking.
            return base.GetMarking(frameKey) as IRedMarking;
        }
    }
}
