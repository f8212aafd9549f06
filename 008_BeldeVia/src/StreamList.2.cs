/*
 * Base for workspace stream lists: stream names come from the XML returned by
 * LibraryAccess.ListStreams, held in a SingleValueCache, while stream objects are made on first
 * access by the derived CreateStream and kept in list for reuse. Invalidate drops the cached XML
 * and, for training workspaces, also invalidates their workspace list and signals a change. The
 * IStream interface members forward to the typed ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace BeldeVia {
  internal abstract class StreamList<W, S> : INameList<IStream> where W : IWorkspace where S : IStream {

    protected W workspace;

    public SingleValueCache<XmlDocument> Cache { get; private set; }
    public XmlDocument CachedXml => Cache.GetValue();

    protected abstract ILibraryAccess LibraryAccess { get; }
    protected abstract S CreateStream(string name);

    protected readonly object streamListMutex = new object();

    protected List<S> list = new List<S>();

    internal StreamList(W workspace) {
      this.workspace = workspace;

      Cache = new SingleValueCache<XmlDocument>(
        () => {
          var document = new XmlDocument();
          document.LoadXml(LibraryAccess.ListStreams(workspace.UniqueName, null));
          return document;
        },
        LibraryAccess.UseCaching);
    }

    internal void Invalidate() {
      Cache.Invalidate();
      (workspace as Training.Workspace)?.workspaceList.Invalidate(true);
      (workspace as Training.Workspace)?.SignalModified();
    }

    /// @copydoc INameList::Count
    public int Count { get { return Names.Count; } }

    /// @copydoc INameList::Names
    public System.Collections.ObjectModel.ReadOnlyCollection<string> Names {
      get {
        // Built anew from the cached XML on each call; Count reads it the same way.
        return new System.Collections.ObjectModel.ReadOnlyCollection<string>(CachedXml.SelectNodes("/streams/stream/@id").Cast<XmlAttribute>().Select(a => a.Value).ToList());
      }
    }

    /// @copydoc INameList::operator[]
    public S this[string name] {
      get {
        // A wrapper made earlier is reused, matched by exact name, even if that name is no longer
        // in the XML.
        var stream = list.Find(s => s.Name == name);
        if(stream != null)
          return stream;
        // Only names present in the current XML get a new wrapper; any other name throws
        // ArgumentException.
        if(!Names.Contains(name))
          throw new ArgumentException(string.Format(Properties.Resources.Error_StreamNotFound, name));

        stream = CreateStream(name);
        list.Add(stream);
        return stream;
      }
    }

    public IEnumerator<S> GetEnumerator() {
      // The lock is held for the whole enumeration, and each name goes through the indexer, so
      // wrappers are created as they are reached.
      lock(streamListMutex) {
        foreach(var name in Names)
          yield return this[name];
      }
    }

    IEnumerator<IStream> IEnumerable<IStream>.GetEnumerator() {
      using(var enu = GetEnumerator())
        while(enu.MoveNext())
          yield return enu.Current;
    }
    IStream INameList<IStream>.this[string name] => this[name];
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

  }
}
