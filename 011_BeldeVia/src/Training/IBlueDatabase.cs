/*
 * Training Blue database that edits features per view: add one, set one by index, or remove one by
 * index with a labeled flag.
 */
namespace BeldeVia.Training
{
    public interface IBlueDatabase : IToolDatabase, IDatabase
    {
        new IBlueTool Tool { get; }

        void AddFeature(ViewKey viewKey, string id, Point position, double angle, double size);

        void SetFeature(ViewKey viewKey, int index, string id, Point position, double angle, double size);

        /// <summary>
        /// Overload that takes a Size instead of a single double size.
        /// </summary>
        void SetFeature(ViewKey viewKey, int index, string id, Point position, double angle, Size size);

        void RemoveFeature(ViewKey viewKey, bool labeled, int index);

        new IBlueMarking GetMarking(FrameKey frameKey);
    }
}
