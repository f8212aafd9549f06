/*
 * Keeps a map from client ID to an authenticated user identity, with every read and write done
 * under the single _mut lock so calls from several request threads see one consistent map;
 * AssignSessionToUser records a pair, SessionHasAuthenticatedUser tests for it and
 * GetUserFromClientID reads it back.
 */
using System;
using System.Collections.Generic;
using BeldeVia;

namespace BeldeVia.Remote.Service.Http
{
    class HttpSessionManager : IHttpSessionManager, IDisposable
    {
        private object _mut = new object();
        public Guid ServerID { get; set; }
        private Dictionary<Guid, string> authenticatedUsers = new Dictionary<Guid, string>();

        private IEnumerable<string> AuthenticatedUsers
        {
            get
            {
                lock (_mut)
                {
                    return authenticatedUsers.Values;
                }
            }
        }

        private IEnumerable<Guid> AuthenticatedClientID
        {
            get
            {
                lock (_mut)
                {
                    return authenticatedUsers.Keys;
                }
            }
        }

        public void AssignSessionToUser(Guid clientID, string authenticatedUserIdentity)
        {
            lock (_mut)
            {
                // Dictionary.Add throws ArgumentException when the client ID already has a user,
                // so a session can be assigned only once.
                authenticatedUsers.Add(clientID, authenticatedUserIdentity);
            }

        }

        public string GetUserFromClientID(Guid clientID)
        {
            lock (_mut)
            {
                string userIdentity;
                // For an unknown client ID TryGetValue leaves userIdentity null, so the caller
                // gets null rather than an exception.
                authenticatedUsers.TryGetValue(clientID, out userIdentity);
                return userIdentity;
            }
        }

        public void Dispose()
        {
        }

        public bool SessionHasAuthenticatedUser(Guid clientID)
        {
            lock (_mut)
            {
                return authenticatedUsers.ContainsKey(clientID);
            }
        }
    }
}
