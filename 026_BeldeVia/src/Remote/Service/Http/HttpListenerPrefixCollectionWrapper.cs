/*
 * Exposes an HttpListener's URI prefix list through IHttpListenerPrefixCollection, forwarding
 * additions and enumeration straight to the listener's own Prefixes collection, so no separate
 * copy is kept.
 */
using System.Collections.Generic;
using System.Net;

namespace BeldeVia.Remote.Service.Http
{
    class HttpListenerPrefixCollectionWrapper : IHttpListenerPrefixCollection
    {
        private HttpListener listener;

        public HttpListenerPrefixCollectionWrapper(HttpListener listener)
        {
            this.listener = listener;
        }

        public void Add(string uriPrefix)
        {
            // HttpListener rejects a prefix that does not end in a slash by throwing
            // ArgumentException.
            listener.Prefixes.Add(uriPrefix);
        }

        public IEnumerator<string> GetEnumerator()
        {
            return listener.Prefixes.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return listener.Prefixes.GetEnumerator();
        }
    }
}
