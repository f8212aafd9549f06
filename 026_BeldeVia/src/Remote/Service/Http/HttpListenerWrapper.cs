/*
 * Wraps one HttpListener behind IHttpListener; the prefix wrapper shares that same listener, and
 * Start, Stop and Close forward to it.
 */
using BeldeVia.Remote.Service.Http;
using System.Net;

namespace BeldeVia.Remote.Service.Http
{
    class HttpListenerWrapper : IHttpListener
    {
        readonly HttpListenerPrefixCollectionWrapper _prefix;
        readonly HttpListener _httpListener = new HttpListener();
        public HttpListenerWrapper()
        {
            _prefix = new HttpListenerPrefixCollectionWrapper(_httpListener);
        }

        public IHttpListenerPrefixCollection Prefixes => _prefix;

        public bool IsListening => _httpListener.IsListening;

        public void Start()
        {
            _httpListener.Start();
        }

        public IHttpListenerContext GetContext()
        {
            try
            {
                // GetContext blocks until a request arrives; any exception, such as the one raised
                // when the listener is stopped while waiting, becomes null, so callers must test
                // for null.
                return new HttpListenerContextWrapper(_httpListener.GetContext());
            }
            catch
            {
                return null;
            }
        }
        public void Stop()
        {
            _httpListener.Stop();
        }

        public void Close()
        {
            _httpListener.Close();
        }
    }
}
