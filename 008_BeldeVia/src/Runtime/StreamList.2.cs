/*
 * Adapts the generic stream list to runtime workspaces. Each stream is created bound to the owning
 * workspace, library access comes from that workspace, and explicit interface members expose the
 * entries as IStream.
 */
using System.Collections.Generic;

namespace BeldeVia.Runtime
{
    internal class StreamList : BeldeVia.StreamList<Workspace, Stream>, INameList<IStream>, IEnumerable<IStream>
    {
        internal StreamList(Workspace workspace) : base(workspace) { }

        protected override ILibraryAccess LibraryAccess
        {
            get
            {
                return workspace.LibraryAccess;
            }
        }

        protected override Stream CreateStream(string name)
        {
            return new Stream(workspace, name);
        }

        IEnumerator<IStream> IEnumerable<IStream>.GetEnumerator() => GetEnumerator();

        IStream INameList<IStream>.this[string name] => this[name];
    }
}
