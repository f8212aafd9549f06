/*
 * A status bar entry whose shown content can be read and replaced.
 */
namespace BeldeVia.UI
{
    public interface IStatusBarItem
    {
        object Content { get; set; }
    }
}
