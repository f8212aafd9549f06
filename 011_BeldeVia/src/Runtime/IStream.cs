using System.Collections.Generic;

namespace BeldeVia.Runtime
{
    public interface IStream : BeldeVia.IStream
    {
        /// <summary>
        /// Tools and Workspace hide the base members with new, giving callers runtime types without
        /// casting.
        /// </summary>
        new IToolList<ITool> Tools { get; }
        new IWorkspace Workspace { get; }

        IReadOnlyDictionary<int, string> SampleTitles { get; }

        /// <summary>
        /// Creates a data structure which holds multiple samples to be used with <see cref="ILibraryAccess"/>'s batched sample API.
        /// </summary>
        new IBatchedSample CreateBatchedSample();
    }
}
