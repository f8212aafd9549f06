/*
 * Wraps one named tool inside a stream and forwards each operation to the library, passing the
 * workspace unique name, the stream name and this tool's name. After each call it refreshes the
 * cached Status, signals the tool Database and raises PropertyChanged. Training, processing and
 * tool creation run inside the library, so Watchdog objects start long-running background tasks
 * that poll the library until the busy flag clears and then publish the change notifications.
 * Every such task is recorded in a pool shared under one mutex. Close sets a closing flag under
 * that mutex so no new task can start, then waits for the pool. The Wait overloads join and remove
 * those tasks. ToolProgress reads live progress figures from the stream's cached tool XML for
 * whichever task is currently active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using RalteFen.NET.Interfaces.training;

namespace BeldeVia.Training
{
    /// <summary>
    /// Implements both interface families, mostly through explicit members that return the concrete
    /// types. Concrete tools are the BlueTool, RedTool and GreenTool subclasses built by Create.
    /// </summary>
    internal class Tool: ITool, BeldeVia.ITool, IToolPillObservable, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds every task started by any Watchdog of this tool. Watchdog.Start adds to it; the
        /// Wait methods remove tasks once they complete; Close clears it. Reads and writes go
        /// through _watchdogPoolMutex.
        /// </summary>
        private readonly IList<Task> _watchdogTaskPool = new List<Task>();
        private readonly object _watchdogPoolMutex = new object();
        /// <summary>
        /// Used by StartWatchDogTrain, for both training and ConvertTrt. Because it is separate
        /// from _generalWatchdog, a training loop and a processing or creation loop can be tracked
        /// at the same time.
        /// </summary>
        private Watchdog _trainWatchdog;
        /// <summary>
        /// Shared by the tool-create and processing loops. A Watchdog keeps only its latest task,
        /// so starting a new loop replaces the reference held here.
        /// </summary>
        private Watchdog _generalWatchdog;

        /// <summary>
        /// Written only by Close, under _watchdogPoolMutex. Watchdog.Start checks it under the same
        /// lock. The watchdog finally blocks read it to skip change notifications while the tool
        /// shuts down.
        /// </summary>
        private bool _isClosing = false;

        public bool SyncedParameters { get; set; } = true;

        internal bool Closed { get; private set; }

        /// <summary>
        /// The order of steps matters. The closing flag is set first so that Watchdog.Start refuses
        /// any new task. Busy library work is then interrupted so the polling loops can see the
        /// status change and finish. Only after that does Close wait for the pooled tasks.
        /// </summary>
        internal void Close()
        {
            lock (_watchdogPoolMutex)
            {
                _isClosing = true;
            }

            if (Status.IsBusy)
                Interrupt();

            // The outer catch swallows everything, including a task's unwrapped exception. Close
            // therefore never throws because of a watchdog, and Closed is always set.
            try
            {
                try
                {
                    // Waits until each watchdog has run its finally block. Since _isClosing is
                    // already true, those blocks skip the Database and property notifications.
                    if (_watchdogTaskPool.Any())
                        Task.WaitAll(_watchdogTaskPool.ToArray());
                }
                catch (AggregateException ex)
                {
                    throw ex.InnerException;
                }
                finally
                {
                    // The pool is emptied whether the wait succeeded or a task faulted.
                    _watchdogTaskPool.Clear();
                }
            }
            catch
            {
                // ignored
            }

            Closed = true;
        }

        #region watchdog

        /// <summary>
        /// Runs at most one tracked background action per instance. _mutex serializes Start and
        /// Wait on the same watchdog, so a Start blocks while another thread is joining. Both
        /// methods lock _mutex before the tool's pool mutex, which keeps the lock order consistent.
        /// </summary>
        internal class Watchdog
        {
            private readonly object _mutex = new object();
            private readonly Tool _itsTool;

            public Watchdog(Tool itsTool)
            {
                _itsTool = itsTool;
            }

            public Task WatchdogTask { get; private set; }

            /// <summary>
            /// Starts nothing once the tool is closing; in that case WatchdogTask keeps its
            /// previous value. LongRunning requests a dedicated thread, because the action blocks
            /// for long stretches inside library waits.
            /// </summary>
            public void Start(Action f)
            {
                lock (_mutex)
                {
                    lock (_itsTool._watchdogPoolMutex)
                    {
                        if (_itsTool._isClosing)
                            return;

                        // The previous task reference is overwritten here, but that task stays in
                        // the pool until a Tool-level untimed Wait or Close removes it.
                        WatchdogTask = Task.Factory.StartNew(f, TaskCreationOptions.LongRunning);
                        _itsTool._watchdogTaskPool.Add(WatchdogTask);
                    }
                }
            }

            /// <summary>
            /// Returns true when no task was ever started or when the task finishes within timeout
            /// milliseconds. The uint is cast to int: uint.MaxValue becomes -1, which Task.Wait
            /// treats as an infinite wait.
            /// </summary>
            public bool Wait(uint timeout)
            {
                lock (_mutex)
                {
                    try
                    {
                        var r = WatchdogTask == null || WatchdogTask.Wait((int)timeout);
                        // Status is refreshed even when the wait timed out, so the caller can read
                        // the current busy state.
                        _itsTool.Status.Invalidate(true);
                        return r;
                    }
                    catch (AggregateException ex)
                    {
                        // Unwraps the AggregateException so the caller receives the exception the
                        // polling loop threw, such as a RuntimeException carrying the library's
                        // error message.
                        throw ex.InnerException;
                    }
                    finally
                    {
                        // Only a finished task is dropped from the pool and causes the parameters
                        // to be invalidated. After a timeout the task stays pooled so Close can
                        // still join it.
                        if (WatchdogTask != null && WatchdogTask.IsCompleted)
                        {
                            _itsTool.ParametersBase.Invalidate();
                            lock (_itsTool._watchdogPoolMutex)
                            {
                                _itsTool._watchdogTaskPool.Remove(WatchdogTask);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Untimed join. Unlike the timed overload, the finally block invalidates the
            /// parameters and removes the task even when the task faulted.
            /// </summary>
            public void Wait()
            {
                lock (_mutex)
                {
                    try
                    {
                        WatchdogTask?.Wait();
                        _itsTool.Status.Invalidate(true);
                    }
                    catch (AggregateException ex)
                    {
                        throw ex.InnerException;
                    }
                    finally
                    {
                        _itsTool.ParametersBase.Invalidate();
                        if (WatchdogTask != null)
                        {
                            lock (_itsTool._watchdogPoolMutex)
                            {
                                _itsTool._watchdogTaskPool.Remove(WatchdogTask);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the general watchdog lazily. If the tool is not busy, no task starts, but the
        /// watchdog object now exists, so Tool.Wait will no longer take its first-use branch. Each
        /// loop pass blocks in the library with 1000 as the wait argument, refreshes Status and
        /// raises Progress. The loop ends when the tool stops being busy or when a non-empty
        /// LastErrorMessage is thrown as a RuntimeException.
        /// </summary>
        internal void StartWatchDogToolCreate()
        {
            if (_generalWatchdog == null)
                _generalWatchdog = new Watchdog(this);

            if (!Status.IsBusy)
                return;

            _generalWatchdog.Start(() =>
            {
                try
                {
                    do
                    {
                        LibraryAccess.Wait(
                            Stream.Workspace.UniqueName,
                            Stream.Name,
                            _name,
                            1000);

                        Status.Invalidate(true);
                        RaisePropertyChanged("Progress");

                        string message = Status.LastErrorMessage;
                        if (message.Length > 0)
                            throw new BeldeVia.RuntimeException(message);
                    }
                    while (Status.IsBusy);
                }
                catch (BeldeVia.Exception ex)
                {
                    // Only BeldeVia.Exception is caught and logged here. Any other exception
                    // faults the task and surfaces from Wait.
                    Console.WriteLine("Exception caught in watchdog: " + ex.Message);
                    // Returning from the catch still runs the finally block below, so the final
                    // status refresh and notifications happen after an error too.
                    return;
                }
                finally
                {
                    // One more wait and status refresh after the loop, so the published state
                    // reflects the end of the operation rather than the last poll.
                    LibraryAccess.Wait(
                        Stream.Workspace.UniqueName,
                        Stream.Name,
                        _name,
                        1000);
                    Status.Invalidate(true);
                    RaisePropertyChanged("Progress");
                    // Here SignalModified sits inside the closing check, whereas the processing
                    // and training watchdogs call it unconditionally.
                    if (!_isClosing)
                    {
                        Database.SignalChanged(null, false);

                        RaisePropertyChanged("Progress");
                        RaisePropertyChanged("Status");

                        SignalModified();
                    }
                }
            });
        }

        /// <summary>
        /// Blocks in the library on the given task with 1000 as the wait argument, then refreshes
        /// Status. With quiet set, no Progress event is raised and the reporter is not called. For
        /// training, the .Wait() on the asynchronous report keeps the watchdog thread from polling
        /// again until the reporter has finished.
        /// </summary>
        private void WaitThenInvalidate(ToolTask taskType, bool quiet)
        {
            LibraryAccess.WaitOnTask(Stream.Workspace.UniqueName, Stream.Name, _name, taskType, 1000);
            Status.Invalidate(true);
            if (quiet)
                return;

            RaisePropertyChanged("Progress");

            if (taskType == ToolTask.Training)
            {
                TrainingProgressReporter?.ReportProgressAsync(Progress).Wait();
            }
        }

        /// <summary>
        /// Unlike the create watchdog, this starts the loop without first checking whether the tool
        /// is busy; the loop body runs once and repeats while Status.Processing.IsBusy. There is no
        /// catch, so a RuntimeException faults the task after the finally block runs, and it
        /// surfaces from the Wait methods. vks names the views whose results are signaled and whose
        /// cached images are cleared.
        /// </summary>
        internal void StartWatchDogProcess(List<ViewKey> vks, bool quiet)
        {
            if (_generalWatchdog == null)
                _generalWatchdog = new Watchdog(this);

            if (!quiet)
                RaisePropertyChanged("Status");

            _generalWatchdog.Start(() =>
            {
                try
                {
                    do
                    {
                        WaitThenInvalidate(ToolTask.Processing, quiet);

                        string message = Status.LastProcessingErrorMessage;
                        if (message.Length > 0)
                            throw new RuntimeException(message);
                    }
                    while (Status.Processing.IsBusy);
                }
                finally
                {
                    WaitThenInvalidate(ToolTask.Processing, quiet);
                    if (!_isClosing)
                    {
                        Database.SignalChanged(vks, true);
                        // Walks every ancestor up to the root and signals each ancestor database
                        // with null instead of the specific view keys.
                        for (var parentTool = Parent; parentTool != null; parentTool = parentTool.Parent)
                            parentTool.Database.SignalChanged(null, true);

                        // Image cache entries are keyed by workspace, stream uuid and tool uuid.
                        // The cache may be absent, in which case nothing is cleared.
                        Stream.Workspace.ImageCache?.Clear(vks, Stream.Workspace.UniqueName, Stream.Uuid.ToString(), Uuid.ToString(), true);

                        if (!quiet)
                        {
                            RaisePropertyChanged("Progress");
                            RaisePropertyChanged("Status");
                            RaisePropertyChanged("Parameters");
                            RaisePropertyChanged("ParametersBase");
                        }
                    }

                    // Runs even while closing. Through the Modified handler set up in the
                    // constructor, it signals the stream and raises Status.
                    SignalModified();
                }
            });
        }

        /// <summary>
        /// Uses the dedicated training watchdog, and the loop repeats while Status.Training.IsBusy.
        /// Compared with processing, the final block signals only this tool's database; it does not
        /// touch ancestors or the image cache.
        /// </summary>
        internal void StartWatchDogTrain(List<ViewKey> vks, bool quiet)
        {
            if (_trainWatchdog == null)
                _trainWatchdog = new Watchdog(this);

            if (!quiet)
                RaisePropertyChanged("Status");

            _trainWatchdog.Start(() =>
            {
                try
                {
                    do
                    {
                        WaitThenInvalidate(ToolTask.Training, quiet);

                        string message = Status.LastTrainingErrorMessage;
                        if (message.Length > 0)
                            throw new RuntimeException(message);
                    }
                    while (Status.Training.IsBusy);
                }
                finally
                {
                    WaitThenInvalidate(ToolTask.Training, quiet);

                    if (!_isClosing)
                    {
                        Database.SignalChanged(vks, true);

                        if (!quiet)
                        {
                            RaisePropertyChanged("Progress");
                            RaisePropertyChanged("Status");
                            RaisePropertyChanged("Parameters");
                            RaisePropertyChanged("ParametersBase");
                        }
                    }

                    SignalModified();
                }

            });
        }

        #endregion

        #region factory

        /// <summary>
        /// Maps each group of ToolType values to its subclass; for example, RedClassify builds a
        /// RedTool that receives the type. Any other value throws InvalidArgumentException. The
        /// type and a new object id are written after construction, whatever the constructor
        /// stored.
        /// </summary>
        internal static Tool Create(Stream stream, Tool parent, string name, ToolType type)
        {
            Tool t;

            switch (type)
            {
                case ToolType.BlueDetector:
                case ToolType.BlueInspector:
                    t = new BlueTool(stream, parent, name);
                    break;
                case ToolType.RedAnomaly:
                case ToolType.RedAnomalyMap:
                case ToolType.RedClassify:
                    t = new RedTool(stream, parent, name, type);
                    break;
                case ToolType.GreenDetect:
                case ToolType.GreenLocate:
                case ToolType.GreenSegment:
                    t = new GreenTool(stream, parent, name, type);
                    break;
                default:
                    throw new BeldeVia.InvalidArgumentException("unknown tool type");
            }

            t._type = type;
            t._objectId = Guid.NewGuid();

            return t;
        }

        #endregion

        /// <summary>
        /// The order of assignments matters. Stream must be set before LibraryAccess is used for
        /// the region of interest. Status must exist before ToolProgress, which reads status.tool
        /// and subscribes to this tool's PropertyChanged.
        /// </summary>
        internal Tool(Stream stream, Tool parent, string name, ToolType type)
        {
            Stream = stream;
            Parent = parent;
            _name = name;
            _type = type;
            _objectId = Guid.NewGuid();
            Closed = false;
            Children = new ToolList(stream, this);
            Status = new ToolStatus(this);
            Progress = new ToolProgress(Status);
            RecentFilters = new RecentFiltersQueue();
            // A root tool gets a manual region. A child tool gets a region matching its parent's
            // interface. If the parent matches none of the three, RegionOfInterest stays null.
            if (parent == null)
            {
                RegionOfInterest = new ManualRegionOfInterest(LibraryAccess, this);
            }
            else
            {
                switch (parent)
                {
                    case IRedTool _:
                        RegionOfInterest = new RedRegionOfInterest(LibraryAccess, this);
                        break;
                    case IBlueTool _:
                        RegionOfInterest = new BlueRegionOfInterest(LibraryAccess, this);
                        break;
                    case IGreenTool _:
                        RegionOfInterest = new GreenRegionOfInterest(LibraryAccess, this);
                        break;
                }
            }

            // The reset flag is ignored. Every Modified signal bubbles up to the stream and
            // refreshes Status bindings.
            Modified += (tool, reset) =>
            {
                stream.SignalModified();
                RaisePropertyChanged("Status");
            };
        }

        /// <summary>
        /// Not available for Blue tools. The library may change the tool's type when incremental
        /// learning is enabled, so the type is read back from the parameter path
        /// workspaces/&lt;ws&gt;/streams/&lt;stream&gt;/tools/&lt;name&gt;/tool_type. It is applied
        /// only if it differs, because the base SetTypeInternal throws. The create watchdog
        /// afterwards starts a loop only if the library reports the tool busy.
        /// </summary>
        public void SetIncrementalTrain(string preTrainedModelPath)
        {
            if (this is IBlueTool)
                throw new NotImplementedException();

            LibraryAccess.SetIncrementalLearning(
                Stream.Workspace.UniqueName,
                Stream.Name,
                Name,
                preTrainedModelPath);

            string type = "workspaces/" + Stream.Workspace.UniqueName + "/streams/" + Stream.Name + "/tools/" + Name + @"/tool_type";
            var newType = ToolTypeExt.Parse(Stream.Workspace.LibraryAccess.GetParameter(type));
            if (this.Type != newType)
            {
                SetTypeInternal(newType);
            }

            Database.UpdateLabels(true, true);

            ParametersBase.SignalChanged("");

            StartWatchDogToolCreate();
        }

        /// <summary>
        /// Mirrors SetIncrementalTrain, except that the tool type is not read back.
        /// </summary>
        public void UnsetIncrementalTrain()
        {
            if (this is IBlueTool)
                throw new NotImplementedException();

            LibraryAccess.UnsetIncrementalLearning(
                Stream.Workspace.UniqueName,
                Stream.Name,
                Name);


            Database.UpdateLabels(true, true);

            ParametersBase.SignalChanged("");

            StartWatchDogToolCreate();
        }


        public ISample Process(IImage image, string parameters, List<int> gpuDevices)
        {
            // The sample is created through the stream and processed with this tool on the given
            // GPU devices. The caller receives the processed sample.
            var sample = Stream.CreateSample(image);
            sample.Process(this, gpuDevices);
            return sample;
        }

        /// <summary>
        /// Resolved through the stream's workspace on every access rather than cached.
        /// </summary>
        internal ILibraryAccess LibraryAccess => Stream.Workspace.LibraryAccess;

        public Stream Stream { get; }
        IStream ITool.Stream => Stream;
        IStream BeldeVia.ITool.Stream => Stream;

        public Tool Parent { get; private set; }
        ITool ITool.Parent => Parent;
        BeldeVia.ITool BeldeVia.ITool.Parent => Parent;

        protected ToolType _type;
        /// <summary>
        /// The base version throws, so the Type setter, Import and SetIncrementalTrain can change
        /// the type only in subclasses that override this.
        /// </summary>
        protected virtual void SetTypeInternal(ToolType type)
        {
            throw new NotImplementedException();
        }
        public virtual ToolType Type { get => _type; set => SetTypeInternal(value); }

        protected Guid _objectId;
        public virtual Guid ObjectID => _objectId;

        public event ToolModifiedEventHandler Modified;
        /// <summary>
        /// reset is true only when the call comes from Reset.
        /// </summary>
        internal void SignalModified(bool reset = false)
        {
            Modified?.Invoke(this, reset);
        }

        private string _name;
        public string Name
        {
            get => _name;
            // The value is trimmed, and a null value throws on Trim. The library rename must use
            // the old _name, so the field is updated only after the call. If the library throws,
            // the tool keeps its old name.
            set
            {
                var str = value.Trim();
                LibraryAccess.RenameTool(Stream.Workspace.UniqueName, Stream.Name, _name, str);
                _name = str;
                Stream.Tools.Invalidate();
                Stream.Tools.RaiseCollectionChanged();
                SignalModified();
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Looks up the uuid attribute of the tool element whose id equals Name in the stream's
        /// cached XML. When that attribute is missing, it returns a Guid built from 16 zero bytes
        /// instead of throwing.
        /// </summary>
        public Guid Uuid
        {
            get
            {
                var uuidNode = Stream.Tools.CachedXml.SelectSingleNode("//tool[@id='" + Name + "']/@uuid");
                if (uuidNode == null)
                    return new Guid(new byte[16]);
                return Guid.Parse(Stream.Tools.CachedXml.SelectSingleNode("//tool[@id='" + Name + "']/@uuid").Value);
            }
        }

        /// <summary>
        /// Overridable entry point that trains with an empty training artifact key.
        /// </summary>
        public virtual void Train(List<int> gpuDevices)
        {
            Train(gpuDevices, "");
        }

        /// <summary>
        /// Status is refreshed right after the library call so IsBusy already reflects the started
        /// training when the watchdog begins polling. The empty view key list means no particular
        /// views are signaled at the end.
        /// </summary>
        public void Train(List<int> gpuDevices, string trainingArtifactKey)
        {
            LibraryAccess.Train(Stream.Workspace.UniqueName, Stream.Name, _name, Helper.DeviceListToString(gpuDevices), trainingArtifactKey);
            Status.Invalidate(true);
            StartWatchDogTrain(new List<ViewKey> { }, false);
        }

        /// <summary>
        /// Passing true to SignalModified marks this as a reset for Modified listeners, although
        /// the constructor's own handler ignores the flag.
        /// </summary>
        public void Reset()
        {
            LibraryAccess.Reset(Stream.Workspace.UniqueName, Stream.Name, _name);
            Status.Invalidate(true);
            SignalModified(true);
            Database.Update("", false, true);
        }

        public IDictionary<DeploymentTarget, ITargetCompatibility> TargetCompatibility
        {
            get
            {
                bool useTool = (ParametersBase is IToolParametersHighDetail);
                string path = useTool ? @"tool/processing/target_compatibility" : @"processing/target_compatibility";

                var doc = new XmlDocument();
                doc.LoadXml(ParametersBase[path]);

                var res = new Dictionary<DeploymentTarget, ITargetCompatibility>();
                foreach (var elem in Enum.GetValues(typeof(DeploymentTarget)))
                {
                    var value = (DeploymentTarget) elem;
                    res[value] = new TargetCompatibility(doc.SelectSingleNode(@"/compatibility/target[@id='" + value.ToString() + @"']"));
                }

                return res;
            }
        }

        /// <summary>
        /// The library changes the parameters, so they are signaled with an empty key and both
        /// parameter properties are raised.
        /// </summary>
        public void MakeTargetCompatible(DeploymentTarget target)
        {
            LibraryAccess.MakeTargetCompatible(Stream.Workspace.UniqueName, Stream.Name, _name, target);
            
            ParametersBase.SignalChanged("");

            RaisePropertyChanged("Parameters");
            RaisePropertyChanged("ParametersBase");
        }


        #region watchdogs

        /// <summary>
        /// On first use there is no general watchdog yet, so the create watchdog is set up and
        /// joined; it starts a task only if the tool is busy. Otherwise the method waits on a
        /// snapshot of the whole pool, taken under the lock so concurrent Starts cannot alter it.
        /// It returns false on timeout. Afterwards only the current task of each watchdog is
        /// removed when finished; older replaced tasks stay until an untimed Wait or Close.
        /// </summary>
        public bool Wait(uint timeout)
        {
            bool noWatchdog;
            lock (_watchdogPoolMutex)
            {
                noWatchdog = this._generalWatchdog == null;
            }

            if (noWatchdog)
            {
                StartWatchDogToolCreate();
                return this._generalWatchdog.Wait(timeout);
            }

            Task[] tasks;
            lock (_watchdogPoolMutex)
            {
                tasks = _watchdogTaskPool.ToArray();
            }

            try
            {
                var r = Task.WaitAll(tasks, (int)timeout);
                return r;
            }
            catch (AggregateException ex)
            {
                throw ex.InnerException;
            }
            finally
            {
                if (_generalWatchdog.WatchdogTask != null && _generalWatchdog.WatchdogTask.IsCompleted)
                {
                    ParametersBase.Invalidate();
                    lock (_watchdogPoolMutex)
                    {
                        _watchdogTaskPool.Remove(_generalWatchdog.WatchdogTask);
                    }
                }

                if (_trainWatchdog?.WatchdogTask != null && _trainWatchdog.WatchdogTask.IsCompleted)
                {
                    ParametersBase.Invalidate();
                    lock (_watchdogPoolMutex)
                    {
                        _watchdogTaskPool.Remove(_trainWatchdog.WatchdogTask);
                    }
                }
            }
        }

        /// <summary>
        /// Training with no training watchdog counts as already finished and returns true.
        /// Processing always joins the general watchdog. Any other value throws RuntimeException.
        /// </summary>
        public bool Wait(ToolTask toolTask, uint timeout)
        {
            switch (toolTask)
            {
                case ToolTask.Training:
                    return _trainWatchdog?.Wait(timeout) ?? true;
                case ToolTask.Processing:
                    return _generalWatchdog.Wait(timeout);
                default:
                    throw new BeldeVia.RuntimeException("invalid tool task");
            }
        }

        /// <summary>
        /// Same first-use branch as the timed overload. Afterwards every task in the snapshot
        /// leaves the pool and the parameters are invalidated, even if a task faulted.
        /// </summary>
        public void Wait()
        {
            bool noWatchdog;
            lock (_watchdogPoolMutex)
            {
                noWatchdog = this._generalWatchdog == null;
            }

            if (noWatchdog)
            {
                StartWatchDogToolCreate();
                this._generalWatchdog.Wait();
                return;
            }

            Task[] tasks;
            lock (_watchdogPoolMutex)
            {
                tasks = _watchdogTaskPool.ToArray();
            }

            try
            {
                // The untimed wait removes every waited task from the pool afterwards, even when a task failed.
                Task.WaitAll(tasks);
            }
            catch (AggregateException ex)
            {
                throw ex.InnerException;
            }
            finally
            {
                ParametersBase.Invalidate();
                lock (_watchdogPoolMutex)
                {
                    foreach (var task in tasks)
                        _watchdogTaskPool.Remove(task);
                }
            }
        }

        /// <summary>
        /// Training without a training watchdog returns immediately. Any other value falls through
        /// to the RuntimeException.
        /// </summary>
        public void Wait(ToolTask toolTask)
        {
            switch (toolTask)
            {
                case ToolTask.Training:
                    _trainWatchdog?.Wait();
                    return;
                case ToolTask.Processing:
                    _generalWatchdog.Wait();
                    return;
            }

            throw new BeldeVia.RuntimeException("invalid tool task");
        }

        #endregion

        public ToolStatus Status { get; private set; }
        IStatus ITool.Status => Status;

        /// <summary>
        /// Raised by ToolProgress only for GreenDetect and RedAnomalyMap tools, whenever Progress
        /// changes.
        /// </summary>
        public event EventHandler LossGraphUpdated;

        public ToolProgress Progress { get; set; }
        IProgress ITool.Progress => Progress;
        IProgress IToolPillObservable.Progress => Progress;

        /// <summary>
        /// Every property re-queries the cached XML on each read. The task type is Training while
        /// training is busy and Processing otherwise. A property reads the first status task
        /// element whose numeric taskid equals that enum value, then takes an attribute of that
        /// element's first child.
        /// </summary>
        internal class ToolProgress : IProgress, INotifyPropertyChanged
        {
            private readonly ToolStatus _status;
            internal ToolProgress(ToolStatus status)
            {
                _status = status;
                var tool = status.tool;
                // Ensures the list exists, so the Last and AddRange calls in the handler below
                // never see null.
                if (tool.ListRealtimeLossGraph == null)
                {
                    tool.ListRealtimeLossGraph = new List<ILossGraphData>();
                }


                // The watchdogs raise Progress on every poll. This handler turns each such event
                // into a status refresh and change events for every derived property, so bindings
                // re-read them.
                status.tool.PropertyChanged += (o, e) =>
                {
                    if (e.PropertyName != "Progress")
                    {
                        return;
                    }

                    status.Invalidate(true);

                    RaisePropertyChanged("Value");
                    RaisePropertyChanged("Description");
                    RaisePropertyChanged("ETA");
                    RaisePropertyChanged("FuzzyETA");
                    RaisePropertyChanged("ElapsedTime");
                    RaisePropertyChanged("MinLoss");
                    RaisePropertyChanged("MinEpoch");
                    RaisePropertyChanged("CurrentLoss");
                    RaisePropertyChanged("CurrentEpoch");
                    // Fetches only loss points newer than the last stored index. They are appended
                    // only when the newest fetched index is higher: with 12 stored last and
                    // fetched points ending at 15, they are added, but if the fetch ends at 12,
                    // nothing changes.
                    if (tool._type == ToolType.GreenDetect || tool._type == ToolType.RedAnomalyMap)
                    {
                        var r = tool.GetLossGraphData(true);
                        if (r != null && r.Count != 0)
                        {
                            uint toolIdx = r.Last().Index;
                            uint dataIdx = tool.ListRealtimeLossGraph.Count == 0
                                ? 0
                                : tool.ListRealtimeLossGraph.Last().Index;
                            if (dataIdx < toolIdx)
                            {
                                ((List<ILossGraphData>)tool.ListRealtimeLossGraph).AddRange(r);
                            }
                        }

                        // Raised even when nothing was appended; the sender is this ToolProgress,
                        // not the tool.
                        tool.LossGraphUpdated?.Invoke(this, EventArgs.Empty);
                    }
                };
            }

            /// <summary>
            /// Parsed with the invariant culture. A missing value attribute or a missing matching
            /// task yields 0.0. A non-numeric taskid makes uint.Parse throw.
            /// </summary>
            public double Value
            {
                get
                {
                    var nlist = _status.tool.Stream.Tools.CachedXml.SelectNodes(
                        "//tool[@id='" + _status.tool.Name + @"']/status/task");

                    var taskType = (_status.Training.IsBusy ? ToolTask.Training : ToolTask.Processing);

                    foreach (XmlNode node in nlist)
                    {
                        var attr = node.Attributes["taskid"];
                        if (!node.HasChildNodes || attr == null || uint.Parse(attr.Value) != (uint)taskType)
                            continue;

                        var progAttr = node.FirstChild.Attributes["value"];
                        return progAttr != null ? double.Parse(progAttr.Value, CultureInfo.InvariantCulture) : 0.0;
                    }

                    return 0.0;
                }
            }
            /// <summary>
            /// Returns an empty string when the attribute or the matching task is missing.
            /// </summary>
            public string Description
            {
                get
                {
                    var nlist = _status.tool.Stream.Tools.CachedXml.SelectNodes(
                        "//tool[@id='" + _status.tool.Name + @"']/status/task");

                    var taskType = (_status.Training.IsBusy ? ToolTask.Training : ToolTask.Processing);

                    foreach (XmlNode node in nlist)
                    {
                        var attr = node.Attributes["taskid"];
                        if (!node.HasChildNodes || attr == null || uint.Parse(attr.Value) != (uint)taskType)
                            continue;

                        var progAttr = node.FirstChild.Attributes["description"];
                        return progAttr != null ? progAttr.Value : "";                    
                    }

                    return "";
                }
            }
            /// <summary>
            /// Unlike the other readers, this does not require child nodes; the null-conditional
            /// chain turns a childless node into a zero span. "+infinity" maps to
            /// TimeSpan.MaxValue. Any other value must have three colon-separated integer fields,
            /// for example "01:05:30" for 1 h 5 min 30 s.
            /// </summary>
            public TimeSpan ETA
            {
                get
                {
                    var nlist = _status.tool.Stream.Tools.CachedXml.SelectNodes(
                        "//tool[@id='" + _status.tool.Name + @"']/status/task");

                    var taskType = (_status.Training.IsBusy ? ToolTask.Training : ToolTask.Processing);

                    foreach (XmlNode node in nlist)
                    {
                        var attr = node.Attributes["taskid"];
                        if (attr == null || uint.Parse(attr.Value) != (uint)taskType)
                            continue;

                        var eta = node.FirstChild?.Attributes?["eta"]?.Value;

                        if (eta == null)
                            return new TimeSpan(0, 0, 0);

                        if (eta == "+infinity")
                            return TimeSpan.MaxValue;

                        var parts = eta.Split(':');
                        return new TimeSpan(int.Parse(parts[0]), int.Parse(parts[1]), int.Parse(parts[2]));
                    }

                    return new TimeSpan(0, 0, 0);
                }
            }
            /// <summary>
            /// MaxValue gives the estimating text. When the hours component is above zero,
            /// TotalHours is shown rounded by N0, and the plural unit is used unless it is exactly
            /// 1.0; for example, 1:20:00 gives "1" with the plural unit. Otherwise minutes, and
            /// then seconds, fill the count and unit format arguments.
            /// </summary>
            public string FuzzyETA
            {
                get
                {
                    var eta = ETA;
                    if (eta == TimeSpan.MaxValue)
                        return Properties.Resources.EstimatingTimeRemaining;

                    string unitFormat = Properties.Resources._01Remaining;

                    string unit;
                    if (eta.Hours > 0)
                    {
                        unit = eta.TotalHours != 1.0 ? Properties.Resources.Hours : Properties.Resources.Hour;
                        return string.Format(unitFormat, eta.TotalHours.ToString("N0"), unit);
                    }

                    if (eta.Minutes > 0)
                    {
                        unit = eta.Minutes != 1 ? Properties.Resources.Minutes : Properties.Resources.Minute;
                        return string.Format(unitFormat, eta.Minutes, unit);
                    }

                    unit = eta.Seconds != 1 ? Properties.Resources.Seconds : Properties.Resources.Second;
                    return string.Format(unitFormat, eta.Seconds, unit);
                }
            }
            /// <summary>
            /// Only meaningful during training; otherwise it is 0. Read from the elapsed_time
            /// attribute as an int.
            /// </summary>
            public int ElapsedTime
            {
                get
                {
                    var nlist = _status.tool.Stream.Tools.CachedXml.SelectNodes(
                        "//tool[@id='" + _status.tool.Name + @"']/status/task");

                    var taskType = (_status.Training.IsBusy ? ToolTask.Training : ToolTask.Processing);
                    if (taskType != ToolTask.Training)
                        return 0;

                    foreach (XmlNode node in nlist)
                    {
                        var attr = node.Attributes["taskid"];
                        if (!node.HasChildNodes || attr == null || uint.Parse(attr.Value) != (uint)taskType)
                            continue;

                        var elapsAttr = node.FirstChild.Attributes["elapsed_time"];
                        return elapsAttr != null ? int.Parse(elapsAttr.Value, CultureInfo.InvariantCulture) : 0;
                    }

                    return 0;
                }
            }

            /// <summary>
            /// Same lookup pattern as ElapsedTime, reading min_loss. Outside training, or when the
            /// attribute is missing, the result is 0.
            /// </summary>
            public double MinLoss
            {
                get
                {
                    var nlist = _status.tool.Stream.Tools.CachedXml.SelectNodes(
                        "//tool[@id='" + _status.tool.Name + @"']/status/task");

                    var taskType = (_status.Training.IsBusy ? ToolTask.Training : ToolTask.Processing);
                    if (taskType != ToolTask.Training)
                        return 0;

                    foreach (XmlNode node in nlist)
                    {
                        var attr = node.Attributes["taskid"];
                        if (!node.HasChildNodes || attr == null || uint.Parse(attr.Value) != (uint)taskType)
                            continue;

                        var minAttr = node.FirstChild.Attributes["min_loss"];
                        return minAttr != null ? double.Parse(minAttr.Value, CultureInfo.InvariantCulture) : 0.0;
                    }

                    return 0.0;
                }
            }

            /// <summary>
            /// Reads min_epoch in the same way, and is 0 outside training.
            /// </summary>
            public double MinEpoch
            {
                get
                {
                    var nlist = _status.tool.Stream.Tools.CachedXml.SelectNodes(
                        "//tool[@id='" + _status.tool.Name + @"']/status/task");

                    var taskType = (_status.Training.IsBusy ? ToolTask.Training : ToolTask.Processing);
                    if (taskType != ToolTask.Training)
                        return 0;

                    foreach (XmlNode node in nlist)
                    {
                        var attr = node.Attributes["taskid"];
                        if (!node.HasChildNodes || attr == null || uint.Parse(attr.Value) != (uint)taskType)
                            continue;

                        var minAttr = node.FirstChild.Attributes["min_epoch"];
                        return minAttr != null ? double.Parse(minAttr.Value, CultureInfo.InvariantCulture) : 0.0;
                    }

                    return 0.0;
                }
            }
            /// <summary>
            /// Reads current_loss, and is 0 outside training or when the attribute is absent.
            /// </summary>
            public double CurrentLoss
            {
                get
                {
                    var nlist = _status.tool.Stream.Tools.CachedXml.SelectNodes(
                        "//tool[@id='" + _status.tool.Name + @"']/status/task");

                    var taskType = (_status.Training.IsBusy ? ToolTask.Training : ToolTask.Processing);
                    if (taskType != ToolTask.Training)
                        return 0;

                    foreach (XmlNode node in nlist)
                    {
                        var attr = node.Attributes["taskid"];
                        if (!node.HasChildNodes || attr == null || uint.Parse(attr.Value) != (uint)taskType)
                            continue;

                        var currentAttr = node.FirstChild.Attributes["current_loss"];
                        return currentAttr != null
                            ? double.Parse(currentAttr.Value, CultureInfo.InvariantCulture)
                            : 0.0;
                    }

                    return 0.0;
                }
            }

            /// <summary>
            /// Reads current_epoch, and is 0 outside training or when the attribute is absent.
            /// </summary>
            public double CurrentEpoch
            {
                get
                {
                    var nlist = _status.tool.Stream.Tools.CachedXml.SelectNodes(
                        "//tool[@id='" + _status.tool.Name + @"']/status/task");

                    var taskType = (_status.Training.IsBusy ? ToolTask.Training : ToolTask.Processing);
                    if (taskType != ToolTask.Training)
                        return 0;

                    foreach (XmlNode node in nlist)
                    {
                        var attr = node.Attributes["taskid"];
                        if (!node.HasChildNodes || attr == null || uint.Parse(attr.Value) != (uint)taskType)
                            continue;

                        var currentAttr = node.FirstChild.Attributes["current_epoch"];
                        return currentAttr != null
                            ? double.Parse(currentAttr.Value, CultureInfo.InvariantCulture)
                            : 0.0;
                    }

                    return 0.0;
                }
            }

            void RaisePropertyChanged(string prop)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }

        /// <summary>
        /// Invalidate is called with false here, unlike the true used elsewhere in this class. The
        /// workspace's stream list is also invalidated after an interrupt.
        /// </summary>
        public void Interrupt()
        {
            LibraryAccess.Interrupt(Stream.Workspace.UniqueName, Stream.Name, _name);
            Status.Invalidate(false);
            Stream.Workspace.Streams.Invalidate();
        }

        /// <summary>
        /// Does nothing when the new parent is the current one. The library move, the list changes,
        /// the region rebuild and the invalidation all happen under the stream's tool mutex, and an
        /// empty name moves the tool to the root. Collection events are raised only after the lock
        /// is released, so handlers run without the mutex held.
        /// </summary>
        public void Move(ITool newParent)
        {
            if (Parent == newParent)
                return;

            var oldTools = (Parent == null ? Stream.Tools : Parent.Children);
            var newTools = ((newParent == null) ? Stream.Tools : ((Tool)newParent).Children);

            lock (Stream.Tools.Mutex)
            {
                LibraryAccess.MoveTool(Stream.Workspace.UniqueName, Stream.Name, _name,
                    (newParent == null ? "" : newParent.Name));

                oldTools.list.Remove(this);
                newTools.list.Add(this);

                // The region of interest is rebuilt for the new parent using the same rules as the
                // constructor.
                if (newParent == null)
                {
                    RegionOfInterest = new ManualRegionOfInterest(LibraryAccess, this);
                }
                else
                {
                    switch (newParent)
                    {
                        case IRedTool _:
                            RegionOfInterest = new RedRegionOfInterest(LibraryAccess, this);
                            break;
                        case IBlueTool _:
                            RegionOfInterest = new BlueRegionOfInterest(LibraryAccess, this);
                            break;
                        case IGreenTool _:
                            RegionOfInterest = new GreenRegionOfInterest(LibraryAccess, this);
                            break;
                    }
                }

                oldTools.Invalidate();
                newTools.Invalidate();
            }

            RaisePropertyChanged("RegionOfInterest");

            oldTools.Invalidate();
            oldTools.RaiseCollectionChanged();

            newTools.Invalidate();
            newTools.RaiseCollectionChanged();

            // Parent is updated only after both lists have changed and their events have fired.
            Parent = newParent as Tool;
            ParametersBase.SignalChanged("roi");

            Stream.SignalModified();
        }

        /// <summary>
        /// The clone is created under cloneName at the same level as this tool. The stream's tools
        /// are invalidated before the lookup so the indexer can find the new entry, and the
        /// collection changed event is raised on whichever level holds it.
        /// </summary>
        public ITool Clone(string cloneName)
        {
            LibraryAccess.CloneTool(Stream.Workspace.UniqueName, Stream.Name, _name, cloneName);

            Stream.Tools.Invalidate();

            var result = ((Parent == null) ? Stream.Tools[cloneName] : Parent.Children[cloneName]);

            if (Parent == null)
            {
                Stream.Tools.Invalidate();
                Stream.Tools.RaiseCollectionChanged();
            }
            else
            {
                Parent.Children.Invalidate();
                Parent.Children.RaiseCollectionChanged();
            }

            Stream.SignalModified();

            return result;
        }

        /// <summary>
        /// Reuses the training watchdog, so Wait(ToolTask.Training) also joins this conversion. The
        /// devices arrive already formatted as a string.
        /// </summary>
        public void ConvertTrt(string gpuDevices)
        {
            LibraryAccess.ConvertTrt(Stream.Workspace.UniqueName, Stream.Name, _name, gpuDevices);
            Status.Invalidate(true);
            StartWatchDogTrain(new List<ViewKey> { }, false);
        }

        public IImage Mask
        {
            get => LibraryAccess.RoiGetMask(Stream.Workspace.UniqueName, Stream.Name, _name);
            // Changing the mask affects every view, so the database is signaled with null instead
            // of specific view keys.
            set
            {
                LibraryAccess.RoiSetMask(Stream.Workspace.UniqueName, Stream.Name, Name, value);
                Database.SignalChanged(null, true);

                SignalModified();
            }
        }

        /// <summary>
        /// Returns the library's in-memory export as a stream; no local state changes.
        /// </summary>
        public System.IO.Stream Export()
        {
            return Stream.Workspace.LibraryAccess.ExportToolToMemory(Stream.Workspace.UniqueName, Stream.Name, Name);
        }

        /// <summary>
        /// The library returns an XML report. The result is true only when the first result
        /// element's text is exactly "1"; a missing element gives false.
        /// </summary>
        public bool ValidateTool(System.IO.Stream stream)
        {
            string result = Stream.Workspace.LibraryAccess.ValidateTool(Stream.Workspace.UniqueName, Stream.Name, Name, stream);

            XmlDocument document = new XmlDocument();
            document.LoadXml(result);

            XmlNode node = document.SelectSingleNode("//result");
            return node?.InnerText == "1";
        }

        /// <summary>
        /// The imported tool may have a different type, so the type is read back and applied just
        /// as in SetIncrementalTrain. A new ObjectID lets consumers tell the replaced tool apart.
        /// Labels are always refreshed, tags only for GreenDetect and GreenSegment, and all views
        /// are cleared before the parameters are signaled.
        /// </summary>
        public void Import(System.IO.Stream str)
        {
            LibraryAccess.ImportToolFromMemory(Stream.Workspace.UniqueName, Stream.Name, Name, str);

            string type = "workspaces/" + Stream.Workspace.UniqueName + "/streams/" + Stream.Name + "/tools/" + Name + @"/tool_type";
            var newType = ToolTypeExt.Parse(Stream.Workspace.LibraryAccess.GetParameter(type));
            if (this.Type != newType)
            {
                SetTypeInternal(newType);
            }

            _objectId = Guid.NewGuid();

            Database.UpdateLabels(true, true);
            if(Type == ToolType.GreenDetect || Type == ToolType.GreenSegment)
            {
                Database.UpdateLabeledTags();
            }

            Database.ClearViews("all");

            ParametersBase.SignalChanged("");

            RaisePropertyChanged("Parameters");
            RaisePropertyChanged("ParametersBase");

            StartWatchDogToolCreate();
        }
        /// <summary>
        /// Pass-through. Unlike Import, the artifact methods refresh no status and raise no events.
        /// </summary>
        public System.IO.Stream ExportTrainingArtifact()
        {
            return Stream.Workspace.LibraryAccess.ExportTrainingArtifactToMemory(
                Stream.Workspace.UniqueName,
                Stream.Name,
                Name);
        }

        public void ImportTrainingArtifact(System.IO.Stream stream)
        {
            Stream.Workspace.LibraryAccess.ImportTrainingArtifactFromMemory(
                Stream.Workspace.UniqueName,
                Stream.Name,
                Name,
                stream);
        }

        #region execute commands

        /// <summary>
        /// Pass-through that returns the library's string result unchanged.
        /// </summary>
        public string ExecCommand(string commandName, string parameters)
        {
            
            return Stream.Workspace.LibraryAccess.ToolExecCommand(
                Stream.Workspace.UniqueName,
                Stream.Name,
                Name,
                commandName,
                parameters);
        }

        /// <summary>
        /// Same as ExecCommand, but returns the result as raw bytes.
        /// </summary>
        public byte[] ExecCommandGetByte(string commandName, string parameters)
        {
            return Stream.Workspace.LibraryAccess.ToolExecCommandGetByte(
                Stream.Workspace.UniqueName, 
                Stream.Name, 
                Name, 
                commandName,
                parameters);
        }
        
        #endregion


        public IRegionOfInterest RegionOfInterest { get; private set; }
        BeldeVia.IRegionOfInterest BeldeVia.ITool.RegionOfInterest => RegionOfInterest;

        /// <summary>
        /// Set by subclasses. Parameters and the explicit interface members below expose it through
        /// casts.
        /// </summary>
        public Parameters ParametersBase { get; protected set; }

        /// <summary>
        /// null when the parameters object does not implement IToolParameters.
        /// </summary>
        public IToolParameters Parameters => ParametersBase as IToolParameters;
        BeldeVia.IToolParameters BeldeVia.ITool.Parameters => ParametersBase as BeldeVia.IToolParameters;
        
        public ToolDatabase Database { get; protected set; }
        IToolDatabase ITool.Database => Database;

        /// <summary>
        /// Renaming to the same name is a no-op. GreenDetect and GreenSegment tools reject the
        /// change with InvalidOperationException while their status is ready. Every view key from
        /// Database.List("", "", true) is signaled before the class-name event, so listeners see
        /// refreshed views.
        /// </summary>
        public void RenameClass(string className, string newClassName)
        {
            if(className == newClassName)
                return;

            if (Status.IsReady)
            {
                if (_type == ToolType.GreenDetect || _type == ToolType.GreenSegment)
                {
                    throw new InvalidOperationException(Properties.Resources.ClassCannotBeEdited);
                }
            }

            Stream.Workspace.LibraryAccess.RenameClass(
                Stream.Workspace.UniqueName,
                Stream.Name,
                Name,
                className,
                newClassName);
            
            Status.Invalidate(true);
            Database.SignalChanged(Database.List("", "", true).Cast<ViewKey>().ToList(), true);
            Database.SignalClassNameChanged(new ClassNameChangedEventArgs {OldClassName = className, NewClassName = newClassName});
        }

        /// <summary>
        /// Follows the same readiness rule as RenameClass, but raises no class event afterwards.
        /// </summary>
        public void RemoveClass(string className)
        {
            if (Status.IsReady)
            {
                if (_type == ToolType.GreenDetect || _type == ToolType.GreenSegment)
                {
                    throw new InvalidOperationException(Properties.Resources.ClassCannotBeEdited);
                }
            }

            Stream.Workspace.LibraryAccess.RemoveClass(
                Stream.Workspace.UniqueName,
                Stream.Name,
                Name,
                className);

            Status.Invalidate(true);
            Database.SignalChanged(Database.List("", "", true).Cast<ViewKey>().ToList(), true);
        }

        /// <summary>
        /// Has no readiness check, unlike rename and remove. All views are signaled before the
        /// color event.
        /// </summary>
        public void SetClassColor(string className, string color)
        {
            Stream.Workspace.LibraryAccess.SetClassColor(
                Stream.Workspace.UniqueName,
                Stream.Name,
                Name,
                className,
                color);

            Database.SignalChanged(Database.List("", "", true).Cast<ViewKey>().ToList(), true);
            Database.SignalClassColorChanged(new ClassColorChangedEventArgs {ClassName = className, NewClassColor = color});
        }

        public ToolList Children { get; private set; }
        IToolList ITool.Children => Children;
        BeldeVia.IToolList<BeldeVia.ITool> BeldeVia.ITool.Children => Children;

        #region Pill handling

        IStatus IToolPillObservable.Status => Status;

        /// <summary>
        /// Optional. When set, training polls report progress through it and block until each
        /// report completes.
        /// </summary>
        public RalteFen.NET.Interfaces.training.IReportTrainingProgress TrainingProgressReporter { get; set; }

        public string TypeStr => Type.ToString();

        public RecentFiltersQueue RecentFilters { get; }

        #endregion

        #region more progress

        /// <summary>
        /// For real-time data, the last stored index is sent so the library returns only newer
        /// points; otherwise the key is 0. A null or empty reply, or one without a loss_graph_data
        /// element, gives an empty list. Each data element is parsed with TryParse, so missing or
        /// malformed attributes become 0, and doubles use the invariant culture.
        /// </summary>
        public IList<ILossGraphData> GetLossGraphData(bool isRealTime)
        {
            uint lastLossGraphKey = 0;

            if (isRealTime)
            {
                // ListRealtimeLossGraph must already exist here; the ToolProgress constructor
                // guarantees that.
                lastLossGraphKey = ListRealtimeLossGraph.Count == 0 ? 0 : ListRealtimeLossGraph.Last().Index;
            }

            var res = LibraryAccess.GetLossGraphData(
                Stream.Workspace.UniqueName,
                Stream.Name,
                Name,
                isRealTime,
                lastLossGraphKey);

            if (string.IsNullOrEmpty(res))
                return new List<ILossGraphData>();

            var doc = new XmlDocument();
            doc.LoadXml(res);

            var node = doc.SelectSingleNode(@"//loss_graph_data");
            if (node == null)
                return new List<ILossGraphData>();

            var parsed_data = node.SelectNodes("data").Cast<XmlElement>();
            var lst = new List<ILossGraphData>();
            foreach (var elem in parsed_data)
            {
                uint.TryParse(elem.GetAttribute("idx"), out var idx);
                int.TryParse(elem.GetAttribute("elapsed_time"), out var elapsedTime);
                double.TryParse(elem.GetAttribute("min_loss"), NumberStyles.Any, CultureInfo.InvariantCulture,
                    out var minLoss);
                double.TryParse(elem.GetAttribute("current_loss"), NumberStyles.Any, CultureInfo.InvariantCulture,
                    out var currentLoss);
                double.TryParse(elem.GetAttribute("min_epoch"), NumberStyles.Any, CultureInfo.InvariantCulture,
                    out var minEpoch);
                double.TryParse(elem.GetAttribute("current_epoch"), NumberStyles.Any, CultureInfo.InvariantCulture,
                    out var currentEpoch);

                lst.Add(new LossGraphData
                {
                    Index = idx,
                    ElapsedTime = elapsedTime,
                    MinLoss = minLoss,
                    CurrentLoss = currentLoss,
                    MinEpoch = minEpoch,
                    CurrentEpoch = currentEpoch
                });
            }

            return lst;
        }

        /// <summary>
        /// Pass-through to the library; no cached list here is touched.
        /// </summary>
        public void RestoreLossGraphData()
        {
            LibraryAccess.RestoreLossGraphData(Stream.Workspace.UniqueName, Stream.Name, Name);
        }

        public void ClearBackupLossGraphData()
        {
            LibraryAccess.ClearBackupLossGraphData(Stream.Workspace.UniqueName, Stream.Name, Name);
        }

        /// <summary>
        /// Filled by the ToolProgress handler. It must hold a List&lt;ILossGraphData&gt;, because
        /// that handler casts it to call AddRange.
        /// </summary>
        public IList<ILossGraphData> ListRealtimeLossGraph { get; set; }

        #endregion

        #region INotifyPropertyChanged members

        /// <summary>
        /// internal so that watchdogs and ToolProgress can raise events on the tool. A "Progress"
        /// notification drives ToolProgress's refresh.
        /// </summary>
        internal void RaisePropertyChanged(string prop)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion


        #region events

        /// <summary>
        /// Returns false when any handler set Cancel, and true when there are no handlers.
        /// </summary>
        internal bool SignalClosing()
        {
            var e = new ClosingEventArgs();
            Closing?.Invoke(this, e);
            return !e.Cancel;
        }

        public event ToolClosingEventHandler Closing;

        #endregion

        /// <summary>
        /// For RedAnomaly tools, views are cleared and labels reloaded after the parameter update.
        /// Every public property name of the parameters' runtime type is then raised, so all
        /// bindings re-read.
        /// </summary>
        public void Update()
        {
            LibraryAccess.UpdateParameters(Stream.Workspace.UniqueName, Stream.Name, Name);
            if(Type == ToolType.RedAnomaly)
            {
                Database.ClearViews();
                Database.UpdateLabels(true, true);                
            }

            ParametersBase.SignalChanged();
            ParametersBase.RaisePropertyChanged("List");
            RaisePropertyChanged("RegionOfInterest");

            // Raise all the properties of the parameters.
            foreach (var prop in ParametersBase?.GetType().GetProperties())
            {
                ParametersBase.RaisePropertyChanged(prop.Name);
            }

            RaisePropertyChanged("UpdateAvailable");
        }

        /// <summary>
        /// True when either the tool parameters or the region parameters report an update.
        /// bool.Parse accepts true or false in any letter case and throws FormatException on
        /// anything else.
        /// </summary>
        public bool UpdateAvailable
        {
            get { return bool.Parse(ParametersBase["update_available"]) || bool.Parse(RegionOfInterest.Parameters["update_available"]); }
        }

        IToolParameters ITool.Parameters => ParametersBase as IToolParameters;

        BeldeVia.IParameters BeldeVia.ITool.ParametersBase => ParametersBase;
    }
}
