/*
 * A named stream inside a workspace, which owns a root tool list (with no parent tool) and its
 * stream parameters from construction onward. Uuid and frame window are looked up in the
 * workspace's cached stream XML by matching the stream id, so that XML is queried on every read.
 * Processing wraps an image in a new sample and runs it through each descendant tool in turn.
 */
using System;
using System.Collections.Generic;

namespace BeldeVia.Runtime
{
    class Stream : IStream, BeldeVia.IStream
    {
        internal Stream(Workspace workspace, string name)
        {
            Workspace = workspace;
            this.name = name;
            ObjectId = Guid.NewGuid();
            Tools = new ToolList(this, null);
            Parameters = new StreamParameters(this);
        }

        public Guid ObjectId { get; }

        public IStreamParameters Parameters { get; protected set; }

        public string Name { get { return name; } }
        /// <summary>
        /// If no stream element with this id carries the attribute, SelectSingleNode returns null
        /// and reading Value throws a NullReferenceException.
        /// </summary>
        public Guid Uuid { get { return Guid.Parse(Workspace.Streams.CachedXml.SelectSingleNode("//stream[@id = '" + Name + "']/@uuid").Value); } }
        public int FrameWindow { get { return int.Parse(Workspace.Streams.CachedXml.SelectSingleNode("//stream[@id = '" + Name + "']/@frame_window").Value); } }

        public Workspace Workspace { get; private set; }
        IWorkspace IStream.Workspace { get { return Workspace; } }
        BeldeVia.IWorkspace BeldeVia.IStream.Workspace { get { return Workspace; } }
        string name;

        /// <summary>
        /// Every descendant tool processes the same sample object, in the order Tools.Descendants
        /// yields them, and each gets the same GPU device list.
        /// </summary>
        public ISample Process(IImage image, string parameters, List<int> gpuDevices)
        {
            var sample = CreateSample(image);

            foreach (Tool tool in Tools.Descendants)
            {
                sample.Process(tool, gpuDevices);
            }
            return sample;
        }

        public ISample CreateSample()
        {
            return new Sample(Workspace.LibraryAccess, this);
        }

        public ISample CreateSample(IImage image)
        {
            // A fresh sample is made before the image is added, so the image goes only into this
            // new sample.
            var sample = CreateSample();
            sample.AddImage(image);
            return sample;
        }

        public ToolList Tools { get; private set; }
        IToolList<ITool> IStream.Tools { get { return Tools; } }
        IToolList<BeldeVia.ITool> BeldeVia.IStream.Tools { get { return Tools; } }
    }
}
