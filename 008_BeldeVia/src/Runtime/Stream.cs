using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BeldeVia.Runtime
{
    /// <summary>
    ///     Provides the tools of a stream, processing the stream and creating samples.
    /// </summary>
    internal class Stream : IStream, BeldeVia.IStream
    {
        private string name;

        public System.Guid ObjectId { get; }

        internal Stream(Workspace workspace, string name)
        {
            Workspace = workspace;
            this.name = name;
            // A fresh value for each instance. It is separate from Uuid, which comes from the
            // cached stream model.
            ObjectId = System.Guid.NewGuid();
            Tools = new ToolList(this, null);
        }

        #region Accessor
        /// <summary>
        ///     The name of the stream.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
        }

        /// <summary>
        ///     Returns a stream id that is used for referencing.
        /// </summary>
        public Guid Uuid
        {
            get
            {
                return _cachedStream.UUID;
            }
        }

        /// <summary>
        ///     Number of frames used for the smoothing functions.
        /// </summary>
        public int FrameWindow
        {
            get
            {
                // Parsed again on every read, so text that is not an integer throws
                // FormatException, and a value outside the Int32 range throws OverflowException.
                return Int32.Parse(_cachedStream.FrameWindow);
            }
        }

        public IReadOnlyDictionary<int, string> SampleTitles
        {
            get
            {
                // Builds a new copy keyed by sample index on every read. Two titles with the same
                // Index make ToDictionary throw ArgumentException.
                return new ReadOnlyDictionary<int, string>(
                    _cachedStream.SampleTitles.SampleTitleList.Select(
                        delegate (SampleTitle s)
                        {
                            return new KeyValuePair<int, string>(s.Index, s.Title);
                        }).ToDictionary(
                        (KeyValuePair<int, string> t) => t.Key,
                        (KeyValuePair<int, string> t) => t.Value));
            }
        }
        #endregion

        #region IStream
        public Workspace Workspace { get; private set; }

        IWorkspace IStream.Workspace
        {
            get
            {
                return Workspace;
            }
        }

        BeldeVia.IWorkspace BeldeVia.IStream.Workspace
        {
            get
            {
                return Workspace;
            }
        }

        /// <summary>
        ///     Adds an image to the stream creates a sample and processes the sample with every tool of the stream.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <param name="parameters">Parameter settings.</param>
        /// <param name="gpuDevices">List of GPU device ids.</param>
        /// <returns>The resulting sample.</returns>
        public BeldeVia.ISample Process(BeldeVia.IImage image, string parameters, List<int> gpuDevices)
        {
            var sample = CreateSample(image);
            // Descendants covers the whole tool tree, not only the root tools, and every tool runs
            // on the same sample.
            foreach (Tool tool in Tools.Descendants)
            {
                sample.Process(tool, gpuDevices);
            }
            return sample;
        }

        /// <summary>
        ///     Creates a sample for this stream.
        /// </summary>
        /// <returns>The sample.</returns>
        public BeldeVia.ISample CreateSample()
        {
            return new BeldeVia.Sample(Workspace.LibraryAccess, this);
        }

        /// <summary>
        ///     Adds an image to the stream and creates a sample.
        /// </summary>
        /// <param name="image">The image.</param>
        /// <returns>The sample.</returns>
        public BeldeVia.ISample CreateSample(BeldeVia.IImage image)
        {
            // The sample exists before the image is added, so it is bound to this stream and the
            // workspace's LibraryAccess.
            var sample = CreateSample();
            sample.AddImage(image);
            return sample;
        }

        /// <summary>
        ///     Creates a batched sample for this stream.
        /// </summary>
        /// <returns>The batched sample.</returns>
        public BeldeVia.IBatchedSample CreateBatchedSample()
        {
            return new BeldeVia.BatchedSample(Workspace.LibraryAccess, this);
        }

        /// <summary>
        ///     List of 'root' tools in the stream.
        /// </summary>
        public ToolList Tools { get; private set; }

        BeldeVia.IToolList<ITool> IStream.Tools
        {
            get
            {
                return Tools;
            }
        }

        BeldeVia.IToolList<BeldeVia.ITool> BeldeVia.IStream.Tools
        {
            get
            {
                return Tools;
            }
        }

        /// <summary>
        /// Looked up afresh on every read by matching the model's Id against Name, so it yields
        /// null when no cached stream has this name.
        /// </summary>
        private StreamModel _cachedStream
        {
            get
            {
                return Workspace.Streams.CachedObj.Streams.FirstOrDefault(s => s.Id == Name);
            }
        }

        #endregion
    }
}
