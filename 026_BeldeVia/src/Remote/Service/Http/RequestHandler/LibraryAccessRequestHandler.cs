/*
 * Exposes the methods of an ILibraryAccess object over HTTP by reflection. The constructor picks
 * the training or runtime path from the object's type and indexes every method of its
 * ILibraryAccess-named interfaces by lower-cased name. SendResponse looks up the method named by
 * the command query value and builds each argument with ExtractParameter from the URL segments,
 * the query string, the body and the cookies. It then checks the method's
 * AuthorizeWorkspaceAccessAttribute, invokes the method and turns the result into HttpContent
 * through the FormatResult overload chosen at run time. Image arguments are disposed after a
 * successful call.
 */
using RalteFen.NET.Interfaces;
using BeldeVia;
using BeldeVia.Logging;
using BeldeVia.Remote.Http;
using BeldeVia.Remote.ImageSerialization;
using BeldeVia.Remote.Service.Http;
using BeldeVia.Remote.Service.Properties;
using System;
using System.IO;
using System.Net.Http.Headers;
using System.Windows;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Web;
using System.Security.Authentication;
using System.Security.Principal;
using System.Globalization;

namespace BeldeVia.Remote.Service.Http.RequestHandler
{
    using Stream = System.IO.Stream;

    [System.Reflection.Obfuscation(Exclude = true, Feature = "renaming")]
    internal class LibraryAccessRequestHandler : BaseRequestHandler
    {
        static NLog.ILogger _logger = RalteFenLogManager.GetLogger(typeof(LibraryAccessRequestHandler));

        ILibraryAccess libraryAccess;

        /// <summary>
        /// Keys are lower-cased method names, so commands match case-insensitively; two methods
        /// whose names differ only in case, or overloads, would make Add throw in the constructor.
        /// </summary>
        Dictionary<string, MethodInfo> methodInfos = new Dictionary<string, MethodInfo>();

        IImageFactory factory;


        int workspaceNameSegmentID = 3;
        int streamNameSegmentID = 4;
        int toolNameSegmentID = 5;


        BlockImageContextFactory serializationFactory = new BlockImageContextFactory();

        /// <summary>
        /// The path is training/ when the object implements the Training ILibraryAccess and
        /// runtime/ otherwise; a null baseAddress gets the base class defaults.
        /// </summary>
        public LibraryAccessRequestHandler(ILibraryAccess libraryAccess, IHttpClientManager clientManager, IImageFactory factory, string[] baseAddress = null, IHttpListener listener = null) : base((libraryAccess is BeldeVia.Training.ILibraryAccess) ? "libraryaccess/training/" : "libraryaccess/runtime/", clientManager, baseAddress, listener)
        {
            this.factory = factory;
            this.libraryAccess = libraryAccess;

            // A null libraryAccess leaves the table empty, so every command then fails with
            // NotFoundException.
            if (libraryAccess != null)
            {
                var allTypes = libraryAccess.GetType().GetInterfaces();

                foreach (Type t in allTypes)
                {
                    // Matching the simple name picks up ILibraryAccess interfaces from any
                    // namespace the object implements. GetMethods on an interface type returns
                    // only the members declared on that interface, not those of interfaces it
                    // extends.
                    if (t.Name == "ILibraryAccess")
                    {
                        var methods = t.GetMethods();

                        foreach (var methodInfo in methods)
                        {
                            methodInfos.Add(methodInfo.Name.ToLower(), methodInfo);
                        }
                    }
                }
            }
        }

        internal string ParseMethodName(NameValueCollection queryString)
        {
            string methodName = queryString["command"];
            // A missing command yields an empty name, which no method matches, so SendResponse
            // throws NotFoundException.
            if (methodName == null)
            {
                return "";
            }
            else
            {
                return methodName.ToLower();
            }
        }


        /// <summary>
        /// Picks the decoder from the request content type. The known image types are tested before
        /// the null check, so an image content type with an empty body still goes to the factory;
        /// only a null type or a Stream.Null body gives no image.
        /// </summary>
        protected IImage LoadImage(Stream stream, string contentType)
        {
            if (contentType == "image/png")
            {
                return factory.Load(stream, ImageFormat.PNG);
            }
            else if (contentType == "image/jpeg")
            {
                return factory.Load(stream, ImageFormat.JPEG);
            }
            else if (contentType == "image/bmp")
            {
                return factory.Load(stream, ImageFormat.BMP);
            }
            else if (contentType == "application/raw-image")
            {
                throw new NotFoundException($"server cannot handle {contentType}");     // keep in mind that the client can send a 'application/raw-image' too !
            }
            else if(contentType == null || stream == Stream.Null)
            {
                return null;
            }
            else
            {
                throw new InvalidArgumentException("unknown image type");
            }
        }



        /// <summary>
        /// Builds one argument from its declared type, tested in this order. Stream and
        /// ILibraryAccessContext come from the request itself and IImage from the decoded body.
        /// Scalars and enums parse the query value named like the parameter, using the invariant
        /// culture. Point lists split a delimited query value, and the name types come from URL
        /// segments. Any other type gives null. A missing query value gives null for string and
        /// makes the parsing branches throw.
        /// </summary>
        protected object ExtractParameter(ParameterInfo p, Uri uri, NameValueCollection queryString, Stream inputStream, string contentType, Guid clientID, byte[] sessionID)
        {
            object o = null;


            if (typeof(Stream).IsAssignableFrom(p.ParameterType))
            {
                o = inputStream;
            }
            else if (typeof(ILibraryAccessContext).IsAssignableFrom(p.ParameterType))
            {
                // The context passes the cookie client ID and the session ID on to the library
                // method.
                o = new LibraryAccessContext.RequesterIDContext() {ClientID = clientID, SessionID = sessionID};
            }
            else if (p.ParameterType == typeof(IImage))
            {
                o = LoadImage(inputStream, contentType);
            }
            else if (p.ParameterType == typeof(string))
            {
                o = queryString[p.Name];
            }
            else if (p.ParameterType == typeof(bool))
            {
                o = bool.Parse(queryString[p.Name]);
            }
            else if (p.ParameterType == typeof(int))
            {
                o = int.Parse(queryString[p.Name], CultureInfo.InvariantCulture);
            }
            else if (p.ParameterType == typeof(double))
            {
                o = double.Parse(queryString[p.Name], CultureInfo.InvariantCulture);
            }
            else if (p.ParameterType == typeof(uint))
            {
                o = uint.Parse(queryString[p.Name], CultureInfo.InvariantCulture);
            }
            else if (p.ParameterType == typeof(ulong))
            {
                o = ulong.Parse(queryString[p.Name], CultureInfo.InvariantCulture);
            }
            else if (p.ParameterType.IsEnum)
            {
                o = Enum.Parse(p.ParameterType, queryString[p.Name]);
            }
            else if (p.ParameterType == typeof(List<BeldeVia.Point>))
            {
                o = new List<BeldeVia.Point>();


                // Points are separated by ';' and each piece goes to Point.Parse; empty pieces are
                // skipped, so a value ending in ';' adds no extra point.
                var values = queryString[p.Name].Split(';');

                foreach (var value in values)
                {
                    if (value != "" && value != null)
                    {
                        (o as List<BeldeVia.Point>).Add(BeldeVia.Point.Parse(value));
                    }
                }


            }
            else if (p.ParameterType == typeof(List<List<BeldeVia.Point>>))
            {
                o = new List<List<BeldeVia.Point>>();

                // Contours are separated by '|' and points inside a contour by ';', with empty
                // contours dropped, so "p;q|r" gives two contours holding two points and one
                // point.
                var segmentStrings = queryString[p.Name].Split('|');

                foreach (var contour in segmentStrings)
                {
                    if (contour != "" && contour != null)
                    {
                        var contourPoints = new List<BeldeVia.Point>();
                        (o as List<List<BeldeVia.Point>>).Add(contourPoints);

                        var values = contour?.Split(';');
                        foreach (string value in values)
                        {
                            if (value != "" && value != null)
                            {
                                contourPoints.Add(BeldeVia.Point.Parse(value));
                            }
                        }
                    }
                }
            }

            else if (p.ParameterType == typeof(WorkspaceName))
            {
                // a parameter of this type in position 0 is the name of the workspace, taken from the url segment;
                // in any other position it is taken from the query string
                if (p.Position > 0)
                {
                    o = new WorkspaceName() {Name = queryString[p.Name]};
                }
                else
                {
                    // With fewer than workspaceNameSegmentID + 1 segments the name is empty, and
                    // indexing does not throw.
                    if (uri.Segments.Count() < workspaceNameSegmentID + 1)
                    {
                        return new WorkspaceName() {Name = ""};
                    }

                    string val = uri.Segments[workspaceNameSegmentID];
                    val = HttpUtility.UrlDecode(val);
                    // Segments keep their trailing '/', which Substring removes: "my%20ws/"
                    // decodes to "my ws/" and becomes "my ws". The URL must therefore have a slash
                    // after the name.
                    o = new WorkspaceName() {Name = val.Substring(0, val.Length - 1)};
                }
            }
            else if (p.ParameterType == typeof(StreamName))
            {
                // The stream name is the fifth segment, read only from the URL whatever the
                // parameter position; a shorter URL gives an empty name.
                if (uri.Segments.Count() < streamNameSegmentID + 1)
                {
                    return new StreamName() {Name = ""};
                }

                string val = uri.Segments[streamNameSegmentID];
                val = HttpUtility.UrlDecode(val);
                o = new StreamName() {Name = val.Substring(0, val.Length - 1)};
            }
            else if (p.ParameterType == typeof(ToolName))
            {
                if (uri.Segments.Count() < toolNameSegmentID + 1)
                {
                    return new ToolName() {Name = ""};
                }

                // The tool name is read like the stream name, from the sixth segment, and is
                // decoded with its trailing '/' removed.
                string val = uri.Segments[toolNameSegmentID];
                val = HttpUtility.UrlDecode(val);
                o = new ToolName() {Name = val.Substring(0, val.Length - 1)};
            }


            return o;
        }

        /// <summary>
        /// Images are always encoded. A RawImage's format hint is used unless it is NET_IMAGE,
        /// otherwise PNG is used, and the MIME type comes from the format name, e.g. JPEG gives
        /// image/jpeg.
        /// </summary>
        protected HttpContent FormatResult(IImage image)
        {
            MemoryStream ms = new MemoryStream();
            ImageFormat encoderFormat = ImageFormat.PNG;

            if (image is RawImage)
            {
                ImageFormat imgMessageType = (image as RawImage).SerializationFormatHint;
                if (imgMessageType != ImageFormat.NET_IMAGE)
                {
                    encoderFormat = imgMessageType;
                }
            }

            string contentType = "";
            // always compress the image for sending through the http channel.
            image.Save(ms, encoderFormat);
            contentType = $"image/{encoderFormat.ToString().ToLower()}";
            ms.Position = 0;

            return new StreamContent(ms) { Headers = { ContentType = new MediaTypeHeaderValue(contentType) } };
        }

        /// <summary>
        /// Stream results pass through as application/octet-stream. ContentLength is set only for
        /// seekable streams, which lets WriteResponseToOutputStream set ContentLength64.
        /// </summary>
        protected HttpContent FormatResult(Stream stream)
        {
            HttpContent result = new StreamContent(stream);
            result.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

            if (stream.CanSeek)
            {
                result.Headers.ContentLength = stream.Length;
            }

            return result;
        }

        /// <summary>
        /// Fallback for every other result type: the value is wrapped in LibraryAccessJsonResult
        /// and serialized as JSON into a rewound memory stream.
        /// </summary>
        protected HttpContent FormatResult(dynamic o)
        {
            DataContractJsonSerializer jsonSer = new DataContractJsonSerializer(typeof(LibraryAccessJsonResult));
            MemoryStream ms = new MemoryStream();


            LibraryAccessJsonResult myStructure = new LibraryAccessJsonResult();
            myStructure.Result = o;


            jsonSer.WriteObject(ms, myStructure);

            ms.Position = 0;
            return new StreamContent(ms) { Headers = { ContentType = new MediaTypeHeaderValue("text/json") } };
        }

        protected  override HttpContent SendResponse(IHttpListenerContext ctx, Guid clientID)
        {
            IHttpListenerRequest request = ctx.Request;

            MethodInfo methodInfo;
            string methodName = ParseMethodName(request.QueryString);
            // The lookup uses the lower-cased command, so command=GetX and command=getx reach the
            // same method.
            if(!methodInfos.TryGetValue(methodName, out methodInfo))
            {
                throw new NotFoundException($"{methodName} not found");
            }

            HttpContent output = null;

            try
            {

                List<object> parameters = new List<object>();

                ParameterInfo[] pi = methodInfo.GetParameters();
                // Arguments are built before the authorization check because the check receives
                // them; the session ID cookie is read again for each parameter.
                foreach (var i in pi)
                {
                    parameters.Add(ExtractParameter(i, request.Url, request.QueryString, request.InputStream, request.ContentType, clientID, SessionIDUtilities.GetSessionIDFromCookie(request)));
                }

                // Authorization
                var authorizeWorkspaceAccessAttribute = methodInfo.GetCustomAttribute<AuthorizeWorkspaceAccessAttribute>(true); // throws exception on multiple attributes on the same method info
                // A method without the attribute is always refused, and the base class turns
                // UnauthorizedAccessException into 401.
                if (authorizeWorkspaceAccessAttribute == null)
                {
                    _logger.Error($"LibraryAccess method {methodInfo.Name} does not have an authorization attribute.");
                    throw new UnauthorizedAccessException();
                }

                // The base implementation accepts every request; a derived class can override it
                // to enforce the attribute's minimum access level.
                AssertRequesterIsAuthorizedToAccessWorkspace(authorizeWorkspaceAccessAttribute.MinimumRequiredAccess, parameters, SessionIDUtilities.GetSessionIDFromCookie(request));

                // Because the result is dynamic, the FormatResult overload is chosen from its
                // runtime type: IImage, Stream or the JSON fallback.
                dynamic result = methodInfo.Invoke(libraryAccess, parameters.ToArray());

                // Decoded image arguments are disposed only when Invoke returns normally, so the
                // library must not keep references to them.
                foreach (var im in parameters.Where(o => o is IImage))
                {
                    ((BeldeVia.IImage)im).Dispose();
                }

                if (result == null)
                {
                    output = null;
                }
                else
                {
                    output = FormatResult(result);
                }
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                // Rethrowing the inner exception lets the base class map the library's own
                // exception type, e.g. UnauthorizedAccessException to 401 and any other to 500.
                throw e.InnerException;
            }
            catch (System.Reflection.AmbiguousMatchException)
            {
                // GetCustomAttribute throws AmbiguousMatchException when a method has several of
                // these attributes, and that case is treated as refused access.
                _logger.Error($"LibraryAccess method {methodInfo.Name} has multiple authorization attributes.");
                throw new UnauthorizedAccessException();
            }
            catch (BeldeVia.Exception)
            {
                throw;
            }

            return output;
        }

        /// <summary>
        /// Hook called with the method's minimum access level, the built arguments and the cookie
        /// session ID, before the method is invoked; throwing UnauthorizedAccessException here
        /// refuses the request.
        /// </summary>
        protected virtual void AssertRequesterIsAuthorizedToAccessWorkspace(WorkspaceAccessLevel requiredAuthorization, IList<object> requestArguments, byte[] sessionID)
        {
            // Do nothing, because this class is not capable of checking authorization status.
        }
    }
}
