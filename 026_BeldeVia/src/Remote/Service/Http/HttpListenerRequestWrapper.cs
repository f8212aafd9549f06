/*
 * Adapts an HttpListenerRequest to IHttpListenerRequest, passing cookies, URL, body stream and
 * content type straight through and parsing the query string lazily.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Web;

namespace BeldeVia.Remote.Service.Http
{
    using Stream = System.IO.Stream;

    class HttpListenerRequestWrapper : IHttpListenerRequest
    {
        private HttpListenerRequest request;
        private NameValueCollection queryString;

        public HttpListenerRequestWrapper(HttpListenerRequest request)
        {
            this.request = request;
        }

        public CookieCollection Cookies => request.Cookies;
        public Uri Url => request.Url;
        public System.Collections.Specialized.NameValueCollection QueryString
        {
            get
            {
                // Parsed on first read and cached in the field, so later reads return the same
                // collection without reparsing; for example "?a=1&b=2" yields keys a and b.
                if (queryString == null)
                {
                    queryString = HttpUtility.ParseQueryString(Url.Query);
                }

                return queryString;
            }
        }
        public Stream InputStream => request.InputStream;
        public string ContentType => request.ContentType;
    }
}
