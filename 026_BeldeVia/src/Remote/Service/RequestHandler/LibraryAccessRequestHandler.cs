/*
 * Serves remote library calls. The constructor indexes the ILibraryAccess interface methods by
 * name. Handle looks up the requested method and turns transported arguments back into local
 * images, incoming streams or a socket context. It then invokes the method by reflection and
 * converts image or stream results into transportable forms for the reply. Input images are
 * disposed after the call, and library exceptions are unwrapped before being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using BeldeVia.Remote.ImageSerialization;
using BeldeVia.Remote.Message;
using BeldeVia.Remote.RequestHandler;
using BeldeVia.Remote.Stream;
using BeldeVia.Remote.Requester;
using BeldeVia.Remote.Socket;
using BeldeVia.Logging;
using System.Threading;
using BeldeVia.Remote.Connection;


namespace BeldeVia.Remote.Service.RequestHandler
{
    using Stream = System.IO.Stream;

    internal class LibraryAccessRequestHandler : IRequestHandler
    {
        private static NLog.ILogger _logger = RalteFenLogManager.GetLogger(typeof(LibraryAccessRequestHandler));

        private ILibraryAccess libraryAccess;
        private IStreamRequester streamRequester;
        private IBiDirectionalSocket streamDealer;
        private IOutgoingStreamService streamService;
        private IClientManager clientManager;
        private IImageFactory imageFactory;
        /// <summary>
        /// Keys look like "Namespace.ILibraryAccess.MethodName", matching the request's MethodName;
        /// Dictionary.Add throws on a repeated key.
        /// </summary>
        private Dictionary<string, MethodInfo> methodInfos = new Dictionary<string, MethodInfo>();
        private IImageSerializationContextFactory imageSerializationFactory = new SizedBasedImageSerializationContextFactory();

        internal LibraryAccessRequestHandler(ILibraryAccess libraryAccess, IStreamRequester streamRequester, IOutgoingStreamService streamService, IBiDirectionalSocket streamDealer, IImageFactory imageFactory, IClientManager clientManager)
        {
            this.streamRequester = streamRequester;
            this.streamDealer = streamDealer;
            this.streamService = streamService;
            this.libraryAccess = libraryAccess;
            this.clientManager = clientManager;

            if (this.libraryAccess != null)
            {
                // Matching on the simple name lets ILibraryAccess interfaces from different
                // namespaces qualify; with no library, nothing is registered.
                foreach (var i in this.libraryAccess.GetType().GetInterfaces())
                {
                    if (i.Name == "ILibraryAccess")
                    {
                        foreach (var info in i.GetMethods())
                        {
                            methodInfos.Add(info.DeclaringType.FullName + "." + info.Name, info);
                        }
                    }
                }
            }

            this.imageFactory = imageFactory;
        }

        #region IRequestHandler Members

        public IReplyMessage Handle(IRequestMessage msg, CancellationToken ct)
        {
            LibraryAccessRequestMessage lam = msg as LibraryAccessRequestMessage;
            LibraryAccessReplyMessage returnValue = lam.GenerateReply() as LibraryAccessReplyMessage;

            // An unknown method name throws KeyNotFoundException here, outside the try block.
            MethodInfo mi = methodInfos[lam.MethodName];

            try
            {
                var methodParameters = mi.GetParameters();

                int index = 0;
                List<object> parameters = new List<object>();

                foreach (var mp in lam.Parameters)
                {
                    // Helper for types implementing IImageSerializationContext.
                    object param = mp.Item1;
                    var paramType = mp.Item2;

                    // An image argument arrives as a serialization context and is rebuilt through
                    // GetImage with the image factory and stream requester.
                    if (typeof(IImage).IsAssignableFrom(paramType))
                        param = (param as IImageSerializationContext).GetImage(imageFactory, streamRequester);
                    else if (param is BeldeVia.Remote.Stream.IOutgoingStream)
                    {
                        var sp = param as BeldeVia.Remote.Stream.IOutgoingStream;
                        // A caller's stream becomes an IncomingStream read by stream ID from its
                        // host.
                        param = new IncomingStream(streamRequester, sp.StreamId, sp.HostId);
                    }
                    else if (paramType == typeof(ILibraryAccessContext))
                        param = new LibraryAccessContext.SocketIdContext(lam.LocalSocketID);
                    parameters.Add(param);
                    index++;
                }
                _logger.Debug(String.Format("calling {0}", mi.Name));
                var result = mi.Invoke(libraryAccess, parameters.ToArray());
                // Taken before the conversion below, so the reply records the method's own return
                // type rather than the serialization wrapper; a null result leaves it null.
                returnValue.ResultType = result?.GetType();
                //Dispose all the input images here
                var structs = parameters.Where(o => o is BeldeVia.IImage).ToList();
                foreach (BeldeVia.IImage im in structs)
                    im.Dispose();
                if (result is IImage)
                {
                    //serialize and dispose
                    var im = result as IImage;
                    // The image is serialized into a context tied to the stream service and this
                    // socket; the local image is then disposed and the context goes in the reply.
                    result = imageSerializationFactory.CreateImageSerializationContext(im, this.streamService, streamDealer.SocketID);
                    im.Dispose();
                }
                else if (result is Stream)
                {
                    result = new OutgoingStream(result as Stream, streamService, streamDealer.SocketID);
                }

                returnValue.Result = result;
            }
            catch (TargetInvocationException e)
            {
                _logger.DebugException(string.Format("exception calling {0}", mi.Name), e.InnerException);
                // Reflection wraps library exceptions in TargetInvocationException; rethrowing the
                // inner one gives callers the library's own exception type, though with a new
                // stack trace.
                throw e.InnerException;
            }

            return returnValue;
        }
        #endregion
    }
}
