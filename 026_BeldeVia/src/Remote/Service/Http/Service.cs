using System;
using System.Collections.Generic;
using System.Threading;
using BeldeVia;
using BeldeVia.Logging;
using BeldeVia.Remote.Http;
using BeldeVia.Remote.Message;
using BeldeVia.Remote.Service.Http.RequestHandler;
using BeldeVia.Training.Remote.Service.Http;

namespace BeldeVia.Remote.Service.Http
{
    /// <summary>
    /// Hosts one LibraryAccessRequestHandler per registered library, plus a single service-infos
    /// handler shared by all of them, on the same address list.
    /// </summary>
    public class Service : IDisposable
    {
        #region Fields

        static NLog.ILogger _logger = RalteFenLogManager.GetLogger(typeof(Service));

        internal Guid ServerId { get; } = Guid.NewGuid();
        protected string[] address;
        protected readonly IHttpRequester LocalBackendServiceHttpRequester;
        internal IHttpClientManager clientManager;
        internal ServiceInfosRequestHandler serviceInfosRequestHandler;
        internal List<LibraryAccessRequestHandler> listLibraryAccessRequestHandler = new List<LibraryAccessRequestHandler>();
        protected IImageFactory imageFactory;
        protected List<ILibraryAccess> libraryAccesses = new List<ILibraryAccess>();

        private bool firstStart = true; // this property is used to start just 1x the servers if no library was registered before, e.g. no LocalTraining of LocalRuntime is given
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Creates a RalteFenService object that can listen for HTTP requests received by the specified prefixes.
        /// </summary>
        /// <param name="imageFactory">if not set the system will use the internal WPF imaging library. Use this parameter if you want to define a different image library like IntelIPP.</param>
        /// <param name="address">List of address prefixes. Example http://localhost:9000/. If not specified, the server is bound to any IP and port 80/443</param>
        public Service(IImageFactory imageFactory = null, string[] address = null)
        {
            this.address = address;
            this.imageFactory = imageFactory ?? WpfImage.Factory;

            LocalBackendServiceHttpRequester = new HttpClientWrapper();
            // Requests through this requester fail after 10 seconds.
            LocalBackendServiceHttpRequester.Timeout = TimeSpan.FromSeconds(10);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Starts the main service and service infos service
        /// </summary>
        public void Start(ILibraryAccess libraryAccess)
        {
            // Start may be called once per library, e.g. runtime and training. The client manager
            // is created on the first call only and shared by all handlers.
            libraryAccesses.Add(libraryAccess);

            if (firstStart)
            {
                clientManager = new HttpClientManager(null);
                clientManager.ClientConnected += (s, c) => { _logger.Info($"new client connected to the service , connected count {clientManager.ClientCount}"); };
                clientManager.ClientDisconnected += (s, c) => { _logger.Info($"client disconnected to the service, connected count {clientManager.ClientCount}"); };
            }

            firstStart = false;

            // set the WorkspaceManager so the HttpLibraryAccess can create locked Workspaces
            if (libraryAccess is BeldeVia.Training.Remote.Service.Http.HttpLibraryAccess)
            {
                (libraryAccess as BeldeVia.Training.Remote.Service.Http.HttpLibraryAccess).LockedWorkspaceManager = clientManager;
            }

            // Run blocks until the handler's accept loop is waiting for requests. Each call adds a
            // new handler listening on its own library path.
            RegisterLibraryAccessRequestHandler(libraryAccess);
            // The first call creates the service-infos handler. A later call with a different
            // library type switches it to Both.
            RegisterServiceInfosRequestHandler(libraryAccess is BeldeVia.Training.ILibraryAccess ? LibraryTypeEnum.Training : LibraryTypeEnum.Runtime);
            RegisterUserAuthenticationRequestHandler();
            RegisterWorkspaceNotificationRequestHandler();
        }



        /// <summary>
        /// Called to free the resources and stop
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
            LocalBackendServiceHttpRequester.Dispose();
            serviceInfosRequestHandler?.Dispose();

            foreach (var i in listLibraryAccessRequestHandler)
            {
                i?.Dispose();
            }

            // Handlers are stopped before the client manager they share is disposed.
            clientManager?.Dispose();

            // Give the Thread Pool threads a chance to close https connections cleanly.
            // => As a workaround we just sleep a second before finishing.
            Thread.Sleep(1000);
        }

        /// <summary>
        /// Method is used only for the training API, so that only the training API can connect to a Runtime service.
        /// </summary>
        internal virtual void RegisterServiceInfosRequestHandler(LibraryTypeEnum libraryType)
        {
            if (serviceInfosRequestHandler == null)
            {
                serviceInfosRequestHandler = new ServiceInfosRequestHandler(libraryType, clientManager, address);
                serviceInfosRequestHandler.Run();
            }
            else // already there , e.g. LocalRuntime and LocalTraining
            {
                if (serviceInfosRequestHandler.ServiceType != libraryType)
                {
                    serviceInfosRequestHandler.ServiceType = LibraryTypeEnum.Both;
                }
            }
        }

        internal virtual void RegisterLibraryAccessRequestHandler(ILibraryAccess libraryAccess)
        {
            LibraryAccessRequestHandler libraryRequestHandler = new LibraryAccessRequestHandler(libraryAccess, clientManager, imageFactory, address);
            listLibraryAccessRequestHandler.Add(libraryRequestHandler);
            libraryRequestHandler.Run();
        }

        /// <summary>
        /// Called on every Start. It does nothing here, and a derived service can override it.
        /// </summary>
        internal virtual void RegisterWorkspaceNotificationRequestHandler()
        {
        }

        internal virtual void RegisterUserAuthenticationRequestHandler()
        {
        }
        #endregion Methods
    }
}
