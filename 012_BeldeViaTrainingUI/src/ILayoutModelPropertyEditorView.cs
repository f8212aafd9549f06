/*
 * Declares a view contract whose only member focuses the selected item.
 */
namespace BeldeVia.Training.UI
{
    public interface ILayoutModelPropertyEditorView
    {
        void FocusSelectedItem();
    }
}
