using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace BeldeVia
{
    /// <summary>
    /// Lists the tools of one stream, or the direct children of the `parent` tool. Every list in a
    /// stream shares the stream's parsed tool tree.
    /// </summary>
    internal abstract class ToolList<S, T> : IToolList<ITool>
        where S : IStream
        where T : ITool
    {
        protected S stream = default(S);
        protected T parent;
        protected readonly object toolListMutex = new object();

        internal List<T> list = new List<T>();

        protected abstract ILibraryAccess LibraryAccess { get; }
        protected abstract T CreateTool(ToolModel tool);

        internal ToolList(S stream, T parent)
        {
            this.stream = stream;
            this.parent = parent;
            // Child lists reuse the cache of the stream's top-level list. One `ListTools` result
            // therefore serves the whole tree, and only the root list (parent null) creates a
            // cache.
            Cache = parent != null
                ? (stream.Tools as ToolList<S, T>).Cache
                : new SingleValueCache<ToolTreeModel>(() =>
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(ToolTreeModel));
                    // `ListTools` returns the stream's tool tree as XML, which is deserialized
                    // into a `ToolTreeModel`.
                    using (TextReader reader = new StringReader(LibraryAccess.ListTools(stream.Workspace.UniqueName, stream.Name)))
                    {
                        return (ToolTreeModel)serializer.Deserialize(reader);
                    }
                }, LibraryAccess.UseCaching);
        }

        public SingleValueCache<ToolTreeModel> Cache { get; private set; }

        public ToolTreeModel CachedObj => Cache.GetValue();

        /// <summary>
        /// Child lists hold no cache of their own, so the call is forwarded to the stream's root
        /// list, which clears the shared one.
        /// </summary>
        public void Invalidate()
        {
            if (parent == null)
                Cache.Invalidate();
            else
                (stream.Tools as ToolList<S, T>).Invalidate();
        }

        public int Count => Names.Count;

        /// <summary>
        /// Gets an _all_ operators with or without a parent operator 
        /// </summary>
        public ReadOnlyCollection<string> Names
        {
            // If the parent tool is no longer in the tree, this yields an empty list, not null.
            get =>
                ((
                    parent != null
                    ? CachedObj.GetAllTools().FirstOrDefault(t => t.Id == parent.Name)?.Children.Select(s => s.Id)
                    : CachedObj.Tools.Select(s => s.Id)
                )?.ToList() ?? new List<string>()).AsReadOnly();
        }

        /// <summary>
        /// Gets an operator by its name.
        /// </summary>
        /// <param name="name">Name of the operator.</param>
        /// <value>Operator instance</value>
        /// <exception cref="System.ArgumentException">Requested operator does not exist.</exception>
        /// <remarks>
        /// This operator returns only the operators that are direct children of the parent (it is
        /// 'one level deep', as opposed to <see cref="IToolList.Descendants"/>). There are two exceptions:
        /// - If called on <code>Context.Tools</code>, it returns directly the stream operators.
        /// - If called on <code>stream.Tools</code>, it returns directly the workspace operators.
        /// 
        /// If <paramref name="name"/> does not match a direct child but matches a deeper-level child, it will still
        /// return it (it searches through the descendants).
        /// </remarks>
        public T this[string name]
        {
            get
            {
                // Tools created earlier are reused, so repeated lookups of a name return the same
                // instance.
                foreach (var t in list)
                {
                    if (t.Name == name)
                        return t;
                }

                // Only the parent's direct children are searched here, or the top-level tools when
                // there is no parent.
                var match = 
                    (
                        parent != null 
                        ? CachedObj.GetAllTools().FirstOrDefault(t => t.Id == parent.Name)?.Children.FirstOrDefault(t => t.Id == name) 
                        : CachedObj.Tools.FirstOrDefault(t => t.Id == name)
                    );
                
                if (match != null)
                {
                    T r = CreateTool(match);
                    // Stored so the loop above finds this instance next time.
                    list.Add(r);
                    return r;
                }

                // Falls back to a depth-first walk of all descendants, which creates tools on
                // deeper lists as it goes. An unknown name causes a walk of the whole subtree
                // before the exception.
                foreach (var t in Descendants)
                {
                    if (t.Name == name)
                        return t;
                }

                throw new ArgumentException(string.Format(Properties.Resources.Error_ToolNotFound, name));
            }
        }

        /// <summary>
        /// Gets the list of operators that are direct children of the parent.
        /// </summary>
        /// <returns>List of operators.</returns>
        /// <remarks>
        /// This operator returns only the operators that are direct children of the parent (it is
        /// 'one level deep', as opposed to <see cref="IToolList.Descendants"/>). There are two exceptions:
        /// - If called on <code>Context.Tools</code>, it returns the list of stream operators that have no stream parent.
        /// - If called on <code>stream.Tools</code>, it returns the list of workspace operators that have no workspace parent.
        /// </remarks>
        public IEnumerator<T> GetEnumerator()
        {
            // The lock is held until the enumeration completes or the enumerator is disposed.
            // `Monitor` is reentrant, so nested enumeration on the same thread does not block.
            lock (toolListMutex)
            {
                // `Names` is read once at the start. Tools added to the tree later are not seen by
                // this enumeration.
                foreach (string name in Names)
                    yield return this[name];
            }
        }

        IEnumerator<ITool> IEnumerable<ITool>.GetEnumerator()
        {
            foreach (T tool in this)
                yield return tool;
        }

        ITool INameList<ITool>.this[string name] => this[name];

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Gets the descendant operators (reading the children of all the vision operators.
        /// </summary>
        /// <returns>List of the descendant operators.</returns>
        /// <remarks>
        /// The difference to <see cref="GetEnumerator"/> is that <see cref="GetEnumerator"/> returns
        /// only the operators that are direct children of the parent (it is 'one level deep'). This
        /// method iterates through all the vision operators descendants.
        /// 
        /// Note that there is no difference when called on <code>Context.Tools</code> (as that parent has
        /// no parent itself).
        /// </remarks>
        public IEnumerable<T> Descendants
        {
            get
            {
                // Pre-order: each tool is yielded before all of its descendants.
                foreach (T tool in this)
                {
                    yield return tool;
                    foreach (T child in tool.Children.Descendants)
                        yield return child;
                }
            }
        }

        /// <summary>
        /// `Cast` only converts the element type; the traversal stays lazy.
        /// </summary>
        IEnumerable<ITool> IToolList<ITool>.Descendants => Descendants.Cast<ITool>();
    }
}
