/*
 * Exposes the library's workspaces as a collection keyed by unique name. The names come from an
 * XML listing fetched through the library access and deserialized into a WorkspaceListModel. That
 * model is held in a SingleValueCache whose caching follows libraryAccess.UseCaching. Workspace
 * objects are created lazily on lookup and kept, so one name yields the same instance each time.
 * Adds and removes call the library first and then RaiseCollectionChanged, which invalidates the
 * cache and raises a Reset notice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using WorkspaceListModel = BeldeVia.Training.WorkspaceListModel;

namespace BeldeVia.Runtime
{
    /// <summary>
    /// This type supports RalteFen.NET infrastructure and is not intended to be used directly from your code.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Disposing handles native parameters which have to be deallocated from the original source.")]
    [SuppressMessage("Microsoft.Performance", "CA1821:RemoveEmptyFinalizers", Justification = "BUG in code analysis (should not report a violation when derived class has a finalizer (Dispose(false))")]
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Disposing handles native parameters which have to be deallocated from the original source.")]
    public class WorkspaceList : IWorkspaceList, BeldeVia.INameList<IWorkspace>, IEnumerable<IWorkspace>, IEnumerable, BeldeVia.INameList<BeldeVia.IWorkspace>, IEnumerable<BeldeVia.IWorkspace>, INotifyCollectionChanged
    {
        public IControl Control { get; private set; }

        public virtual SynchronizationContext SynchronizationContext
        {
            get
            {
                return null;
            }
        }

        internal ILibraryAccess LibraryAccess { get; private set; }

        public WorkspaceList(IControl control, ILibraryAccess libraryAccess)
        {
            this.Control = control;
            this.LibraryAccess = libraryAccess;

            // The factory runs whenever the cache needs a value. It asks the library for the
            // workspace listing as an XML string and deserializes it; a listing that does not
            // match WorkspaceListModel makes XmlSerializer throw.
            this.Cache = new SingleValueCache<WorkspaceListModel>(() => {
                var serializer = new XmlSerializer(typeof(WorkspaceListModel));
                using (TextReader reader = new StringReader(LibraryAccess.ListWorkspaces("")))
                {
                    {
                        return (WorkspaceListModel)serializer.Deserialize(reader);
                    }
                }
            }, libraryAccess.UseCaching);
        }

        /// <summary>
        /// Each Add overload opens the workspace in the library and invalidates the cache through
        /// RaiseCollectionChanged before the lookup. Without that step the indexer would check a
        /// stale listing and throw ArgumentException for the new name.
        /// </summary>
        IWorkspace IWorkspaceList.Add(string name, string directory)
        {
            this.LibraryAccess.OpenWorkspaceFromFile(name, directory);
            RaiseCollectionChanged();
            return this[name];
        }

        IWorkspace IWorkspaceList.Add(string name, string directory, string gpuStandard)
        {
            this.LibraryAccess.OpenWorkspaceFromFile2(name, directory, gpuStandard, null);
            RaiseCollectionChanged();
            return this[name];
        }

        IWorkspace IWorkspaceList.Add(string name, System.IO.Stream stream)
        {
            this.LibraryAccess.OpenWorkspaceFromMemory(name, stream);
            RaiseCollectionChanged();
            return this[name];
        }

        void IWorkspaceList.Remove(string name)
        {
            // The lookup throws ArgumentException for an unknown name before anything is closed or
            // deleted. An open workspace is closed before deletion, and the kept instance is
            // dropped so a later workspace of the same name gets a new object.
            if (this[name].IsOpen)
            {
                this.LibraryAccess.CloseWorkspace(name);
            }
            
            this.LibraryAccess.DeleteWorkspace(name);
            this._list.RemoveAll(workspace => workspace.UniqueName == name);
            RaiseCollectionChanged();
        }

        /// <summary>
        /// Counts the names in the cached listing, not the instances in _list, which holds only
        /// workspaces already looked up.
        /// </summary>
        public int Count => Names.Count;

        /// <summary>
        /// Holds each Workspace created by the indexer, at most one per name.
        /// </summary>
        private readonly List<Workspace> _list = new List<Workspace>();

        public SingleValueCache<WorkspaceListModel> Cache { get; private set; }

        public WorkspaceListModel CachedObj => this.Cache.GetValue();

        internal void Invalidate()
        {
            this.Cache.Invalidate();
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<string> Names => new System.Collections.ObjectModel.ReadOnlyCollection<string>(this.CachedObj.Workspaces.Select(w => w.Id).ToList());

        private Workspace this[string name]
        {
            get
            {
                // A kept instance is returned without consulting the listing. Otherwise the name
                // must appear in the cached listing, or an ArgumentException naming it is thrown,
                // before a new Workspace is created and kept.
                var workspace = this._list.Find(w => w.UniqueName == name);
                if (workspace != null)
                {
                    return workspace;
                }
                if (this.CachedObj.Workspaces.FirstOrDefault(w => w.Id == name) == null) throw new System.ArgumentException(string.Format(BeldeVia.Properties.Resources.Error_WorkspaceNotFound, name));
                this._list.Add(workspace = new Workspace(this, name));
                return workspace;
            }
        }

        IWorkspace BeldeVia.INameList<IWorkspace>.this[string name] => this[name];

        BeldeVia.IWorkspace BeldeVia.INameList<BeldeVia.IWorkspace>.this[string name] => this[name];

        IEnumerator<IWorkspace> GetEnumerator()
        {
            // Names is a copied snapshot, and each workspace is fetched through the indexer only
            // as the caller advances.
            foreach (var name in ((BeldeVia.INameList<IWorkspace>)this).Names)
            {
                yield return ((BeldeVia.INameList<IWorkspace>)this)[name];
            }
        }

        IEnumerator<IWorkspace> IEnumerable<IWorkspace>.GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerator<BeldeVia.IWorkspace> IEnumerable<BeldeVia.IWorkspace>.GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The cache is invalidated before handlers run, so a handler that reads the list sees the
        /// changed listing. Reset tells handlers to re-read the whole list.
        /// </summary>
        internal virtual void RaiseCollectionChanged()
        {
            Invalidate();
            this.CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        private event NotifyCollectionChangedEventHandler CollectionChanged;

        event NotifyCollectionChangedEventHandler INotifyCollectionChanged.CollectionChanged
        {
            add { this.CollectionChanged += value; }
            remove { this.CollectionChanged -= value; }
        }
    }
}
