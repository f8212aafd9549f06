/*
 * Keeps the tools of one stream, or of one parent tool, in step with the library. Add and Remove
 * change the library and the local list while holding toolListMutex. After the lock is released
 * they raise a Reset CollectionChanged and mark the stream modified. Lookups by name come from the
 * base list, so Add returns whatever the indexer finds under the new name after Invalidate.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace BeldeVia.Training
{
    /// <summary>
    /// Training tools of one stream, or the direct children of one tool. Adding and removing go
    /// through the library and then refresh the stream's shared tool tree.
    /// </summary>
    internal class ToolList : ToolList<Stream, Tool>, IToolList, INotifyCollectionChanged
    {
        internal ToolList(Stream stream, Tool parent) : base(stream, parent)
        {
        }

        protected override BeldeVia.ILibraryAccess LibraryAccess => stream.Workspace.LibraryAccess;

        protected override Tool CreateTool(ToolModel tool) => Tool.Create(stream, parent, tool.Id, ToolTypeExt.Parse(tool.Type));

        /// <summary>
        /// Lock held while the tool tree is changed.
        /// </summary>
        internal object Mutex => toolListMutex;

        public Guid SelectedToolId { get; set; }

        public ITool Add(string name, ToolType type)
        {
            lock (toolListMutex)
            {
                AddTool(name, type);
                Invalidate();
            }

            RaiseCollectionChanged();
            stream.SignalModified();
            return this[name];
        }

        private void AddTool(string name, ToolType type)
        {
            // An empty parent name places the new tool at the top level of the stream.
            stream.Workspace.LibraryAccess.AddTool(stream.Workspace.UniqueName, stream.Name, name, parent == null ? "" : parent.Name, type.ToLibraryName());
        }

        /// <summary>
        /// Every tool of the removed subtree may refuse to close; then nothing is removed.
        /// </summary>
        public void Remove(string name)
        {
            lock (toolListMutex)
            {
                var tool = this[name];
                var subtree = new List<Tool> { tool };
                subtree.AddRange(tool.Children.Descendants);
                // Every tool is asked before any is closed, so a single refusal leaves the whole
                // subtree open and the library unchanged.
                foreach (var t in subtree)
                {
                    if (!t.SignalClosing())
                        return;
                }
                foreach (var t in subtree)
                    t.Close();

                // Cached images of the removed tool are dropped first; the workspace may have no
                // cache, hence the null check.
                stream.Workspace.ImageCache?.Clear(stream.Workspace.UniqueName, stream.Uuid.ToString(), tool.Uuid.ToString(), true);
                stream.Workspace.LibraryAccess.RemoveTool(stream.Workspace.UniqueName, stream.Name, name);
                Invalidate();
                list.Remove(tool);
            }

            // Raised only after the lock is released, as in Add, so handlers do not run while the
            // mutex is held.
            RaiseCollectionChanged();
            stream.SignalModified();
        }

        ITool INameList<ITool>.this[string name] => this[name];

        IEnumerator<ITool> IEnumerable<ITool>.GetEnumerator()
        {
            foreach (var tool in this)
                yield return tool;
        }

        IEnumerable<ITool> BeldeVia.IToolList<ITool>.Descendants => Descendants;

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public void RaiseCollectionChanged()
        {
            // Reset tells listeners to reread the whole list rather than apply one item change.
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
