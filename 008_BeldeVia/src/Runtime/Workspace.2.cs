/*
 * Represents one named workspace whose last-modified time, uuid and open flag are read from the
 * owning list's cached XML document on every access, found by matching the workspace's id
 * attribute. Open and Close go through the list's library access object and then call the list's
 * RaiseCollectionChanged, which invalidates that cache so the next read reflects the change. Close
 * also replaces the stream list.
 */
using System;

namespace BeldeVia.Runtime
{
    internal class Workspace :
        IWorkspace
    {
        internal Workspace(WorkspaceList workspaceList, string name)
        {
            this.workspaceList = workspaceList;
            this.name = name;
            Streams = new StreamList(this);
            Parameters = new WorkspaceParameters(this);
            // ObjectId is generated per instance and is distinct from Uuid, which comes from the
            // library's XML.
            ObjectId = Guid.NewGuid();
        }

        public IWorkspaceParameters Parameters { get; protected set; }

        [Obsolete("Use UniqueName to reference this workspace, or DisplayName to display it in a GUI.")]
        public string Name => UniqueName;

        public string UniqueName => name;

        /// <summary>
        /// The display name is fetched from the library on every read, not stored.
        /// </summary>
        public string DisplayName => LibraryAccess.GetWorkspaceDisplayName(UniqueName);

        public Guid ObjectId { get; }

        internal ILibraryAccess LibraryAccess => workspaceList.LibraryAccess;

        public IControl Control => workspaceList.Control;

        public DateTime LastModified
        {
            get
            {
                // Reading from CachedXml means a value changed by Open or Close is seen only after
                // the list has invalidated its cache.
                var result = workspaceList.CachedXml.SelectSingleNode("//workspace[@id = '" + UniqueName + "']/@last_modified");

                if(result == null)
                {
                    throw new InvalidOperationException(BeldeVia.Properties.Resources.Error_WorkspaceDoesNotExist);
                }

                // backward compatibility
                if(result.Value == "not-a-date-time")
                {
                    // The marker value "not-a-date-time" maps to DateTime.MinValue; any other text
                    // is parsed with the invariant culture, so unparseable text throws
                    // FormatException.
                    return DateTime.MinValue;
                }
                return DateTime.Parse(result.Value, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public Guid Uuid
        {
            get
            {
                var result = workspaceList.CachedXml.SelectSingleNode("//workspace[@id = '" + UniqueName + "']/@uuid");
                if(result != null)
                {
                    return new Guid(result.Value);
                }
                else
                {
                    throw new InvalidOperationException(BeldeVia.Properties.Resources.Error_WorkspaceDoesNotExist);
                }
            }
        }

        public bool IsOpen
        {
            get
            {
                var result = workspaceList.CachedXml.SelectSingleNode("//workspace[@id = '" + UniqueName + "']/@is_open");
                // A missing workspace, a missing attribute, or any value other than exactly "true"
                // gives false; unlike LastModified and Uuid, this never throws for a missing
                // workspace.
                if(result != null && result.Value == "true")
                {
                    return true;
                }
                return false;
            }
        }

        public void Open()
        {
            if(IsOpen)
            {
                // Opening an already open workspace does nothing, including no cache invalidation.
                return;
            }
            LibraryAccess.OpenWorkspace(UniqueName);
            workspaceList.RaiseCollectionChanged();
        }

        public void Close()
        {
            if(IsOpen == false)
            {
                // Unlike Open, Close on a closed workspace is an error rather than a no-op.
                throw new InvalidOperationException(BeldeVia.Properties.Resources.WorkspaceIsNotOpen);
            }

            LibraryAccess.CloseWorkspace(UniqueName);
            // A fresh StreamList is installed, so stream objects from the open session are no
            // longer reached through Streams.
            Streams = new StreamList(this);
            workspaceList.RaiseCollectionChanged();
        }

        public StreamList Streams { get; internal set; }

        #region RalteFen2API

        /// <summary>
        /// These explicit members map interface names onto this class's members, e.g.
        /// LastModification returns LastModified.
        /// </summary>
        BeldeVia.IControl BeldeVia.IWorkspace.Control => Control;
        System.DateTime IWorkspace.LastModification => LastModified;
        BeldeVia.INameList<IStream> IWorkspace.Streams => Streams;
        BeldeVia.INameList<BeldeVia.IStream> BeldeVia.IWorkspace.Streams => Streams;

        #endregion

        private string name;
        private WorkspaceList workspaceList;
    }
}
