/*
 * Server end of the same protocol: a Router on the chosen port passes each incoming message to
 * RequestHandler, which answers pings, ServerInfos and Stream pulls and turns LibraryAccess
 * requests into reflective calls on the wrapped ILibraryAccess. The constructor indexes interface
 * methods by full name; Start must run before any traffic, since it creates the router and the
 * StreamsHandler that RequestHandler uses. Arguments are decoded from the header-and-payload
 * frames the client writes, an optional user manager may alter them, and the result or exception
 * is encoded into a typed reply.
 */
using NetMQ;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace BeldeVia.Remote.ZMQ
{
    /// <summary>
    /// A service for handling external communication. Can be used to handle external communication of VisionPro Deep Learning
    /// </summary>
    public class Service : IDisposable
    {
        /// <summary>
        /// Optional hook; when set, it is told each request's socket, may rewrite decoded arguments
        /// and may claim request types not handled here.
        /// </summary>
        private IUserManager userManager;
        private ILibraryAccess libraryAccess;
        private StreamsHandler streamsHandler;

        /// <summary>
        /// Default image factory, replaced only when the constructor gets a non-null one.
        /// </summary>
        private IImageFactory imageFactory = BeldeVia.WpfImage.Factory;

        /// <summary>
        /// Keys are interface full name, a dot and method name, matching the names LibraryAccess
        /// sends from its explicit implementations.
        /// </summary>
        private Dictionary<string, MethodInfo> methodInfos = new Dictionary<string, MethodInfo>();

        Router router;

        /// <summary>
        /// Per-instance id passed to SendImageStream when a large image result is streamed.
        /// </summary>
        private Guid serverGuid = Guid.NewGuid();

        /// <summary>
        /// Create a VisionPro Deep Learning service instance
        /// </summary>
        /// <param name="libraryAccess">A packet service communication, for BeldeVia.Training or BeldeVia.Runtime interfaces</param>
        /// <param name="imageFactory">The preferred image format</param>
        /// <param name="userManager">A manager handling user namage</param>
        public Service(ILibraryAccess libraryAccess, IImageFactory imageFactory = null, IUserManager userManager = null)
        {
            this.libraryAccess = libraryAccess;

            //process interfaces (include subinterfaces)
            foreach (Type interfac in libraryAccess.GetType().GetInterfaces())
            {
                // Only interfaces literally named ILibraryAccess are indexed, whatever their
                // namespace; Dictionary.Add throws if two of them yield the same key.
                if (interfac.Name == "ILibraryAccess")
                {
                    foreach (MethodInfo methodInfo in interfac.GetMethods())
                    {
                        methodInfos.Add(methodInfo.DeclaringType.FullName + "." + methodInfo.Name, methodInfo);
                    }
                }
            }

            if (imageFactory != null) this.imageFactory = imageFactory;

            if (userManager != null)
                this.userManager = userManager;
            else
                userManager = new EmptyUserManager();
        }

        bool CheckAvailableServerPort(int port)
        {
            using (TcpClient client = new TcpClient())
            {
                try
                {
                    client.Connect("127.0.0.1", port); //this should throw an exception because nobody listen
                }
                catch (SocketException)
                {
                    return true; //no server found
                }

                client.Close();
                return false; //someone is there!
            }
        }

        /// <summary>
        /// Start service.
        /// </summary>
        /// <param name="port">Port used for timeout detection and signals handling.</param>
        public void Start(int port)
        {
            // Fails fast with a RuntimeException naming the port.
            if(!CheckAvailableServerPort(port))
            {
                throw new RuntimeException(String.Format(Resources.UserManagerRsx.Port0IsAlreadyInUsePleaseChooseAnotherPort, port));
            }

            // Binds on all interfaces; StreamsHandler is then tied to this router for streamed
            // arguments and results.
            router = new Router("tcp://*:" + port.ToString(), RequestHandler);
            streamsHandler = new StreamsHandler(router);
        }

        /// <summary>
        /// Returns the built response in every case except Stream Read/Length, whose reply
        /// StreamsHandler builds, and unknown types, which throw RemoteException when no user
        /// manager claims them.
        /// </summary>
        private Message RequestHandler(Message request)
        {
            // Copying SocketID and RequestID lets the client match the reply to its request.
            var response = new Message() { SocketID = request.SocketID, RequestID = request.RequestID };
            response.Messages = new NetMQMessage(4);


            // Every request, pings included, refreshes the sender's last request time.
            if (userManager != null)
                userManager.UpdateUserLastRequestTime(request.SocketID);

            string requestType = request.Messages.Pop().ConvertToString();

            if (requestType == "ping")
            {
                response.Messages.Append("pong");
                // The pong carries the router's SocketID as a second frame.
                response.Messages.Append(router.SocketID);
            }
            else if (requestType == "Stream")
            {
                string action = request.Messages.Pop().ConvertToString();
                if (action == "Read")
                    return streamsHandler.ReadStream(request, response);
                if (action == "Length")
                    return streamsHandler.Length(request, response);
            }
            else if (requestType == "ServerInfos")
            {
                // Reported type is training when the wrapped object implements
                // BeldeVia.Training.ILibraryAccess, otherwise runtime.
                string type = libraryAccess is BeldeVia.Training.ILibraryAccess ? "training" : "runtime";
                var doc = new XDocument(
                    new XElement("ServerInfos", 
                        new XAttribute("os", Environment.OSVersion.VersionString),
                        new XAttribute("type", type)));

                response.Messages.Append(doc.ToString());
            }
            else if (requestType == "LibraryAccess")
            {
                try
                {
                    //LibraryAccess
                    string methodName = request.Messages.Pop().ConvertToString();
                    // An unknown name throws KeyNotFoundException, which the general catch below
                    // sends back as an exception reply.
                    MethodInfo method = methodInfos[methodName];

                    var parameters = method.GetParameters();
                    // One slot per declared parameter; the loop pops one header per slot, so the
                    // client must send exactly that many argument groups.
                    var parametersArray = Array.CreateInstance(typeof(object), parameters.Count());

                    //decode and add parameters
                    for (int i = 0; i < parameters.Count(); i++)
                    {
                        // The header is split on colons, e.g. generic:options gives generic and
                        // options; only the first part picks the branch.
                        string[] typename = request.Messages.Pop().ConvertToString().Split(new char[] { ':' });

                        if (typename[0] == "image")
                        {
                            string transportType = request.Messages.Pop().ConvertToString();
                            if (transportType == "block")
                            {
                                string imageFormatName = request.Messages.Pop().ConvertToString();
                                var imageFormat = ImageFormat.PNG;
                                // Format names are compared with the enum names the client sends;
                                // anything unrecognized decodes as PNG.
                                if (imageFormatName == ImageFormat.BMP.ToString()) imageFormat = ImageFormat.BMP;
                                if (imageFormatName == ImageFormat.JPEG.ToString()) imageFormat = ImageFormat.JPEG;

                                using (var ms = new MemoryStream(request.Messages.Pop().ToByteArray(false)))
                                {
                                    ms.Position = 0;
                                    parametersArray.SetValue(imageFactory.Load(ms, imageFormat), i);
                                }
                            }
                            else if (transportType == "stream")
                            {
                                string imageFormatName = request.Messages.Pop().ConvertToString();
                                var imageFormat = ImageFormat.PNG;
                                if (imageFormatName == ImageFormat.BMP.ToString()) imageFormat = ImageFormat.BMP;
                                if (imageFormatName == ImageFormat.JPEG.ToString()) imageFormat = ImageFormat.JPEG;

                                string imageUuid = request.Messages.Pop().ConvertToString();
                                // Streamed images are loaded from a ZMQInputStream on the router
                                // for the uuid the client sent.
                                parametersArray.SetValue(imageFactory.Load(new ZMQInputStream(router, imageUuid), imageFormat), i);
                            }
                        }
                        else if (typename[0] == "stream")
                        {
                            // Stream arguments become a ZMQInputStream on the router for the id
                            // the client sent.
                            parametersArray.SetValue(new ZMQInputStream(router, request.Messages.Pop().ConvertToString()), i);
                        }
                        else if (typename[0].StartsWith("generic"))
                        {
                            // Deserialized with the declared parameter type, not a type taken from
                            // the wire.
                            XmlSerializer ser = new XmlSerializer(parameters[i].ParameterType);
                            using (var stream = new MemoryStream(request.Messages.Pop().ToByteArray(false)))
                            {
                                parametersArray.SetValue(ser.Deserialize(stream), i);
                            }
                        }
                        else if (typename[0] == "null")
                            parametersArray.SetValue(null, i);
                        else
                        {
                            // Plain values are UTF-8 text converted with invariant culture, e.g.
                            // 640 becomes uint 640 for a uint parameter and True becomes bool
                            // true.
                            string val = System.Text.Encoding.UTF8.GetString(request.Messages.Pop().Buffer);
                            parametersArray.SetValue(Convert.ChangeType(val, parameters[i].ParameterType, CultureInfo.InvariantCulture), i);
                        }
                    }

                    // Runs after decoding and before the call, so the manager sees and can replace
                    // the final argument values for this socket.
                    if (userManager != null)
                        userManager.ModifyParameters(method, parametersArray, request.SocketID);

                    // Exceptions thrown by the target arrive wrapped in TargetInvocationException
                    // and are unwrapped in the first catch.
                    object responseValue = method.Invoke(libraryAccess, (object[])parametersArray);

                    //dispose to avoid memory leak
                    foreach (var param in parametersArray)
                        if (param is IImage)
                            (param as IImage).Dispose();

                    //encode response
                    if (responseValue != null &&
                        responseValue.GetType().GetInterfaces().Contains(typeof(IImage)))
                    {
                        // Image results are saved as JPEG when isGray holds and as PNG otherwise;
                        // the format name goes with the data so the client picks the decoder.
                        var responseImage = (IImage)responseValue;

                        bool isGray = responseImage.Channels < 4 &&
                            ((method.Name == "ToolGetImage" && (uint)parametersArray.GetValue(4) > 0) || //param 4 is in and is 0 = bw
                            (method.Name == "StreamGetImage" && (uint)parametersArray.GetValue(3) != 0)); //param 4 is out sample

                        var ms = new MemoryStream();
                        ImageFormat imageFormat = isGray ? ImageFormat.JPEG : ImageFormat.PNG;

                        responseImage.Save(ms, imageFormat);

                        // Same size rule as the client: above MaxMessageSize the encoded image is
                        // streamed under serverGuid, otherwise sent inline as image, block, format
                        // name and bytes.
                        if (ms.Length > StreamsHandler.MaxMessageSize)
                        {
                            ms.Position = 0;
                            streamsHandler.SendImageStream(ms, serverGuid.ToString(), response, imageFormat);
                        }
                        else
                        {
                            response.Messages.Append("image");
                            response.Messages.Append("block");
                            response.Messages.Append(imageFormat.ToString());
                            response.Messages.Append(ms.ToArray());
                            ms.Close();
                        }
                        // The result image is disposed once encoded, in both branches.
                        responseImage.Dispose();
                    }
                    else if (responseValue == null)
                    {
                        // A null result, including every void method, becomes void plus an empty
                        // frame.
                        response.Messages.Append("void");
                        response.Messages.Append("");
                    }
                    else if (responseValue != null &&
                             responseValue is Stream)
                    {
                        // Stream results go to StreamsHandler; the client decodes them as stream
                        // followed by a uuid.
                        streamsHandler.SendStream((Stream)responseValue, response);
                    }
                    else if (responseValue != null &&
                             responseValue is int)
                    {
                        response.Messages.Append("int");
                        response.Messages.Append(responseValue.ToString());
                    }
                    else if (responseValue != null &&
                             responseValue is double)
                    {
                        response.Messages.Append("double");
                        // Doubles use invariant culture, e.g. 0.25 is sent as 0.25.
                        response.Messages.Append(((double)responseValue).ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        // Anything else is cast to string; a non-string result throws
                        // InvalidCastException here, which the general catch sends back as an
                        // exception reply.
                        response.Messages.Append("string");
                        response.Messages.Append(Encoding.UTF8.GetBytes((string)responseValue));
                    }
                }
                catch (TargetInvocationException ex)
                {
                    // Failure layout: exception: plus the assembly-qualified type name, then the
                    // message, which LibraryAccess uses to rethrow the same type when it can load
                    // it.
                    response.Messages.Append("exception:" + ex.InnerException.GetType().AssemblyQualifiedName);
                    response.Messages.Append(ex.InnerException.Message);
                }
                catch (Exception ex)
                {
                    // Decoding errors and unknown method names land here and are reported with
                    // their own type.
                    response.Messages.Append("exception:" + ex.GetType().AssemblyQualifiedName);
                    response.Messages.Append(ex.Message);
                }
            }
            else if (userManager == null || 
                !userManager.HandleRequest(requestType, request, response))
                throw new RemoteException(Resources.UserManagerRsx.UnknownRequestType + requestType);

            // One response per request; the client waits for exactly this message.
            return response;
        }

        /// <summary>
        /// Close service
        /// </summary>
        public void Dispose()
        {
            // Disposes the router created in Start.
            router.Dispose();

            GC.SuppressFinalize(this);
        }
    }
}
