/*
 * Blue tool database that edits features per view: add one, set one by index with a scalar or Size
 * size, remove by index with a labeled flag, and read markings.
 */
namespace BeldeVia.Training
{
    public interface IBlueDatabase : IToolDatabase
    {
        IBlueTool Tool { get; }

        void AddFeature(ViewKey viewKey, string id, Point position, double angle, double size);
        void SetFeature(ViewKey viewKey, int index, string id, Point position, double angle, double size);
        void SetFeature(ViewKey viewKey, int index, string id, Point position, double angle, Size size);
        void RemoveFeature(ViewKey viewKey, bool labeled, int index);
        IBlueMarking GetMarking(FrameKey frameKey);
    }
}
