namespace BeldeVia.Local
{
    /// <summary>
    /// Size of a workspace folder together with the modification stamp it was measured at.
    /// </summary>
    public class WorkspaceInfo
    {
        public WorkspaceInfo(string lastModified, long size)
        {
            LastModified = lastModified;
            Size = size;
        }

        public string LastModified { get; }

        public long Size { get; }
    }
}
