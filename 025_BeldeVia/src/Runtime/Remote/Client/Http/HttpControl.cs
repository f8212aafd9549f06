using BeldeVia.Remote.Client.Http;
using BeldeVia.Remote.Client.Http.Requester;
using System.Collections.Generic;
using RalteFen.Cloud.Common.UserManagement;
using RalteFen.Cloud.Client.Http;
using System;
using BeldeVia.Remote;
using RalteFen.NET.Remote.Properties;

namespace BeldeVia.Runtime.Remote.Client.Http
{
	using Resources = RalteFen.NET.Remote.Properties.Resources; // namespace BeldeVia.Resources (024) would be found first

	public class HttpControl : BeldeVia.Remote.Client.Http.HttpControl, IControl
	{
		public HttpControl(IImageFactory imageFactory) : this(imageFactory, new LibraryAccess())
		{
		}

		public HttpControl(IImageFactory imageFactory, LibraryAccess libraryAccess): base (libraryAccess, imageFactory)
		{
		}

		public override void Connect(string uri, System.Threading.SynchronizationContext context = null)
		{
			// The per-URI check below reads ServiceUri and ServiceInfos, so it runs only after the
			// base connection.
			base.Connect(uri, null);

			// Initialized per service uri : When a Client is instanciated this bool is set to true
			// and set back to false when the Client is released.
			// Thus trying to instanciate more than one Client like this will fail : var client1 = new HttpControl(imageFactory); var client2 = new HttpControl(imageFactory);
			// but this works : var client1 = new HttpControl(imageFactory); { var client2 = new HttpControl(imageFactory); }
			lock (initPerServiceCounter)
			{
				// The flag is static per class, so a runtime and a training control on the same
				// URI do not block each other. A missing key counts as free.
				if (initPerServiceCounter.ContainsKey(ServiceUri) && initPerServiceCounter[ServiceUri])
					throw new LogicException(string.Format(Resources.YouAreNotAllowedToInstantiateMoreThanOneControlOn, ServiceUri));

				// A runtime control accepts only Runtime or Both services. A rejected type throws
				// before the flag is set.
				if (ServiceInfos.ServiceType != LibraryTypeEnum.Runtime && ServiceInfos.ServiceType != LibraryTypeEnum.Both)
					throw new BeldeVia.Exception(Resources.TryingToConnectedToATrainingServiceWithARuntime);

				// The flag is set under the same lock as the check, so two threads cannot both
				// pass it for one URI.
				initPerServiceCounter[ServiceUri] = true;
			}

			IsConnected = true;

			// Authenticate IUserAuthenticationSink if required
			userAuthenticationRequester = new HttpAuthenticationRequester(_httpClientContainer.Requester, new AzureActiveDirectoryTokenRequester());
			if (ServiceInfos.ServiceRequiresUserAuthentication)
			{
				if (!userAuthenticationRequester.Authenticate(ServiceInfos.ServiceResourceID))
				{
					// Clearing the flag and IsConnected lets a later Connect retry on this URI,
					// and keeps Dispose from touching the flag.
					lock (initPerServiceCounter)
					{
						initPerServiceCounter[ServiceUri] = false;
					}
					IsConnected = false;
					throw new System.UnauthorizedAccessException(Resources.FailedToLogin);
				}
				libraryAccessRequester.ConfigureAuthentication(userAuthenticationRequester, ServiceInfos.ServiceResourceID);
			}

			// Until Connect gets here, Workspaces and GetWorkspaces return null.
			workspaces = new WorkspaceList(this, base.LibraryAccess as ILibraryAccess);
		}


		#region IControl

		private WorkspaceList workspaces = null;
		protected override INameList<BeldeVia.IWorkspace> GetWorkspaces()
		{
			return workspaces;
		}
		public IWorkspaceList Workspaces => workspaces;

		public override void Dispose()
		{
			// Only a connected instance clears the flag, so a failed or unconnected control never
			// frees another instance's URI.
			if (IsConnected)
			{
				lock (initPerServiceCounter)
				{
					initPerServiceCounter[ServiceUri] = false;
				}
			}
			base.Dispose();
		}

		// Initialized per service uri : When a Client is instanciated this bool is set to true
		// and set back to false when the Client is released.
		// Thus trying to instanciate more than one Client like this will fail : var client1 = new HttpControl(imageFactory); var client2 = new HttpControl(imageFactory);
		// but this works : var client1 = new HttpControl(imageFactory); { var client2 = new HttpControl(imageFactory); }
		static Dictionary<string, bool> initPerServiceCounter = new Dictionary<string, bool>();
		#endregion
	}
}
