/*
 * Holds the streams of one workspace on top of a generic base list that caches stream data and
 * builds Stream objects through CreateStream. Add, Move and Remove ask the library to change the
 * streams and invalidate the cache while holding streamListMutex. Only after the lock is released
 * do they mark the workspace modified and raise a collection change. Listeners only ever receive a
 * Reset action, never item-level add or remove events.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

using BeldeVia;
using BeldeVia.Training;

namespace BeldeVia.Training
{
    partial class StreamList : StreamList<Workspace, Stream>, INotifyCollectionChanged, IStreamList, BeldeVia.INameList<IStream>, IEnumerable<IStream>
    {
        internal StreamList(Workspace workspace) : base(workspace)
        {
        }

        protected override BeldeVia.ILibraryAccess LibraryAccess => workspace.LibraryAccess;

        protected override Stream CreateStream(string name)
        {
            return new Stream(workspace, name);
        }

        public IStream Add(string name)
        {
            lock (streamListMutex)
            {
                workspace.LibraryAccess.AddStream(workspace.UniqueName, name);
                Invalidate();
            }

            RaiseCollectionChanged();
            workspace.SignalModified();
            // The lookup goes through the list that was just invalidated, so the newly added
            // stream can be found.
            return this[name];
        }

        public void Move(string name, IWorkspace targetWorkspace)
        {
            lock (streamListMutex)
            {
                // The source list drops the stream locally at once. The target's cache is
                // invalidated after the lock so its next read picks the stream up, and both
                // workspaces are then signalled.
                workspace.LibraryAccess.MoveStream(workspace.UniqueName, name, targetWorkspace.UniqueName);
                Invalidate();
                list.RemoveAll((Stream s) => { return s.Name == name; });
            }

            (targetWorkspace.Streams as StreamList)?.Invalidate();

            workspace.SignalModified();
            RaiseCollectionChanged();
            (targetWorkspace as Workspace).SignalModified();
            (targetWorkspace as Workspace).Streams.RaiseCollectionChanged();
        }

        public void Remove(string name)
        {
            lock (streamListMutex)
            {
                var stream = this[name];
                // Every descendant tool is asked first. If any refuses, Remove returns without
                // closing, clearing or deleting anything and raises no notifications. Only when
                // all agree are the tools closed.
                foreach (var tool in stream.Tools.Descendants)
                {
                    if (!tool.SignalClosing())
                        return;
                }
                foreach (var tool in stream.Tools.Descendants)
                {
                    tool.Close();
                }

                // Uuid is read here, while the stream's entry is still in the cached XML, before
                // the library removal and the invalidation below.
                workspace.ImageCache?.Clear(workspace.UniqueName, stream.Uuid.ToString("D"), "", true);

                workspace.LibraryAccess.RemoveStream(workspace.UniqueName, name);

                Invalidate();
                list.RemoveAll((Stream s) => { return s.Name == name; });
            }

            workspace.SignalModified();
            RaiseCollectionChanged();
        }

        IEnumerator<IStream> IEnumerable<IStream>.GetEnumerator()
        {
            return GetEnumerator();
        }

        IStream BeldeVia.INameList<IStream>.this[string name]
        {
            get
            {
                return this[name];
            }
        }

#region INotifyCollectionChanged

        public bool CollectionChangedHandled { get; set; }

        public void RaiseCollectionChanged()
        {
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
#endregion
    }
}
