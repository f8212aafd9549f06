/*
 * Types for the HTTP transport: two JSON data contracts for errors and results, and a synchronous
 * IHttpRequester built on HttpClient. Each request blocks the calling thread on the task's Result.
 * Cookies set by responses are stored in CookieJar and sent on later requests while UseCookies is
 * on.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;

namespace BeldeVia.Remote.Http
{
    /// <summary>An exception sent back over HTTP: its message and type (rebuilt by ExceptionParser).</summary>
    [DataContract]
    public class ExceptionData
    {
        [DataMember] public string Message { get; set; }
        [DataMember] public string AssemblyName { get; set; }
        [DataMember] public string Type { get; set; }
    }

    /// <summary>The JSON body of a library access result that is neither an image nor a stream.</summary>
    [DataContract]
    public class LibraryAccessJsonResult
    {
        [DataMember] public object Result { get; set; }
    }

    /// <summary>IHttpRequester over HttpClient, with its own cookie container.</summary>
    public class HttpClientWrapper : IHttpRequester
    {
        private readonly HttpClient client;
        private readonly HttpClientHandler handler;

        public HttpClientWrapper()
        {
            CookieJar = new CookieContainer();
            // The handler is kept so UseCookies can be changed later; HttpClient disposes a
            // handler passed this way when it is disposed itself.
            client = new HttpClient(handler = new HttpClientHandler { CookieContainer = CookieJar, UseCookies = true });
        }

        public TimeSpan Timeout
        {
            get => client.Timeout;
            set => client.Timeout = value;
        }

        public Uri BaseAddress
        {
            get => client.BaseAddress;
            set => client.BaseAddress = value;
        }

        public bool UseCookies
        {
            get => handler.UseCookies;
            set => handler.UseCookies = value;
        }

        public HttpRequestHeaders DefaultRequestHeaders => client.DefaultRequestHeaders;

        public CookieContainer CookieJar { get; }

        /// <summary>
        /// Result waits for the response, and a failure surfaces as an AggregateException around
        /// the original error.
        /// </summary>
        public HttpResponseMessage Get(string requestUri) => client.GetAsync(requestUri).Result;

        public HttpResponseMessage Post(string requestUri, HttpContent content) => client.PostAsync(requestUri, content).Result;

        public HttpResponseMessage GetAndTimeout(string requestUri, TimeSpan timeout)
        {
            // The token cancels after timeout in addition to client.Timeout, so the shorter of the
            // two applies. A cancellation makes Result throw an AggregateException around a
            // TaskCanceledException.
            using (var cts = new System.Threading.CancellationTokenSource(timeout))
                return client.GetAsync(requestUri, cts.Token).Result;
        }

        public HttpResponseMessage PostAndTimeout(string requestUri, HttpContent content, TimeSpan timeout)
        {
            using (var cts = new System.Threading.CancellationTokenSource(timeout))
                return client.PostAsync(requestUri, content, cts.Token).Result;
        }

        public void Dispose()
        {
            client.Dispose();
        }
    }
}
