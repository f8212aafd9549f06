/*
 * Gives a file's name, full path and extension, and the System.IO.FileInfo behind them.
 */
namespace BeldeVia.UI
{
    public interface IFileInfo
    {
        string Name { get; }
        string FullName { get; }
        string Extension { get; }
        System.IO.FileInfo SystemFileInfo { get; }
    }
}
