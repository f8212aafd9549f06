/*
 * Adapts a System.Net HttpListenerContext to IHttpListenerContext, wrapping its request and
 * response once at construction so every access returns the same wrapper objects.
 */
using System.Net;

namespace BeldeVia.Remote.Service.Http
{
    class HttpListenerContextWrapper : IHttpListenerContext
    {
        private readonly HttpListenerContext _context;
        private readonly IHttpListenerRequest _request;
        private readonly IHttpListenerResponse _response;

        public HttpListenerContextWrapper(HttpListenerContext context)
        {
            _context = context;
            // With a null context the null-conditional still yields wrappers, each holding a null
            // inner object.
            _request = new HttpListenerRequestWrapper(_context?.Request);
            _response = new HttpListenerResponseWrapper(_context?.Response);
        }

        IHttpListenerRequest IHttpListenerContext.Request => _request;
        IHttpListenerResponse IHttpListenerContext.Response => _response;
    }
}
