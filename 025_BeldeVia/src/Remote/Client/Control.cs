/*
 * Opens and tears down a client connection to a remote service on top of the base control. Connect
 * builds four dealer sockets on the same lower-cased uri, all given one client manager. It then
 * wires the stream handlers and the library access requester, fetches the service infos, runs the
 * handshake, starts the connection monitor and hooks workspace notifications onto the main dealer.
 * The order matters: the handshake protocol is chosen from the service infos, and the other three
 * sockets are authenticated through the main dealer. Dispose releases whichever of these objects
 * Connect created.
 */
using System;

namespace BeldeVia.Remote.Client
{
	public abstract class Control : BeldeVia.Control, IRemoteControl
	{
		/// <summary>
		/// Kept from construction so Connect can hand it to the library access requester, which
		/// uses it to rebuild image results.
		/// </summary>
		private readonly IImageFactory imageFactory;
		private Remote.RequestHandler.StreamRequestHandler streamsRequestHandler;
		private Action<string> firstConnectionTimeoutHandler;
		private TimeSpan firstConnectionTimeout;

		internal Socket.Dealer Dealer { get; private set; }
		public bool IsConnected { get; protected set; }
		public Connection.IConnectionMonitor ConnectionMonitor => connectionMonitor;
		public string ServiceUri { get; private set; }

		Socket.Dealer streamDealer;
		Socket.Dealer connectionMonitorDealer;
		Socket.Dealer imageDealer;
		Stream.IOutgoingStreamService streamService;
		Connection.IConnectionMonitor connectionMonitor;
		internal Client.Requester.IWorkspaceNotifier workspaceNotifier;
		internal Client.RequestHandler.IWorkspaceNotificationHandler workspaceNotificationHandler;
		private Remote.Requester.IAuthenticationRequester _authenticationRequester;
		private Remote.RequestHandler.IRequestHandler _authenticationRequestHandler;
		private Connection.IClientManager _clientManager;
		private Client.Requester.ServiceInfosRequester serviceInfosRequester;
		protected Requester.ILibraryAccessRequester libraryAccessRequester;
		private Remote.Requester.StreamRequester streamRequester;

		internal Control(LibraryAccess libraryAccess, IImageFactory imageFactory) : base(libraryAccess) => this.imageFactory = imageFactory;

		/// <summary>
		/// Connection to a RalteFen Runtime or Training Service
		/// </summary>
		/// <param name="uri">Specify the location of the Runtime Server where the workspace is loaded with the format "tcp://MyServer:43756"</param>
		public virtual void Connect(string uri)
		{
			// The lower-cased uri is what ServiceUri stores and what every dealer connects to.
			uri = uri.ToLower();

			if (IsConnected)
			{
				throw new LogicException(Properties.Resource.already_connected);
			}

			// A single client manager, with its key exchange sessions, is passed to all four
			// dealers.
			_clientManager = new Connection.ClientManager(new Connection.KeyExchangeSessionManager());

			this.ServiceUri = uri;
			Dealer = new Socket.Dealer(uri, _clientManager);
			streamService = new Stream.OutgoingStreamService();

			imageDealer = new Socket.Dealer(uri, _clientManager);
			connectionMonitorDealer = new Socket.Dealer(uri, _clientManager);

			// The image dealer and the stream dealer each get a StreamRequestHandler over the same
			// outgoing stream service, so a stream announced on either socket can be read back
			// from it.
			imageDealer.HandlerService.Add<Remote.Message.StreamRequestMessage>(new Remote.RequestHandler.StreamRequestHandler(streamService));

			streamDealer = new Socket.Dealer(uri, _clientManager);
			streamDealer.HandlerService.Add<Remote.Message.StreamRequestMessage>(new Remote.RequestHandler.StreamRequestHandler(streamService));

			serviceInfosRequester = new Client.Requester.ServiceInfosRequester(Dealer);

			streamRequester = new Remote.Requester.StreamRequester(streamDealer);

			// Calls go through Dealer, while stream arguments are tagged with streamDealer and
			// image arguments with imageDealer.
			libraryAccessRequester = new Requester.LibraryAccessRequester(Dealer, streamDealer, imageDealer, streamRequester, streamService, imageFactory);

			(LibraryAccess as BeldeVia.Remote.Client.LibraryAccess).LibraryAccessRequester = libraryAccessRequester;

			// Read once and stored; the requester gives null if the request fails with a socket or
			// terminating error.
			this.ServiceInfos = serviceInfosRequester.ServiceInfos;

			// Dealer carries the handshake, and the other three dealers are listed so they are
			// authenticated too.
			var handshake = new Handshake.Handshake(Dealer, new[] { streamDealer, imageDealer, connectionMonitorDealer });
			handshake.DetermineProtocol(this.ServiceInfos);
			handshake.PerformHandshake();

			// The monitor uses its own dealer, which the handshake above has already
			// authenticated.
			connectionMonitor = new BeldeVia.Remote.Connection.ConnectionMonitor(connectionMonitorDealer, new Remote.Requester.ConnectionMonitorRequester(connectionMonitorDealer));
			connectionMonitor.Start();

			// setup workspace notification
			workspaceNotificationHandler = new Client.RequestHandler.WorkspaceNotificationHandler();
			// Workspace notifications arriving on Dealer are raised as events by this handler, and
			// the notifier sends local changes over the same socket.
			Dealer.HandlerService.Add<Remote.Message.WorkspaceNotificationMessage>(workspaceNotificationHandler);
			workspaceNotifier = new Client.Requester.WorkspaceNotifier(Dealer);
		}
		/// <summary>
		/// Informations on the service the client is connected to
		/// </summary>
		public IServiceInfos ServiceInfos { get; private set; }

		public override void Dispose()
		{
			// Null-conditional calls let Dispose run on a control that never connected. The
			// monitor goes before its dealer, and the client manager goes after every socket that
			// was given it.
			Dealer?.Dispose();
			connectionMonitor?.Dispose();
			connectionMonitorDealer?.Dispose();
			streamDealer?.Dispose();
			imageDealer?.Dispose();
			streamService?.Dispose();
			_clientManager?.Dispose();
			base.Dispose();
		}
	}
}
