/*
 * Holds two plain settable values: a last-modified string and a size.
 */
namespace BeldeVia.Training.Local
{
    class WorkspaceInfo
    {
        public string LastModified { get; set; }
        public long Size { get; set; }
    }
}
