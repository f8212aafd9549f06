/*
 * Represents one named stream inside a workspace. Most of its state is read from a cached stream
 * model in the workspace's stream list, looked up by name on every access. Mutating members call
 * the library first, then invalidate that cache so the next read refetches, and then raise change
 * events. Events cascade upward: database changes mark the stream modified, and stream
 * modifications mark the workspace modified. Property-change events go through the workspace
 * list's synchronization context when it has one.
 */
namespace BeldeVia.Training
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Threading;

    internal class Stream : IStream, BeldeVia.IStream, INotifyPropertyChanged
    {
        #region Observable property definitions
        private string name;
        #endregion

        #region Events and Event Handlers

        public event StreamModifiedEventHandler Modified;

        internal void SignalModified()
        {
            if (Modified != null) Modified(this);
        }
        #endregion

        #region Constructors
        internal Stream(Workspace workspace, string name)
        {
            Workspace = workspace;
            this.name = name;
            ObjectId = Guid.NewGuid();
            Tools = new ToolList(this, null);
            Database = new Database(this);
            // This chains database changes to the stream's Modified event, which the next line
            // chains on to the workspace.
            Database.Changed += (ICollection<ViewKey> vks) => SignalModified();
            Modified += (IStream s) => workspace.SignalModified();
            Tools.CollectionChanged += delegate
                                       {
                                           // Adding or removing tools changes the stream's ready
                                           // state, so the cached list is dropped and IsReady is
                                           // re-announced.
                                           Workspace.Streams.Invalidate();
                                           RaisePropertyChanged("IsReady");
                                       };
        }

        #endregion

        #region Properties
        public Guid ObjectId { get; }

        public string Name
        {
            get => name;
            set
            {
                // The library is renamed while Name still returns the old value, because both this
                // call and the cached-model lookup identify the stream by its name.
                Workspace.LibraryAccess.RenameStream(Workspace.UniqueName, Name, value, null);
                name = value;
                // After the field changes, the cached model can only be found again once the list
                // is reloaded under the new name.
                Workspace.Streams.Invalidate();
                Workspace.Streams.RaiseCollectionChanged();
                SignalModified();
                RaisePropertyChanged("Name");
            }
        }


        public void SetSampleMode(string sampleNameRegex, int frameWindow)
        {
            Workspace.LibraryAccess.StreamSetSampleMode(Workspace.UniqueName, Name, sampleNameRegex, frameWindow);
            // The sample mode changes how every view is grouped, so the stream database and each
            // descendant tool database are signalled with a null key list.
            Database.SignalChanged(null, true);
            foreach (Tool tool in Tools.Descendants)
            {
                tool.Database.SignalChanged(null, true);
            }
            Workspace.Streams.Invalidate();
            RaisePropertyChanged("SampleNameRegex");
            RaisePropertyChanged("FrameWindow");
        }

        public void UpdateCacheLocal()
        {
            // All() returns true on an empty sequence, so a stream with no tools reports IsReady
            // true, while Any() makes it report IsBusy false.
            IsReady = Tools.CachedObj.GetAllTools().All(t => t.Status.Ready == true);
            IsBusy = Tools.CachedObj.GetAllTools().Any(t => t.Status.Busy == true);
            Workspace.UpdateCacheLocal();
        }
        public void SetSampleTitle(int sampleIndex, string sampleTitle)
        {
            Workspace.LibraryAccess.SetSampleTitle(Workspace.UniqueName, Name, sampleIndex, sampleTitle, null);
            Workspace.Streams.Invalidate();
            RaisePropertyChanged("SampleTitles");
        }
        /// <summary>
        /// These read-through properties depend on _cachedStream and throw if no cached entry
        /// matches the current Name.
        /// </summary>
        public Guid Uuid => _cachedStream.UUID;

        public string SampleNameRegex => _cachedStream.SampleNameRegex;

        /// <summary>
        /// The frame window is held as a string in the cached model and is parsed on each read.
        /// </summary>
        public int FrameWindow => int.Parse(_cachedStream.FrameWindow);

        public IReadOnlyDictionary<int, string> SampleTitles =>
                new ReadOnlyDictionary<int, string>(_cachedStream.SampleTitles.SampleTitleList.Select(s => new KeyValuePair<int, string>(s.Index, s.Title)).ToDictionary(t => t.Key, t => t.Value));

        public bool IsBusy
        {
            // If no cached entry matches Name, the stream reads as not busy.
            get => _cachedStream?.Busy ?? false;
            private set
            {
                // With caching on, the value is written into the cached model; without caching,
                // the list is invalidated so the next read comes from the library.
                if (Workspace.LibraryAccess.UseCaching)
                {
                    if (_cachedStream != null)
                    {
                        _cachedStream.Busy = value;
                    }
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
            // If no cached entry matches Name, the stream reads as not ready.
            get => _cachedStream?.Ready ?? false;
            private set
            {
                if (Workspace.LibraryAccess.UseCaching)
                {
                    if (_cachedStream != null)
                    {
                        _cachedStream.Ready = value;
                    }
                }
                else
                {
                    Workspace.Streams.Invalidate();
                }
                RaisePropertyChanged("IsReady");
            }
        }
        public Database Database { get; private set; }

        IDatabase IStream.Database => Database;

        public string AddImage(IImage image, string fileName) => Database.AddImage(image, fileName);

        public string AddImage(System.IO.Stream imageData, string fileName) => Database.AddImage(imageData, fileName);

        public Workspace Workspace { get; private set; }

        IWorkspace IStream.Workspace => Workspace;

        BeldeVia.IWorkspace BeldeVia.IStream.Workspace => Workspace;

        public IStream Clone(string clonedName)
        {
            // The clone exists only in the library until the list is invalidated, which is why the
            // lookup by clonedName comes last.
            Workspace.LibraryAccess.CloneStream(Workspace.UniqueName, Name, clonedName, null);
            Workspace.Streams.Invalidate();
            Workspace.Streams.RaiseCollectionChanged();
            SignalModified();
            return Workspace.Streams[clonedName];
        }

        public IImage GetImage(string imageName, uint width) => Database.GetImage(imageName, "", width);

        public ToolList Tools { get; private set; }

        IToolList IStream.Tools => Tools;
        BeldeVia.IToolList<BeldeVia.ITool> BeldeVia.IStream.Tools => Tools;

        public ISample Process(IImage image, string parameters, List<int> gpuDevices)
        {
            ISample sample = CreateSample(image);
            // Each descendant tool runs on the same sample in the order Tools.Descendants yields
            // them.
            foreach (Tool tool in Tools.Descendants)
            {
                sample.Process(tool, gpuDevices);
            }

            return sample;
        }

        public ISample CreateSample() => new BeldeVia.Sample(Workspace.LibraryAccess, this);

        public ISample CreateSample(IImage image)
        {
            var sample = CreateSample();
            sample.AddImage(image);
            return sample;
        }
        #endregion

        #region INotifyPropertyChanged

        internal void RaisePropertyChanged(string prop)
        {
            // With a context set, handlers run asynchronously on that context; without one, they
            // run on the calling thread before this returns.
            if (Workspace.workspaceList.SynchronizationContext != null)
            {
                Workspace.workspaceList.SynchronizationContext.Post(
                                                                    x =>
                                                                    PropertyChanged?.Invoke(this,
                                                                                            new PropertyChangedEventArgs(prop)), null);
            }
            else
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// This is recomputed on every access as a linear search of the cached models by name.
        /// </summary>
        BeldeVia.StreamModel _cachedStream => Workspace.Streams.CachedObj.Streams.FirstOrDefault(s => s.Id == Name);
    }
}
