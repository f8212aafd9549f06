/*
 * Hosts one HTTP endpoint on an IHttpListener and hands each request to the subclass's
 * SendResponse. The constructor registers one prefix per base address joined with the path and
 * starts the listener. Run puts a pool thread into a loop that waits for a context and queues its
 * handling on another pool thread, and Run blocks until that loop signals it is about to wait.
 * ProcessRequest turns SendResponse's result or exception into a status code, and the response is
 * written either as content or as JSON ExceptionData. Stop cancels the shared token, stops the
 * listener and closes it once the loop has released runningMut.
 */
using BeldeVia.Logging;
using BeldeVia.Remote.Http;
using BeldeVia.Remote.ImageSerialization;
using BeldeVia.Remote.Service.Http;
using BeldeVia.Remote.Service.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows;
using BeldeVia;
using BeldeVia.Remote.Message;

namespace BeldeVia.Remote.Service.Http.RequestHandler
{
    internal abstract class BaseRequestHandler : IDisposable
    {
        /// <summary>
        /// Generated once per process and shared by every handler; ProcessRequest sends it in the
        /// ServerID header of each response.
        /// </summary>
        internal static Guid ServerGuid { get; } = Guid.NewGuid();


        static NLog.ILogger _logger = RalteFenLogManager.GetLogger(typeof(BaseRequestHandler));


        private IHttpListener _listener;

        /// <summary>
        /// Subclasses produce the body here: a null return makes ProcessRequest answer 204 No
        /// Content, UnauthorizedAccessException becomes 401 and any other exception becomes 500.
        /// </summary>
        protected abstract HttpContent SendResponse(IHttpListenerContext request, Guid clientID);

        internal IHttpClientManager ClientManager { get; private set; }

        /// <summary>
        /// The default addresses listen on every host at HTTPS port 443 and HTTP port 8080, and a
        /// new HttpListenerWrapper is used.
        /// </summary>
        internal BaseRequestHandler(string path, IHttpClientManager clientManager) : this(path, clientManager, new[] { "https://*:443/", "http://*:8080/" }, null)
        {
        }

        internal BaseRequestHandler(string path, IHttpClientManager clientManager, string[] baseAddress) : this(path, clientManager, baseAddress, null)
        {
        }


        /// <summary>
        /// Cancelled by Stop. Queued request work checks it before handling a context, and the
        /// output copies wait on it, so pending writes end with OperationCanceledException after
        /// Stop.
        /// </summary>
        private CancellationTokenSource tokenSource = new CancellationTokenSource();
        /// <summary>
        /// The accept loop holds this for its whole run; Stop takes it before Close, so Close waits
        /// until the loop has exited.
        /// </summary>
        private object runningMut = new Object();

        /// <summary>
        /// Construct te request handler object to process the request that will arrive
        /// </summary>
        /// <param name="path">Path for restful services. Example: /handler/sample/resources/= http://localhost:8080/handler/sample/resources</param>
        /// <param name="baseAddresses">List of Base Adresses, first one availabe is taken for the service. Example http://localhost:1234/</param>
        /// <param name="listener"></param>
        internal BaseRequestHandler(string path, IHttpClientManager clientManager, string[] baseAddresses, IHttpListener listener)
        {
            // ServicePointManager settings are process-wide, so they apply to the process's
            // outgoing connections and not only to this handler.
            ServicePointManager.UseNagleAlgorithm = true;
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.CheckCertificateRevocationList = true;
            ServicePointManager.DefaultConnectionLimit = Int32.MaxValue;

            _listener = listener;

            if (_listener == null)
            {
                _listener = new HttpListenerWrapper();
            }

            // A null list gets the same defaults as the two-argument constructor, so of the checks
            // below only an empty array can fail.
            if (baseAddresses == null)
            {
                baseAddresses = new[] { "https://*:443/", "http://*:8080/" };
            }

            ClientManager = clientManager;

            // A null or empty path is rejected after the listener object exists but before any
            // prefix is added or Start is called.
            if (path == null || path == "")
            {
                throw new ArgumentException("wrong addresse");
            }

            Path = path;

            if (baseAddresses == null || baseAddresses.Length == 0)
            {
                throw new ArgumentException("wrong base addresse");
            }

            foreach (var baseAdrr in baseAddresses)
            {
                string baseAddressWithoutLastSlash = baseAdrr;
                if (baseAddressWithoutLastSlash.Last() != '/')
                {
                    baseAddressWithoutLastSlash += '/';
                }

                var prefix = baseAddressWithoutLastSlash + path;

                // Every entry of this value must be followed by a closing slash (/). 
                _listener.Prefixes.Add(prefix);
            }

            

            // The listener is started here, before Run begins fetching contexts.
            _listener.Start();
        }


        /// <summary>
        /// Run waits on this object with Monitor.Wait, and NotifyAndGetContext pulses it, so Run
        /// returns only once the accept loop is running.
        /// </summary>
        object syncObject = new object();

        /// <summary>
        /// Method use to receive message of the client and send back the result
        /// </summary>
        public void Run()
        {
            lock (syncObject)
            {
                ServicePointManager.DefaultConnectionLimit = Int32.MaxValue;

                // The accept loop runs on a pool thread; the thread that called Run is released by
                // the first pulse.
                ThreadPool.QueueUserWorkItem((o) =>
                {
                    lock (runningMut)
                    {
                        Console.WriteLine("Webserver running...");
                        try
                        {
                            // Each pass evaluates NotifyAndGetContext, the state argument of the
                            // inner QueueUserWorkItem, on this thread. That blocks until a request
                            // arrives, and the context is then processed on another pool thread,
                            // so requests are handled concurrently.
                            while (_listener.IsListening)
                            {
                                ThreadPool.QueueUserWorkItem((c) =>
                                {
                                    // A null context, or one that arrives after cancellation, is
                                    // dropped without writing a response.
                                    var ct = c as IHttpListenerContext;
                                    if (!tokenSource.IsCancellationRequested && ct != null)
                                    {
                                        try
                                        {
                                            // Disposing the output stream ends the response in
                                            // both branches, also when writing throws.
                                            using (ct.Response.OutputStream)
                                            {
                                                ExceptionData exceptionData;
                                                HttpContent httpContent = ProcessRequest(ct, out exceptionData);
                                                // Non-null exceptionData means SendResponse threw;
                                                // ProcessRequest has already set the matching 401 or
                                                // 500 status.
                                                if (exceptionData != null)
                                                {
                                                    WriteExceptionToOutputStream(exceptionData, ct);
                                                }
                                                else
                                                {
                                                    WriteResponseToOutputStream(httpContent, ct);
                                                }
                                            }
                                        }
                                        catch
                                        {
                                            // Failures while writing are only logged, which keeps
                                            // the worker thread from crashing the process.
                                            _logger.Warn(Properties.Resources.FailedToRespondToAClient);
                                        }
                                    }
                                }, NotifyAndGetContext());
                            }
                        }
                        catch
                        {
                        }
                    }
                });
                // Releases syncObject and blocks until NotifyAndGetContext pulses it just before
                // the first GetContext; later pulses find no waiter.
                System.Threading.Monitor.Wait(syncObject);
            }
        }

        public void Stop()
        {
            // Cancelling first makes workers that start from now on skip their context. Stopping
            // an HttpListener makes a blocked GetContext throw, which ends the loop through its
            // empty catch.
            tokenSource.Cancel();
            _listener.Stop();
            lock (runningMut)
            {
                _listener.Close();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        public IEnumerable<string> ListeningAddresses
        {
            get
            {
                return _listener.Prefixes;
            }
        }

        public string Path { get; private set; }

        private HttpContent ProcessRequest(IHttpListenerContext ct, out ExceptionData exceptionData)
        {
            Guid clientIDheader;
            // The client ID is read from the ClientID cookie. A missing or malformed cookie leaves
            // Guid.Empty, skips the client-manager update, and Guid.Empty is still passed to
            // SendResponse.
            if (Guid.TryParse(ct.Request?.Cookies?["ClientID"]?.Value, out clientIDheader))
            {
                ClientManager.UpdateConnectedClient(clientIDheader);
            }

            HttpContent r = null;
            HttpStatusCode httpStatusCode = HttpStatusCode.OK;
            System.Exception exceptionThrownByMethod = null;
            exceptionData = null;

            try
            {
                r = SendResponse(ct, clientIDheader);
                if (r == null)
                {
                    httpStatusCode = HttpStatusCode.NoContent;
                }
            }
            catch (UnauthorizedAccessException e)
            {
                httpStatusCode = HttpStatusCode.Unauthorized;
                exceptionThrownByMethod = e;
            }
            catch (System.Exception e)
            {
                httpStatusCode = HttpStatusCode.InternalServerError;
                exceptionThrownByMethod = e;
            }
            finally
            {
                // Only the message, the assembly name and the type name of the caught exception go
                // to the client; the stack trace is not sent.
                if (exceptionThrownByMethod != null)
                {
                    exceptionData = new ExceptionData
                    {
                        Message = exceptionThrownByMethod.Message,
                        AssemblyName = exceptionThrownByMethod.GetType().Assembly.GetName().Name,
                        Type = exceptionThrownByMethod.GetType().ToString()
                    };
                }
            }

            // Status and headers are set before any body bytes are written, and the status is the
            // one the catch blocks chose, e.g. 500 for an ArgumentException.
            ct.Response.StatusCode = httpStatusCode;
            ct.Response.ContentEncoding = new UTF8Encoding();
            ct.Response.KeepAlive = true;
            ct.Response.Headers.Add("ServerID", ServerGuid.ToString());

            return r;
        }

        /// <summary>
        /// Serializes ExceptionData to JSON in memory and copies it to the response. When the
        /// context has a TestStream, the same bytes are copied there as well and it is rewound so a
        /// reader sees them from the start.
        /// </summary>
        private void WriteExceptionToOutputStream(ExceptionData exceptionData, IHttpListenerContext ct)
        {
            DataContractJsonSerializer jsonSer = new DataContractJsonSerializer(typeof(ExceptionData));
            MemoryStream ms = new MemoryStream();

            jsonSer.WriteObject(ms, exceptionData);
            ms.Position = 0;

            ct.Response.ContentType = "text/json";

            ms.CopyToAsync(ct.Response.OutputStream).Wait(tokenSource.Token);

            if (ct.Response.TestStream != null)
            {
                ms.Position = 0;
                ms.CopyToAsync(ct.Response.TestStream).Wait(tokenSource.Token);
                ct.Response.TestStream.Position = 0;
            }
        }

        private void WriteResponseToOutputStream(HttpContent rstr, IHttpListenerContext ct)
        {
            // A null result leaves ContentType null and writes no body, which matches the 204
            // status that ProcessRequest set.
            ct.Response.ContentType = rstr?.Headers.ContentType?.MediaType;

            // the application must explicitly set the ContentLength Http property, 
            // because we cannot say how big the expected stream will be
            if (rstr != null)
            {
                // ContentLength64 is set only when the content reports a length, e.g. seekable
                // streams from FormatResult(Stream); otherwise the listener decides how to frame
                // the body.
                if (rstr.Headers.ContentLength != null)
                {
                    ct.Response.ContentLength64 = (Int64)rstr.Headers.ContentLength;
                }
            }

            rstr?.CopyToAsync(ct.Response.OutputStream).Wait(tokenSource.Token);

            if (ct.Response.TestStream != null)
            {
                rstr?.CopyToAsync(ct.Response.TestStream).Wait(tokenSource.Token);
                ct.Response.TestStream.Position = 0;
            }

        }

        /// <summary>
        /// Pulses any Run caller waiting in Monitor.Wait, then blocks in GetContext. It runs on the
        /// accept-loop thread, because QueueUserWorkItem's arguments are evaluated before the item
        /// is queued.
        /// </summary>
        private IHttpListenerContext NotifyAndGetContext()
        {
            lock (syncObject)
            {
                System.Threading.Monitor.PulseAll(syncObject);
            }
            return this._listener.GetContext();
        }
    }
}
