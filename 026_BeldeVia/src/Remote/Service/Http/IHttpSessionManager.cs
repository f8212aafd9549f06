/*
 * Declares how a server ID and authenticated user names are tied to client Guids.
 */
using System;

namespace BeldeVia.Remote.Service.Http
{
	internal interface IHttpSessionManager : IDisposable
	{
		Guid ServerID { get; set; }
		void AssignSessionToUser(Guid clientID, string authenticatedUserIdentity);
		string GetUserFromClientID(Guid clientID);
		bool SessionHasAuthenticatedUser(Guid clientID);
	}
}
