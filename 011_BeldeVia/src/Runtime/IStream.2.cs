/*
 * Runtime stream giving its tools, owning workspace and integer-keyed sample titles, and creating
 * batched samples.
 */
using System.Collections.Generic;

namespace BeldeVia.Runtime
{
    public interface IStream : BeldeVia.IStream
    {
        IToolList<ITool> Tools { get; }
        IWorkspace Workspace { get; }
        IReadOnlyDictionary<int, string> SampleTitles { get; }

        IBatchedSample CreateBatchedSample();
    }
}
