/*
 * Keeps the library's workspaces as an XML document produced by ListWorkspaces, held in a
 * SingleValueCache whose caching is switched by LibraryAccess.UseCaching. Names, Count and lookups
 * all read that document, while Workspace objects are created lazily on lookup and kept in a
 * private list so one name keeps returning the same instance. Each change made here or by
 * Workspace.Open and Close goes to the library first and then through RaiseCollectionChanged,
 * which invalidates the cache so the next read reloads the document.
 */
using System;
using System.Xml;
using System.Linq;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace BeldeVia.Runtime
{
    public class WorkspaceList :
        IWorkspaceList,
        ICachedXmlDocument
    {
        public IControl Control { get; private set; }

        public virtual System.Threading.SynchronizationContext SynchronizationContext => null;

        internal ILibraryAccess LibraryAccess { get; private set; }

        #region Constants and Private members

        private List<Workspace> list = new List<Workspace>();

        #endregion

        public WorkspaceList(IControl control, ILibraryAccess libraryAccess)
        {
            Control = control;
            LibraryAccess = libraryAccess;
            // The factory parses the string from ListWorkspaces into a new XmlDocument; malformed
            // text makes LoadXml throw XmlException.
            Cache = new SingleValueCache<XmlDocument>(() => {
                    var doc = new XmlDocument();
                    doc.LoadXml(LibraryAccess.ListWorkspaces());
                    return doc;
                }, LibraryAccess.UseCaching);
        }

		IWorkspace IWorkspaceList.Add(string name, string directory)
		{
			LibraryAccess.OpenWorkspaceFromFile(name, directory);
            // The cache must be invalidated before this[name]; otherwise a stale document without
            // the new id would make the lookup throw ArgumentException.
            RaiseCollectionChanged();
			return this[name];
        }

		IWorkspace IWorkspaceList.Add(string name, string directory, string gpuHdm)
		{
			LibraryAccess.OpenWorkspaceFromFile2(name, directory, gpuHdm);
            RaiseCollectionChanged();
			return this[name];
        }

		IWorkspace IWorkspaceList.Add(string name, System.IO.Stream stream)
		{
			LibraryAccess.OpenWorkspaceFromMemory(name, stream);
            RaiseCollectionChanged();
			return this[name];
        }

		void IWorkspaceList.Remove(string name)
		{
			// An unknown name throws ArgumentException here, before anything is closed or deleted;
			// an open workspace is closed before it is deleted.
			if(this[name].IsOpen)
            {
				LibraryAccess.CloseWorkspace(name);
			}
			LibraryAccess.DeleteWorkspace(name);
			// Removing the instance means a later workspace with the same name gets a new
			// Workspace object.
			list.RemoveAll(workspace => workspace.UniqueName == name);
            RaiseCollectionChanged();
		}

		/// <summary>
		/// Count builds the whole Names snapshot on each call.
		/// </summary>
		public int Count => Names.Count;

        public SingleValueCache<XmlDocument> Cache { get; private set; }

		public XmlDocument CachedXml => Cache.GetValue();

		internal void Invalidate(bool propagate = true)
		{
            Cache.Invalidate();
		}
		
		/// <summary>
		/// Each read returns a new snapshot of every id in document order; later changes do not
		/// alter an earlier snapshot.
		/// </summary>
		public ReadOnlyCollection<string> Names => new ReadOnlyCollection<string>(
                CachedXml.SelectNodes("//workspace/@id")
                            .Cast<XmlAttribute>()
                            .Select(a => a.Value)
                            .ToList());

		private Workspace this[string name]
        {
            get
            {
                // A workspace already in the list is returned without consulting the XML.
                Workspace result = list.Find(w => w.UniqueName == name);
                if(result != null)
                {
                    return result;
                }

                // An instance is created and remembered only when the current document has a
                // workspace element with this id.
                if(CachedXml.SelectSingleNode("/workspaces/workspace[@id='" + name + "']") != null)
                {
                    list.Add(result = new Workspace(this, name));
                    return result;
                }

                throw new ArgumentException(string.Format(BeldeVia.Properties.Resources.Error_WorkspaceNotFound, name));
            }
        }

        #region IEnumerable

        private IEnumerator<IWorkspace> GetEnumerator()
        {
            // Names is taken once when enumeration starts, and each id is resolved through the
            // indexer, which may create instances.
            foreach(var name in Names)
            {
                yield return this[name];
            }
        }

        IEnumerator<IWorkspace> IEnumerable<IWorkspace>.GetEnumerator() => GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        #endregion

        #region RalteFen2API internal

        IWorkspace BeldeVia.INameList<IWorkspace>.this[string name] => this[name];
        BeldeVia.IWorkspace BeldeVia.INameList<BeldeVia.IWorkspace>.this[string name] => this[name];

        IEnumerator<BeldeVia.IWorkspace> System.Collections.Generic.IEnumerable<BeldeVia.IWorkspace>.GetEnumerator() => GetEnumerator();

        #endregion

        #region Collection Changed support

        internal virtual void RaiseCollectionChanged()
        {
            // Raising a change here only invalidates the cached XML.
            Invalidate();
        }

        #endregion

        #region INotifyCollectionChanged
        private event NotifyCollectionChangedEventHandler CollectionChanged;
        event NotifyCollectionChangedEventHandler INotifyCollectionChanged.CollectionChanged
        {
            add
            {
                CollectionChanged += value;
            }

            remove
            {
                CollectionChanged -= value;
            }
        }
        #endregion
    }
}
