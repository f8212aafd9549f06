/*
 * Builds a training control around a library access object and allows at most one live control per
 * service URI. The constructor takes a slot in a static per-URI counter under a shared lock and
 * records in registered that it holds the slot. It then verifies that the service reports type
 * "training", starts the access object's ping, and creates the WorkspaceList. Dispose, which the
 * finalizer also calls, releases the slot only when this instance holds one, and then disposes the
 * base.
 */
using System;
using System.Collections.Generic;

namespace BeldeVia.Training.Remote
{
    public class Control : BeldeVia.Control, IControl
    {
        private WorkspaceList workspaces;

        public Control(string uri, IImageFactory imageFactory)
            : this(new ZMQ.LibraryAccess(uri, imageFactory))
        {
        }

        public Control(ILibraryAccess libraryAccess)
            : base(libraryAccess)
        {
            try
            {
                // Register this control to prevent multiple instantiation.
                if (libraryAccess is ZMQ.LibraryAccess)
                {
                    var libAccess = libraryAccess as ZMQ.LibraryAccess;
                    // Stays null for access objects that are not ZMQ.LibraryAccess, which also
                    // skip registration, the type check and the ping.
                    ServiceUri = libAccess.ServiceUri;
                    
                    lock (localInitializationMut)
                    {
                        if (initPerServiceCounter.ContainsKey(libAccess.ServiceUri))
                        {
                            if (initPerServiceCounter[libAccess.ServiceUri] >= 1)
                            {
                                throw new LogicException(string.Format(BeldeVia.Resources.UserManagerRsx.YouAreNotAllowedToInstantiateMoreThanOneControlOn, libAccess.ServiceUri));
                            }
                            initPerServiceCounter[libAccess.ServiceUri]++;
                            registered = true;
                        }
                        else
                        {
                            initPerServiceCounter.Add(libAccess.ServiceUri, 1);
                            registered = true;
                        }
                    }

                    // Make sure the control is connected to a training service
                    try
                    {
                        if (libAccess.ServiceInfos.ServiceType != "training")
                        {
                            throw new BeldeVia.Exception(BeldeVia.Resources.UserManagerRsx.TryingToConnectedToARuntimeServiceWithATraining);
                        }
                    }
                    catch
                    {
                        lock (localInitializationMut)
                        {
                            initPerServiceCounter[libAccess.ServiceUri]--;
                            // Clearing the flag under the lock means a later Dispose, including
                            // one from the finalizer, does not decrement the counter a second
                            // time.
                            registered = false;
                        }
                        throw;
                    }
                        
                    // It is most common that the control is used to interact with the service. Start ping to prevent connection timeouts.
                    libAccess.StartPing();
                }
                    
                workspaces = new WorkspaceList(this, libraryAccess);
            }
            catch
            {
                // Calls base.Dispose rather than the override, so undoing the registration stays
                // with the inner catch.
                base.Dispose(); // dispose the base object on an exception in the constructor
                throw;
            }
        }

        // Returns the URI of the service this control is connected to.
        public string ServiceUri { get; private set; }
        private static Dictionary<string, int> initPerServiceCounter = new Dictionary<string, int>();
        private static object localInitializationMut = new object();
        /// <summary>
        /// True only between a successful counter increment and its release. It stops Dispose from
        /// releasing a slot that another instance holds on the same URI.
        /// </summary>
        private bool registered;
        
        ~Control() { Dispose(); }

        // Override Dispose to decrement initialization counter
        public override void Dispose()
        {
            lock (localInitializationMut)
            {
                // If a constructor threw LogicException, registered was never set, so disposing
                // that object leaves the live control's count of 1 unchanged.
                if (registered && ServiceUri != null && initPerServiceCounter.ContainsKey(ServiceUri) && initPerServiceCounter[ServiceUri] > 0)
                {
                    initPerServiceCounter[ServiceUri]--;
                    registered = false;
                }
            }
            base.Dispose();
        }

        protected override INameList<BeldeVia.IWorkspace> GetWorkspaces()
        {
            return this.workspaces;
        }

        public IWorkspaceList Workspaces
        {
            get { return this.workspaces; }
        }
    }
}
