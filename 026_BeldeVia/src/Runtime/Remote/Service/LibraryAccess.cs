/*
 * Runtime library access for the remote service, adding nothing beyond passing the workspace
 * manager to the local runtime implementation.
 */
using BeldeVia.Runtime.Local;
using BeldeVia.Remote.ImageSerialization;
using BeldeVia.Remote.Stream;
using BeldeVia.Remote.Requester;
using BeldeVia;
using BeldeVia.Logging;
using BeldeVia.Remote.Connection;

namespace BeldeVia.Runtime.Remote.Service
{
    public class LibraryAccess: BeldeVia.Runtime.Local.LibraryAccess
    {
        public LibraryAccess(IWorkspaceManager workspaceManager): base(workspaceManager)
        {

        }
    }
}
