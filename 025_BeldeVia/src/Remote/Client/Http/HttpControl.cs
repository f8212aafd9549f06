using System;
using System.Net;
using System.Threading;
using BeldeVia.Remote.Http;
using RalteFen.Cloud.Client.Http;

namespace BeldeVia.Remote.Client.Http
{
	/// <summary>
	/// Base of the controls that work against a service over HTTP: the service's informations, the library access
	/// sent as HTTP requests and the connection monitor (polling serverinfos/).
	/// </summary>
	public abstract class HttpControl : BeldeVia.Control, IRemoteControl
	{
		private readonly IImageFactory imageFactory;
		private Connection.IConnectionMonitor connectionMonitor;
		internal HttpClientContainer _httpClientContainer;
		internal Requester.HttpLibraryAccessRequester libraryAccessRequester;
		internal HttpAuthenticationRequester userAuthenticationRequester;

		internal HttpControl(LibraryAccess libraryAccess, IImageFactory imageFactory) : base(libraryAccess) => this.imageFactory = imageFactory;

		public bool IsConnected { get; protected set; }
		public string ServiceUri { get; private set; }
		public Connection.IConnectionMonitor ConnectionMonitor => connectionMonitor;

		/// <summary>
		/// Informations on the service the client is connected to
		/// </summary>
		public IServiceInfos ServiceInfos { get; private set; }

		void IRemoteControl.Connect(string uri) => Connect(uri, null);

		/// <summary>
		/// Connection to a RalteFen service at uri ("http://host:port"). The derived controls check the service type
		/// and sign the user in when the service requires it.
		/// </summary>
		public virtual void Connect(string uri, SynchronizationContext context = null)
		{
			if (IsConnected)
				throw new LogicException(Properties.Resource.already_connected);
			ServiceUri = uri;
			_httpClientContainer = new HttpClientContainer(uri);
			var serviceInfosRequester = new Requester.HttpServiceInfosRequester(_httpClientContainer.Requester);
			ServiceInfos = serviceInfosRequester.ServiceInfos;
			libraryAccessRequester = new Requester.HttpLibraryAccessRequester(_httpClientContainer.Requester, imageFactory);
			((LibraryAccess)LibraryAccess).LibraryAccessRequester = libraryAccessRequester;
			connectionMonitor = new Connection.ConnectionMonitor(uri, serviceInfosRequester);
			connectionMonitor.Start();
		}

		public override void Dispose()
		{
			connectionMonitor?.Dispose();
			_httpClientContainer?.Dispose();
			base.Dispose();
		}
	}

	/// <summary>
	/// The requester of one connection: the service's base address and this client's ClientID cookie, by which the
	/// service keeps its workspace locks. Each call sets its own time limit.
	/// </summary>
	internal class HttpClientContainer : IDisposable
	{
		public HttpClientContainer(string uri)
		{
			Requester = new HttpClientWrapper { BaseAddress = new Uri(uri.TrimEnd('/') + "/"), Timeout = Timeout.InfiniteTimeSpan };
			Requester.CookieJar.Add(Requester.BaseAddress, new Cookie("ClientID", ClientID.ToString()));
		}

		public IHttpRequester Requester { get; }
		public Guid ClientID { get; } = Guid.NewGuid();

		public void Dispose() => Requester.Dispose();
	}
}
