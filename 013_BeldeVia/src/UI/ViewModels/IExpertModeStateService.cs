/*
 * Declares a service exposing a read-only flag that reports whether expert mode is on.
 */
namespace BeldeVia.UI.ViewModels
{
    public interface IExpertModeStateService
    {
        bool IsExpertMode { get; }
    }
}
