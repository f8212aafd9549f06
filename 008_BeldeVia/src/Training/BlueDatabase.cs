/*
 * Forwards feature edits on one view of a blue tool to the library, then notifies listeners about
 * that single view. The add overload and the double-size overload both funnel into the Size-based
 * SetFeature. That overload turns an empty size into -1 width and height for the library call, and
 * after each edit SignalChanged is raised with a one-element list holding the edited view's key.
 */
using System.Collections.Generic;

namespace BeldeVia.Training
{
    internal class BlueDatabase : ToolDatabase, IBlueDatabase
    {
        internal BlueDatabase(Tool tool)
            : base(tool)
        {
        }

        public BlueTool Tool => tool as BlueTool;

        IBlueTool IBlueDatabase.Tool => Tool;

        #region IBlueDatabase Members

        public void AddFeature(ViewKey viewKey, string id, Point position, double angle, double size)
        {
            // AddFeature differs from SetFeature only in passing index -1 to the library.
            SetFeature(viewKey, -1, id, position, angle, size);
        }

        public void SetFeature(ViewKey viewKey, int index, string id, Point position, double angle, double size)
        {
            // A size of 0 or below becomes Size.Empty, which the next overload sends as -1 and -1;
            // a size of 5 becomes a 5 by 5 square.
            SetFeature(viewKey, index, id, position, angle, size > 0 ? new Size(size, size) : Size.Empty);
        }

        public void SetFeature(ViewKey viewKey, int index, string id, Point position, double angle, Size size)
        {
            libraryAccess.BlueSetFeature(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString(), index, id, position.X, position.Y, angle,
                                          size.IsEmpty ? -1.0 : size.Width, size.IsEmpty ? -1.0 : size.Height, null);
            SignalChanged(new List<ViewKey> { viewKey }, true);
        }

        public void RemoveFeature(ViewKey viewKey, bool labeled, int index)
        {
            libraryAccess.BlueRemoveFeature(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString(), labeled, index, null);
            SignalChanged(new List<ViewKey> { viewKey }, true);
        }

        public new IBlueMarking GetMarking(FrameKey frameKey)
        {
            return base.GetMarking(frameKey) as IBlueMarking;
        }

        #endregion
    }
}
