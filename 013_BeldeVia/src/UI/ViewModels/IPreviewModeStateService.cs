/*
 * Declares a service exposing a read-only flag that reports whether preview mode is on.
 */
namespace BeldeVia.UI.ViewModels
{
    public interface IPreviewModeStateService
    {
        bool IsPreviewMode { get; }
    }
}
