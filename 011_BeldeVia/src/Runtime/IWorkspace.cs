using System;
using RalteFen.NET.Interfaces;

namespace BeldeVia.Runtime
{
    public interface IWorkspace : BeldeVia.IWorkspace
    {
        new IControl Control { get; }
        new INameList<IStream> Streams { get; }

        /// <summary>
        /// Hides an obsolete base member; new code should read LastModified.
        /// </summary>
        [Obsolete("use LastModified instead", false)]
        new DateTime LastModification { get; }

        /// <summary>
        /// Opens workspace from file into memory.
        /// </summary>
        void Open();

        /// <summary>
        /// Closes the specified workspace and removes it from memory.
        /// </summary>
        void Close();

        /// <summary>
        /// Save takes a target path, while Open and Close take none.
        /// </summary>
        void Save(string path);
    }
}
