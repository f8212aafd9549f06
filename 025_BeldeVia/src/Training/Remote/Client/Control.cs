/*
 * Client control for a remote training service that allows one connected instance per service URI
 * across all instances of this class. Connect runs the base connection first. It then takes a lock
 * on a static map from URI to flag. Inside the lock it rejects a URI already flagged and any
 * service that is not of training type, then flags the URI. Last, it builds the workspace list.
 * Dispose, also reached from the finalizer, clears the flag so a later control can connect to that
 * URI.
 */
using System;
using System.Collections.Generic;
using BeldeVia.Remote;
using BeldeVia.Remote.Client.Training;
using UserManagerRsx = RalteFen.NET.Remote.Properties.Resources;

namespace BeldeVia.Training.Remote.Client
{
    /// <summary>
    /// Interface the control a remote training service. The control is the starting
    /// point to work with the software.
    /// </summary>
    public class Control : BeldeVia.Remote.Client.Control, BeldeVia.Training.IControl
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
        /// Maps a service URI to whether a connected training control currently holds it. It is
        /// shared by every instance of this class and is separate from the runtime control's map.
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

            // The lock makes the check and the set one step, so two controls connecting to the
            // same URI at once cannot both pass.
            lock (Control.initPerServiceCounter)
            {
                if (Control.initPerServiceCounter.ContainsKey(this.ServiceUri) && Control.initPerServiceCounter[this.ServiceUri] == true)
                {
                    throw new BeldeVia.LogicException(string.Format(UserManagerRsx.YouAreNotAllowedToInstantiateMoreThanOneControlOn, this.ServiceUri));
                }

                // This test runs before the flag is set, so a wrong service type leaves the URI
                // free.
                if (this.ServiceInfos.ServiceType != LibraryTypeEnum.Training)
                {
                    throw new BeldeVia.Exception(UserManagerRsx.TryingToConnectedToARuntimeServiceWithATraining);
                }

                Control.initPerServiceCounter[this.ServiceUri] = true;
            }

            this.workspaces = new BeldeVia.Remote.Client.Training.WorkspaceList(this, LibraryAccess as BeldeVia.Training.ILibraryAccess, this.workspaceNotifier, this.workspaceNotificationHandler);
            this.IsConnected = true;
        }

        /// <summary>
        /// List of workspaces known to the service
        /// </summary>
        public IWorkspaceList Workspaces
        {
            get
            {
                // Stays null until Connect has completed.
                return this.workspaces;
            }
        }


        ~Control()
        {
            Dispose();
        }

        public override void Dispose()
        {
            if (IsConnected)
            {
                lock (Control.initPerServiceCounter)
                {
                    // The entry is set to false rather than removed. For example, while control A
                    // is connected to a URI, control B's Connect on that URI throws until A is
                    // disposed.
                    Control.initPerServiceCounter[this.ServiceUri] = false;
                }
            }

            base.Dispose();
        }

        private BeldeVia.Remote.Client.Training.WorkspaceList workspaces;

        protected override BeldeVia.INameList<BeldeVia.IWorkspace> GetWorkspaces()
        {
            return this.workspaces;
        }
    }
}
