/*
 * Forwards library access calls to a remote service and rebuilds their results. A caller passes
 * its own MethodBase and arguments to MakeRequest, and InterfaceMethod maps that method to the
 * ILibraryAccess member it implements, so the request is named after the interface rather than the
 * implementing class. Arguments are wrapped according to their runtime type and sent over the main
 * dealer. Image or stream replies are turned back into local objects through the image factory and
 * the stream requester.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using BeldeVia.Logging;
using BeldeVia.Remote.Message;
using BeldeVia.Remote.Socket;
using BeldeVia.Remote.Requester;
using BeldeVia.Training;
using BeldeVia.Remote.ImageSerialization;
using BeldeVia.Remote.Stream;
using BeldeVia.Remote.CustomPropertiesSerialization;

namespace BeldeVia.Remote.Client.Requester
{
  internal class LibraryAccessRequester : ILibraryAccessRequester
  {
    private static NLog.ILogger _logger = RalteFenLogManager.GetLogger(typeof(LibraryAccessRequester));

    protected IBiDirectionalSocket dealer;
    protected IBiDirectionalSocket streamDealer;
    protected IBiDirectionalSocket imageDealer;
    protected IImageFactory imageFactory;
    protected IOutgoingStreamService streamService;
    protected IStreamRequester streamRequester;

    /// <summary>
    /// Builds the serialization context that is sent in place of each image argument.
    /// </summary>
    protected IImageSerializationContextFactory imageSerializationFactory = new BlockImageContextFactory();

    internal LibraryAccessRequester(IBiDirectionalSocket dealer, IBiDirectionalSocket streamDealer, IBiDirectionalSocket imageDealer, IStreamRequester streamRequester, IOutgoingStreamService streamService, IImageFactory imageFactory)
    {
      this.dealer = dealer;
      this.streamDealer = streamDealer;
      this.imageDealer = imageDealer;
      this.imageFactory = imageFactory;
      this.streamRequester = streamRequester;
      this.streamService = streamService;
    }

    /// <summary>Default time limit of a call; a zero limit (a wait with timeout 0, "infinity") means none.</summary>
    internal static readonly TimeSpan DefaultTimeout = TimeSpan.FromMinutes(10);

    /// <summary>
    /// Static cache keyed by method handle, so the interface map lookup runs once per implementing
    /// method across all instances, and concurrent calls may share it.
    /// </summary>
    private static readonly ConcurrentDictionary<RuntimeMethodHandle, MethodInfo> interfaceMethods = new ConcurrentDictionary<RuntimeMethodHandle, MethodInfo>();

    /// <summary>The ILibraryAccess method the calling method implements (explicitly or not).</summary>
    internal static MethodInfo InterfaceMethod(MethodBase method)
    {
      return interfaceMethods.GetOrAdd(method.MethodHandle, h =>
      {
        // Interfaces are matched by simple name only, so every interface called ILibraryAccess is
        // searched, whatever its namespace.
        foreach (var i in method.DeclaringType.GetInterfaces().Where(i => i.Name == "ILibraryAccess"))
        {
          var map = method.DeclaringType.GetInterfaceMap(i);
          // TargetMethods and InterfaceMethods are parallel arrays: the index of the class method
          // in the first picks its interface method in the second.
          int index = Array.FindIndex(map.TargetMethods, m => m.MethodHandle == method.MethodHandle);
          if (index >= 0)
            return map.InterfaceMethods[index];
        }
        // When no ILibraryAccess interface maps the method, the method itself is used, so the
        // request is named after the declaring type.
        return (MethodInfo)method;
      });
    }

    /// <summary>
    /// Sends the call as "interface.method" with (value, declared type) pairs: images as image
    /// contexts, streams as outgoing streams read back by the service; the caller's context stays
    /// here. An image or stream result is pulled from the service.
    /// </summary>
    public dynamic MakeRequest(bool isTraining, MethodBase method, object[] data, TimeSpan? overriddenTimespan = null)
    {
      var interfaceMethod = InterfaceMethod(method);
      var parameters = method.GetParameters();
      // For a method Foo implementing N.ILibraryAccess the name sent is "N.ILibraryAccess.Foo".
      // The request is disposed when the block ends, after the reply has been converted.
      using (var request = new LibraryAccessRequestMessage { MethodName = interfaceMethod.DeclaringType.FullName + "." + interfaceMethod.Name })
      {
        for (int i = 0; i < parameters.Length; i++)
        {
          // Missing arguments become null: with three parameters and two values, the third pair
          // sent is (null, its declared type).
          object value = data != null && i < data.Length ? data[i] : null;
          // An image or a stream is replaced by a descriptor tagged with the image or stream
          // dealer's socket ID, tying it to the stream service that holds the content.
          if (value is IImage image)
            value = imageSerializationFactory.CreateImageSerializationContext(image, streamService, imageDealer.SocketID);
          else if (value is System.IO.Stream stream)
            value = new OutgoingStream(stream, streamService, streamDealer.SocketID);
          else if (value is ILibraryAccessContext)
            value = null;
          // Each value is paired with the declared parameter type, not its runtime type.
          request.Parameters.Add(Tuple.Create(value, parameters[i].ParameterType));
        }
        _logger.Debug("request {0}", request.MethodName);
        // Timeout choice: an override of zero becomes null, no override gives DefaultTimeout, and
        // any other override, such as 30 seconds, is passed as is.
        var reply = (LibraryAccessReplyMessage)dealer.Send(request, overriddenTimespan == TimeSpan.Zero ? null : overriddenTimespan ?? DefaultTimeout);
        if (reply.Result is IImageSerializationContext context)
          return context.GetImage(imageFactory, streamRequester);
        if (reply.Result is IOutgoingStream outgoing)
          return new IncomingStream(streamRequester, outgoing.StreamId, outgoing.HostId);
        return reply.Result;
      }
    }
  }
}
