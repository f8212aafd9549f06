/*
 * Adapts an HttpListenerResponse to IHttpListenerResponse, forwarding status, encoding,
 * keep-alive, headers, content type and length, the output stream, cookies and closing to the
 * wrapped response.
 */
using System.IO;
using System.Net;
using System.Text;

namespace BeldeVia.Remote.Service.Http
{
    using Stream = System.IO.Stream;

    class HttpListenerResponseWrapper : IHttpListenerResponse
    {
        private HttpListenerResponse response;

        public HttpListenerResponseWrapper(HttpListenerResponse response)
        {
            this.response = response;
        }

        /// <summary>
        /// Casts between the enum and the integer that HttpListenerResponse stores, so a code with
        /// no named member, such as 299, still round-trips as a numeric enum value.
        /// </summary>
        public HttpStatusCode StatusCode { get => (HttpStatusCode)response.StatusCode; set => response.StatusCode = (int)value; }
        public Encoding ContentEncoding { get => response.ContentEncoding; set => response.ContentEncoding = value; }
        public bool KeepAlive { get => response.KeepAlive; set => response.KeepAlive = value; }
        public WebHeaderCollection Headers => response.Headers;
        public Stream OutputStream => response.OutputStream;
        public Stream TestStream { get; }
        public string ContentType
        {
            get => response.ContentType;
            set => response.ContentType = value;
        }
        public long ContentLength64
        {
            get => response.ContentLength64;
            // Setting a negative value throws, as does setting it after the response headers have
            // been sent.
            set => response.ContentLength64 = value;
        }

        public void Close()
        {
            response.Close();
        }

        public void SetCookie(Cookie cookie)
        {
            response.SetCookie(cookie);
        }
    }
}
