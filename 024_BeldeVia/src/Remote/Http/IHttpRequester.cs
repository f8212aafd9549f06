/*
 * Contract for a blocking HTTP helper that exposes client settings, default headers and a cookie
 * jar. It offers GET and POST calls, plus variants that each take their own timeout.
 */
namespace BeldeVia.Remote.Http
{
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System;
    using System.Net;

    /// <summary>
    /// Application HTTP GET/POST helper.
    /// </summary>
    public interface IHttpRequester : IDisposable
    {   
        TimeSpan Timeout { get; set; }

        Uri BaseAddress { get; set; }

        bool UseCookies { get; set; }

        HttpRequestHeaders DefaultRequestHeaders { get; }

        CookieContainer CookieJar { get; }
            
        HttpResponseMessage Get(string requestUri);

        HttpResponseMessage Post(string requestUri, HttpContent content);

        HttpResponseMessage GetAndTimeout(string requestUri, TimeSpan timeout);

        HttpResponseMessage PostAndTimeout(string requestUri, HttpContent content, TimeSpan timeout);
    }

}
