/*
 * Binds the training stream list to its workspace, creating each stream with that workspace and
 * taking library access from it.
 */
using System.Collections.Generic;

namespace BeldeVia.Training
{
    sealed internal partial class StreamList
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

        /// <summary>
        /// These explicit members forward to the typed enumerator and indexer, so callers working
        /// through the interfaces see entries as IStream.
        /// </summary>
        IEnumerator<IStream> IEnumerable<IStream>.GetEnumerator() => GetEnumerator();

        IStream INameList<IStream>.this[string name] => this[name];
    }
}
