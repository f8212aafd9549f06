/*
 * Hosts a library behind a routed TCP socket. The constructor indexes the library's ILibraryAccess
 * methods and prepares an HTTP requester with a ten-second timeout. Start checks that the port is
 * free and builds the client manager, router and stream services. It then registers the request
 * handlers and wires the disconnect notifier. Subclasses can override the registration hooks and
 * the authentication flag, and Dispose releases whatever was created.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Reflection;
using BeldeVia.Remote.Requester;
using BeldeVia.Remote.Stream;
using BeldeVia.Remote.Socket;
using BeldeVia.Remote.ImageSerialization;
using static BeldeVia.Common.Dongle;
using BeldeVia.Remote.Message;
using BeldeVia.Logging;
using BeldeVia.Remote.Connection;
using BeldeVia.Remote.Http;
using BeldeVia.Remote.RequestHandler;
using BeldeVia.Remote.Service.RequestHandler;
using BeldeVia.Remote.Service.Requester;

namespace BeldeVia.Remote.Service
{
    public class Service : IDisposable
    {
        /// <summary>
        /// Created in the constructor, so it exists even if Start never runs.
        /// </summary>
        protected readonly IHttpRequester LocalBackendServiceHttpRequester;

        protected ILibraryAccess libraryAccess;
        protected IImageFactory imageFactory;

        internal IOutgoingStreamService streamService;
        internal Router router;
        internal IStreamRequester streamRequester;
        internal IClientManager clientManager;
        internal IServiceNotifier serviceNotifier;

        private Dictionary<string, MethodInfo> methodInfos = new Dictionary<string, MethodInfo>();
        /// <summary>
        /// A new identifier per Service instance, handed to the connection monitor handler as
        /// ServerId.
        /// </summary>
        private Guid serverGuid = Guid.NewGuid();

        public Service(ILibraryAccess localLibraryAccess, IImageFactory imageFactory = null)
        {
            this.libraryAccess = localLibraryAccess;
            if (this.libraryAccess != null)
            {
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

            // Falls back to the WPF image factory when none is given, so the library-access
            // handler receives a factory.
            this.imageFactory = imageFactory ?? WpfImage.Factory;

            LocalBackendServiceHttpRequester = new HttpClientWrapper();
            LocalBackendServiceHttpRequester.Timeout = TimeSpan.FromSeconds(10);
        }

        /// <summary>
        /// Passed to the Router in Start; subclasses override it to require user authentication.
        /// </summary>
        internal virtual bool RequireUserAuthentication => false;
        internal Guid ServerId => serverGuid;

        #region Private

        private static NLog.ILogger _logger = RalteFenLogManager.GetLogger(typeof(BeldeVia.Remote.Socket.BiDirectionalSocket));

        /// <summary>
        /// Method to check a port is available or  not
        /// </summary>
        /// <param name="port">port number to check</param>
        /// <returns>true if service can be started on the port else false</returns>
        private bool CheckAvailableServerPort(int port)
        {
            // Probes the port by connecting on loopback; a successful connect means something
            // already listens there, so false is returned.
            using (var client = new TcpClient())
            {
                try
                {
                    // Try to connect  as Client to a port which listening
                    client.Connect("127.0.0.1", port);
                    // if Control reach here it means port is in use and
                    // a server is already running
                    client.Close();
                    return false;
                }
                catch (SocketException)
                {
                    //if the Client is not connected to the port it means
                    //no service is running on that port 
                    return true;
                }
                catch (ArgumentOutOfRangeException)
                {
                    //Port Out of Range
                    return false;
                }
            }
        }

        /// <summary>
        /// Start the Service
        /// </summary>
        /// <param name="port">the port number service should run</param>
        public void Start(int port)
        {
            //check if duplicate service is running or not.
            //if duplicate service is running it will throw a RuntimeException
            if (!CheckAvailableServerPort(port))
                throw new RuntimeException(string.Format(Resources.UserManagerRsx.Port0IsAlreadyInUsePleaseChooseAnotherPort, port));

            // Created first because the router, handlers and notifier built below all take this
            // instance.
            clientManager = new ClientManager(new KeyExchangeSessionManager());
            var serviceType = ((this.libraryAccess is BeldeVia.Training.ILibraryAccess) ? "training" : "runtime");
            clientManager.ClientConnected += delegate (object s, IConnectedClient c)
            {
                _logger.Info($"new client connected to {serviceType} service , connected count {clientManager.ClientCount}");
            };
            clientManager.ClientDisconnected += delegate (object s, IConnectedClient c)
            {
                _logger.Info($"client disconnected to {serviceType} service, connected count {clientManager.ClientCount}");
            };

            if (this.libraryAccess is BeldeVia.Training.Remote.Service.LibraryAccess)
            {
                // hook the clientManaager to the training library access to allow locking workspaces based on client connection
                (this.libraryAccess as BeldeVia.Training.Remote.Service.LibraryAccess).LockedWorkspaceManager = clientManager;
            }

            // create socket and add handlers

            router = new Router($"tcp://*:{port}", clientManager, RequireUserAuthentication);
            streamRequester = new StreamRequester(router);
            streamService = new OutgoingStreamService();

            //authentication
            var authenticationRequester = new AuthenticationRequester(router, ProductCode.RalteFen_NET_Service)
            {
                SocketsToAuthenticate = { router.SocketID }
            };
            router.HandlerService.Add<AuthenticationRequestMessage>(new AuthenticationRequestHandler(authenticationRequester, ProductCode.RalteFen_NET_Runtime, clientManager));

            // Must follow the stream requester and stream service, which the library-access
            // handler is built with.
            RegisterLibraryAccessRequestHandler(router);
            RegisterServiceInfosRequestHandler(router);
            RegisterUserAuthenticationRequestHandler(router);

            router.HandlerService.Add<StreamRequestMessage>(new StreamRequestHandler(streamService));
            router.HandlerService.Add<ConnectionMonitorRequestMessage>(new ConnectionMonitorRequestHandler(ServerId));
            router.HandlerService.Add<WorkspaceNotificationMessage>(new ClientNotificationPropagator(router, clientManager));

            // Created last so it subscribes once the router and client manager exist.
            serviceNotifier = new ServiceNotifier(router, clientManager);
        }

        public void Dispose()
        {
            // Null checks let Dispose run without Start; the notifier is released before the
            // router and client manager it uses.
            GC.SuppressFinalize(this);
            LocalBackendServiceHttpRequester?.Dispose();
            serviceNotifier?.Dispose();
            router?.Dispose();
            streamService?.Dispose();
            clientManager?.Dispose();
        }

        internal virtual void RegisterServiceInfosRequestHandler(BeldeVia.Remote.Socket.IBiDirectionalSocket socket)
        {
            // Reports Training when the library implements the training ILibraryAccess, and
            // Runtime otherwise.
            socket.HandlerService.Add<ServiceInfosRequestMessage>(new ServiceInfosRequestHandler(libraryAccess is BeldeVia.Training.ILibraryAccess ? LibraryTypeEnum.Training : LibraryTypeEnum.Runtime));
        }

        internal virtual void RegisterLibraryAccessRequestHandler(IBiDirectionalSocket socket)
        {
            // Reads fields that Start sets, so it is only valid once they exist.
            socket.HandlerService.Add<LibraryAccessRequestMessage>(new LibraryAccessRequestHandler(libraryAccess, streamRequester, streamService, router, imageFactory, clientManager));
        }

        /// <summary>
        /// Empty by default; a subclass can register a user authentication handler here.
        /// </summary>
        internal virtual void RegisterUserAuthenticationRequestHandler(IBiDirectionalSocket socket)
        {
        }
        #endregion
    }
}
