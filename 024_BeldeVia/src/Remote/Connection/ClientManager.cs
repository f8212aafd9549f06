/*
 * Declares the key types and contracts used to track remote clients. PublicKey and SessionKey wrap
 * byte arrays and compare them by content, so two instances holding equal bytes act as one key in
 * hashed or sorted collections. IClientManager maps socket ids to public keys and connected
 * clients, raises connect and disconnect events and arbitrates workspace locks between clients.
 * ISessionKeyManager holds a session key per authenticated public key and can attach a user
 * identity to it. IConnectedClient records a client's sockets, key and locked workspaces.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using BeldeVia.Remote;

namespace BeldeVia.Remote.Connection
{
    using System.Collections.Generic;
    using System.Collections;

    [Serializable]
    class PublicKey : IComparable
    {
        /// <summary>
        /// The array is stored as given, not copied, so later changes to the caller's array also
        /// change this key's equality and hash code.
        /// </summary>
        public readonly byte[] Key;
        public PublicKey(byte[] key)
        {
            this.Key = key;
        }
        public override bool Equals(object obj)
        {
            if((obj is PublicKey) == false)
            {
                return false;
            }
            // Compares element by element, for example keys built from two separate arrays {1,2}
            // and {1,2} are equal.
            return StructuralComparisons.StructuralEqualityComparer.Equals(this.Key, ((PublicKey)obj).Key);
        }
        public override int GetHashCode()
        {
            // Content-based hash that matches Equals, so keys can serve as dictionary or HashSet
            // entries.
            return StructuralComparisons.StructuralEqualityComparer.GetHashCode(this.Key);
        }
        public int CompareTo(object obj)
        {
            if(obj is PublicKey == false)
            {
                // Comparing with any other type throws instead of producing an order.
                throw new ArgumentException("obj");
            }
            // Orders by the first differing byte, for example {1,5} sorts before {2,0}.
            return StructuralComparisons.StructuralComparer.Compare(this.Key, ((PublicKey)obj).Key);
        }
    }

    /// <summary>
    /// Being a struct, default(SessionKey) carries a null Key; equality and ordering otherwise
    /// mirror PublicKey.
    /// </summary>
    [Serializable]
    struct SessionKey : IComparable
    {
        public readonly byte[] Key;
        public SessionKey(byte[] key)
        {
            this.Key = key;
        }
        public override bool Equals(object obj)
        {
            if(obj is SessionKey == false)
            {
                return false;
            }
            return StructuralComparisons.StructuralEqualityComparer.Equals(this.Key, ((SessionKey)obj).Key);
        }
        public override int GetHashCode()
        {
            return StructuralComparisons.StructuralEqualityComparer.GetHashCode(this.Key);
        }

        public int CompareTo(object obj)
        {
            if(obj is SessionKey == false)
            {
                throw new ArgumentException("obj");
            }
            return StructuralComparisons.StructuralComparer.Compare(this.Key, ((SessionKey)obj).Key);
        }
    }

    interface IClientManager : IDisposable
    {
        event EventHandler<IConnectedClient> ClientConnected;

        event EventHandler<IConnectedClient> ClientDisconnected;

        PublicKey GetPublicKeyFromSocketId(Guid socketId);

        IConnectedClient UpdateConnectedClient(PublicKey publicKey, Guid socketId);

        IConnectedClient GetConnectedClientFromPublicKey(PublicKey pubKey);
        IConnectedClient GetConnectedClientFromSocketId(Guid socketId);

        IEnumerable<IConnectedClient> ConnectedClients { get; }

        /// <summary>
        /// Tries to lock a workspace by the given client.
        /// Returns true iff the lock corresponded to a resource locked by a different client.
        /// </summary>
        bool TryLockWorkspace(string workspaceName, IConnectedClient client);

        /// <summary>
        /// Queries whether a certain workspace is locked by a client different than the given one.
        /// </summary>
        bool IsWorkspaceLocked(string workspaceName, IConnectedClient client);

        /// <summary>
        /// Unlocks a workspace if the workspace is locked by the same client.
        /// Returns true iff the unlock corresponded to unlocking a resource locked by this client.
        /// </summary>
        bool UnlockWorkspace(string workspaceName, IConnectedClient client);

        int ClientCount { get; }

        TimeSpan ExpirationTime { get; }

        ISessionKeyManager Sessions { get; }
    }

    interface ISessionKeyManager : IDisposable
    {
        PublicKey LocalPublicKey { get; }

        IEnumerable<PublicKey> AuthenticatedPublicKeys { get; }

        void StartSession(PublicKey authenticatedPublicKey);

        SessionKey GetSessionKey(PublicKey authenticatedPublicKey);

        void AssignSessionToUser(PublicKey authenticatedPublicKey, string authenticatedUserIdentity);

        bool SessionHasAuthenticatedUser(PublicKey authenticatedPublicKey);
    }

    interface IConnectedClient
    {
        /// <summary>
        /// A HashSet, so one client can hold several socket ids, with no duplicates.
        /// </summary>
        HashSet<Guid> ClientSocketsId { get; }

        PublicKey PublicKey { get; set; }

        HashSet<string> LockedWorkspaces { get; }
    }
}
