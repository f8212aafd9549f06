/*
 * Represents one named training stream in a workspace, holding its tool list, image database and
 * parameters, and passing renames, clones and sample-mode changes to the workspace's library
 * access. Uuid, sample settings and the busy and ready flags are read from the cached XML of the
 * workspace's stream list, found by the stream's current name, so each change must invalidate or
 * update that cache. Changes travel upward: database changes raise Modified, which the constructor
 * passes on to the workspace. Property-change events are posted through the workspace list's
 * synchronization context when one exists.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Threading;
using System.Xml;
using System.Runtime.InteropServices;

using BeldeVia;
using BeldeVia.Training;

namespace BeldeVia.Training
{
    class Stream : IStream, BeldeVia.IStream, INotifyPropertyChanged
    {
        private string name;

        /// <summary>
        /// Workspace and name are set before any handler is attached, because the handlers and
        /// later lookups read Workspace and Name.
        /// </summary>
        internal Stream(Workspace workspace, string name)
        {
            Workspace = workspace;
            this.name = name;

            ObjectId = Guid.NewGuid();
            Tools = new ToolList(this);

            Database = new Database(this);
            // Database changes mark this stream modified, and the Modified handler below marks the
            // workspace modified in turn.
            Database.Changed += (vks) =>
            {
                SignalModified();
            };
            Modified += (s) =>
            {
                workspace.SignalModified();
            };
            // Readiness comes from the tools' status, so any change to the tool collection throws
            // away the stream cache and announces IsReady.
            Tools.CollectionChanged += (sender, args) =>
            {
                Workspace.Streams.Invalidate();
                RaisePropertyChanged("IsReady");
            };

            Parameters = new StreamParameters(this);
        }

        public Guid ObjectId { get; private set; }

        public StreamParameters Parameters { get; protected set; }

        IStreamParameters IStream.Parameters { get => Parameters; }

        BeldeVia.IStreamParameters BeldeVia.IStream.Parameters => Parameters;

#region INameable
        public string Name
        {
            get { return name; }
            set
            {
                // The library rename runs while Name still holds the old value, and the local name
                // changes only after it returns, so if RenameStream throws the stream keeps its
                // old name.
                Workspace.LibraryAccess.RenameStream(Workspace.UniqueName, Name, value);
                name = value;
                (Workspace.Streams).Invalidate();
                // Invalidating before the reset means handlers that re-read the list query fresh
                // data rather than a cache keyed by the old name.
                Workspace.Streams.RaiseCollectionChanged();
                SignalModified();
                RaisePropertyChanged("Name");
            }
        }
#endregion

#region IPersistent
        public void SetSampleMode(string sampleNameRegex, int frameWindow)
        {
            Workspace.LibraryAccess.StreamSetSampleMode(Workspace.UniqueName, Name, sampleNameRegex, frameWindow);
            // A sample-mode change affects every database in the stream, so the stream's own
            // database and the database of each descendant tool are all signalled.
            Database.SignalChanged(null, true);
            foreach (var tool in Tools.Descendants)
            {
                tool.Database.SignalChanged(null, true);
            }
            Workspace.Streams.Invalidate();
            RaisePropertyChanged("SampleNameRegex");
            RaisePropertyChanged("FrameWindow");
        }

        public void UpdateCacheLocal()
        {
            // Gathers every ready and busy attribute under status elements in the tools' cached
            // XML. IsReady is true only if all ready values are "true", which includes having
            // none, since All on an empty sequence is true. IsBusy needs at least one "true". For
            // example, ready values {"true","false"} give IsReady false.
            var readyAttributes = new ReadOnlyCollection<string>(Tools.CachedXml.SelectNodes(".//status/@ready").Cast<XmlAttribute>().Select(a => a.Value).ToList());
            var busyAttributes = new ReadOnlyCollection<string>(Tools.CachedXml.SelectNodes(".//status/@busy").Cast<XmlAttribute>().Select(a => a.Value).ToList());

            IsReady = readyAttributes.All(attributeValue => attributeValue == "true");
            IsBusy = busyAttributes.Any(attributeValue => attributeValue == "true");

            Workspace.UpdateCacheLocal();
        }

        /// <summary>
        /// Each of these getters finds the stream element whose id equals Name in the stream list's
        /// cached XML. If that element or attribute is absent, SelectSingleNode returns null and
        /// reading Value throws.
        /// </summary>
        public Guid Uuid { get { return Guid.Parse(Workspace.Streams.CachedXml.SelectSingleNode($"//stream[@id = '{Name}']/@uuid").Value); } }
        public string SampleNameRegex { get { return Workspace.Streams.CachedXml.SelectSingleNode($"//stream[@id = '{Name}']/@sample_name_regex").Value; } }
        public int FrameWindow { get { return int.Parse(Workspace.Streams.CachedXml.SelectSingleNode($"//stream[@id = '{Name}']/@frame_window").Value); } }

        public bool IsBusy
        {
            get
            {
                // The cache holds "1" or "0" here, unlike the "true" strings read from the tool
                // status, and a missing attribute reads as false.
                var node = Workspace.Streams.CachedXml.SelectSingleNode($"//stream[@id = '{Name}']/@busy");
                return ((node != null) && (node.Value == "1"));
            }
            private set
            {
                // With caching on, the flag is written straight into the cached XML. Otherwise the
                // cache is dropped so the next read fetches from the library. In both cases
                // listeners are notified.
                if (Workspace.LibraryAccess.UseCaching)
                {
                    var node = Workspace.Streams.CachedXml.SelectSingleNode($"//stream[@id = '{Name}']/@busy");
                    node.Value = value ? "1" : "0";
                }
                else
                {
                    Workspace.Streams.Invalidate();
                }
                RaisePropertyChanged("IsBusy");
            }
        }

        public bool IsReady
        {
            get
            {
                var node = Workspace.Streams.CachedXml.SelectSingleNode($"//stream[@id = '{Name}']/@ready");
                return ((node != null) && (node.Value == "1"));
            }
            private set
            {
                if (Workspace.LibraryAccess.UseCaching)
                {
                    var node = Workspace.Streams.CachedXml.SelectSingleNode($"//stream[@id = '{Name}']/@ready");
                    node.Value = value ? "1" : "0";
                }
                else
                {
                    Workspace.Streams.Invalidate();
                }
                RaisePropertyChanged("IsReady");
            }
        }
#endregion

#region IDatabase
        public Database Database { get; private set; }

        IDatabase IStream.Database { get => Database; }

        public string AddImage(IImage image, string fileName)
        {
            return Database.AddImage(image, fileName);
        }

        public string AddImage(System.IO.Stream imageData, string fileName)
        {
            return Database.AddImage(imageData, fileName);
        }
#endregion

#region ISync

        public event StreamModifiedEventHandler Modified;

        /// <summary>
        /// Raises Modified on the calling thread, so any database change, rename or clone also
        /// reaches the workspace through the constructor's subscription.
        /// </summary>
        internal void SignalModified()
        {
            if (Modified != null)
            {
                Modified(this);
            }
        }
#endregion

#region Properties
        public Workspace Workspace { get; private set; }
        IWorkspace IStream.Workspace { get => Workspace; }
        BeldeVia.IWorkspace BeldeVia.IStream.Workspace { get => Workspace; }
        #endregion

#region Non-Interface

        /// <summary>
        /// The list is invalidated after the library clones the stream, so the indexer lookup of
        /// clonedName can find the new entry.
        /// </summary>
        public IStream Clone(string clonedName)
        {
            Workspace.LibraryAccess.CloneStream(Workspace.UniqueName, Name, clonedName);
            (Workspace.Streams).Invalidate();
            Workspace.Streams.RaiseCollectionChanged();
            SignalModified();
            return Workspace.Streams[clonedName];
        }

        public IImage GetImage(string imageName, uint width)
        {
            return Database.GetImage(imageName, "", width);
        }

        public ToolList Tools { get; private set; }

        IToolList IStream.Tools { get => Tools; }

        BeldeVia.IToolList<BeldeVia.ITool> BeldeVia.IStream.Tools => Tools;

        /// <summary>
        /// Builds a sample holding the image, then has each descendant tool process it in the order
        /// Descendants yields them, passing the GPU device list through.
        /// </summary>
        public ISample Process(IImage image, String parameters, System.Collections.Generic.List<int> gpuDevices)
        {
            var sample = CreateSample(image);
            foreach (var tool in Tools.Descendants)
            {
                sample.Process(tool, gpuDevices);
            }
            return sample;
        }

        public BeldeVia.ISample CreateSample()
        {
            return new BeldeVia.Sample(Workspace.LibraryAccess, this);
        }

        public BeldeVia.ISample CreateSample(IImage image)
        {
            var sample = CreateSample();
            sample.AddImage(image);
            return sample;
        }
#endregion

#region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With a synchronization context, the event is posted to it and handlers run later on that
        /// context. Without one, handlers run at once on the calling thread.
        /// </summary>
        internal void RaisePropertyChanged(string prop)
        {
            var sync = Workspace.workspaceList.SynchronizationContext;
            if (sync != null)
            {
                sync.Post((object x) =>
                {
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
                }, null);
            }
            else
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
            }
        }
#endregion
    }
}
