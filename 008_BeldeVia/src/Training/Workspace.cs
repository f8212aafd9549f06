/*
 * Represents one workspace whose state is read almost entirely from its entry in the XML listing
 * that the owning WorkspaceList caches. Operations such as open, close, save, clone, export,
 * rename and lock are handed to the library access layer. After an operation, the listing cache is
 * invalidated so the next read reloads it, and PropertyChanged or the list's CollectionChanged is
 * raised for bindings. When caching is on, the private setters of IsReady, IsBusy and IsModified
 * patch the cached attribute in place instead of forcing a reload. Closing first asks every tool
 * to agree through SignalClosing, and IsExporting, set around exports and cloning, makes IsBusy
 * report true.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace BeldeVia.Training
{
    /// <summary>
    /// This interface provides methods for several tasks based on a specific workspace, 
    /// like manipulation of this workspace and execution of this workspace with images.
    /// </summary>
    internal class Workspace : IWorkspace, BeldeVia.IWorkspace
    {
        /// <summary>
        /// The owning list, which supplies the cached listing, the library access, the control and
        /// the mutex; WorkspaceVersion reaches it through this field as well.
        /// </summary>
        internal WorkspaceList workspaceList;

        /// <summary>
        /// Unique name used as the id key when looking up this workspace's listing entry; only the
        /// DisplayName setter changes it.
        /// </summary>
        private string name;

        private WorkspaceVersion version;

        private bool isExporting;

        public event WorkspaceModifiedEventHandler Modified;

        /// <summary>
        /// Subscribers to Modified run first; the IsModified setter then writes the cached
        /// attribute or invalidates, and LastModified and Size are raised because they are also
        /// read from the listing.
        /// </summary>
        internal void SignalModified()
        {
            if (Modified != null)
            {
                Modified(this);
            }
            IsModified = true;
            RaisePropertyChanged("IsModified");
            RaisePropertyChanged("LastModified");
            RaisePropertyChanged("Size");
        }

        /// <summary>
        /// Invalidating makes the next IsBusy read reload the listing instead of returning a stale
        /// attribute.
        /// </summary>
        internal void SignalBusyChanged()
        {
            workspaceList.Invalidate();
            RaisePropertyChanged("IsBusy");
        }

        internal ILibraryAccess LibraryAccess
        {
            get { return workspaceList.LibraryAccess; }
        }

        /// <summary>
        /// The named attribute of this workspace's entry in the listing, or null. The id is
        /// compared rather than written into the path, so a quote in the name does no harm.
        /// </summary>
        internal XmlAttribute ListingAttribute(string attribute)
        {
            // Every lookup scans all workspace elements of the listing, reloading it first if it
            // was invalidated; null comes back both when no entry has this id and when the entry
            // lacks the attribute.
            return workspaceList.CachedXml.SelectNodes("//workspace").Cast<XmlElement>().FirstOrDefault(e => e.GetAttribute("id") == UniqueName)?.GetAttributeNode(attribute);
        }

        /// <summary>
        /// This property provides access to the image cache of the control this workspace belongs to. It is an alias for Control.ImageCache.
        /// </summary>
        public virtual IImageCache ImageCache
        {
            // Null when Control is not a BeldeVia.Control; every caller uses ?. so clearing the
            // image cache is then skipped.
            get { return (Control as BeldeVia.Control)?.ImageCache; }
        }

        /// <summary>
        /// Version, Streams and Parameters are bound to this instance, and ObjectId is a fresh Guid
        /// per instance, so WorkspaceList keeps created instances to hand out the same object for a
        /// name.
        /// </summary>
        internal Workspace(WorkspaceList workspaceList, string name)
        {
            this.workspaceList = workspaceList;
            this.name = name;
            this.version = new WorkspaceVersion(this);
            this.Streams = new StreamList(this);
            Parameters = new WorkspaceParameters(this);
            ObjectId = Guid.NewGuid();
        }
        /// <summary>
        /// Provides access to workspace parameters.
        /// </summary>
        public WorkspaceParameters Parameters { get; protected set; }

        /// <summary>
        /// Both interface views return the same Parameters object.
        /// </summary>
        BeldeVia.IWorkspaceParameters BeldeVia.IWorkspace.Parameters { get { return this.Parameters; } }
        IWorkspaceParameters IWorkspace.Parameters { get { return this.Parameters; } } 


        BeldeVia.IControl BeldeVia.IWorkspace.Control
        {
            get { return Control; }
        }

        /// <summary>
        /// The control comes from the owning list, so all workspaces in a list share it.
        /// </summary>
        public IControl Control { get { return workspaceList.Control; } } //same as non-interface variant

        /// <inheritdoc />
        [Obsolete("Use UniqueName to reference this workspace, or DisplayName to display it in a GUI.")]
        public string Name { get { return UniqueName; } }
        /// <inheritdoc />
        public string UniqueName { get { return name; } }
        /// <inheritdoc />
        public string DisplayName
        {
            get
            {
                // Without a display_name attribute, including when the entry is missing, the
                // unique name is shown.
                var node = ListingAttribute("display_name");

                string label = node != null ? node.Value : null;
                return label ?? UniqueName;
            }
            set
            {
                // The library returns the resulting unique name, which can differ from the
                // requested label; that returned value is what the workspace keeps.
                string uniqueName = LibraryAccess.RenameWorkspace(UniqueName, value);

                if (uniqueName != UniqueName)
                {
                    // Clearing happens while name still holds the old unique name, so the entries
                    // under the old key are the ones dropped.
                    ImageCache?.Clear(UniqueName); //only clear if the unique name has changed (effectively).
                }

                name = uniqueName;

                // The listing is invalidated before events are raised so that handlers reading
                // properties find the entry under the new id.
                workspaceList.Invalidate();
                workspaceList.RaiseCollectionChanged();

                // Name is raised for bindings still using the obsolete alias of UniqueName.
                RaisePropertyChanged("Name");
                RaisePropertyChanged("DisplayName");
                RaisePropertyChanged("IsModified");
            }
        }

        /// <inheritdoc />
        public Guid ObjectId { get; }

        /// <inheritdoc />
        public void Open(bool recoverFromAutoSave)
        {
            // Cached images keyed by this unique name are dropped before opening, and the
            // invalidation lets IsOpen read the new state.
            ImageCache?.Clear(UniqueName);
            LibraryAccess.OpenWorkspace(UniqueName, recoverFromAutoSave);
            workspaceList.Invalidate();
            workspaceList.RaiseCollectionChanged();
            RaisePropertyChanged("IsOpen");
        }

        /// <summary>
        /// Two passes are made: first every tool in every stream, nested ones included, is asked to
        /// agree, and a single refusal returns false before any tool is closed; with force the
        /// asking is skipped; the second pass closes them all.
        /// </summary>
        internal bool CloseTools(bool force = false)
        {
            if (!force)
            {
                foreach (Stream stream in Streams)
                {
                    foreach (Tool tool in stream.Tools.Descendants)
                    {
                        if (!tool.SignalClosing())
                        {
                            return false;
                        }
                    }
                }
            }
            foreach (Stream stream in Streams)
            {
                foreach (Tool tool in stream.Tools.Descendants)
                {
                    tool.Close();
                }
            }
            return true;
        }

        /// <inheritdoc />
        public void Close(bool discardAutoSave, bool force)
        {
            if (!IsOpen)
            {
                // Closing a workspace that is not open is an error rather than a no-op.
                throw new InvalidOperationException(String.Format(Properties.Resources.Workspace0IsNotOpen, DisplayName));
            }

            // The image cache is cleared before the tools are asked, so it is already empty when a
            // refusal ends Close early.
            ImageCache?.Clear(UniqueName);
            // A refusing tool makes Close return silently, with the workspace still open and no
            // exception.
            if (!CloseTools(force))
            {
                return;
            }

            // The list mutex is the same one Remove, Add and enumeration hold, and Streams is
            // replaced by an empty list so stale stream objects are not reused.
            lock (workspaceList.Mutex)
            {
                LibraryAccess.CloseWorkspace(UniqueName, discardAutoSave);
                Streams = new StreamList(this);
                workspaceList.Invalidate();
                workspaceList.RaiseCollectionChanged();
            }

            RaisePropertyChanged("IsModified");
            RaisePropertyChanged("IsOpen");
        }

        /// <inheritdoc />
        public void UpdateCacheLocal()
        {
            //Recompute IsReady
            var readyValues = new ReadOnlyCollection<string>(Streams.CachedObj.Streams.Select(s => s.Ready ? "1" : "0").ToList());
            //Recompute IsBusy
            var busyValues = new ReadOnlyCollection<string>(Streams.CachedObj.Streams.Select(s => s.Busy ? "1" : "0").ToList());

            // All ready and any busy decide the flags; with streams ready [true, false] IsReady
            // becomes false, and with no streams IsReady is true and IsBusy false.
            IsReady = readyValues.All(attributeValue => attributeValue == "1");
            IsBusy = busyValues.Any(attributeValue => attributeValue == "1");
        }

        /// <inheritdoc />
        public bool IsReady
        {
            get
            {
                var node = ListingAttribute("ready");

                if (node == null)
                    return false;

                // A missing attribute reads as false; bool.Parse accepts "true" or "false" in any
                // case and throws on any other text.
                return bool.Parse(node.Value);
            }
            private set
            {
                // With caching, the attribute is rewritten in lower case to match what the getter
                // parses, and a missing attribute forces a reload instead; without caching the
                // value is not stored and the next read comes from the library.
                if (LibraryAccess.UseCaching)
                {
                    var node = ListingAttribute("ready");
                    if (node != null)
                        node.Value = value.ToString().ToLower();
                    else
                        workspaceList.Invalidate();
                }
                else
                {
                    workspaceList.Invalidate();
                }

                RaisePropertyChanged("IsReady");
            }
        }

        /// <inheritdoc />
        public bool IsBusy
        {
            get
            {
                // A running export or clone reports busy regardless of the listing.
                if (IsExporting)
                    return true;

                var node = ListingAttribute("busy");

                if (node == null)
                    return false;

                return bool.Parse(node.Value);
            }
            private set
            {
                if (LibraryAccess.UseCaching)
                {
                    var node = ListingAttribute("busy");
                    if (node != null)
                        node.Value = value.ToString().ToLower();
                    else
                        workspaceList.Invalidate();
                }
                else
                {
                    workspaceList.Invalidate();
                }

                RaisePropertyChanged("IsBusy");
            }
        }

        /// <inheritdoc />
        public bool CanDeleteAllSessions => !IsBusy;

        /// <inheritdoc />
        public void Save(bool autoSave)
        {
            // An autosave changes only the autosave flag, so only IsModifiedSinceAutoSave is
            // raised in that case.
            LibraryAccess.SaveWorkspace(UniqueName, autoSave);
            workspaceList.Invalidate();
            RaisePropertyChanged(autoSave ? "IsModifiedSinceAutoSave" : "IsModified");
        }

        /// <inheritdoc />
        public void Clone(string newName)
        {
            try
            {
                // Setting IsExporting invalidates the listing and raises IsBusy; the finally block
                // resets it even when the library throws.
                this.IsExporting = true;
                
                LibraryAccess.CloneWorkspace(UniqueName, newName);
                workspaceList.Invalidate();
                workspaceList.RaiseCollectionChanged();
            }
            finally
            {
                this.IsExporting = false;
            }
        }

        /// <inheritdoc />
        public System.IO.Stream Export(bool withImages)
        {
            try
            {
                this.IsExporting = true;
                // The returned stream is obtained before the finally block runs, so the busy flag
                // drops only after the library has produced it.
                return LibraryAccess.ExportWorkspaceToMemory(UniqueName, withImages);    
            } 
            finally
            {
                this.IsExporting = false;
            }
        }

        /// <inheritdoc />
        public System.IO.Stream ExportRuntimeWorkspace(string exportOption = "")
        {
            try
            {
                this.IsExporting = true;
                // The export option is passed through unchanged, with an empty string by default.
                return LibraryAccess.ExportRuntimeWorkspaceToMemory(UniqueName, exportOption);
            }
            finally
            {
                this.IsExporting = false;
            }
        }

        /// <inheritdoc />
        public void ExportRuntimeWorkspaceToFile(string exportWorkspaceName, string exportOption = "")
        {
            try
            {
                IsExporting = true;
                // Same busy bracketing as the in-memory export, with the result written to the
                // named file by the library.
                LibraryAccess.ExportRuntimeWorkspaceToFile(UniqueName, exportWorkspaceName, exportOption);
            }
            finally
            {
                IsExporting = false;
            }
        }

        /// <inheritdoc />
        public IWorkspaceVersion Version
        {
            get { return version; }
        }
        
        /// <inheritdoc />
        public StreamList Streams { get; internal set; }
        /// <summary>
        /// Both interface views expose the current Streams object, which is replaced on close and
        /// version changes.
        /// </summary>
        IStreamList IWorkspace.Streams { get { return Streams; } }
        BeldeVia.INameList<BeldeVia.IStream> BeldeVia.IWorkspace.Streams { get { return Streams; } }

        /// <inheritdoc />
        public long Size
        {
            get
            {
                var node = ListingAttribute("size");

                if (node == null)
                    return 0;

                // Size is 0 for a missing entry; otherwise long.Parse throws on non-numeric text.
                return long.Parse(node.Value);
            }
        }

        /// <inheritdoc />
        public bool IsModified
        {
            get
            {
                var node = ListingAttribute("is_modified");

                // Only the exact lower-case "true" counts, which matches what the private setter
                // writes.
                return node != null && node.Value == "true";
            }
            // Follows the same cache-or-invalidate rule as IsReady.
            private set
            {
                if (LibraryAccess.UseCaching)
                {
                    var node = ListingAttribute("is_modified");
                    if (node != null)
                        node.Value = value.ToString().ToLower();
                    else
                        workspaceList.Invalidate();
                }
                else
                {
                    workspaceList.Invalidate();
                }

                RaisePropertyChanged("IsModified");
            }
        }

        /// <inheritdoc />
        public DateTime LastModified
        {
            get
            {
                var node = ListingAttribute("last_modified");

                // A missing last_modified attribute is treated as the workspace not being open and
                // throws instead of returning a default.
                if (node == null)
                    throw new InvalidOperationException(Properties.Resources.WorkspaceIsNotOpen);

                // The invariant culture keeps parsing independent of the machine's regional
                // settings.
                return DateTime.Parse(node.Value, CultureInfo.InvariantCulture);
            }
        }

        /// <inheritdoc />
        public bool IsModifiedSinceAutoSave
        {
            get
            {
                var node = ListingAttribute("is_modified_since_auto_save");
                return node != null && node.Value == "true";
            }
        }

        /// <inheritdoc />
        public bool IsOpen
        {
            get
            {
                var node = ListingAttribute("is_open");
                return node != null && node.Value == "true";
            }
        }

        /// <inheritdoc />
        public bool HasAutoSave
        {
            // Asked of the library directly, not read from the listing.
            get { return LibraryAccess.HasAutoSave(UniqueName);}
        }

        /// <inheritdoc />
        public Guid Uuid
        {
            get
            {
                var node = ListingAttribute("uuid");

                if (node != null)
                {
                    // The Guid constructor throws on malformed text; a missing attribute gives the
                    // empty Guid.
                    return new Guid(node.Value);
                }
                
                return new Guid();
            }
        }


        /// <summary>
        /// This event will be raised whenever a property of the workspace was changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handlers run synchronously on the calling thread, unlike CollectionChanged, which may be
        /// posted.
        /// </summary>
        internal virtual void RaisePropertyChanged(string prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }

        /// <inheritdoc />
        public bool TryLock()
        {
            // IsLocked is raised only when the lock was taken; a failed attempt changes nothing.
            bool lockTaken = LibraryAccess.TryLock(name);
            if (lockTaken)
            {
                RaisePropertyChanged("IsLocked");
            }
            return lockTaken;
        }

        /// <inheritdoc />
        public bool Unlock()
        {
            // Mirrors TryLock: only a successful release raises IsLocked.
            bool released = LibraryAccess.Unlock(name);
            if (released)
            {
                RaisePropertyChanged("IsLocked");
            }
            return released;
        }

        /// <inheritdoc />
        public void MakeTargetCompatible(DeploymentTarget target)
        {
            foreach (var stream in Streams)
            {
                MakeAllToolsCompatible(stream.Tools, target);
            }
        }

        /// <summary>
        /// Depth-first over the tool tree, so each tool is made compatible before its children.
        /// </summary>
        private static void MakeAllToolsCompatible(IToolList tools, DeploymentTarget deploymentTarget)
        {
            foreach (var tool in tools)
            {
                tool.MakeTargetCompatible(deploymentTarget);
                if (tool.Children.Count > 0)
                {
                    MakeAllToolsCompatible(tool.Children, deploymentTarget);
                }

            }
        }

        /// <inheritdoc />
        public bool IsCompatibleWithDeploymentTarget(DeploymentTarget target)
        {
            foreach (var stream in Streams)
            {
                if (!AreAllToolsCompatible(stream.Tools, target))
                    return false;
            }
            return true;
        }

        private static bool AreAllToolsCompatible(IToolList tools, DeploymentTarget deploymentTarget)
        {
            var result = true;
            foreach (var tool in tools)
            {
                // Once result is false, && skips reading later tools' compatibility; for tools A
                // ok, B incompatible without children, C, the loop still visits C but returns
                // false.
                result = result && tool.TargetCompatibility[deploymentTarget].Compatible;
                if (tool.Children.Count > 0)
                {
                    result = result && AreAllToolsCompatible(tool.Children, deploymentTarget);
                    // The early return happens only after a tool with children; otherwise the loop
                    // runs to its end.
                    if (!result) //return whenever a tool is incompatible, so we don't do needless extra checks
                        return false;
                }
            }
            return result;
        }

        /// <inheritdoc />
        public bool AreAllImagesCompatibleWithDeploymentTarget(DeploymentTarget target)
        {
            return true;
        }
        
        /// <inheritdoc/>
        public bool IsLocked
        {
            get
            {
                // A missing attribute reads as unlocked.
                var node = ListingAttribute("is_locked");
                
                if (node == null)
                    return false;
                
                return bool.Parse(node.Value);
            }
        }

        /// <inheritdoc/>
        public bool? IsSharedWithCurrentUser
        {
            get
            {
                var node = ListingAttribute("shared_with_current_user");

                // Tri-state value: null when the attribute is missing or not a boolean, so the
                // caller can tell unknown from false.
                if (node != null && node.Value != null && bool.TryParse(node.Value, out bool returnVal))
                {
                    return returnVal;
                }

                return null;
            }
        }

        public string OwnersEmailAddress
        {
            get
            {
                var node = ListingAttribute("owner_email");

                // Null when the listing has no owner address for this workspace.
                if (node == null)
                    return null;

                return node.Value;
            }
        }

        public bool IsExporting 
        {
            get { return isExporting;} 
            set 
            {
                // Because IsBusy depends on this flag, the listing is invalidated and IsBusy is
                // raised along with IsExporting.
                isExporting = value;
                workspaceList.Invalidate();
                RaisePropertyChanged("IsExporting");
                RaisePropertyChanged("IsBusy");
            }
        }
    }
}
