/*
 * Binds the generic stream list to Workspace and Stream, taking library access from the workspace
 * and building each Stream from the workspace and a name.
 */
using System.Collections.Generic;
using BeldeVia;
using BeldeVia.Local;

namespace BeldeVia.Runtime
{
    internal class StreamList : StreamList<Workspace, Stream>, INameList<IStream>
    {
        internal StreamList(Workspace workspace) : base(workspace)
        {
        }

        protected override BeldeVia.ILibraryAccess LibraryAccess
        {
            get { return workspace.LibraryAccess; }
        }

        protected override Stream CreateStream(string name)
        {
            return new Stream(workspace, name);
        }

        /// <summary>
        /// Both interface members forward to the base enumerator and indexer, so
        /// INameList&lt;IStream&gt; callers see the same Stream objects.
        /// </summary>
        IEnumerator<IStream> IEnumerable<IStream>.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        IStream INameList<IStream>.this[string name]
        {
            get { return this[name]; }
        }
    }
}
