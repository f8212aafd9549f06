/*
 * Lists the streams of one workspace. Names come from a cached StreamListModel deserialized from
 * the XML that the library's ListStreams returns. The indexer creates a stream object through the
 * abstract CreateStream the first time a listed name is looked up, then keeps it for reuse.
 * Invalidate drops the cache and tells a training workspace that it changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BeldeVia.Properties;

namespace BeldeVia
{
    internal abstract class StreamList<W, S> : INameList<IStream> where W : IWorkspace where S : IStream
    {
        protected W workspace;
        protected readonly object streamListMutex = new object();
        protected List<S> list = new List<S>();

        protected abstract ILibraryAccess LibraryAccess { get; }
        protected abstract S CreateStream(string name);

        internal StreamList(W workspace)
        {
            this.workspace = workspace;
            
            // The abstract LibraryAccess is read here during base construction, before the derived
            // constructor body runs. The cached loader is also built here.
            Cache = new SingleValueCache<StreamListModel>(() =>
            {
                var ser = new XmlSerializer(typeof(StreamListModel));
                using (TextReader tr = new StringReader(LibraryAccess.ListStreams(workspace.UniqueName)))
                {
                    return (StreamListModel)ser.Deserialize(tr);
                }
            }, LibraryAccess.UseCaching);
        }
        public SingleValueCache<StreamListModel> Cache { get; private set; }
        public StreamListModel CachedObj => Cache.GetValue();
        internal void Invalidate()
        {
            Cache.Invalidate();
            (workspace as BeldeVia.Training.Workspace)?.workspaceList.Invalidate();
            (workspace as BeldeVia.Training.Workspace)?.SignalModified();
        }
        public int Count => Names.Count;
        public ReadOnlyCollection<string> Names => new ReadOnlyCollection<string>(CachedObj.Streams.Select(s => s.Id).ToList());
        public S this[string name]
        {
            get
            {
                // Returns the object already created for this name, so repeated lookups give the
                // same instance. Invalidate does not clear this list.
                var res = list.Find(s => s.Name == name);
                if (res != null )
                    return res;

                // A new object is made only for names in the cached model; any other name throws
                // ArgumentException.
                if (CachedObj.Streams.FirstOrDefault( s=> s.Id == name ) != null)
                {
                    res = CreateStream(name);
                    list.Add(res);
                    return res;
                }
                throw new ArgumentException(string.Format( Resources.Error_StreamNotFound, name));
            }
        }

        public IEnumerator<S> GetEnumerator()
        {
            // The lock is held for the whole enumeration, across every yield. The indexer it calls
            // takes no lock of its own.
            lock( streamListMutex )
            {
                foreach (var name in Names)
                {
                    yield return this[name];
                }
            }
        }

        IEnumerator<IStream> IEnumerable<IStream>.GetEnumerator()
        {
            foreach (var s in this)
            {
                yield return s;
            }
        }

        IStream INameList<IStream>.this[string name] => this[name];
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
