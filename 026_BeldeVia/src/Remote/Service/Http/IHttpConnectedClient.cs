/*
 * Describes a connected client: its Guid and the workspace names it locks.
 */
using System;
using System.Collections.Generic;

namespace BeldeVia.Remote.Service.Http
{
	internal interface IHttpConnectedClient
	{
		Guid ClientID { get; }
		HashSet<string> LockedWorkspaces { get; }
	}
}
