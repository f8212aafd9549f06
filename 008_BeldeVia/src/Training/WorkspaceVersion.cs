/*
 * Version operations for one workspace, carried out through the library. Each changing operation
 * throws InvalidOperationException when the workspace is busy. New, Delete and setting Current
 * then ask the tools to close and return silently if one refuses. The library is called, Streams
 * is replaced with an empty list and the listing is invalidated. Current and Available are read
 * from listing attributes, and Changed receives the version now current.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BeldeVia.Training
{
    /// <summary>
    /// Provides methods for explicit workspace version operations.
    /// </summary>
    internal class WorkspaceVersion : IWorkspaceVersion
    {
        /// <summary>
        /// The workspace whose listing entry, streams and library access every operation uses.
        /// </summary>
        private Workspace workspace;

        internal WorkspaceVersion(Workspace workspace)
        {
            this.workspace = workspace;
        }

        /// <inheritdoc />
        public void New()
        {
            if (workspace.IsBusy)
            {
                throw new InvalidOperationException(String.Format(Properties.Resources.Workspace0IsBusy, workspace.DisplayName));
            }
            if (!workspace.CloseTools())
            {
                return;
            }

            workspace.LibraryAccess.SaveNewVersion(workspace.UniqueName);
            // The old stream objects belong to the previous version, so an empty list is put in
            // their place.
            workspace.Streams = new StreamList(workspace);
            workspace.workspaceList.Invalidate();
            workspace.RaisePropertyChanged("IsModified");
            RaisePropertyChanged("Current");
            RaisePropertyChanged("Available");

            if (Changed != null)
            {
                // Current is reread from the listing, which was just invalidated, so subscribers
                // get the new number.
                Changed(Current);
            }            
        }

        /// <inheritdoc />
        public void Delete()
        {
            if (workspace.IsBusy)
            {
                throw new InvalidOperationException(String.Format(Properties.Resources.Workspace0IsBusy, workspace.DisplayName));
            }

            if (!workspace.CloseTools())
            {
                return;
            }

            // The same list mutex as Close, so a delete does not interleave with a close or a
            // removal.
            lock (workspace.workspaceList.Mutex)
            {
                workspace.LibraryAccess.DeleteCurrentVersion(workspace.UniqueName);
                workspace.Streams = new StreamList(workspace);
                workspace.workspaceList.Invalidate();
                workspace.RaisePropertyChanged("IsModified");
            }

            RaisePropertyChanged("Current");
            RaisePropertyChanged("Available");

            if (Changed != null)
            {
                Changed(Current);
            }
        }

        /// <inheritdoc />
        public void DeleteLaterVersion(int version)
        {
            // Tools are not asked to close here, and only Available is raised since the current
            // version does not change.
            if (workspace.IsBusy)
            {
                throw new InvalidOperationException(String.Format(Properties.Resources.Workspace0IsBusy, workspace.DisplayName));
            }

            lock (workspace.workspaceList.Mutex)
            {
                workspace.LibraryAccess.DeleteLaterVersion(workspace.UniqueName, version);
                workspace.Streams = new StreamList(workspace);
                workspace.workspaceList.Invalidate();
                workspace.RaisePropertyChanged("IsModified");
            }
            
            RaisePropertyChanged("Available");
        }

        /// <inheritdoc />
        public int Current
        {
            get
            {
                var node = workspace.ListingAttribute("version");

                if (node != null)
                {
                    // Int32.Parse throws on non-numeric text; a missing attribute reads as version
                    // 0.
                    return Int32.Parse(node.Value);
                }

                return 0;
            }
            set
            {
                if (workspace.IsBusy)
                {
                    throw new InvalidOperationException(String.Format(Properties.Resources.Workspace0IsBusy, workspace.DisplayName));
                }
                if (!workspace.CloseTools())
                {
                    return;
                }

                workspace.LibraryAccess.SwitchVersion(workspace.UniqueName, value);
                workspace.Streams = new StreamList(workspace);
                workspace.workspaceList.Invalidate();
                workspace.RaisePropertyChanged("IsModified");
                RaisePropertyChanged("Current");

                if (Changed != null)
                {
                    // Subscribers get the requested version rather than one reread from the
                    // listing.
                    Changed(value);
                }
            }
        }

        /// <inheritdoc />
        public List<int> Available
        {
            get
            {
                var list = new List<int>();
                var node = workspace.ListingAttribute("available_versions");

                if (node != null)
                {
                    // "1;2;;3" yields [1, 2, 3] because empty entries are dropped; a missing
                    // attribute yields an empty list.
                    foreach (string str in node.Value.Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries))
                    {
                        list.Add(Int32.Parse(str));
                    }
                }

                return list;
            }
        }

        /// <inheritdoc />
        public event WorkspaceVersionChangedHandler Changed;

        private void RaisePropertyChanged(string prop)
        {
            // Invalidating first makes handlers that read Current or Available reload the listing.
            workspace.workspaceList.Invalidate();
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
