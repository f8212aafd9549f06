/*
 * Keeps a workspace's streams in step with the library. Each mutation runs the library call and
 * cache invalidation under streamListMutex, then raises Modified and a Reset collection change
 * outside the lock. Move refreshes and notifies both the source and the target workspace. Remove
 * lets every descendant tool veto the removal before any tool is closed.
 */
namespace BeldeVia.Training
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.Specialized;

    internal class StreamList : BeldeVia.StreamList<Workspace, Stream>, IStreamList, BeldeVia.INameList<IStream>, IEnumerable<IStream>, IEnumerable, INotifyCollectionChanged
    {
        internal StreamList(Workspace workspace) : base(workspace)
        {
        }

        protected override ILibraryAccess LibraryAccess => workspace.LibraryAccess;

        protected override Stream CreateStream(string name) => new Stream(workspace, name);

        public IStream Add(string name)
        {
            lock (streamListMutex)
            {
                workspace.LibraryAccess.AddStream(workspace.UniqueName, name, null);
                Invalidate();
            }
            RaiseCollectionChanged();
            workspace.SignalModified();
            // The new stream is fetched by name from the list just invalidated, so the returned
            // object reflects the library's state.
            return this[name];
        }

        public void Move(string name, IWorkspace targetWorkspace)
        {
            lock (streamListMutex)
            {
                workspace.LibraryAccess.MoveStream(workspace.UniqueName, name, ((BeldeVia.IWorkspace)targetWorkspace).UniqueName, null);
                Invalidate();
                // The local Stream object is dropped immediately, so the source list no longer
                // yields it even before the reload.
                list.RemoveAll((Stream s) => s.Name == name);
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
                Stream stream = this[name];
                // Every tool is asked first, and one false answer returns before anything is
                // closed; leaving the lock block by return releases the lock and raises no events.
                foreach (Tool desc in stream.Tools.Descendants)
                {
                    if (!desc.SignalClosing()) return;
                }
                foreach (Tool desc in stream.Tools.Descendants)
                {
                    desc.Close();
                }
                // The image cache is cleared while stream.Uuid can still be read from the cached
                // model, before the library removal and invalidation drop that model.
                workspace.ImageCache?.Clear(workspace.UniqueName, stream.Uuid.ToString(), "", true);
                workspace.LibraryAccess.RemoveStream(workspace.UniqueName, name, null);
                Invalidate();
                list.RemoveAll((Stream s) => s.Name == name);
            }
            workspace.SignalModified();
            RaiseCollectionChanged();
        }

        IEnumerator<IStream> IEnumerable<IStream>.GetEnumerator() => GetEnumerator();

        IStream BeldeVia.INameList<IStream>.this[string name] => this[name];

        public bool CollectionChangedHandled { get; set; }

        public void RaiseCollectionChanged()
        {
            // Reset tells listeners to re-read the whole list rather than apply one item change.
            if (CollectionChanged != null) CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
    }
}
