/*
 * Lists a stream's tools, or a tool's child tools, from one XML tool tree fetched through the
 * library and held in a shared cache. The top-level list, with no parent, owns the cache, and
 * child lists reach it through stream.Tools, so invalidating any list reloads the tree for all of
 * them. Tool objects are created on first lookup by the subclass's CreateTool and kept in list.
 * Enumeration and Descendants both go through the name indexer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BeldeVia.Properties;

namespace BeldeVia
{
    internal abstract class ToolList<S, T> : ICachedXmlDocument, IToolList<ITool> where S : IStream where T : ITool
    {
        protected S stream;
        protected T parent;
        protected abstract ILibraryAccess LibraryAccess { get; }

        internal ToolList(S stream, T parent)
        {
            this.stream = stream;
            this.parent = parent;
            // Only the top-level list loads XML, via ListTools with the workspace's unique name
            // and the stream name; whether the value is kept depends on UseCaching.
            Cache = parent != null ? (stream.Tools as ToolList<S, T>).Cache : new SingleValueCache<XmlDocument>(() =>
            {
                var xml = new XmlDocument();
                xml.LoadXml(LibraryAccess.ListTools(stream.Workspace.UniqueName, stream.Name));
                return xml;
            }, LibraryAccess.UseCaching);
        }

        public SingleValueCache<XmlDocument> Cache { get; private set; }

        public XmlDocument CachedXml => Cache.GetValue();

        protected readonly object toolListMutex = new Object();

        /// <summary>
        /// Child lists forward to the top-level list so that the one shared cache is cleared.
        /// </summary>
        internal void Invalidate()
        {
            if (parent == null)
                Cache.Invalidate();
            else
                (stream.Tools as ToolList<S, T>).Invalidate();
        }

        protected abstract T CreateTool(XmlElement node);

        internal List<T> list = new List<T>();

        /// <summary>
        /// Runs the Names query on each call.
        /// </summary>
        public int Count => Names.Count;

        /// <summary>
        /// The top level takes tool elements under the root tool_tree; a child list takes the tools
        /// directly under the tool whose id equals the parent's name, found anywhere in the tree.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<String> Names => new List<String>((from XmlAttribute a in
                                                                                                        parent == null
                                                                                                    ? CachedXml.SelectNodes(
                                                                                                        "/tool_tree/tool/@id")
                                                                                                    : CachedXml.SelectNodes(
                                                                                                        "//tool[@id='" +
                                                                                                        parent.Name +
                                                                                                        "']/tool/@id")
                                                                                                select a.Value
                                                                                                ).ToList())
                                                                                                .AsReadOnly();

        public T this[string name]
        {
            // Lookup order: tools already created, then an element at this level, which is created
            // and remembered, then a depth-first search of all descendants; if nothing matches,
            // ArgumentException is thrown.
            get
            {
                foreach (T tool in list)
                {
                    if (tool.Name == name)
                    {
                        return tool;
                    }
                }

                var element = (parent == null
                                   ? CachedXml.SelectSingleNode("/tool_tree/tool[@id='" + name + "']")
                                   : CachedXml.SelectSingleNode(
                                       "//tool[@id='" + parent.Name + "']/tool[@id='" + name + "']")) as XmlElement;

                if (element != null)
                {
                    // Later lookups of this name return this same instance from list.
                    T tool = CreateTool(element);
                    list.Add(tool);
                    return tool;
                }

                foreach (T tool in Descendants)
                {
                    if (tool.Name == name)
                    {
                        return tool;
                    }
                }

                throw new ArgumentException(string.Format(Resources.Error_ToolNotFound, name));
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            // The lock is held across each yield until enumeration finishes or the enumerator is
            // disposed; it is reentrant on the same thread.
            lock (toolListMutex)
            {
                foreach (var name in Names)
                    yield return this[name];
            }
        }

        IEnumerator<ITool> IEnumerable<ITool>.GetEnumerator()
        {
            foreach (var item in this)
                yield return item;
        }

        ITool INameList<ITool>.this[string name]
        {
            get { return this[name]; }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IEnumerable<T> Descendants
        {
            get
            {
                // Pre-order: each tool comes before its subtree, and children are cast to T.
                foreach (var tool in this)
                {
                    yield return tool;

                    foreach (var subtool in tool.Children.Descendants)
                        yield return (T)subtool;
                }
            }
        }

        IEnumerable<ITool> IToolList<ITool>.Descendants
        {
            get { return Descendants; }
        }
    }
}
