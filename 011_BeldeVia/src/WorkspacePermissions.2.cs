/*
 * Two permission levels, Read at 0 as the default and Write at 1, each with a resource-backed
 * display name.
 */
using RalteFen.NET.Interfaces.Properties;

namespace BeldeVia
{
    public enum WorkspacePermissions
    {
        [DisplayName(typeof(Resources), nameof(Resources.Read))]
        Read = 0,

        [DisplayName(typeof(Resources), nameof(Resources.Write))]
        Write = 1,
    }
}
