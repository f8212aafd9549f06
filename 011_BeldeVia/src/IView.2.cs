/*
 * Gives read-only access to a view's state under its parent marking: mask, reference and current
 * pose, validity and processing error, labeling and note flags.
 */
namespace BeldeVia
{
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
        string Memo { get;  }
    }
}
