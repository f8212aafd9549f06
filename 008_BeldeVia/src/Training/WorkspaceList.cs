/*
 * Keeps the workspaces known to the library, backed by one XML listing from ListWorkspaces held in
 * a SingleValueCache that reloads after Invalidate. Workspace objects are created on first lookup
 * by unique name and kept so later lookups return the same instance, while the listing decides
 * which names exist. Changes go through LibraryAccess, then invalidate the cache and raise a Reset
 * CollectionChanged, posted to the synchronization context captured at construction when one
 * exists. One mutex, exposed as Mutex, is shared by add, remove, enumeration, workspace close and
 * version deletes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Xml;

using BeldeVia.Properties;
using System.Collections.Specialized;
using System.IO;
using System.Threading.Tasks;

namespace BeldeVia.Training
{ 
    /// <summary>
    /// This interface provides access to methods for managing the available <see cref="IWorkspace">workspaces</see>.
    /// </summary>
    public class WorkspaceList : IWorkspaceList, BeldeVia.INameList<BeldeVia.IWorkspace>, INotifyCollectionChanged, ICachedXmlDocument
    {
        #region Variables and Properties

        private Task collectionUpdateTask;
        
        /// <inheritdoc />
        public IControl Control { get; private set; }
        internal ILibraryAccess LibraryAccess { get; private set; }

        private readonly object workspaceListMutex = new object();
        private CancellationTokenSource cts = new CancellationTokenSource();
        private List<Workspace> list = new List<Workspace>();
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the WorkspaceList class.
        /// </summary>
        public WorkspaceList(IControl control, ILibraryAccess libraryAccess)
        {
            this.Control = control;
            this.LibraryAccess = libraryAccess;
            // Captures the constructing thread's context, such as a UI thread; on a thread without
            // one this is null and events are raised synchronously.
            SynchronizationContext = SynchronizationContext.Current;
            
            // The factory runs only when the cache holds no value, and the library's UseCaching
            // flag is passed to the cache.
            Cache = new SingleValueCache<XmlDocument>(() =>
            {
                var doc = new XmlDocument();
                doc.LoadXml(LibraryAccess.ListWorkspaces(""));
                return doc;
            }, libraryAccess.UseCaching);
        }
        public virtual SynchronizationContext SynchronizationContext { get; set; }
        #endregion
        
        /// <inheritdoc />
        IWorkspace IWorkspaceList.Add(string workspaceName)
        {
            IWorkspace retVal = null;
            lock (workspaceListMutex)
            {
                // The library returns the actual unique name, which may differ from the requested
                // one, and the invalidation lets the indexer find the new id.
                var name = LibraryAccess.CreateWorkspace(workspaceName);
                Invalidate();
                retVal = this[name];
            }
            // CollectionChanged is raised after the lock is released.
            RaiseCollectionChanged();
            return retVal;
        }

        /// <inheritdoc />
        IWorkspace IWorkspaceList.Add(string name, System.IO.Stream stream)
        {
            // Import uses the unique name returned by the library, like Add, but without taking
            // the mutex.
            var uniqueName = LibraryAccess.ImportWorkspaceFromMemory(name, stream);
            Invalidate();
            RaiseCollectionChanged();
            return this[uniqueName];
        }

        /// <inheritdoc />
        void IWorkspaceList.Remove(string name)
        {
            lock (workspaceListMutex)
            {
                var ws = this[name];
                if (ws.IsOpen)
                {
                    // A refusing tool ends Remove with nothing deleted and no event raised.
                    foreach (Stream stream in ws.Streams)
                    {
                        foreach (Tool tool in stream.Tools.Descendants)
                        {
                            if (!tool.SignalClosing())
                            {
                                return;
                            }
                        }
                    }

                    // Close discards the autosave and asks the tools again; Monitor locks are
                    // reentrant, so its lock on the same mutex succeeds on this thread.
                    ws.Close(true, false);
                }
                LibraryAccess.DeleteWorkspace(name);
                // The stored instance is dropped so that a later workspace with the same name gets
                // a fresh object.
                list.RemoveAll(w => w.UniqueName == name);
                Invalidate();
            }
            RaiseCollectionChanged();
        }

        /// <inheritdoc />
        void IWorkspaceList.Refresh()
        {
            Invalidate();
            RaiseCollectionChanged();
        }

        public SingleValueCache<XmlDocument> Cache { get; private set; }

        /// <inheritdoc />
        public XmlDocument CachedXml
        {
            get
            {
              // Returns the stored document, or reloads it through the factory after an
              // invalidation.
              return Cache.GetValue();
            }
        }

        internal void Invalidate(bool propagate = true)
        {
            // Only the XML is dropped; Workspace instances kept in the list survive.
            Cache.Invalidate();    
        }
        
        #region Methods

        /// <inheritdoc />
        public int Count 
        {
            get { return Names.Count; }
        }

        /// <inheritdoc />
        public ReadOnlyCollection<string> Names
        {
            get
            {
                // Ids are taken in document order; Count builds this whole list just to count it.
                var elements = CachedXml.SelectNodes("//workspace/@id").Cast<XmlAttribute>().Select(a => a.Value).ToList();
                return new ReadOnlyCollection<string>(elements);
            }
        }
        /// <inheritdoc />
        IWorkspace INameList<IWorkspace>.this[string name]
        {
            get { return this[name]; }
        }

        /// <inheritdoc />
        BeldeVia.IWorkspace BeldeVia.INameList<BeldeVia.IWorkspace>.this[string name]
        {
            get { return this[name]; }
        }

        Workspace this[string name]
        {
            get
            {
                // A stored instance is returned without consulting the listing.
                var cached = list.Find(w => w.UniqueName == name);
                if (cached != null)
                {
                    return cached;
                }
                // A name known to the listing gets a new instance that is stored for later
                // lookups; an unknown name throws ArgumentException.
                if (CachedXml.SelectNodes("/workspaces/workspace/@id").Cast<XmlAttribute>().Any(a => a.Value == name))
                {
                    list.Add(cached = CreateNewWorkspace(name) as Workspace);
                    return cached;
                }
                throw new ArgumentException(String.Format(Resources.Error_WorkspaceNotFound, name));
            }
        }

        /// <summary>
        /// Subclasses can override this to supply their own workspace objects.
        /// </summary>
        protected virtual IWorkspace CreateNewWorkspace(string name)
        {
            return new Workspace(this, name);
        }


        /// <inheritdoc />
        IEnumerator<IWorkspace> GetEnumerator()
        {
            // The lock is taken on the first MoveNext and held until enumeration finishes or is
            // disposed; Names is read once at the start.
            lock (workspaceListMutex)
            {
                foreach (var name in Names)
                {
                    yield return this[name];
                }
            }
        }

        /// <inheritdoc />
        IEnumerator<IWorkspace> IEnumerable<IWorkspace>.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <inheritdoc />
        IEnumerator<BeldeVia.IWorkspace> IEnumerable<BeldeVia.IWorkspace>.GetEnumerator()
        {
            return GetEnumerator();
        }


        /// <inheritdoc />
        public object Mutex { get { return workspaceListMutex; } }

        /// <inheritdoc />
        /// <returns>Returns an enumerator.</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        #region Events

        /// <summary>
        /// Raises a CollectionChanged event.
        /// </summary>
        public virtual void RaiseCollectionChanged()
        {
            // Every change is reported as Reset, so listeners must reread the whole list.
            if (CollectionChanged != null)
            {
                if (SynchronizationContext != null)
                {
                    SynchronizationContext.Post(x =>
                    {
                        // The handler is read again inside the posted callback because subscribers
                        // can change before it runs.
                        var handler = CollectionChanged;
                        if (handler != null)
                            handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    }, null);  // Asynchronous invoke
                }
                else
                    CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        event NotifyCollectionChangedEventHandler INotifyCollectionChanged.CollectionChanged
        {
            // The interface event forwards to the public event so both share the same subscribers.
            add { CollectionChanged += value; }
            remove { CollectionChanged -= value; }
        }

        /// <summary>
        /// This event will be raised whenever the workspace collection was changed.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #endregion
    }
}
