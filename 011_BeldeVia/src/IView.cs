/*
 * Read-only data for one view taken from a marking: its parent marking, an optional mask,
 * reference and current poses, size, group, error state, label, bookmark and memo.
 */
namespace BeldeVia
{
    // view is extracted image out of image
    public interface IView
    {
        IMarking Parent { get; }
        bool HasMask { get; }
        IImage Mask { get; }
        Matrix RefPose { get; }
        Matrix Pose { get; }
        Size Size { get; }
        string Group { get; }
        string InvalidMessage { get; }
        ViewError ProcessingError { get; }
        bool IsLabeled { get; }
        bool Bookmark { get; }
        string Memo { get; }
    }
}
