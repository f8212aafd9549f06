/*
 * Represents one named workspace of a WorkspaceList. Apart from its name, a per-instance ObjectId,
 * its stream list and its parameters, it keeps no state. LastModified, Uuid and IsOpen are looked
 * up by UniqueName in the list's cached model on every read. Open and Close call the library
 * access and then have the list raise its change notice, which also invalidates the cache so later
 * reads see the new state.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using WorkspaceModel = BeldeVia.Training.WorkspaceModel;

namespace BeldeVia.Runtime
{
    [SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Runtime object - created through deserialization.")]
    internal class Workspace : IWorkspace, BeldeVia.IWorkspace
    {
        private readonly WorkspaceList workspaceList;

        internal Workspace(WorkspaceList workspaceList, string name)
        {
            this.workspaceList = workspaceList;
            this.UniqueName = name;
            this.Streams = new StreamList(this);
            this.Parameters = new WorkspaceParameters(this);
            // A fresh id for each object, unrelated to Uuid, which comes from the workspace model.
            this.ObjectId = Guid.NewGuid();
        }

        public Guid ObjectId { get; }

        public IWorkspaceParameters Parameters { get; protected set; }

        public string UniqueName { get; }

        public string DisplayName
        {
            get
            {
                return this.LibraryAccess.GetWorkspaceDisplayName(this.UniqueName);
            }
        }

        internal ILibraryAccess LibraryAccess => this.workspaceList.LibraryAccess;

        public IControl Control => this.workspaceList.Control;

        BeldeVia.IControl BeldeVia.IWorkspace.Control => this.Control;

        /// <summary>
        /// Re-evaluated on every use, so it returns null once the workspace is absent from the
        /// cached list.
        /// </summary>
        private WorkspaceModel _cachedWorkspace => this.workspaceList.CachedObj.Workspaces.FirstOrDefault(w => w.Id == this.UniqueName);

        public DateTime LastModified
        {
            get
            {
                var workspace = this._cachedWorkspace;
                if (workspace == null)
                {
                    throw new InvalidOperationException(BeldeVia.Properties.Resources.Error_WorkspaceDoesNotExist);
                }
                // The checks run in order: a missing workspace, then an empty timestamp (reported
                // as not open), then the not-a-date-time marker, which maps to DateTime.MinValue.
                // Any other text must match the exact invariant format, or ParseExact throws a
                // FormatException.
                if (string.IsNullOrEmpty(workspace.LastModified))
                {
                    throw new InvalidOperationException(BeldeVia.Properties.Resources.WorkspaceIsNotOpen);
                }
                if (workspace.LastModified == "not-a-date-time")
                {
                    return DateTime.MinValue;
                }
                return DateTime.ParseExact(workspace.LastModified, "yyyy-MMM-dd HH:mm:ss.ffffff", CultureInfo.InvariantCulture);
            }
        }

        DateTime IWorkspace.LastModification => this.LastModified;

        public Guid Uuid
        {
            get
            {
                var workspace = this._cachedWorkspace;
                if (workspace == null)
                {
                    throw new BeldeVia.InvalidOperationException(BeldeVia.Properties.Resources.Error_WorkspaceDoesNotExist);
                }
                return workspace.UUID;
            }
        }

        /// <summary>
        /// A workspace missing from the cache counts as closed rather than throwing.
        /// </summary>
        public bool IsOpen => this._cachedWorkspace?.IsOpen ?? false;

        public void Open()
        {
            // Opening an already open workspace does nothing and raises no notice.
            if (!this.IsOpen)
            {
                this.LibraryAccess.OpenWorkspace(this.UniqueName);
                this.workspaceList.RaiseCollectionChanged();
            }
        }

        public void Close()
        {
            if (!this.IsOpen)
            {
                throw new BeldeVia.InvalidOperationException(BeldeVia.Properties.Resources.WorkspaceIsNotOpen);
            }
            this.LibraryAccess.CloseWorkspace(this.UniqueName);
            // Closing replaces the stream list with a new StreamList bound to this workspace, so
            // stream objects obtained before the close are not returned afterwards.
            this.Streams = new StreamList(this);
            this.workspaceList.RaiseCollectionChanged();
        }

        public void Save(string path)
        {
            // Saving requires an open workspace; the path is passed to the library access
            // unchanged.
            if (!this.IsOpen)
            {
                throw new BeldeVia.InvalidOperationException(BeldeVia.Properties.Resources.WorkspaceIsNotOpen);
            }
            this.LibraryAccess.SaveWorkspace(this.UniqueName, path);
        }

        public StreamList Streams { get; internal set; }

        BeldeVia.INameList<IStream> IWorkspace.Streams => Streams;

        BeldeVia.INameList<BeldeVia.IStream> BeldeVia.IWorkspace.Streams => this.Streams;
    }
}
