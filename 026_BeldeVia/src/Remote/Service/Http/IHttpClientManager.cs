/*
 * Declares the contract for tracking HTTP clients by Guid, with an expiration time, connect and
 * disconnect events, and named-workspace locks held per client; each lock operation takes either
 * the client object or its ID.
 */
using System;
using System.Collections.Generic;

namespace BeldeVia.Remote.Service.Http
{
	internal interface IHttpClientManager : IDisposable
	{
		int ClientCount { get; }
		TimeSpan ExpirationTime { get; }
		event EventHandler<IHttpConnectedClient> ClientConnected;
		event EventHandler<IHttpConnectedClient> ClientDisconnected;
		IHttpConnectedClient UpdateConnectedClient(Guid clientID);
		IEnumerable<IHttpConnectedClient> ConnectedClients { get; }

		bool TryLockWorkspace(string workspaceName, IHttpConnectedClient client);
		bool TryLockWorkspace(string workspaceName, Guid clientId);

		bool IsWorkspaceLocked(string workspaceName, IHttpConnectedClient client);
		bool IsWorkspaceLocked(string workspaceName, Guid clientId);

		bool UnlockWorkspace(string workspaceName, IHttpConnectedClient client);
		bool UnlockWorkspace(string workspaceName, Guid clientId);
	}
}
