using System.Collections.Generic;
using BeldeVia.Remote;
using BeldeVia.Remote.Client.Runtime;
using UserManagerRsx = RalteFen.NET.Remote.Properties.Resources;

namespace BeldeVia.Runtime.Remote.Client
{
    /// <summary>
    /// Interface the control a remote runtime service. The control is the starting
    /// point to work with the software.
    /// </summary>
    public class Control : BeldeVia.Remote.Client.Control, BeldeVia.Runtime.IControl
    {
        /// <summary>
        /// Create a new control
        /// </summary>
        /// <param name="imageFactory">Object for image processing</param>
        public Control(BeldeVia.IImageFactory imageFactory)
            : this(imageFactory, new LibraryAccess())
        {
        }

        /// <summary>
        /// This table is separate from the training control's, so each control class tracks its own
        /// addresses. True means the address is held.
        /// </summary>
        private static Dictionary<string, bool> initPerServiceCounter = new Dictionary<string, bool>();

        /// <summary>
        /// Create a new control
        /// </summary>
        /// <param name="imageFactory">Object for image processing</param>
        /// <param name="libraryAccess">Library access object</param>
        public Control(BeldeVia.IImageFactory imageFactory, BeldeVia.Remote.Client.LibraryAccess libraryAccess)
            : base(libraryAccess, imageFactory)
        {
        }

        /// <inheritdoc/>
        public override void Connect(string uri)
        {
            base.Connect(uri);

            lock (Control.initPerServiceCounter)
            {
                // Dispose leaves a false entry behind, so the address can be claimed again.
                if (Control.initPerServiceCounter.ContainsKey(this.ServiceUri) && Control.initPerServiceCounter[this.ServiceUri] == true)
                {
                    throw new BeldeVia.LogicException(string.Format(UserManagerRsx.YouAreNotAllowedToInstantiateMoreThanOneControlOn, this.ServiceUri));
                }

                // A type mismatch throws before marking, so the address stays free.
                if (this.ServiceInfos.ServiceType != LibraryTypeEnum.Runtime)
                {
                    throw new BeldeVia.Exception(UserManagerRsx.TryingToConnectedToATrainingServiceWithARuntime);
                }

                Control.initPerServiceCounter[this.ServiceUri] = true;
            }

            this.workspaces = new BeldeVia.Remote.Client.Runtime.WorkspaceList(this, LibraryAccess as BeldeVia.Runtime.ILibraryAccess, this.workspaceNotifier, this.workspaceNotificationHandler);
            // Dispose checks this flag before releasing, so only a control that passed both checks
            // clears the entry.
            this.IsConnected = true;
        }

        private WorkspaceList workspaces;

        /// <summary>
        /// This stays null until Connect succeeds.
        /// </summary>
        protected override BeldeVia.INameList<BeldeVia.IWorkspace> GetWorkspaces()
        {
            return this.workspaces;
        }

        /// <summary>
        /// List of workspaces known to the service
        /// </summary>
        public IWorkspaceList Workspaces
        {
            get
            {
                return this.workspaces;
            }
        }

        // implement IDisposable.
        public override void Dispose()
        {
            if (IsConnected)
            {
                lock (Control.initPerServiceCounter)
                {
                    // The entry is marked free rather than removed. The check in Connect treats
                    // false the same as an absent key.
                    Control.initPerServiceCounter[this.ServiceUri] = false;
                }
            }

            base.Dispose();
        }
    }
}
