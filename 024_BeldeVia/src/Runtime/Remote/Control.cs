/*
 * Wraps a library access object as a runtime control that exposes a workspace list, and allows at
 * most one live control per service URI. The constructor takes a slot in a static per-URI counter
 * that all instances share under one lock, then checks that the service reports itself as a
 * runtime service, and only then builds the WorkspaceList around this control. Dispose gives the
 * URI's slot back before disposing the base. A failed constructor disposes the base object and
 * rethrows, after giving back any slot it took.
 */
using System;
using System.Windows;
using System.Collections.Generic;

namespace BeldeVia.Runtime.Remote
{
    public class Control : BeldeVia.Control, IControl
    {
        /// <summary>
        /// Set only when the access object is a ZMQ.LibraryAccess, so a null value tells Dispose
        /// that no counter slot was taken.
        /// </summary>
        private string serviceUri;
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
                    serviceUri = libAccess.ServiceUri;
                    
                    lock (localInitializationMut)
                    {
                        // The first control on a URI adds the entry with value 1. A second control
                        // created while the first is alive finds 1 and throws LogicException. Once
                        // the first is disposed the value is 0, so the next control raises it back
                        // to 1.
                        if (initPerServiceCounter.ContainsKey(libAccess.ServiceUri))
                        {
                            if (initPerServiceCounter[libAccess.ServiceUri] >= 1)
                            {
                                throw new LogicException(string.Format(BeldeVia.Resources.UserManagerRsx.YouAreNotAllowedToInstantiateMoreThanOneControlOn, libAccess.ServiceUri));
                            }
                            initPerServiceCounter[libAccess.ServiceUri]++;
                        }
                        else
                        {
                            initPerServiceCounter.Add(libAccess.ServiceUri, 1);
                        }
                    }

                    // Make sure the control is connected to a runtime service
                    try
                    {
                        if ((libraryAccess as ZMQ.LibraryAccess).ServiceInfos.ServiceType != "runtime")
                        {
                            throw new BeldeVia.Exception(BeldeVia.Resources.UserManagerRsx.TryingToConnectedToATrainingServiceWithARuntime);
                        }
                    }
                    catch (System.Exception e)
                    {
                        // Gives back the increment taken above, so a rejected service type leaves
                        // the URI free for a later control.
                        initPerServiceCounter[libAccess.ServiceUri]--;
                        throw e;
                    }
                }
                
                workspaces = new WorkspaceList(this, libraryAccess);
            }
            catch (System.Exception e)
            {
                base.Dispose(); // dispose the base object on an exception in the constructor
                throw e;
            }        

        }

        protected override INameList<BeldeVia.IWorkspace> GetWorkspaces()
        {
            return this.workspaces;
        }

        public IWorkspaceList Workspaces
        {
            get { return this.workspaces; }
        }

        public override void Dispose()
        {
            lock (localInitializationMut)
            {
                // The > 0 test keeps the count from going below zero when Dispose runs more than
                // once.
                if (serviceUri != null && initPerServiceCounter.ContainsKey(serviceUri) && initPerServiceCounter[serviceUri] > 0)
                {
                    initPerServiceCounter[serviceUri]--;
                }
            }
            base.Dispose();
        }

        /// <summary>
        /// Static, so the one-control-per-URI rule spans every instance in the process. Keys are
        /// the ServiceUri strings exactly as the access object reports them.
        /// </summary>
        private static Dictionary<string, int> initPerServiceCounter = new Dictionary<string, int>();
        private static object localInitializationMut = new object();

    }
}
