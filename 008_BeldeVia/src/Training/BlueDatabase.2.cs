/*
 * Wraps a tool's feature annotations for the native library, one view at a time. Each add, set or
 * remove forwards the workspace, stream, tool and view names to the library and then signals a
 * change for just that view. Sizes are sent as width and height, with -1 for both when no size is
 * given.
 */
namespace BeldeVia.Training
{
    internal class BlueDatabase : ToolDatabase, IBlueDatabase
    {
        internal BlueDatabase(Tool tool) : base(tool)
        {
        }

        public BlueTool Tool => tool as BlueTool;

        IBlueTool IBlueDatabase.Tool => Tool;

        public void AddFeature(ViewKey viewKey, string id, Point position, double angle, double size)
        {
            // Adding is the set path with index -1 in place of an existing feature index.
            SetFeature(viewKey, -1, id, position, angle, size);
        }

        public void SetFeature(ViewKey viewKey, int index, string id, Point position, double angle, double size)
        {
            // A positive size becomes a square, so 3 gives 3×3; zero or a negative size becomes
            // Size.Empty.
            SetFeature(viewKey, index, id, position, angle, size > 0 ? new Size(size, size) : Size.Empty);
        }

        public void SetFeature(ViewKey viewKey, int index, string id, Point position, double angle, Size size)
        {
            // An empty size goes to the library as width -1 and height -1.
            libraryAccess.BlueSetFeature(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString(), index, id, position.X, position.Y, angle, size.IsEmpty ? -1 : size.Width, size.IsEmpty ? -1 : size.Height);
            SignalChanged(new System.Collections.Generic.List<ViewKey> { viewKey }, true);
        }

        public void RemoveFeature(ViewKey viewKey, bool labeled, int index)
        {
            libraryAccess.BlueRemoveFeature(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString(), labeled, index);
            SignalChanged(new System.Collections.Generic.List<ViewKey> { viewKey }, true);
        }

        public IBlueMarking GetMarking(FrameKey frameKey)
        {
            return base.GetMarking(frameKey) as IBlueMarking;
        }
    }
}
