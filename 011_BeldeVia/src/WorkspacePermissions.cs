using RalteFen.NET.Interfaces;
using Properties = RalteFen.NET.Interfaces.Properties;

namespace BeldeVia
{
    /// <summary>
    /// Represents the role of the current user in the workspace.
    /// </summary>
    public enum WorkspacePermissions
    {
        /// <summary>
        /// Read Only
        /// </summary>
        [DisplayName(typeof(Properties.Resources), "Read")]
        Read = 0,

        /// <summary>
        /// Read and Write
        /// </summary>
        [DisplayName(typeof(Properties.Resources), "Write")]
        Write = 1
    }
}
