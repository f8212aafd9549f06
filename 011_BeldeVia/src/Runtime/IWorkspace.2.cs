/*
 * Runtime workspace adding open, close and save-to-path calls, and redeclaring Control and Streams
 * with the runtime types.
 */
using System;

namespace BeldeVia.Runtime
{
    public interface IWorkspace : BeldeVia.IWorkspace
    {
        IControl Control { get; }
        INameList<IStream> Streams { get; }

        [Obsolete("use LastModified instead", false)]
        DateTime LastModification { get; }

        void Open();
        void Close();
        void Save(string path);
    }
}
