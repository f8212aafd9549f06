/*
 * Holds an HTTP client's identifier and the workspace names it currently locks.
 */
using System;
using System.Collections.Generic;

namespace BeldeVia.Remote.Service.Http
{
    class HttpConnectedClient : IHttpConnectedClient
    {
        public Guid ClientID { get; internal set; }

        public HashSet<string> LockedWorkspaces { get; } = new HashSet<string>();
    }
}
