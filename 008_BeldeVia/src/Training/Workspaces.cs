/*
 * Wraps the library's workspaces in observable objects that raise change events for bound views.
 * WorkspaceList turns the library's XML workspace listing into a cached WorkspaceListModel and
 * creates one Workspace per name on first request. Workspace and WorkspaceVersion read their state
 * from the matching entry in that cached model and pass each change (open, close, save, rename,
 * clone, export, version operations) to ILibraryAccess. After a library call that changes state
 * they usually invalidate the cache so the next read fetches a new listing, then raise
 * PropertyChanged or CollectionChanged. Close, New, Delete and switching versions first ask the
 * workspace's tools to close and then install a fresh StreamList, and the list's mutex serializes
 * several of these calls with enumeration.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using BeldeVia;
using BeldeVia.Properties;


namespace BeldeVia.Training
{
    /// <summary>
    /// A handle identified by UniqueName. Apart from isExporting, every state value is read through
    /// _cachedWorkspace, so each one falls back to a default (false, 0, an empty Guid) while the
    /// name is absent from the listing.
    /// </summary>
    class Workspace : IWorkspace, BeldeVia.IWorkspace, INotifyPropertyChanged
    {
        internal WorkspaceList workspaceList;
        private readonly WorkspaceVersion version;
        /// <summary>
        /// This is the only state not taken from the library; it stays true for the duration of a
        /// clone or export, and IsBusy reports it.
        /// </summary>
        private bool isExporting;

        public event WorkspaceModifiedEventHandler Modified;

        /// <summary>
        /// Handlers of Modified run before the flag is stored. The flag is stored through the
        /// private IsModified setter, so its effect depends on whether the library uses caching.
        /// </summary>
        internal void SignalModified()
        {
            Modified?.Invoke(this);
            IsModified = true;
            RaisePropertyChanged("IsModified");
            RaisePropertyChanged("LastModified");
            RaisePropertyChanged("Size");
        }

        /// <summary>
        /// Invalidating first means that handlers reacting to IsBusy read a newly fetched listing
        /// rather than a stale Busy value.
        /// </summary>
        internal void SignalBusyChanged()
        {
            workspaceList.Invalidate();
            RaisePropertyChanged("IsBusy");
        }

        internal ILibraryAccess LibraryAccess { get { return workspaceList.LibraryAccess; } }

        /// <summary>
        /// Null when Control is not a BeldeVia.Control, hence the null-conditional calls.
        /// </summary>
        public virtual IImageCache ImageCache => (Control as BeldeVia.Control)?.ImageCache;

        /// <summary>
        /// ObjectId is a new Guid per instance, so it tells Workspace objects apart even if two are
        /// ever created for the same name. The version object keeps a back-reference to this
        /// instance.
        /// </summary>
        internal Workspace(WorkspaceList workspaceList, string name)
        {
            this.workspaceList = workspaceList;
            UniqueName = name;
            version = new WorkspaceVersion(this);
            Streams = new StreamList(this);
            ObjectId = Guid.NewGuid();
        }

        public IControl Control { get { return workspaceList.Control; } }
        BeldeVia.IControl BeldeVia.IWorkspace.Control { get { return Control; } }

        public string UniqueName { get; private set; }

        public string DisplayName
        {
            get
            {
                // While the workspace is missing from the listing, the unique name doubles as the
                // display name.
                return _cachedWorkspace?.DisplayName ?? UniqueName;
            }

            set
            {
                // The library returns the name it actually assigned. Images cached under the old
                // name are cleared only when that name changed. Because WorkspaceList finds
                // instances by UniqueName, updating it here keeps this same object reachable under
                // the new name.
                var newUniqueName = LibraryAccess.RenameWorkspace(UniqueName, value);

                if (newUniqueName != UniqueName)
                    ImageCache?.Clear(UniqueName, "", "", true);

                UniqueName = newUniqueName;
                // The set of names has changed, so the cached listing is dropped and a collection
                // Reset is raised.
                workspaceList.Invalidate();
                workspaceList.RaiseCollectionChanged();
                RaisePropertyChanged("DisplayName");
                RaisePropertyChanged("IsModified");
            }
        }

        public Guid ObjectId { get; }

        public IWorkspaceVersion Version
        {
            get { return version; }
        }

        public StreamList Streams { get; internal set; }
        IStreamList IWorkspace.Streams { get { return Streams; } }
        BeldeVia.INameList<BeldeVia.IStream> BeldeVia.IWorkspace.Streams { get { return Streams; } }

        public long Size
        {
            get
            {
                // This is 0 both for an empty workspace and for one that is missing from the
                // listing.
                return _cachedWorkspace?.Size ?? 0;
            }
        }

        public bool IsModifiedSinceAutoSave
        {
            get
            {
                return _cachedWorkspace?.IsModifiedSinceAutoSave ?? false;
            }
        }


        public bool IsOpen
        {
            get
            {
                return _cachedWorkspace?.IsOpen ?? false;
            }
        }

        public bool HasAutoSave
        {
            get
            {
                // Unlike most properties here, this asks the library directly instead of reading
                // the cached listing.
                return LibraryAccess.HasAutoSave(UniqueName);
            }
        }

        public Guid Uuid
        {
            get
            {
                return _cachedWorkspace?.UUID ?? default(Guid);
            }
        }

        public bool IsLocked
        {
            get
            {
                return _cachedWorkspace?.IsLocked ?? false;
            }
        }

        public bool IsModified
        {
            get
            {
                return _cachedWorkspace?.IsModified ?? false;
            }

            // With caching, the value is written into the cached model entry so it shows without
            // re-fetching; if the entry is missing, nothing is stored. Without caching, the value
            // itself is not kept and the cache is invalidated instead.
            private set
            {
                if (LibraryAccess.UseCaching)
                {
                    if (_cachedWorkspace != null)
                        _cachedWorkspace.IsModified = value;
                }
                else
                {
                    workspaceList.Invalidate();
                }

                RaisePropertyChanged("IsModified");
            }
        }

        public DateTime LastModified
        {
            get
            {
                // Throws when the workspace is not listed or has no timestamp. The text must match
                // exactly: year, abbreviated month name (invariant culture), day, 24-hour time and
                // six fractional-second digits. Any mismatch makes ParseExact throw
                // FormatException.
                if (_cachedWorkspace == null || string.IsNullOrEmpty(_cachedWorkspace.LastModified))
                    throw new InvalidOperationException(Resources.WorkspaceIsNotOpen);

                return DateTime.ParseExact(_cachedWorkspace.LastModified, "yyyy-MMM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture);
            }
        }

        public bool IsExporting
        {
            get { return isExporting; }
            // IsBusy is also raised because its getter reads this flag.
            set { isExporting = value; workspaceList.Invalidate(); RaisePropertyChanged("IsExporting"); RaisePropertyChanged("IsBusy"); }
        }

        public bool IsReady
        {
            get
            {
                return _cachedWorkspace?.Ready ?? false;
            }

            // This follows the same caching rule as the IsModified setter.
            private set
            {
                if (LibraryAccess.UseCaching)
                {
                    if (_cachedWorkspace != null)
                        _cachedWorkspace.Ready = value;
                }
                else
                {
                    workspaceList.Invalidate();
                }

                RaisePropertyChanged("IsReady");
            }
        }

        public bool IsBusy
        {
            get
            {
                // A running export or clone counts as busy even if the library reports the
                // workspace idle.
                if (IsExporting)
                    return true;

                return _cachedWorkspace?.Busy ?? false;
            }

            // This follows the same caching rule as the IsModified setter.
            private set
            {
                if (LibraryAccess.UseCaching)
                {
                    if (_cachedWorkspace != null)
                        _cachedWorkspace.Busy = value;
                }
                else
                {
                    workspaceList.Invalidate();
                }

                RaisePropertyChanged("IsBusy");
            }
        }

        public void Open(bool recoverFromAutoSave)
        {
            // Images cached under this name are cleared before the library opens the workspace.
            ImageCache?.Clear(UniqueName, "", "", true);
            LibraryAccess.OpenWorkspace(UniqueName, recoverFromAutoSave);
            workspaceList.Invalidate();
            // Opening changes IsOpen in the listing, so list observers get a Reset too.
            workspaceList.RaiseCollectionChanged();
            RaisePropertyChanged("IsOpen");
        }

        public void Close(bool discardAutoSave, bool force)
        {
            // Calling Close on a workspace that is not open is an error and throws
            // InvalidOperationException.
            if (!IsOpen)
                throw new InvalidOperationException(string.Format(Resources.Workspace0IsNotOpen, DisplayName));

            ImageCache?.Clear(UniqueName, "", "", true);

            // If a tool refuses to close, Close returns without an error and the workspace stays
            // open; the image cache has already been cleared at that point.
            if (!CloseTools(force))
                return;

            lock (workspaceList.Mutex)
            {
                LibraryAccess.CloseWorkspace(UniqueName, discardAutoSave);
                // A fresh StreamList replaces the old one, so stream and tool objects from the
                // closed session are not reused.
                Streams = new StreamList(this);
                workspaceList.Invalidate();
                workspaceList.RaiseCollectionChanged();
            }

            RaisePropertyChanged("IsModified");
            RaisePropertyChanged("IsOpen");
        }

        public void UpdateCacheLocal()
        {
            // All is true on an empty sequence, so a workspace with no streams counts as ready.
            // Example: streams with Ready {true, false} and Busy {false, true} give IsReady false
            // and IsBusy true.
            IsReady = Streams.CachedObj.Streams.All(s => s.Ready);
            IsBusy = Streams.CachedObj.Streams.Any(s => s.Busy);
        }

        /// <summary>
        /// IsLocked is raised only when the library reports success; a failed attempt raises
        /// nothing.
        /// </summary>
        public bool TryLock()
        {
            var locked = LibraryAccess.TryLock(UniqueName);

            if (locked)
                RaisePropertyChanged("IsLocked");

            return locked;
        }

        public bool Unlock()
        {
            var unlocked = LibraryAccess.Unlock(UniqueName);

            if (unlocked)
                RaisePropertyChanged("IsLocked");

            return unlocked;
        }

        public void Save(bool autoSave)
        {
            LibraryAccess.SaveWorkspace(UniqueName, autoSave);
            workspaceList.Invalidate();
            // Only the flag tied to the save kind is announced: IsModifiedSinceAutoSave for an
            // autosave, IsModified for a full save.
            RaisePropertyChanged(autoSave ? "IsModifiedSinceAutoSave" : "IsModified");
        }

        public void Clone(string newName)
        {
            try
            {
                // IsBusy reads true for the whole clone; the finally block clears the flag even
                // when the library throws.
                IsExporting = true;
                LibraryAccess.CloneWorkspace(UniqueName, newName);
                workspaceList.Invalidate();
                // The clone adds a workspace to the listing, so list observers get a Reset.
                workspaceList.RaiseCollectionChanged();
            }
            finally
            {
                IsExporting = false;
            }
        }

        public System.IO.Stream Export(bool withImages)
        {
            try
            {
                IsExporting = true;
                // The finally block runs after the library call returns its stream, so IsExporting
                // is already false when the caller receives it.
                return LibraryAccess.ExportWorkspaceToMemory(UniqueName, withImages);
            }
            finally
            {
                IsExporting = false;
            }
        }

        /// <summary>
        /// exportOption defaults to an empty string and is passed to the library unchanged; the
        /// export flag is handled as in Export.
        /// </summary>
        public void ExportRuntimeWorkspaceToFile(string exportWorkspaceName, string exportOption = "")
        {
            try
            {
                IsExporting = true;
                LibraryAccess.ExportRuntimeWorkspaceToFile(UniqueName, exportWorkspaceName, exportOption);
            }
            finally
            {
                IsExporting = false;
            }
        }

        public System.IO.Stream ExportRuntimeWorkspace(string exportOption = "")
        {
            try
            {
                IsExporting = true;
                return LibraryAccess.ExportRuntimeWorkspaceToMemory(UniqueName, exportOption);
            }
            finally
            {
                IsExporting = false;
            }
        }

        /// <summary>
        /// Works in two passes over every tool in every stream, including nested descendants.
        /// Without force, each tool is first asked whether it may close, and the first refusal
        /// returns false before any tool is closed. Example: with three tools where the second
        /// refuses, none is closed. force skips the asking pass entirely.
        /// </summary>
        internal bool CloseTools(bool force = false)
        {
            if (!force)
            {
                foreach (Stream stream in Streams)
                    foreach (Tool tool in stream.Tools.Descendants)
                        if (!tool.SignalClosing())
                            return false;
            }

            foreach (Stream stream in Streams)
                foreach (Tool tool in stream.Tools.Descendants)
                    tool.Close();

            return true;
        }

        /// <summary>
        /// This is virtual so derived types can intercept change notifications.
        /// </summary>
        internal virtual void RaisePropertyChanged(string prop)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }

        public event PropertyChangedEventHandler PropertyChanged;


        /// <summary>
        /// Each access searches the current listing by Id. If the cache was invalidated, this
        /// re-fetches and deserializes the listing before searching.
        /// </summary>
        private WorkspaceModel _cachedWorkspace
        {
            get
            {
                return workspaceList.CachedObj.Workspaces.FirstOrDefault(w => w.Id == UniqueName);
            }
        }
    }


    /// <summary>
    /// Owns the cached listing and the Workspace instances in _list, so the same name keeps
    /// yielding the same object and its subscribers.
    /// </summary>
    public class WorkspaceList : IWorkspaceList, BeldeVia.INameList<IWorkspace>, IEnumerable<IWorkspace>, System.Collections.IEnumerable, BeldeVia.INameList<BeldeVia.IWorkspace>, IEnumerable<BeldeVia.IWorkspace>, INotifyCollectionChanged
    {
        public IControl Control { get; private set; }
        internal ILibraryAccess LibraryAccess { get; private set; }
        readonly object workspaceListMutex = new object();
        readonly List<Workspace> _list = new List<Workspace>();

        public WorkspaceList(IControl control, ILibraryAccess libraryAccess)
        {
            Control = control;
            LibraryAccess = libraryAccess;
            // The context of the constructing thread is captured so that RaiseCollectionChanged
            // can post to it later; it is null on a thread that has none.
            SynchronizationContext = SynchronizationContext.Current;

            // The factory asks the library for its XML listing and deserializes it. The library's
            // UseCaching setting is passed to the cache along with it.
            Cache = new SingleValueCache<WorkspaceListModel>(() =>
            {
                var xs = new XmlSerializer(typeof(WorkspaceListModel));
                using (TextReader tr = new StringReader(LibraryAccess.ListWorkspaces()))
                    return (WorkspaceListModel)xs.Deserialize(tr);
            }, libraryAccess.UseCaching);
        }

        public virtual SynchronizationContext SynchronizationContext { get; set; }

        #region IWorkspaceList methods

        IWorkspace IWorkspaceList.Add(string workspaceName)
        {
            IWorkspace ws = null;
            lock (workspaceListMutex)
            {
                // The library may assign a different name than the one requested. The cache is
                // invalidated before the lookup so that the new name is in the listing the indexer
                // checks.
                string name = LibraryAccess.CreateWorkspace(workspaceName);
                Invalidate();
                ws = this[name];
            }
            // The event is raised after the lock is released, so handlers do not run while holding
            // the mutex.
            RaiseCollectionChanged();
            return ws;
        }

        IWorkspace IWorkspaceList.Add(string name, System.IO.Stream stream)
        {
            // Unlike the other Add, this import does not take the list mutex.
            var importedWSName = LibraryAccess.ImportWorkspaceFromMemory(name, stream);

            Invalidate();
            RaiseCollectionChanged();
            return this[importedWSName];
        }

        void IWorkspaceList.Remove(string name)
        {
            lock (workspaceListMutex)
            {
                var w = this[name];

                // If any tool refuses to close, the whole removal is abandoned without deleting
                // anything and without raising an event. Close then asks the tools again through
                // CloseTools, discards the autosave, and takes the same mutex, which is re-entrant
                // for this thread.
                if (w.IsOpen)
                {
                    foreach (Stream stream in w.Streams)
                        foreach (Tool tool in stream.Tools.Descendants)
                            if (!tool.SignalClosing())
                                return;

                    w.Close(true, false);
                }

                LibraryAccess.DeleteWorkspace(name);
                // Dropping the instance means a later workspace created under the same name gets a
                // new Workspace object.
                _list.RemoveAll(worksp => worksp.UniqueName == name);
                Invalidate();
            }

            RaiseCollectionChanged();
        }

        void IWorkspaceList.Refresh()
        {
            Invalidate();
            RaiseCollectionChanged();
        }

        #endregion

        public SingleValueCache<WorkspaceListModel> Cache { get; private set; }

        public WorkspaceListModel CachedObj
        {
            get
            {
                return Cache.GetValue();
            }
        }


        internal void Invalidate()
        {
            Cache.Invalidate();
        }

        #region IWorkspaceList/INameList/IEnumerable implementation

        public int Count
        {
            get
            {
                // Each call builds a complete list of names from the cached listing just to count
                // it.
                return Names.Count;
            }
        }

        public ReadOnlyCollection<string> Names
        {
            get
            {
                // Returns a snapshot: later changes to the listing do not alter a collection that
                // has already been returned.
                return CachedObj.Workspaces.Select(w => w.Id).ToList().AsReadOnly();
            }
        }

        Workspace this[string name]
        {
            get
            {
                // An existing instance is reused first. Otherwise one is created only if the
                // listing contains the name, and unknown names throw ArgumentException. The
                // indexer takes no lock of its own.
                var ws = _list.Find(w => w.UniqueName == name);
                if (ws != null) return ws;
                if (CachedObj.Workspaces.FirstOrDefault(w => w.Id == name) != null)
                {
                    ws = CreateNewWorkspace(name) as Workspace;
                    _list.Add(ws);
                    return ws;
                }
                throw new ArgumentException(string.Format(Resources.Error_WorkspaceNotFound, name));
            }
        }

        /// <summary>
        /// This is the single point where instances are created, so derived lists can supply their
        /// own Workspace type.
        /// </summary>
        protected virtual IWorkspace CreateNewWorkspace(string name)
        {
            return new Workspace(this, name);
        }

        IWorkspace INameList<IWorkspace>.this[string name]
        {
            get { return this[name]; }
        }

        IEnumerator<IWorkspace> GetEnumerator()
        {
            // Because the lock sits inside an iterator, the mutex is held from the first MoveNext
            // until enumeration ends or the enumerator is disposed. The names are snapshotted when
            // enumeration starts.
            lock (workspaceListMutex)
                foreach (var name in Names)
                    yield return this[name];
        }

        IEnumerator<IWorkspace> IEnumerable<IWorkspace>.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        public object Mutex { get { return workspaceListMutex; } }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Always raises a Reset rather than a finer-grained change. With a captured context, the
        /// event is posted asynchronously and the handler is re-checked on that thread; otherwise
        /// it is raised synchronously on the caller's thread.
        /// </summary>
        public virtual void RaiseCollectionChanged()
        {
            if (CollectionChanged != null)
            {
                if (SynchronizationContext != null)
                {
                    SynchronizationContext.Post(_ =>
                    {
                        CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    }, null);
                    return;
                }

                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        #region BeldeVia.INameList<BeldeVia.IWorkspace> members

        BeldeVia.IWorkspace BeldeVia.INameList<BeldeVia.IWorkspace>.this[string name]
        {
            get { return this[name]; }
        }

        IEnumerator<BeldeVia.IWorkspace> IEnumerable<BeldeVia.IWorkspace>.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion BeldeVia.INameList<BeldeVia.IWorkspace> members

        #region INotifyCollectionChanged members

        /// <summary>
        /// The explicit interface event forwards to the public CollectionChanged event, so both
        /// subscribe to the same handlers.
        /// </summary>
        event System.Collections.Specialized.NotifyCollectionChangedEventHandler System.Collections.Specialized.INotifyCollectionChanged.CollectionChanged
        {
            add { CollectionChanged += value; }
            remove { CollectionChanged -= value; }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
        #endregion
    }



    /// <summary>
    /// Reads version data from the workspace's entry in the same listing, and sends changes through
    /// the workspace's library access.
    /// </summary>
    class WorkspaceVersion : IWorkspaceVersion, INotifyPropertyChanged
    {
        private readonly Workspace _workspace;

        internal WorkspaceVersion(Workspace workspace)
        {
            _workspace = workspace;
        }

        public void New()
        {
            // A busy workspace makes this throw, whereas a tool refusing to close makes it return
            // quietly.
            if (_workspace.IsBusy)
                throw new InvalidOperationException(string.Format(Resources.Workspace0IsBusy, _workspace.DisplayName));

            if (!_workspace.CloseTools())
                return;

            _workspace.LibraryAccess.SaveNewVersion(_workspace.UniqueName);
            _workspace.Streams = new StreamList(_workspace);
            _workspace.workspaceList.Invalidate();
            _workspace.RaisePropertyChanged("IsModified");
            RaisePropertyChanged("Current");
            RaisePropertyChanged("Available");
            // Current is read after the cache was invalidated, so handlers receive the version
            // number the library reports after saving.
            Changed?.Invoke(Current);
        }

        public void Delete()
        {
            if (_workspace.IsBusy)
                throw new InvalidOperationException(string.Format(Resources.Workspace0IsBusy, _workspace.DisplayName));

            if (!_workspace.CloseTools())
                return;

            // Unlike New, deleting the current version and replacing the streams happen under the
            // list mutex.
            lock (_workspace.workspaceList.Mutex)
            {
                _workspace.LibraryAccess.DeleteCurrentVersion(_workspace.UniqueName);
                _workspace.Streams = new StreamList(_workspace);
                _workspace.workspaceList.Invalidate();
                _workspace.RaisePropertyChanged("IsModified");
            }

            RaisePropertyChanged("Current");
            RaisePropertyChanged("Available");
            // Handlers receive whichever version the library reports as current after the
            // deletion.
            Changed?.Invoke(Current);
        }

        /// <summary>
        /// Unlike New and Delete, this does not close tools. It raises only Available and does not
        /// raise Current or Changed.
        /// </summary>
        public void DeleteLaterVersion(int version)
        {
            if (_workspace.IsBusy)
                throw new InvalidOperationException(string.Format(Resources.Workspace0IsBusy, _workspace.DisplayName));

            lock (_workspace.workspaceList.Mutex)
            {
                _workspace.LibraryAccess.DeleteLaterVersion(_workspace.UniqueName, version);
                _workspace.Streams = new StreamList(_workspace);
                _workspace.workspaceList.Invalidate();
                _workspace.RaisePropertyChanged("IsModified");
            }

            RaisePropertyChanged("Available");
        }

        public int Current
        {
            get
            {
                return _cachedWorkspace?.Version ?? 0;
            }

            set
            {
                // The busy check and tool closing follow New. Changed then receives the requested
                // value rather than a re-read of Current.
                if (_workspace.IsBusy)
                    throw new InvalidOperationException(string.Format(Resources.Workspace0IsBusy, _workspace.DisplayName));

                if (!_workspace.CloseTools())
                    return;

                _workspace.LibraryAccess.SwitchVersion(_workspace.UniqueName, value);
                _workspace.Streams = new StreamList(_workspace);
                _workspace.workspaceList.Invalidate();
                _workspace.RaisePropertyChanged("IsModified");
                RaisePropertyChanged("Current");
                Changed?.Invoke(value);
            }
        }

        public List<int> Available
        {
            get
            {
                // Splits the semicolon-separated list, dropping empty entries and trimming spaces.
                // Example: "1; 2;3;" gives [1, 2, 3]. A null value or missing entry gives an empty
                // list, and a non-numeric entry makes int.Parse throw FormatException.
                return _cachedWorkspace?.AvailableVersions?.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(s => int.Parse(s.Trim())).ToList() ?? new List<int>();
            }
        }

        private WorkspaceModel _cachedWorkspace
        {
            get
            {
                return _workspace.workspaceList.CachedObj.Workspaces.FirstOrDefault(w => w.Id == _workspace.UniqueName);
            }
        }

        #region IWorkspaceVersion members
        public event WorkspaceVersionChangedHandler Changed;


        private void RaisePropertyChanged(string prop)
        {
            // The cache is invalidated before the event fires, so handlers reading Current or
            // Available get a freshly fetched listing.
            _workspace.workspaceList.Invalidate();
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
