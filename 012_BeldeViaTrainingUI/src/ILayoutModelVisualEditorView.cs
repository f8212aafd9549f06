/*
 * Declares a view contract whose only member, ZoomToFit, takes no arguments.
 */
namespace BeldeVia.Training.UI
{
    public interface ILayoutModelVisualEditorView
    {
        void ZoomToFit();
    }
}
