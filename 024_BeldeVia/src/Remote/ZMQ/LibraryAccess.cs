/*
 * Client end of a ZMQ request/reply protocol: each ILibraryAccess call goes through MakeRequest,
 * which writes the method name and its arguments as message frames, sends them over the main
 * dealer and turns the typed reply back into a string, int, stream, image or rethrown exception.
 * Three dealers share one RequestHandler, which answers the service's own Stream Read/Length and
 * ping requests. Large images and all Stream arguments go through StreamsHandler, and streamed
 * results come back as ZMQInputStream objects on streamDealer or imageDealer. The constructor
 * connects everything but does not start the heartbeat; StartPing does.
 */
using Microsoft.Win32;
using NetMQ;
using NetMQ.Sockets;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using BeldeVia.Resources;


namespace BeldeVia.Remote.ZMQ
{
    /// <summary>
    /// Implementation of ILibraryAccess over ZMQ transport
    /// </summary>
    public class LibraryAccess : ILibraryAccess, IDisposable
    {
        /// <summary>
        /// Builds IImage results from received PNG, BMP or JPEG data, either from an in-memory
        /// block or from a ZMQInputStream.
        /// </summary>
        private IImageFactory imageFactory;
        /// <summary>
        /// Created over streamDealer; encodes outgoing Stream and large image arguments and serves
        /// the Stream Read and Length requests that reach RequestHandler.
        /// </summary>
        private StreamsHandler streamsHandler;
        /// <summary>
        /// Called with the request name when ServiceInfos gets no answer in time; the default
        /// throws TimeoutException, so the TimeoutException after the call is reached only when a
        /// custom handler returns normally.
        /// </summary>
        private Action<string> firstConnectionTimeoutHandler;
        /// <summary>
        /// Wait limit for the ServerInfos probe only; MakeRequest takes its own per-call timeout.
        /// </summary>
        private TimeSpan firstConnectionTimeout;

        /// <summary>
        /// Carries every MakeRequest and ServiceInfos exchange; its SocketID is also handed to
        /// SendImageStream for large image arguments.
        /// </summary>
        internal Dealer dealer;
        /// <summary>
        /// Backs StreamsHandler and the ZMQInputStream returned for stream results, so stream
        /// traffic uses a different dealer from method calls.
        /// </summary>
        internal Dealer streamDealer;
        /// <summary>
        /// Only used to back the ZMQInputStream for images the service returns in stream mode.
        /// </summary>
        internal Dealer imageDealer;
        /// <summary>
        /// Heartbeat to the service; its ServerTimeout, ServerBack and ServerChanged events get the
        /// actions passed to the constructor.
        /// </summary>
        internal Ping ping;

        /// <summary>
        /// Url of service
        /// </summary>
        public string ServiceUri { get; private set; }

        /// <summary>
        /// Defaults are a 5 second first-connection timeout and a handler that throws
        /// TimeoutException; a null server action just adds no event handler. All three dealers are
        /// built on the same uri and share RequestHandler.
        /// </summary>
        internal LibraryAccess(string uri, IImageFactory imageFactory, TimeSpan? firstConnectionTimeout = null, Action<string> firstConnectionTimeoutHandler = null,
            Action<string> serverTimeoutAction = null, Action<string> serverRecoverAction = null, Action<string> serverChangedAction = null,
            int maxPingRetryBeforeTimeout = 1)
        {     
            this.imageFactory = imageFactory;
            this.firstConnectionTimeout = firstConnectionTimeout == null ? TimeSpan.FromSeconds(5) : firstConnectionTimeout.Value;
            this.firstConnectionTimeoutHandler = firstConnectionTimeoutHandler == null ? (s) => { throw new TimeoutException(Resources.UserManagerRsx.FailedToConnectToService); } : firstConnectionTimeoutHandler;

            ServiceUri = uri;

            //ensure that the socket is instanciated, can not catch in NUnit process AppDomain.CurrentDomain.FirstChanceException event for me
            //if the tcp://127.0.0.1:3002 is not available
            using (RequestSocket socket = new RequestSocket())
            {
                socket.Connect(ServiceUri);
            }

            dealer = new Dealer(uri, RequestHandler);
            streamDealer = new Dealer(uri, RequestHandler);
            imageDealer = new Dealer(uri, RequestHandler);
            // StreamsHandler is tied to streamDealer, not to the dealer used for calls.
            streamsHandler = new StreamsHandler(streamDealer);

            // maxPingRetryBeforeTimeout defaults to 1; the ping object is created here but started
            // only by StartPing.
            ping = new Ping(ServiceUri, maxPingRetryBeforeTimeout);
            ping.ServerTimeout += serverTimeoutAction;
            ping.ServerBack += serverRecoverAction;
            ping.ServerChanged += serverChangedAction;
        }

        /// <summary>
        /// Starts the heartbeat built in the constructor; the constructor itself never calls this.
        /// </summary>
        internal void StartPing()
        {
            ping.Start();
        }

        /// <summary>
        /// Plain holder filled from the os and type attributes of the ServerInfos reply.
        /// </summary>
        class _ServiceInfos : IServiceInfos
        {
            public string OS { get; internal set; }
            public string ServiceType { get; internal set; }
        }

        /// <summary>
        /// Retrieve service informations
        /// </summary>
        public IServiceInfos ServiceInfos
        {
            // Each read makes a fresh round trip: one ServerInfos frame out, one XML frame back,
            // shaped like the element Service builds, ServerInfos with os and type attributes.
            get
            {
                using(var requestMessage = new Message())
                using (var responseMessage = new Message())
                {
                    requestMessage.Messages.Append("ServerInfos");
                    bool hasAnswer = false;
                    try
                    {
                        // Waits at most firstConnectionTimeout; session teardown or a socket error
                        // gives null instead of an exception.
                        hasAnswer = dealer.SendAndWait(requestMessage, responseMessage, firstConnectionTimeout);
                    }
                    //Catch the exception thrown when leaving current session
                    catch (TerminatingException)
                    {
                        return null;
                    }
                    catch (System.Net.Sockets.SocketException)
                    {
                        return null;
                    }
                    
                    // No reply in time: the handler runs first with the request name, and the
                    // TimeoutException follows only if it returns.
                    if (!hasAnswer)
                    {
                        if (firstConnectionTimeoutHandler != null)
                            firstConnectionTimeoutHandler("ServerInfos");
                        throw new TimeoutException(Resources.UserManagerRsx.AConnectionCouldNotBeEstablishedWithTheHostPlease);
                    }
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(responseMessage.Messages.Pop().ConvertToString());
                    var node = doc.SelectSingleNode("ServerInfos");

                    // type is training or runtime when the peer is this code's Service, depending
                    // on which ILibraryAccess it wraps.
                    return new _ServiceInfos() { OS = node.Attributes["os"].Value, ServiceType = node.Attributes["type"].Value};
                }
            }
        }

        /// <summary>
        /// Handles requests the service sends back over any of the three dealers: Stream Read and
        /// Length go to StreamsHandler and ping gets one pong frame. Any other type, including a
        /// Stream request with another action, ends in the exception at the end.
        /// </summary>
        private Message RequestHandler(Message request)
        {
            // The reply copies SocketID and RequestID so it can be matched to the request it
            // answers.
            var response = new Message() { SocketID = request.SocketID, RequestID = request.RequestID };

            string requestType = request.Messages.Pop().ConvertToString();

            if (requestType == "Stream")
            {
                string action = request.Messages.Pop().ConvertToString();
                if (action == "Read")
                    return streamsHandler.ReadStream(request, response);
                if (action == "Length")
                    return streamsHandler.Length(request, response);
            }

            if (requestType == "ping")
            {
                response.Messages.Append("pong");
                return response;
            }
            throw new Exception(Resources.UserManagerRsx.UnknownRequestType + requestType); //should never happend here
        }

        /// <summary>
        /// Create a request message from given method and data
        /// </summary>
        /// <param name="method">Method that should be performed</param>
        /// <param name="data">Parameters value</param>
        /// <returns></returns>
        protected  object MakeRequest(MethodBase method, object[] data = null, TimeSpan? timeout = null)
        {
            // Frames sent: LibraryAccess, the method name, then per argument a header frame and
            // its payload frames. Service decodes arguments by position against the method's
            // parameters, so data must follow parameter order. For an explicit interface
            // implementation the method name is prefixed with the interface's full name, which is
            // the key format of Service's method table.
            using (var requestMessage = new Message())
            using (var responseMessage = new Message())
            {
                requestMessage.Messages.Append("LibraryAccess");
                requestMessage.Messages.Append(method.Name);

                

                // Used only for the parameter names written into header frames.
                ParameterInfo[] methodParameters = method.GetParameters();

                // With data null only the two leading frames go out, as for parameterless calls.
                if (data!=null)
                    for (int i = 0; i < data.Length; i++)
                    {
                        object o = data[i];
                        if (o == null)
                        {
                           // A null argument is sent as header null followed by an empty payload
                           // frame.
                           requestMessage.Messages.Append("null");
                           requestMessage.Messages.AppendEmptyFrame();
                           continue;
                        }
                        // Images are found by the interface they implement and always re-encoded
                        // as PNG, whatever their source format.
                        if (o.GetType().GetInterfaces().Contains(typeof(IImage)))
                        {
                            var ms = new MemoryStream();
                            (o as IImage).Save(ms, ImageFormat.PNG);

                            // Above StreamsHandler.MaxMessageSize the PNG is rewound so it is read
                            // from the start and sent via SendImageStream; otherwise it goes
                            // inline as image, block, format name and bytes, which is what
                            // Service's block branch reads.
                            if (ms.Length > StreamsHandler.MaxMessageSize)
                            {
                                ms.Position = 0;
                                streamsHandler.SendImageStream(ms, dealer.SocketID, requestMessage, ImageFormat.PNG);
                            }
                            else
                            {
                                requestMessage.Messages.Append("image");
                                requestMessage.Messages.Append("block");
                                requestMessage.Messages.Append(ImageFormat.PNG.ToString());
                                requestMessage.Messages.Append(ms.ToArray());
                                ms.Close();
                            }
                            continue;
                        }
                        // Stream arguments always go through StreamsHandler, whatever their
                        // length.
                        if (o is Stream)
                        {
                            streamsHandler.SendStream(o as Stream, requestMessage);
                            continue;
                        }
                        // Strings, primitives and other IConvertible values travel as
                        // invariant-culture UTF-8 text, e.g. double 0.5 as 0.5 and bool true as
                        // True; Service converts them back with Convert.ChangeType to the declared
                        // parameter type. The header's prefix is none of Service's keywords, so it
                        // takes the plain-value branch.
                        if (o is IConvertible)
                        {
                            requestMessage.Messages.Append(methodParameters[i].GetType().Name + ":" + methodParameters[i].Name);
                            requestMessage.Messages.Append(Encoding.UTF8.GetBytes((string)Convert.ChangeType(o, typeof(string), CultureInfo.InvariantCulture)));
                            continue;
                        }

                        //serialize
                        requestMessage.Messages.Append("generic:" + methodParameters[i].Name);
                        // Anything else is XML-serialized with its runtime type under header
                        // generic:name; Service deserializes it with the declared parameter type.
                        XmlSerializer ser = new XmlSerializer(o.GetType());
                        using (var stream = new MemoryStream())
                        {
                            ser.Serialize(stream, o);

                            requestMessage.Messages.Append(stream.ToArray());
                        }
                    }

                bool sent = false;
                try
                {
                    // timeout is passed through as given; every ILibraryAccess wrapper below
                    // leaves it null.
                    sent = dealer.SendAndWait(requestMessage, responseMessage, timeout);
                }
                //Catch the exception thrown when leaving current session
                catch (TerminatingException)
                {
                    // As in ServiceInfos, session teardown or a socket error yields null, which
                    // the typed wrappers cast straight to their return type.
                    return null;
                }
                catch (System.Net.Sockets.SocketException)
                {
                    return null;
                }
                
                if (!sent)
                {
                    // No reply in time: method and thread name go to the console, and the
                    // TimeoutException message is the method name.
                    Console.WriteLine("Timeout exception on {0} in thread {1}", method.Name, Thread.CurrentThread.Name);
                    throw new TimeoutException(method.Name);
                }

                // The first reply frame names the result kind; each branch pops the frames Service
                // appends for that kind.
                string responseType = responseMessage.Messages.Pop().ConvertToString();

                // void replies carry a second, empty frame that is left unread.
                if (responseType == "void") return null;

                //try to decode received type
                if (responseType == "image")
                {
                    // Image replies name a transport: stream is followed by format name and uuid,
                    // block by format name and encoded bytes. A format name other than BMP or JPEG
                    // falls back to PNG.
                    string transportType = responseMessage.Messages.Pop().ConvertToString();
                    if (transportType == "stream")
                    {
                        var imf = ImageFormat.PNG;
                        string ifs = responseMessage.Messages.Pop().ToString();
                        if (ifs == "BMP")  imf = ImageFormat.BMP;
                        if (ifs == "JPEG") imf = ImageFormat.JPEG;

                        string uuid = responseMessage.Messages.Pop().ConvertToString();
                        // The image is loaded from a ZMQInputStream on imageDealer identified by
                        // the uuid.
                        return imageFactory.Load(new ZMQInputStream(imageDealer, uuid), imf);
                    }
                    else if (transportType == "block")
                    {
                        var imf = ImageFormat.PNG;
                        string ifs = responseMessage.Messages.Pop().ToString();
                        if (ifs == "BMP")  imf = ImageFormat.BMP;
                        if (ifs == "JPEG") imf = ImageFormat.JPEG;

                        byte[] imgdata = responseMessage.Messages.Pop().ToByteArray(false);
                        using (var ms = new MemoryStream(imgdata))
                        {
                            ms.Position = 0;
                            // The MemoryStream is disposed once Load returns, so the factory has
                            // to finish reading inside Load.
                            return imageFactory.Load(ms, imf);
                        }
                    }
                    else
                        throw new NotImplementedException(Resources.UserManagerRsx.UnknownImageFormat + transportType);

                }
                else if (responseType == "string")
                    return Encoding.UTF8.GetString(responseMessage.Messages.Pop().Buffer);
                else if (responseType == "stream")
                {
                    // Stream results are returned as a ZMQInputStream on streamDealer bound to the
                    // received uuid.
                    string uuid = responseMessage.Messages.Pop().ConvertToString();
                    return new ZMQInputStream(streamDealer, uuid);
                }
                else if (responseType == "int")
                    return Int32.Parse(responseMessage.Messages.Pop().ConvertToString());
                else if (responseType.Substring(0, 9) == "exception")
                {
                    // The header is exception: followed by an assembly-qualified type name, so
                    // Substring(10) drops the ten-character prefix. A type that loads and derives
                    // from Exception is rebuilt through its single-string constructor and thrown;
                    // anything else becomes RemoteException with the same message.
                    var type = Type.GetType(responseType.Substring(10));
                    string message = responseMessage.Messages.Pop().ConvertToString();
                    if (type != null && typeof(Exception).IsAssignableFrom(type))
                        throw (Exception)Activator.CreateInstance(type, new object[] { message });
                    else
                        throw new RemoteException(message);
                }
                else
                {
                    // Any other result kind ends here with the kind in the message.
                    throw new NotImplementedException(Resources.UserManagerRsx.CannotFindType + responseType);
                }
            }
        }
        #region implements ILibraryAccess

        /// <summary>
        /// Each wrapper passes its own MethodInfo so its name goes on the wire, and lists arguments
        /// in declaration order because Service matches them by position.
        /// </summary>
        string ILibraryAccess.ListComputeDevices()
        {
            return (string)MakeRequest(MethodInfo.GetCurrentMethod());
        }

        Stream ILibraryAccess.GetLogMessages(bool debugMessages)
        {
            // The bool goes through the IConvertible branch as True or False.
            return (Stream)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { debugMessages });
        }

        Stream ILibraryAccess.ReadLogMessages(Stream stream)
        {
            // Streams in both directions: the argument goes out through StreamsHandler and the
            // result returns as a ZMQInputStream.
            return (Stream)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { stream });
        }

        string ILibraryAccess.Version()
        {
            return (string)MakeRequest(MethodInfo.GetCurrentMethod());
        }

        IImage ILibraryAccess.ResourceGetImage(string uuid)
        {
            // uuid is sent as text; the reply may be an inline or a streamed image.
            return (IImage)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { uuid });
        }

        string ILibraryAccess.ListWorkspaces(string prefix)
        {
            return (string)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { prefix });
        }

        string ILibraryAccess.ListStreams(string workspace)
        {
            return (string)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace });
        }

        string ILibraryAccess.ListTools(string workspace, string stream)
        {
            return (string)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream });
        }


        string ILibraryAccess.Process(string workspace, string stream, string tool, string sample, string parameters, string gpus, IImage image)
        {
            // The image is the last argument group; a null string argument uses the null header.
            return (string)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, sample, parameters, gpus, image });
        }

        IImage ILibraryAccess.SampleGetOverlayImage(string workspace, string stream, string tool, string sample, int view, string options)
        {
            // view is an int and travels as invariant text.
            return (IImage)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, sample, view, options });
        }

        IImage ILibraryAccess.SampleGetViewImage(string workspace, string stream, string tool, string sample, int view, IImage img)
        {
            return (IImage)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, sample, view, img });
        }

        string ILibraryAccess.LicenseGetInfo()
        {
            return (string)MakeRequest(MethodInfo.GetCurrentMethod());
        }

        string ILibraryAccess.LicenseRequestUpdate()
        {
            return (string)MakeRequest(MethodInfo.GetCurrentMethod());
        }

        void ILibraryAccess.LicenseApplyUpdate(string data)
        {
            // Void calls still wait for the reply; the null result is dropped, but an exception
            // reply is still thrown here.
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { data });
        }

        string ILibraryAccess.ListParameters(string workspace, string stream, string tool)
        {
            return (string)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool });
        }

        string ILibraryAccess.GetParameter(string workspace, string stream, string tool, string parameter)
        {
            return (string)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, parameter });
        }

        void ILibraryAccess.SetParameter(string workspace, string stream, string tool, string parameter, string value)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, parameter, value });
        }

        void ILibraryAccess.RoiSetMask(string workspace, string stream, string tool, IImage mask)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, mask });
        }

        void ILibraryAccess.RoiClearViews(string workspace, string stream, string tool, string sample)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, sample });
        }

        void ILibraryAccess.RoiAddView(string workspace, string stream, string tool, string sample, uint width, uint height, double m00, double m10, double m01, double m11, double m02, double m12, IImage mask)
        {
            // uint and double arguments go as invariant text, e.g. width 640 as 640 and m00 1.5 as
            // 1.5, and the service converts them back to uint and double.
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, sample, width, height, m00, m10, m01, m11, m02, m12, mask });
        }

        /// <summary>
        /// Free self resources
        /// </summary>
        public void Dispose()
        {
            // The ping is disposed first, then the dealers in the order they were created.
            GC.SuppressFinalize(this);

            ping.Dispose();
            dealer.Dispose();
            streamDealer.Dispose();
            imageDealer.Dispose();
        }

        void ILibraryAccess.CreateSample(string workspace, string stream, string sample)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, sample });
        }

        void ILibraryAccess.FreeSample(string workspace, string stream, string sample)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, sample });
        }

        string ILibraryAccess.ListSamples(string workspace, string stream)
        {
            return (string)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream });
        }

        string ILibraryAccess.GetSample(string workspace, string stream, string sample)
        {
            return (string)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, sample });
        }

        void ILibraryAccess.SampleAddImage(string workspace, string stream, string sample, IImage image)
        {
            // A large image argument makes this call send the image by stream instead of inline.
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, sample, image });
        }

        void ILibraryAccess.SampleProcess(string workspace, string stream, string tool, string sample, string gpus)
        {
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, sample, gpus });
        }

        Stream ILibraryAccess.RoiExport(string workspace, string stream, string tool)
        {
            return (Stream)MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool });
        }

        void ILibraryAccess.RoiImport(string workspace, string stream, string tool, Stream data)
        {
            // data is sent through StreamsHandler like any other Stream argument.
            MakeRequest(MethodInfo.GetCurrentMethod(), new object[] { workspace, stream, tool, data });
        }

        #endregion
    }
}
