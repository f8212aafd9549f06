/*
 * Represents one tool held by the native library, addressed by workspace unique name, stream name
 * and tool name, and keeps a bindable client-side state for it. Most operations forward one call
 * to LibraryAccess, then invalidate Status and raise property or database change signals. Long
 * library jobs are followed by background watchdog tasks: each blocks in the library's wait call,
 * re-reads status, raises Progress and, once the job ends, signals the database, ancestors, image
 * cache and bindings. Training and label checks share one watchdog, while processing, buffer
 * sizing and tool creation share another; every task they start goes into a pool guarded by a
 * mutex, which the Wait overloads and Close join. The nested ToolProgress turns the stream's
 * cached per-task progress strings into numbers and appends real-time loss-graph data whenever
 * Progress is raised. Type changes pass through SetType, which stores product-variant types in the
 * library as a standard core type plus training parameters.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using RalteFen.NET.Interfaces.training;
using BeldeVia.Properties;
using BeldeVia.Training.Trainers;

namespace BeldeVia.Training
{
    /// <summary>
    /// Abstract base for the concrete tool kinds built by Create. Both interface families are met
    /// by explicit members that hand back the same Stream, Parent, Status, Progress, Children and
    /// parameter objects.
    /// </summary>
    internal abstract class Tool : ITool, BeldeVia.ITool, IToolPillObservable, INotifyPropertyChanged
    {
        #region | Members |

        /// <summary>
        /// Created on first use by StartWatchDog for Training and LabelCheck. While it is null,
        /// Wait(ToolTask) treats those tasks as never started and returns at once.
        /// </summary>
        private Watchdog _trainWatchdog;
        /// <summary>
        /// Created on first use by StartWatchDog for Processing and CalcMaxBuffSize, or by
        /// StartWatchDogToolCreate. The untimed and timed Wait() overloads create it through
        /// StartWatchDogToolCreate when it is still null.
        /// </summary>
        private Watchdog _generalWatchdog;
        /// <summary>
        /// Set by Close under _watchdogPoolMutex, and Watchdog.Start reads it under the same mutex,
        /// so no task is queued once closing has begun. The finally blocks of the watchdog tasks
        /// also read it to skip their final notifications.
        /// </summary>
        private bool _isClosing;

        /// <summary>
        /// One watchdog step. It blocks in the library until the wait for this task kind returns,
        /// then forces Status to refresh so the caller's next IsBusy and error-message reads see
        /// the current library state. With quiet set, no notifications are raised and the training
        /// reporter is not called.
        /// </summary>
        private void WaitThenInvalidate(ToolTask taskType, bool quiet)
        {
            LibraryAccess.WaitOnTask(Stream.Workspace.UniqueName, Stream.Name, _name, taskType, 0);
            Status.Invalidate(true);

            if (quiet) return;

            RaisePropertyChanged("Progress");
            // Only training progress goes to the external reporter. The async report is waited on
            // synchronously, so this watchdog thread does not start its next library wait until
            // the report has finished.
            if (taskType == ToolTask.Training)
                TrainingProgressReporter?.ReportProgressAsync(Progress).Wait();
        }

        /// <summary>
        /// Picks the watchdog for the task's group and runs a loop on it until the task's busy flag
        /// clears. The loop throws a RuntimeException as soon as the task's last error message is
        /// not empty. Callers start the library job first and then call this, as Train,
        /// LabelChecker and OptimizeTensorRT do. vks is handed unchanged to the tool's database
        /// signal when the watchdog ends. With quiet set, the run raises no property notifications.
        /// </summary>
        internal void StartWatchDog(List<ViewKey> vks = null, bool quiet = false, ToolTask task = ToolTask.Processing)
        {
            Watchdog watchdog = null;
            // This grouping must match the switches in Wait(ToolTask) and Wait(ToolTask, uint).
            // Otherwise a wait would look at the watchdog that did not run the task.
            switch (task)
            {
                case ToolTask.Training:
                case ToolTask.LabelCheck:
                    if (_trainWatchdog == null) _trainWatchdog = new Watchdog(this);
                    watchdog = _trainWatchdog;
                    break;
                case ToolTask.Processing:
                case ToolTask.CalcMaxBuffSize:
                    if (_generalWatchdog == null) _generalWatchdog = new Watchdog(this);
                    watchdog = _generalWatchdog;
                    break;
            }

            // Raised before the task starts, so bound views can show the busy state at once.
            if (!quiet)
                RaisePropertyChanged("Status");

            // Watchdog.Start returns without running this lambda if the tool is closing or closed.
            // In that case none of the end-of-task signals below are raised either.
            watchdog.Start(() =>
            {
                try
                {
                    // busy starts false. A task kind that the inner switch does not match ends the
                    // loop after one pass.
                    bool busy = false;

                    do
                    {
                        // Each pass blocks in the library and then refreshes status. Example:
                        // while training runs, Status.Training.IsBusy stays true and the loop
                        // waits again; once the library reports idle, busy becomes false and the
                        // loop exits.
                        WaitThenInvalidate(task, quiet);

                        string message = "";
                        switch (task)
                        {
                            case ToolTask.Training:
                                message = Status.LastTrainingErrorMessage;
                                busy = Status.Training.IsBusy;
                                break;
                            case ToolTask.Processing:
                                message = Status.LastProcessingErrorMessage;
                                busy = Status.Processing.IsBusy;
                                break;
                            case ToolTask.CalcMaxBuffSize:
                                message = Status.LastCalcMaxBuffErrorMessage;
                                busy = Status.CalcMaxBuffSize.IsBusy;
                                break;
                            case ToolTask.LabelCheck:
                                message = Status.LastLabelCheckErrorMessage;
                                busy = Status.LabelCheck.IsBusy;
                                break;
                            default:
                                break;
                        }

                        // An error message ends the loop. The finally block still runs, and the
                        // exception is stored in the task, where the Wait methods rethrow it as
                        // the first inner exception.
                        if (message.Length > 0)
                            throw new RuntimeException(message);
                    }
                    while (busy);
                }
                finally
                {
                    // Runs after normal completion and after an error, so status and progress
                    // always get one last refresh.
                    WaitThenInvalidate(task, quiet);

                    // While closing, or after Close, the database, ancestors, image cache and
                    // property bindings are left alone. SignalModified below still runs.
                    if (!_isClosing && !Closed)
                    {
                        // CalcMaxBuffSize is the one task kind that does not signal this tool's
                        // database when it ends.
                        if (task != ToolTask.CalcMaxBuffSize)
                            Database.SignalChanged(vks, true);

                        // After processing, the database of every ancestor up to the top-level
                        // tool is also signalled with null keys. The workspace image cache, if
                        // there is one, is cleared for vks under this workspace's, stream's and
                        // tool's ids.
                        if (task == ToolTask.Processing)
                        {
                            for (Tool node = Parent; node != null; node = node.Parent)
                                node.Database.SignalChanged(null, true);

                            Stream.Workspace.ImageCache?.Clear(vks, Stream.Workspace.UniqueName, Stream.Uuid.ToString(), Uuid.ToString(), true);
                        }    

                        // Quiet runs skip these final notifications as well as the ones raised in
                        // each pass.
                        if (!quiet)
                        {
                            RaisePropertyChanged("Progress");
                            RaisePropertyChanged("Status");
                            RaisePropertyChanged("Parameters");
                            RaisePropertyChanged("ParametersBase");
                        }
                    }

                    // Raises Modified. The handler added in the constructor signals the stream and
                    // raises Status, so this reaches the stream even when the tool is closing.
                    SignalModified(false);
                }
            });
        }

        /// <summary>
        /// Processing shorthand. vks names the views whose database entries are signalled when the
        /// watchdog ends.
        /// </summary>
        internal void StartWatchDogProcess(List<ViewKey> vks, bool quiet = false) => StartWatchDog(vks, quiet, ToolTask.Processing);

        /// <summary>
        /// Training shorthand. It runs on the same watchdog as label checks.
        /// </summary>
        internal void StartWatchDogTrain(List<ViewKey> vks, bool quiet = false) => StartWatchDog(vks, quiet, ToolTask.Training);

        /// <summary>
        /// Holds the most recent task started for one task group. Its lock serialises Start and
        /// Wait on that task. Starting again replaces WatchdogTask, and the older task stays in the
        /// tool's pool until the untimed Tool.Wait or Close removes it.
        /// </summary>
        internal class Watchdog
        {
            private readonly Tool _itsTool;
            public Task WatchdogTask { get; private set; }

            public Watchdog(Tool itsTool)
            {
                _itsTool = itsTool;
            }

            /// <summary>
            /// Wait holds this lock for its whole duration, so a Start on the same watchdog from
            /// another thread blocks until that wait ends.
            /// </summary>
            private readonly object _mutex = new object();

            public void Start(System.Action f)
            {
                // Locks are taken in the order watchdog mutex, then pool mutex. The finally blocks
                // of Wait take them in the same order.
                lock (_mutex)
                {
                    lock (_itsTool._watchdogPoolMutex)
                    {
                        // Checked under the mutex that Close uses to set _isClosing, so no task
                        // enters the pool after Close begins, until Open clears both flags.
                        if (_itsTool._isClosing || _itsTool.Closed)
                            return;

                        // LongRunning tells the default scheduler to give the loop a dedicated
                        // thread rather than a pool thread, because it spends most of its time
                        // blocked in library waits.
                        WatchdogTask = Task.Factory.StartNew(f, TaskCreationOptions.LongRunning);
                        _itsTool._watchdogTaskPool.Add(WatchdogTask);
                    }
                }
            }

            /// <summary>
            /// Waits up to timeout milliseconds for the current task and returns true when there is
            /// none yet. Status is refreshed after the wait. The task is taken out of the pool, and
            /// parameters are invalidated, only once it has completed, so a wait that times out
            /// leaves it for a later Wait or Close.
            /// </summary>
            public bool Wait(uint timeout)
            {
                lock (_mutex)
                {
                    try
                    {
                        var success = WatchdogTask?.Wait((int)timeout) ?? true;
                        _itsTool.Status.Invalidate(true);
                        return success;
                    }
                    catch (System.AggregateException e)
                    {
                        // For a watchdog error this is the RuntimeException built from the
                        // library's error message.
                        throw e.InnerException;
                    }
                    finally
                    {
                        // Also runs on timeout and on error. A faulted task counts as completed,
                        // so it is removed here as well.
                        if (WatchdogTask != null && WatchdogTask.IsCompleted)
                        {
                            _itsTool.ParametersBase.Invalidate();
                            lock (_itsTool._watchdogPoolMutex)
                                _itsTool._watchdogTaskPool.Remove(WatchdogTask);
                        }
                    }
                }
            }

            /// <summary>
            /// Untimed version. Once Task.Wait returns or throws, the task has finished, so
            /// parameters are always invalidated and the task is always taken out of the pool.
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
                    catch (System.AggregateException e)
                    {
                        throw e.InnerException;
                    }
                    finally
                    {
                        // Unlike the timed version, this invalidation does not depend on the
                        // task's state.
                        _itsTool.ParametersBase.Invalidate();
                        if (WatchdogTask != null)
                        {
                            lock (_itsTool._watchdogPoolMutex)
                                _itsTool._watchdogTaskPool.Remove(WatchdogTask);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every task started by either watchdog is added here. The Wait overloads copy it under
        /// _watchdogPoolMutex, and Close waits on it and then empties it.
        /// </summary>
        private readonly IList<Task> _watchdogTaskPool = new List<Task>();
        /// <summary>
        /// Guards _watchdogTaskPool, and also the _isClosing check in Watchdog.Start.
        /// </summary>
        private readonly object _watchdogPoolMutex = new object();

        /// <summary>
        /// Set at the end of Close and cleared by Open. Watchdog.Start and the end-of-task signals
        /// check it.
        /// </summary>
        internal bool Closed { get; private set; }

        /// <summary>
        /// Allows watchdogs to start again after Close. Nothing is restarted here, and Close has
        /// already emptied the pool.
        /// </summary>
        public void Open()
        {
            Closed = false;
            _isClosing = false;
        }

        public bool SyncedParameters { get; set; } = true;

        #endregion | Members |

        #region | CTOR |

        internal Tool(Stream stream, Tool parent, string name, ToolType type)
        {
            Stream = stream;
            Parent = parent;
            _name = name;
            // ConvertType builds library parameter paths from Stream and Name, so Stream and _name
            // must be assigned above this line.
            _type = ConvertType(type);
            _objectId = System.Guid.NewGuid();
            Closed = false;

            Children = new ToolList(stream, this);

            Status = new ToolStatus(this);
            // ToolProgress reaches the tool through status.tool, subscribes to its PropertyChanged
            // and may create ListRealtimeLossGraph, so Status must exist first.
            Progress = new ToolProgress(Status);

            RecentFilters = new RecentFiltersQueue();

            // A top-level tool gets a manual region of interest. A child's region type follows its
            // parent's interface, tested in Red, Blue, Green order; a parent matching none of them
            // leaves RegionOfInterest unset.
            if (parent == null)
                RegionOfInterest = new ManualRegionOfInterest(LibraryAccess, this);
            else if (parent is IRedTool)
                RegionOfInterest = new RedRegionOfInterest(LibraryAccess, this);
            else if (parent is IBlueTool)
                RegionOfInterest = new BlueRegionOfInterest(LibraryAccess, this);
            else if (parent is IGreenTool)
                RegionOfInterest = new GreenRegionOfInterest(LibraryAccess, this);

            // we want to signal to the stream level when we're modified (so that any subscripters to the stream can reload/refresh)
            Modified += (tool, reset) =>
            {
                // Besides notifying the stream, this raises Status, so every SignalModified call
                // also refreshes bindings on the tool's status.
                stream.SignalModified();
                RaisePropertyChanged("Status");
            };
        }
        #endregion | CTOR |

        #region | BASE |

        /// <summary>
        /// Wraps the image in a new sample of this tool's stream, has the sample process it with
        /// this tool on the given GPU devices, and returns the sample.
        /// </summary>
        public ISample Process(IImage image, string parameters, List<int> gpuDevices)
        {
            var sample = Stream.CreateSample(image);
            sample.Process(this, gpuDevices);
            return sample;
        }

        /// <summary>
        /// Starts TensorRT optimisation in the library for the given mode, GPU and input size. It
        /// is then watched as a processing task with null view keys, so ancestors and the image
        /// cache are also signalled when it ends.
        /// </summary>
        public void OptimizeTensorRT(TensorRTMode mode, int gpuIndex, int width, int height, int batch_size = 1)
        {
            Stream.Workspace.LibraryAccess.OptimizeTensorRT(Stream.Workspace.UniqueName, Stream.Name, Name, mode, gpuIndex, width, height, batch_size);
            StartWatchDog(null, false, ToolTask.Processing);
        }

        public void ConvertTrt(string gpuDevices)
        {
            // Basic mode on the first listed GPU, at the Green resize size where the parameters give one (0x0 otherwise).
            int.TryParse(gpuDevices.Split(',')[0], out int gpuIndex);
            // Width and height are cast from the resize size only when the parameters implement
            // the Green standard interface.
            var size = (ParametersBase as IGreenStandardParameters)?.ResizeSize;
            // Example: gpuDevices "2,3" gives gpuIndex 2. An empty or non-numeric first entry
            // makes TryParse fail and leaves gpuIndex at 0.
            LibraryAccess.OptimizeTensorRT(Stream.Workspace.UniqueName, Stream.Name, _name, TensorRTMode.Basic, gpuIndex, (int)(size?.Width ?? 0), (int)(size?.Height ?? 0));
            Status.Invalidate(true);
            // Status is invalidated before the watch starts. Although the call is a TensorRT
            // optimisation, it is watched on the training watchdog with an empty key list.
            StartWatchDogTrain(new List<ViewKey> { }, false);
        }

        /// <summary>
        /// Blue tools throw NotImplementedException. The two training parameters are written first,
        /// so the core type read back by GetCoreType reflects them. Then labels are refreshed, a
        /// full parameter change is raised, and a creation watchdog is started, which does nothing
        /// unless the tool is busy.
        /// </summary>
        public void SetIncrementalTrain(string preTrainedModelPath)
        {
            if (this is IBlueTool)
                throw new System.NotImplementedException();

            // Incremental training is switched on through the tool's own training parameters.
            ParametersBase["training_parameters/incremental"] = "true";
            ParametersBase["training_parameters/pretrained_model_name"] = preTrainedModelPath;

            var newType = GetCoreType();
            // The Type setter runs SetType, which writes several library parameters and can start
            // a watchdog, so it is only called when the type really differs.
            if (Type != newType)
                Type = newType;

            Database.UpdateLabels(true, true);
            ParametersBase.SignalChanged("");
            StartWatchDogToolCreate();
        }

        /// <summary>
        /// Undoes SetIncrementalTrain by clearing the flag and the model name. Unlike that method,
        /// it does not read the core type back.
        /// </summary>
        public void UnsetIncrementalTrain()
        {
            if (this is IBlueTool)
                throw new System.NotImplementedException();

            ParametersBase["training_parameters/incremental"] = "false";
            ParametersBase["training_parameters/pretrained_model_name"] = "";

            Database.UpdateLabels(true, true);
            ParametersBase.SignalChanged("");
            StartWatchDogToolCreate();
        }

        #endregion | BASE |

        #region | PROPERTIES |

        /// <summary>
        /// Resolved through the stream's workspace on every access rather than stored.
        /// </summary>
        internal ILibraryAccess LibraryAccess
        {
            get { return Stream.Workspace.LibraryAccess; }
        }

        public Stream Stream { get; }
        IStream ITool.Stream { get { return Stream; } }
        BeldeVia.IStream BeldeVia.ITool.Stream { get { return Stream; } }

        /// <summary>
        /// null for a top-level tool; Move is the only code that changes it after construction.
        /// </summary>
        public Tool Parent { get; private set; }
        ITool ITool.Parent { get { return Parent; } }
        BeldeVia.ITool BeldeVia.ITool.Parent { get { return Parent; } }

        /// <summary>
        /// The setter calls SetType, which writes to the library even when the value is the same.
        /// Parameters are chosen again only when _type actually changed, and Type is raised in both
        /// cases. Example: setting RedStandard on a RedStandard tool rewrites its core type and
        /// three training parameters, but ChooseParameters is not called.
        /// </summary>
        public virtual ToolType Type
        {
            get
            {
                return _type;
            }
            set
            {
                var type = _type;
                SetType(value);
                if (_type != type)
                    ChooseParameters();
                RaisePropertyChanged("Type");
            }
        }

        /// <summary>
        /// A client-side identity from a fresh Guid, renewed by Create and by both imports. Unlike
        /// Uuid, it is never read from the library.
        /// </summary>
        public virtual System.Guid ObjectID
        {
            get { return _objectId; }
        }

        public event ToolModifiedEventHandler Modified;

        /// <summary>
        /// reset is passed through to the handlers. Reset passes true; watchdog completions, Mask
        /// and Name pass false.
        /// </summary>
        public void SignalModified(bool reset = false)
        {
            if (Modified != null)
                Modified(this, reset);
        }

        /// <summary>
        /// The setter trims the value and renames the tool in the library before changing _name. If
        /// the library call throws, the local name stays as it was. Parameter paths and Uuid use
        /// the new name afterwards.
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                // Example: " Inspect 1 " becomes "Inspect 1" in both the library call and _name.
                string name = value.Trim();
                LibraryAccess.RenameTool(Stream.Workspace.UniqueName, Stream.Name, _name, name);

                _name = name;
                Stream.Tools.Invalidate();
                Stream.Tools.RaiseCollectionChanged();

                SignalModified(false);
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Searches the stream's cached tool list for an entry whose Id equals Name and parses its
        /// uuid string. When no entry matches, an empty Guid built from sixteen zero bytes is
        /// returned.
        /// </summary>
        public System.Guid Uuid
        {
            get
            {
                var uuid = Stream.Tools.CachedObj.GetAllTools().FirstOrDefault(t => t.Id == Name)?.Uuid;

                return uuid != null ? System.Guid.Parse(uuid) : new System.Guid(new byte[16]);
            }
        }

        private ToolTrainingStatus _trainingStatus;
        /// <summary>
        /// ToolProgress sets this to Stop once the cached real-time loss data reaches the
        /// configured epoch count.
        /// </summary>
        public ToolTrainingStatus TrainingStatus
        {
            get { return _trainingStatus; }
            set
            {
                _trainingStatus = value;
                RaisePropertyChanged("TrainingStatus");
            }
        }

        /// <summary>
        /// Overridable entry point; the base version trains with an empty training-artifact key.
        /// </summary>
        public virtual void Train(List<int> gpuDevices)
        {
            Train(gpuDevices, "");
        }

        /// <summary>
        /// Starts training in the library and invalidates Status before the watchdog begins. The
        /// training watchdog is given an empty key list, so its end signal names no views.
        /// Helper.DeviceListToString turns the GPU list into the string form the library call
        /// takes.
        /// </summary>
        public void Train(List<int> gpuDevices, string trainingArtifactKey)
        {
            LibraryAccess.Train(Stream.Workspace.UniqueName, Stream.Name, _name, Helper.DeviceListToString(gpuDevices), trainingArtifactKey);
            Status.Invalidate(true);
            StartWatchDog(new List<ViewKey>(), false, ToolTask.Training);
        }

        /// <summary>
        /// Follows the same pattern as Train, but on the LabelCheck task, which shares the training
        /// watchdog. The database is also signalled right away inside a deferred-signal scope, in
        /// addition to the signal sent when the watchdog ends.
        /// </summary>
        public void LabelChecker(List<int> gpuDevices)
        {
            LibraryAccess.LabelChecker(Stream.Workspace.UniqueName, Stream.Name, _name, Helper.DeviceListToString(gpuDevices));
            Status.Invalidate(true);
            StartWatchDog(new List<ViewKey>(), false, ToolTask.LabelCheck);

            using (Database.DeferChangedSignal())
                Database.SignalChanged(null, true);
        }

        /// <summary>
        /// Resets the tool in the library, raises Modified with reset set to true, then updates the
        /// database. No watchdog is started.
        /// </summary>
        public void Reset()
        {
            LibraryAccess.Reset(Stream.Workspace.UniqueName, Stream.Name, _name);
            Status.Invalidate(true);
            SignalModified(true);
            Database.Update("", false, true);
        }

        /// <summary>
        /// Compatibility with every deployment target, read from the tool's parameters. High-detail
        /// parameters nest the setting under "tool/".
        /// </summary>
        public IDictionary<DeploymentTarget, ITargetCompatibility> TargetCompatibility
        {
            get
            {
                // Example: a DeploymentTarget value named X is looked up with the XPath
                // /compatibility/target[@id='X'], so the ids in the library XML must match the
                // enum names exactly. A target missing from the XML gets an entry built from a
                // null node.
                string path = ParametersBase is ToolParametersHighDetail ? "tool/processing/target_compatibility" : "processing/target_compatibility";
                // A null XmlResolver keeps the document from fetching external entities or DTDs
                // while it loads the library's XML.
                var doc = new XmlDocument { XmlResolver = null };
                doc.LoadXml(ParametersBase[path]);

                var result = new Dictionary<DeploymentTarget, ITargetCompatibility>();
                foreach (DeploymentTarget target in System.Enum.GetValues(typeof(DeploymentTarget)))
                    result[target] = new TargetCompatibility(doc.SelectSingleNode("/compatibility/target[@id='" + target + "']"));
                return result;
            }
        }

        /// <summary>
        /// The library changes the parameters synchronously, so no watchdog is started; only
        /// parameter notifications follow.
        /// </summary>
        public void MakeTargetCompatible(DeploymentTarget target)
        {
            LibraryAccess.MakeTargetCompatible(Stream.Workspace.UniqueName, Stream.Name, _name, target);
            ParametersBase.SignalChanged("");
            RaisePropertyChanged("Parameters");
            RaisePropertyChanged("ParametersBase");
        }

        public bool Wait(uint timeout)
        {
            // With no general watchdog yet, one is created and waited on. If the tool is idle,
            // no task is started and the wait returns true at once. The pool mutex is not held
            // here, as Watchdog.Start takes it after the watchdog's own lock.
            if (_generalWatchdog == null)
            {
                StartWatchDogToolCreate();
                return _generalWatchdog.Wait(timeout);
            }

            // The pool is copied under its mutex, so tasks that watchdogs add at the same time
            // cannot change the array being waited on. Tasks added after the copy are not waited
            // for.
            Task[] tasks;
            lock (_watchdogPoolMutex)
                tasks = _watchdogTaskPool.ToArray();

            try
            {
                // Returns false if any copied task is still running when the timeout ends. A
                // faulted task makes WaitAll throw instead, and the first inner exception is
                // rethrown.
                return Task.WaitAll(tasks, (int)timeout);
            }
            catch (System.AggregateException e)
            {
                throw e.InnerException;
            }
            finally
            {
                // Only the latest task of each watchdog is removed, and only once it has
                // completed. Older finished tasks stay in the pool until the untimed Wait or
                // Close.
                if (_generalWatchdog.WatchdogTask != null && _generalWatchdog.WatchdogTask.IsCompleted)
                {
                    ParametersBase.Invalidate();
                    lock (_watchdogPoolMutex)
                        _watchdogTaskPool.Remove(_generalWatchdog.WatchdogTask);
                }
                if (_trainWatchdog?.WatchdogTask != null && _trainWatchdog.WatchdogTask.IsCompleted)
                {
                    ParametersBase.Invalidate();
                    lock (_watchdogPoolMutex)
                        _watchdogTaskPool.Remove(_trainWatchdog.WatchdogTask);
                }
            }
        }

        public bool Wait(ToolTask toolTask, uint timeout)
        {
            // The grouping must match StartWatchDog. The general watchdog must already exist, as
            // it is created only by StartWatchDog or StartWatchDogToolCreate. Without a training
            // watchdog nothing was started, so there is nothing to wait for.
            switch (toolTask)
            {
                case ToolTask.CalcMaxBuffSize:
                case ToolTask.Processing:
                    return _generalWatchdog.Wait(timeout);
                case ToolTask.LabelCheck:
                case ToolTask.Training:
                    return _trainWatchdog?.Wait(timeout) ?? true;
                default:
                    throw new RuntimeException("invalid tool task");
            }
        }

        /// <summary>
        /// Unlike the timed version, this removes every task in the copy, including older tasks
        /// that a watchdog has already replaced. Without a general watchdog, it relies on
        /// StartWatchDogToolCreate and that watchdog's own untimed Wait.
        /// </summary>
        public void Wait()
        {
            if (_generalWatchdog == null)
            {
                StartWatchDogToolCreate();
                _generalWatchdog.Wait();
                return;
            }

            Task[] tasks;
            lock (_watchdogPoolMutex)
                tasks = _watchdogTaskPool.ToArray();

            try
            {
                // The untimed wait blocks until every pooled task has finished, then removes them
                // from the pool even if one of them threw.
                Task.WaitAll(tasks);
            }
            catch (System.AggregateException e)
            {
                // Only the first inner exception is rethrown; errors from any other tasks in the
                // same WaitAll are dropped.
                throw e.InnerException;
            }
            finally
            {
                ParametersBase.Invalidate();
                lock (_watchdogPoolMutex)
                    foreach (var task in tasks)
                        _watchdogTaskPool.Remove(task);
            }
        }

        /// <summary>
        /// Untimed counterpart of Wait(ToolTask, uint), with the same grouping. For the training
        /// group with no watchdog yet, it returns at once.
        /// </summary>
        public void Wait(ToolTask toolTask)
        {
            switch (toolTask)
            {
                case ToolTask.CalcMaxBuffSize:
                case ToolTask.Processing:
                    _generalWatchdog.Wait();
                    break;
                case ToolTask.LabelCheck:
                case ToolTask.Training:
                    _trainWatchdog?.Wait();
                    break;
                default:
                    throw new RuntimeException("invalid tool task");
            }
        }

        /// <summary>
        /// One ToolStatus is created in the constructor and kept for the tool's life. Methods that
        /// change library state call Invalidate on it.
        /// </summary>
        public ToolStatus Status { get; private set; }
        IStatus ITool.Status { get { return Status; } }

        /// <summary>
        /// Raised by ToolProgress after each Progress notification for a standard tool, whether or
        /// not new loss data was appended.
        /// </summary>
        public event System.EventHandler LossGraphUpdated;


        /// <summary>
        /// The watchdogs raise "Progress" by name on this tool, and ToolProgress listens for that
        /// name to refresh its own properties.
        /// </summary>
        public ToolProgress Progress { get; set; }

        IProgress ITool.Progress { get { return Progress; } }
        IProgress IToolPillObservable.Progress { get { return Progress; } }

        /// <summary>
        /// Optional. When set, each training watchdog pass reports Progress to it and waits for the
        /// report to finish.
        /// </summary>
        public IReportTrainingProgress TrainingProgressReporter { get; set; }

        /// <summary>
        /// Asks the library to stop the tool's work and invalidates Status with false, where most
        /// calls pass true. The workspace stream list is also refreshed. Running watchdogs see the
        /// task end on their next pass.
        /// </summary>
        public void Interrupt()
        {
            LibraryAccess.Interrupt(Stream.Workspace.UniqueName, Stream.Name, _name);
            Status.Invalidate(false);
            Stream.Workspace.Streams.Invalidate();
        }

        /// <summary>
        /// Moves the tool under newParent, or to the top level when it is null; the current parent
        /// returns at once. The library move, the change of list membership and the new region of
        /// interest all happen under the stream tool-list mutex. Notifications follow after the
        /// lock is released.
        /// </summary>
        public void Move(ITool newParent)
        {
            if (Parent == newParent)
                return;

            ToolList old = Parent == null ? Stream.Tools : Parent.Children;
            ToolList @new = (newParent == null) ? Stream.Tools : ((Tool)newParent).Children;

            lock (Stream.Tools.Mutex)
            {
                // The library move runs before either list changes, so if it throws the local
                // lists stay as they were. An empty parent name places the tool at the top level.
                LibraryAccess.MoveTool(Stream.Workspace.UniqueName, Stream.Name, _name, newParent == null ? "" : newParent.Name);

                old.list.Remove(this);
                @new.list.Add(this);

                // Uses the same parent-based choice as the constructor, so the region type always
                // matches the new parent's kind.
                if (newParent == null)
                    RegionOfInterest = new ManualRegionOfInterest(LibraryAccess, this);
                else if (newParent is IRedTool)
                    RegionOfInterest = new RedRegionOfInterest(LibraryAccess, this);
                else if (newParent is IBlueTool)
                    RegionOfInterest = new BlueRegionOfInterest(LibraryAccess, this);
                else if (newParent is IGreenTool)
                    RegionOfInterest = new GreenRegionOfInterest(LibraryAccess, this);

                old.Invalidate();
                @new.Invalidate();
            }

            RaisePropertyChanged("RegionOfInterest");

            // The lists are invalidated again and their events raised after the lock is released,
            // so handlers run without holding it.
            old.Invalidate();
            old.RaiseCollectionChanged();
            @new.Invalidate();
            @new.RaiseCollectionChanged();

            // Parent is changed only after the lists and the region have been updated.
            // ParametersBase then signals "roi", so region parameter bindings refresh.
            Parent = newParent as Tool;
            ParametersBase.SignalChanged("roi");

            Stream.SignalModified();
        }

        /// <summary>
        /// The library creates the copy next to this tool. The owning list is invalidated so its
        /// indexer can find cloneName, and the clone returned is the object held in that list.
        /// </summary>
        public ITool Clone(string cloneName)
        {
            LibraryAccess.CloneTool(Stream.Workspace.UniqueName, Stream.Name, _name, cloneName);

            Stream.Tools.Invalidate();
            Tool clone = Parent == null ? Stream.Tools[cloneName] : Parent.Children[cloneName];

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

            return clone;
        }

        /// <summary>
        /// The getter reads the mask from the library on every access. The setter stores it,
        /// signals every database view with null keys, and raises Modified.
        /// </summary>
        public IImage Mask
        {
            get
            {
                return LibraryAccess.RoiGetMask(Stream.Workspace.UniqueName, Stream.Name, _name);
            }
            set
            {
                LibraryAccess.RoiSetMask(Stream.Workspace.UniqueName, Stream.Name, Name, value);
                Database.SignalChanged(null, true);
                SignalModified(false);
            }
        }

        /// <summary>
        /// Returns the library's export of this tool as an in-memory stream; ExportToFile writes
        /// the same export to a path.
        /// </summary>
        public System.IO.Stream Export()
        {
            return Stream.Workspace.LibraryAccess.ExportToolToMemory(Stream.Workspace.UniqueName, Stream.Name, Name);
        }

        public void ExportToFile(string fileName)
        {
            Stream.Workspace.LibraryAccess.ExportToolToFile(Stream.Workspace.UniqueName, Stream.Name, Name, fileName);
        }

        /// <summary>
        /// Passes the stream to the library for this tool and reads the first result element
        /// anywhere in the XML reply. Only the exact text 1 gives true; 0, any other text, or no
        /// result element gives false.
        /// </summary>
        public bool ValidateTool(System.IO.Stream stream)
        {
            var result = Stream.Workspace.LibraryAccess.ValidateTool(Stream.Workspace.UniqueName, Stream.Name, Name, stream);

            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(result);
            var resultNode = doc.SelectSingleNode("//result");

            return resultNode?.InnerText == "1";
        }

        /// <summary>
        /// After the library loads the tool, the core type is read back and assigned through the
        /// Type setter, and ObjectID is renewed so that consumers see a new tool. Then parameters
        /// are announced, labels are updated, Green standard tags are refreshed, every view is
        /// cleared in both modes, and a creation watchdog starts if the tool is busy.
        /// </summary>
        public void Import(System.IO.Stream str)
        {
            LibraryAccess.ImportToolFromMemory(Stream.Workspace.UniqueName, Stream.Name, Name, str);

            // Assigning Type calls SetType, which writes the same core type and training
            // parameters back. For RedProductVariant, it also updates the database and starts a
            // processing watchdog.
            Type = GetCoreType();
            _objectId = System.Guid.NewGuid();

            ParametersBase.SignalChanged(""); // need to alert the UI that the tool parameters may have changed
            RaisePropertyChanged("Parameters");
            RaisePropertyChanged("ParametersBase");

            Database.UpdateLabels(true, true);

            if (Type == ToolType.GreenStandard)
                Database.UpdateLabeledTags();

            Database.ClearViews("all", ClearViewMode.Both);

            StartWatchDogToolCreate();
        }

        /// <summary>
        /// Follows the same steps as Import, but loads from a file path and updates labels and
        /// views before raising the parameter notifications.
        /// </summary>
        public void ImportFromFile(string fileName)
        {
            LibraryAccess.ImportToolFromFile(Stream.Workspace.UniqueName, Stream.Name, Name, fileName);

            Type = GetCoreType();
            _objectId = System.Guid.NewGuid();

            Database.UpdateLabels(true, true);

            if (Type == ToolType.GreenStandard)
                Database.UpdateLabeledTags();

            Database.ClearViews("all", ClearViewMode.Both);

            ParametersBase.SignalChanged(""); // need to alert the UI that the tool parameters may have changed
            RaisePropertyChanged("Parameters");
            RaisePropertyChanged("ParametersBase");

            StartWatchDogToolCreate();
        }

        /// <summary>
        /// Training-artifact export and import are plain library calls; neither changes status or
        /// raises notifications.
        /// </summary>
        public System.IO.Stream ExportTrainingArtifact()
        {
            return Stream.Workspace.LibraryAccess.ExportTrainingArtifactToMemory(Stream.Workspace.UniqueName, Stream.Name, Name);
        }

        public void ImportTrainingArtifact(System.IO.Stream stream)
        {
            Stream.Workspace.LibraryAccess.ImportTrainingArtifactFromMemory(Stream.Workspace.UniqueName, Stream.Name, Name, stream);
        }

        /// <summary>
        /// Passes a named command and its parameters to the library for this tool and returns the
        /// reply string. ExecCommandGetByte returns the reply as raw bytes instead.
        /// </summary>
        public string ExecCommand(string commandName, string parameters)
        {
            return Stream.Workspace.LibraryAccess.ToolExecCommand(Stream.Workspace.UniqueName, Stream.Name, Name, commandName, parameters);
        }
        public byte[] ExecCommandGetByte(string commandName, string parameters)
        {
            return Stream.Workspace.LibraryAccess.ToolExecCommandGetByte(Stream.Workspace.UniqueName, Stream.Name, Name, commandName, parameters);
        }
        /// <summary>
        /// Set by the constructor and by Move, according to the parent's kind.
        /// </summary>
        public IRegionOfInterest RegionOfInterest { get; private set; }
        BeldeVia.IRegionOfInterest BeldeVia.ITool.RegionOfInterest { get { return RegionOfInterest; } }


        /// <summary>
        /// Set by subclasses. Parameters and the explicit interface views cast it with as, so a
        /// parameter object that lacks one of those interfaces shows up as null there.
        /// </summary>
        public Parameters ParametersBase { get; protected set; }
        public IToolParameters Parameters { get { return ParametersBase as IToolParameters; } }
        BeldeVia.IToolParameters BeldeVia.ITool.Parameters { get { return ParametersBase as BeldeVia.IToolParameters; } }

        public ToolDatabase Database { get; protected set; }
        IToolDatabase ITool.Database { get { return Database; } }

        /// <summary>
        /// Equal names return at once. A GreenStandard tool whose Status is ready rejects class
        /// edits with InvalidOperationException. After the rename, every view key from
        /// Database.List with empty filters is signalled, then a class-name event carries the old
        /// and new names.
        /// </summary>
        public void RenameClass(string className, string newClassName)
        {
            if (className == newClassName)
                return;

            if (Status.IsReady && _type == ToolType.GreenStandard)
                throw new InvalidOperationException(Resources.ClassCannotBeEdited);

            Stream.Workspace.LibraryAccess.RenameClass(Stream.Workspace.UniqueName, Stream.Name, Name, className, newClassName);

            Status.Invalidate(true);
            Database.SignalChanged(Database.List("", "", true).Cast<ViewKey>().ToList(), true);
            Database.SignalClassNameChanged(new ClassNameChangedEventArgs() { OldClassName = className, NewClassName = newClassName });
        }

        /// <summary>
        /// Uses the same readiness guard as RenameClass and signals every listed view, but raises
        /// no class event.
        /// </summary>
        public void RemoveClass(string className)
        {
            if (Status.IsReady && _type == ToolType.GreenStandard)
                throw new InvalidOperationException(Resources.ClassCannotBeEdited);

            Stream.Workspace.LibraryAccess.RemoveClass(Stream.Workspace.UniqueName, Stream.Name, Name, className);

            Status.Invalidate(true);
            Database.SignalChanged(Database.List("", "", true).Cast<ViewKey>().ToList(), true);
        }

        /// <summary>
        /// Has no readiness guard, so colours can change on a ready tool, and Status is not
        /// invalidated. Views are signalled before the colour event.
        /// </summary>
        public void SetClassColor(string className, string color)
        {
            Stream.Workspace.LibraryAccess.SetClassColor(Stream.Workspace.UniqueName, Stream.Name, Name, className, color);

            Database.SignalChanged(Database.List("", "", true).Cast<ViewKey>().ToList(), true);
            Database.SignalClassColorChanged(new ClassColorChangedEventArgs() { ClassName = className, NewClassColor = color });
        }

        /// <summary>
        /// Created in the constructor. Move adds and removes tools through its list and through the
        /// stream's top-level list.
        /// </summary>
        public ToolList Children { get; private set; }
        IToolList ITool.Children { get { return Children; } }
        IToolList<BeldeVia.ITool> BeldeVia.ITool.Children { get { return Children; } }


        IStatus IToolPillObservable.Status { get { return Status; } }

        /// <summary>
        /// Enum name of the client-side Type, which can be a product-variant type.
        /// </summary>
        public string TypeStr
        {
            get { return Type.ToString(); }
        }

        public RecentFiltersQueue RecentFilters { get; }

        /// <summary>
        /// Holds the client-side type, which may be a product-variant type while the library's core
        /// type is standard. SetType assigns it only after its library writes succeed.
        /// </summary>
        protected ToolType _type;
        protected System.Guid _objectId;
        private string _name;
        #endregion | PROPERTIES |

        /// <summary>
        /// For real-time data, requests entries starting from the last cached index; otherwise it
        /// requests from index 0. Each data element under the first loss_graph_data element becomes
        /// one entry. An empty reply, or a reply without that element, gives an empty list.
        /// </summary>
        public IList<ILossGraphData> GetLossGraphData(bool isRealTime)
        {
            // the next loss graph index to fetch 
            uint indexNextLossGraph = 0;
            // Example: if the cached entries end at index 42, 42 is sent; an empty cache sends 0.
            if (isRealTime)
            {
                // for the realtime set we basically always fetch the next batch after the last item we have in the cache for the running training
                indexNextLossGraph = ListRealtimeLossGraph.Count == 0 ? 0 : ListRealtimeLossGraph.Last().Index;
            }

            // request the loss graph data from the server, using the index as a parameter for getting all data only after that index
            var response = LibraryAccess.GetLossGraphData(Stream.Workspace.UniqueName, Stream.Name, Name, isRealTime, indexNextLossGraph);

            // A null or empty reply gives an empty list, not an XML parse error.
            if (string.IsNullOrEmpty(response))
                return new List<ILossGraphData>();

            // now parse the response and create our loss graph data items
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(response);

            // The first loss_graph_data element anywhere in the reply is used, and only its direct
            // data children are read.
            XmlNode lossGraphdataNode = doc.SelectSingleNode("//loss_graph_data");
            if (lossGraphdataNode == null)
                return new List<ILossGraphData>();

            var nodes = lossGraphdataNode.SelectNodes("data");
            var lossGraphDataList = new List<ILossGraphData>();

            foreach (XmlElement data in nodes)
            {
                // A failed TryParse leaves 0, so an element with a missing or non-numeric idx or
                // elapsed_time still yields an entry with that field set to 0.
                uint.TryParse(data.GetAttribute("idx"), out var index);
                int.TryParse(data.GetAttribute("elapsed_time"), out var elapsedTime);

                // The invariant culture and NumberStyles.Any make "0.125" parse as 0.125 under any
                // system locale; text that does not parse gives 0.
                double.TryParse(data.GetAttribute("min_loss"), System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture,
                    out var minLoss);

                double.TryParse(data.GetAttribute("current_loss"), System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture, out var currentLoss);

                double.TryParse(data.GetAttribute("min_epoch"), System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture, out var minEpoch);

                double.TryParse(data.GetAttribute("current_epoch"), System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture, out var currentEpoch);

                lossGraphDataList.Add(new LossGraphData()
                {
                    Index = index,
                    ElapsedTime = elapsedTime,
                    MinLoss = minLoss,
                    CurrentLoss = currentLoss,
                    MinEpoch = minEpoch,
                    CurrentEpoch = currentEpoch
                });
            }

            return lossGraphDataList;
        }

        /// <summary>
        /// Restoring and clearing the backup loss graph are plain library calls; neither touches
        /// ListRealtimeLossGraph.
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
        /// Cache of real-time loss entries in index order. ToolProgress creates it when it is null,
        /// locks on the list object, and appends through a cast to List, so any assigned value must
        /// be a List of ILossGraphData.
        /// </summary>
        public IList<ILossGraphData> ListRealtimeLossGraph { get; set; }

        /// <summary>
        /// Reports the progress of whichever task is busy. It finds this tool in the stream's
        /// cached tool list and picks the task whose id matches the current ToolTask. Progress
        /// fields are strings parsed with the invariant culture; missing data gives 0, an empty
        /// string or a zero TimeSpan.
        /// </summary>
        internal class ToolProgress : IProgress, INotifyPropertyChanged
        {
            private readonly ToolStatus _status;

            internal ToolProgress(ToolStatus status)
            {
                _status = status;

                var tool = _status.tool;
                // Created here when absent, so the lock and the Last() calls in the handler below
                // always have a list.
                if (tool.ListRealtimeLossGraph == null)
                    tool.ListRealtimeLossGraph = new List<ILossGraphData>();

                // Runs on the thread that raised Progress, which for the watchdogs is their
                // background task thread. Property names other than Progress are ignored.
                status.tool.PropertyChanged += (o, e) =>
                {
                    if (e.PropertyName != nameof(Progress)) return;

                    // Status is refreshed before the re-raised getters read busy flags and task
                    // data again.
                    status.Invalidate(true);

                    // invalidate the training progress bar in pill view as well
                    RaisePropertyChanged(nameof(Value));
                    RaisePropertyChanged(nameof(Description));
                    RaisePropertyChanged(nameof(DisplayedDescription));
                    RaisePropertyChanged(nameof(ETA));
                    RaisePropertyChanged(nameof(FuzzyETA));
                    RaisePropertyChanged(nameof(ElapsedTime));
                    RaisePropertyChanged(nameof(MinLoss));
                    RaisePropertyChanged(nameof(MinEpoch));
                    RaisePropertyChanged(nameof(CurrentLoss));
                    RaisePropertyChanged(nameof(CurrentEpoch));

                    // everything below here happens only for standard trainings, since for product variant trainings we have no loss graph to update
                    if (!tool.Type.IsStandard()) return;

                    // Both watchdogs (training and general) raise Progress on their own threads: one at a time
                    // reads the last cached index and appends, or Last() meets a list being resized.
                    lock (tool.ListRealtimeLossGraph)
                    {
                        // The request and the append use the same cached state because both happen
                        // under this lock.
                        var newLossData = tool.GetLossGraphData(true);
                        if (newLossData != null && newLossData.Count != 0)
                        {
                            var lastIndex = newLossData.Last().Index;

                            var lastRealTimeIndex = tool.ListRealtimeLossGraph.Count == 0 ? 0 : tool.ListRealtimeLossGraph.Last().Index;
                            // Data is appended only when the reply extends past the cached last
                            // index. Example: if the cache ends at 10 and the reply ends at 15,
                            // the reply is appended; if the reply ends at 10, nothing changes.
                            if (lastRealTimeIndex < lastIndex)
                            {
                                // Compares the cached last index from before this append with
                                // CountEpochs. Example: with CountEpochs 50, a cache ending at 50
                                // and a reply ending at 52 sets TrainingStatus to Stop. It is set
                                // only once, because of the inequality check.
                                if (tool.Type.IsStandard() && (tool.ParametersBase as IToolParametersStandard).CountEpochs <= lastRealTimeIndex &&
                                    tool.TrainingStatus != ToolTrainingStatus.Stop)
                                    tool.TrainingStatus = ToolTrainingStatus.Stop;

                                ((List<ILossGraphData>)tool.ListRealtimeLossGraph).AddRange(newLossData);
                            }
                        }
                    }

                    // Raised outside the lock on every standard-tool Progress notification, even
                    // when nothing was appended.
                    tool.LossGraphUpdated?.Invoke(this, System.EventArgs.Empty);
                };
            }

            /// <summary>
            /// Reads the four busy flags again on each call. Two getters read one after the other
            /// can therefore describe different tasks if a task finishes in between.
            /// </summary>
            private ToolTask CurrentTask()
            {
                if (_status.Training.IsBusy)
                    return ToolTask.Training;
                if (_status.Processing.IsBusy)
                    return ToolTask.Processing;
                if (_status.LabelCheck.IsBusy)
                    return ToolTask.LabelCheck;
                if (_status.CalcMaxBuffSize.IsBusy)
                    return ToolTask.CalcMaxBuffSize;
                // When nothing is busy, ToolTask.None (1000) is returned. The getters compare it
                // with task ids and fall back to their defaults unless some id equals 1000. The
                // order of the checks sets priority when several tasks are busy.
                return ToolTask.None;
            }

            /// <summary>
            /// Returns the progress value of the first task whose id matches the current task,
            /// parsed as an invariant-culture double; empty text gives 0.
            /// </summary>
            public double Value
            {
                get
                {
                    var currentTask = CurrentTask();
                    var tasks = _status.tool.Stream.Tools.CachedObj.GetAllTools().FirstOrDefault(t => t.Id == _status.tool.Name)?.Status?.Tasks;

                    if (tasks != null)
                    {
                        foreach (var t in tasks)
                        {
                            string id = t.TaskId;
                            // Task ids are decimal strings compared with the numeric value of
                            // ToolTask. uint.Parse throws on a non-empty id that is not a number.
                            if (t.Progress != null && !string.IsNullOrEmpty(id) && uint.Parse(id) == (uint)currentTask)
                            {
                                var value = t.Progress.Value;
                                return !string.IsNullOrEmpty(value) ? double.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : 0;
                            }
                        }
                    }

                    return 0;
                }
            }

            /// <summary>
            /// Uses the same lookup as Value but returns the task's description, or an empty string
            /// when none matches.
            /// </summary>
            public string Description
            {
                get
                {
                    var currentTask = CurrentTask();
                    var tasks = _status.tool.Stream.Tools.CachedObj.GetAllTools().FirstOrDefault(t => t.Id == _status.tool.Name)?.Status?.Tasks;

                    if (tasks != null)
                    {
                        foreach (var t in tasks)
                        {
                            string id = t.TaskId;
                            if (t.Progress != null && !string.IsNullOrEmpty(id) && uint.Parse(id) == (uint)currentTask)
                            {
                                return t.Progress.Description ?? "";
                            }
                        }
                    }

                    return "";
                }
            }

            /// <summary>
            /// Returns Description unchanged except while a product-variant tool is training or
            /// processing. In that case it adds a tag saying which product sets the running work
            /// concerns.
            /// </summary>
            public string DisplayedDescription
            {
                get
                {
                    var tool = _status.tool;
                    var tmpDescription = Description;
                    if (string.IsNullOrEmpty(tmpDescription)) return "";

                    var isTraining = _status.Training.IsBusy;
                    var isProcessing = _status.Processing.IsBusy;

                    // if we're in training or processing, we need to prefix with what type of data we're training/processing
                    if (!(isTraining || isProcessing) || (tool.Type != ToolType.GreenProductVariant && tool.Type != ToolType.RedProductVariant))
                        return Description;

                    // These casts rely on the two product-variant tool types implementing the
                    // product-variant parameter and tool interfaces.
                    var productVariantParam = (IProductVariantParameters)tool.ParametersBase;
                    var pvt = (ProductVariantTrainer)((IProductVariantTool)tool).ProductVariantTrainer;

                    // With product knowledge set, the tag names the product set. Otherwise it
                    // lists product sets, comma-joined: those for defect training while training,
                    // and the trained ones while processing. Example: processing with trained sets
                    // A and B gives "[Defect - A,B] " followed by the description.
                    var tag = productVariantParam.ProductKnowledge
                        ? $"[Product - {productVariantParam.ProductSet}]"
                        : isTraining
                            ? $"[Defect - {string.Join(",", pvt.GetProductSetsForDefectKnowledgeTrain())}]"
                            : $"[Defect - {string.Join(",", pvt.GetTrainedProductSets())}]";
                    return $"{tag} {Description}";
                }
            }

            /// <summary>
            /// Parses the task's eta string as hours:minutes:seconds. Example: "1:30:05" gives 1
            /// hour 30 minutes 5 seconds. The text +infinity gives TimeSpan.MaxValue, and an empty
            /// string or no matching task gives zero.
            /// </summary>
            public System.TimeSpan ETA
            {
                get
                {
                    var currentTask = CurrentTask();
                    var tasks = _status.tool.Stream.Tools.CachedObj.GetAllTools().FirstOrDefault(t => t.Id == _status.tool.Name)?.Status?.Tasks;

                    if (tasks != null)
                    {
                        foreach (var t in tasks)
                        {
                            string id = t.TaskId;
                            if (t.Progress != null && !string.IsNullOrEmpty(id) && uint.Parse(id) == (uint)currentTask)
                            {
                                var eta = t.Progress.Eta;
                                if (string.IsNullOrEmpty(eta))
                                    return new System.TimeSpan();

                                if (eta == @"+infinity")
                                    return System.TimeSpan.MaxValue;

                                var components = eta.Split(':');
                                // The hours part may be 24 or more. Example: "30:00:00" gives a
                                // TimeSpan of 1 day 6 hours.
                                return new System.TimeSpan(int.Parse(components[0]), int.Parse(components[1]), int.Parse(components[2]));
                            }
                        }
                    }

                    return new System.TimeSpan();
                }
            }

            /// <summary>
            /// Turns ETA into one number and one unit word using a two-placeholder resource format.
            /// TimeSpan.MaxValue shows the estimating text instead.
            /// </summary>
            public string FuzzyETA
            {
                get
                {
                    var eta = ETA;

                    if (eta == System.TimeSpan.MaxValue)
                        return Resources.EstimatingTimeRemaining;

                    string format = Resources._01Remaining;

                    // Example: 2.6 total hours prints "3" (N0 rounds) with the plural hours word.
                    // 0:45:10 prints 45 minutes. 0:00:01 prints 1 with the singular second word,
                    // and a zero ETA prints 0 seconds.
                    if (eta.TotalHours >= 1)
                        return string.Format(format, eta.TotalHours.ToString("N0"), eta.TotalHours != 1 ? Resources.Hours : Resources.Hour);
                    else if (eta.Minutes > 0)
                        return string.Format(format, eta.Minutes, eta.Minutes != 1 ? Resources.Minutes : Resources.Minute);
                    else
                        return string.Format(format, eta.Seconds, eta.Seconds != 1 ? Resources.Seconds : Resources.Second);
                }
            }

            /// <summary>
            /// Reported only while training is the current task; otherwise 0. The value is parsed
            /// as an invariant-culture integer.
            /// </summary>
            public int ElapsedTime
            {
                get
                {
                    var currentTask = CurrentTask();
                    if (currentTask != ToolTask.Training)
                        return 0;

                    var tasks = _status.tool.Stream.Tools.CachedObj.GetAllTools().FirstOrDefault(t => t.Id == _status.tool.Name)?.Status?.Tasks;

                    if (tasks != null)
                    {
                        foreach (var t in tasks)
                        {
                            string id = t.TaskId;
                            if (t.Progress != null && !string.IsNullOrEmpty(id) && uint.Parse(id) == (uint)currentTask)
                            {
                                var value = t.Progress.ElapsedTime;
                                return !string.IsNullOrEmpty(value) ? int.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : 0;
                            }
                        }
                    }

                    return 0;
                }
            }

            /// <summary>
            /// Like ElapsedTime, this gives 0 unless training is the current task. The value is
            /// parsed as an invariant-culture double.
            /// </summary>
            public double MinLoss
            {
                get
                {
                    var currentTask = CurrentTask();
                    if (currentTask != ToolTask.Training)
                        return 0;

                    var tasks = _status.tool.Stream.Tools.CachedObj.GetAllTools().FirstOrDefault(t => t.Id == _status.tool.Name)?.Status?.Tasks;

                    if (tasks != null)
                    {
                        foreach (var t in tasks)
                        {
                            string id = t.TaskId;
                            if (t.Progress != null && !string.IsNullOrEmpty(id) && uint.Parse(id) == (uint)currentTask)
                            {
                                var value = t.Progress.MinLoss;
                                return !string.IsNullOrEmpty(value) ? double.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : 0;
                            }
                        }
                    }

                    return 0;
                }
            }

            /// <summary>
            /// Minimum-epoch counterpart of MinLoss, with the same training-only lookup.
            /// </summary>
            public double MinEpoch
            {
                get
                {
                    var currentTask = CurrentTask();
                    if (currentTask != ToolTask.Training)
                        return 0;

                    var tasks = _status.tool.Stream.Tools.CachedObj.GetAllTools().FirstOrDefault(t => t.Id == _status.tool.Name)?.Status?.Tasks;

                    if (tasks != null)
                    {
                        foreach (var t in tasks)
                        {
                            string id = t.TaskId;
                            if (t.Progress != null && !string.IsNullOrEmpty(id) && uint.Parse(id) == (uint)currentTask)
                            {
                                var value = t.Progress.MinEpoch;
                                return !string.IsNullOrEmpty(value) ? double.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : 0;
                            }
                        }
                    }

                    return 0;
                }
            }

            /// <summary>
            /// Current loss of the training task, 0 outside training.
            /// </summary>
            public double CurrentLoss
            {
                get
                {
                    var currentTask = CurrentTask();
                    if (currentTask != ToolTask.Training)
                        return 0;

                    var tasks = _status.tool.Stream.Tools.CachedObj.GetAllTools().FirstOrDefault(t => t.Id == _status.tool.Name)?.Status?.Tasks;

                    if (tasks != null)
                    {
                        foreach (var t in tasks)
                        {
                            string id = t.TaskId;
                            if (t.Progress != null && !string.IsNullOrEmpty(id) && uint.Parse(id) == (uint)currentTask)
                            {
                                var value = t.Progress.CurrentLoss;
                                return !string.IsNullOrEmpty(value) ? double.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : 0;
                            }
                        }
                    }

                    return 0;
                }
            }

            /// <summary>
            /// Current epoch of the training task, 0 outside training.
            /// </summary>
            public double CurrentEpoch
            {
                get
                {
                    var currentTask = CurrentTask();
                    if (currentTask != ToolTask.Training)
                        return 0;

                    var tasks = _status.tool.Stream.Tools.CachedObj.GetAllTools().FirstOrDefault(t => t.Id == _status.tool.Name)?.Status?.Tasks;

                    if (tasks != null)
                    {
                        foreach (var t in tasks)
                        {
                            string id = t.TaskId;
                            if (t.Progress != null && !string.IsNullOrEmpty(id) && uint.Parse(id) == (uint)currentTask)
                            {
                                var value = t.Progress.CurrentEpoch;
                                return !string.IsNullOrEmpty(value) ? double.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : 0;
                            }
                        }
                    }

                    return 0;
                }
            }


            /// <summary>
            /// Raises ToolProgress's own event, which is separate from the tool's PropertyChanged
            /// that the constructor subscribes to.
            /// </summary>
            private void RaisePropertyChanged(string prop)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
            }

            public event PropertyChangedEventHandler PropertyChanged;
        }

        /// <summary>
        /// CallerMemberName supplies the calling member's name when no name is passed. Most calls
        /// here pass names explicitly, such as Progress, which ToolProgress listens for.
        /// </summary>
        internal void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string prop = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region | CLOSE |

        /// <summary>
        /// Lets handlers veto closing by setting Cancel. Returns true when nobody subscribes or no
        /// handler cancels. It does not call Close itself.
        /// </summary>
        internal bool SignalClosing()
        {
            ClosingEventArgs e = new ClosingEventArgs();

            if (Closing != null)
                Closing(this, e);

            return !e.Cancel;
        }

        public event ToolClosingEventHandler Closing;

        /// <summary>
        /// Has the library update the tool's parameters. RedLegacy tools also clear their views and
        /// reload labels. Then change notifications are raised for the parameters, their list,
        /// RegionOfInterest, each public property of the parameter object, and UpdateAvailable.
        /// </summary>
        public void Update()
        {
            LibraryAccess.UpdateParameters(Stream.Workspace.UniqueName, Stream.Name, Name);

            if (Type == ToolType.RedLegacy)
            {
                Database.ClearViews("", ClearViewMode.Both);
                Database.UpdateLabels(true, true);
            }
            ParametersBase.SignalChanged("");
            ParametersBase.RaisePropertyChanged("List");

            RaisePropertyChanged("RegionOfInterest");

            // Reflection over the runtime type of the parameter object raises one notification for
            // each of its public properties, including those declared by subclasses.
            var propertys = ParametersBase?.GetType().GetProperties();
            if (propertys != null)
            {
                foreach (var prop in propertys)
                {
                    ParametersBase.RaisePropertyChanged(prop.Name);
                }
            }

            RaisePropertyChanged("UpdateAvailable");
        }

        /// <summary>
        /// True when either the tool's or the region's parameters report true. bool.Parse ignores
        /// case but throws on any other text, including an empty string.
        /// </summary>
        public bool UpdateAvailable =>
            bool.Parse(ParametersBase["update_available"])
            || bool.Parse(RegionOfInterest.Parameters["update_available"]);

        /// <summary>
        /// Sets _isClosing under the pool mutex so no new watchdog task can start, interrupts busy
        /// work, waits for every pooled task and empties the pool. Any error from the wait is
        /// swallowed. At the end, Closed alone keeps watchdogs from starting until Open is called.
        /// </summary>
        internal void Close()
        {
            lock (_watchdogPoolMutex)
            {
                _isClosing = true;
            }
            // Interrupting first lets running library jobs end, so the waits in the watchdog tasks
            // can return and WaitAll below can finish.
            if (Status.IsBusy)
            {
                Interrupt();
            }


            try
            {
                try
                {
                    // The pool is read without its mutex here. With _isClosing already set,
                    // Watchdog.Start adds nothing more.
                    if (_watchdogTaskPool.Any())
                        Task.WaitAll(_watchdogTaskPool.ToArray());
                }
                catch (System.AggregateException e)
                {
                    // The rethrown inner exception is caught by the outer empty catch, so errors
                    // from waiting never leave Close.
                    throw e.InnerException;
                }
                finally
                {
                    _watchdogTaskPool.Clear();
                }
            }
            catch
            {
            } // ignore

            Closed = true;
            _isClosing = false;
        }

        #endregion | CLOSE |

        /// <summary>
        /// Always makes sure the general watchdog exists, so the Wait overloads can use it, but
        /// starts a task only when the tool is busy. The task loops on the library's tool-wide wait
        /// until Status is no longer busy. Errors are written to the console, not thrown.
        /// </summary>
        internal void StartWatchDogToolCreate()
        {
            if (_generalWatchdog == null) _generalWatchdog = new Watchdog(this);

            if (!Status.IsBusy)
                return;

            _generalWatchdog.Start(() =>
            {
                try
                {
                    do
                    {
                        LibraryAccess.Wait(Stream.Workspace.UniqueName, Stream.Name, _name, 0);
                        Status.Invalidate(true);
                        RaisePropertyChanged("Progress");

                        // Uses the tool-wide last error message and IsBusy, where StartWatchDog
                        // checks the values for its own task.
                        string message = Status.LastErrorMessage;
                        if (message.Length > 0)
                            throw new RuntimeException(message);
                    }
                    while (Status.IsBusy);
                }
                catch (Exception e)
                {
                    // Catching here means the task always completes normally, so Wait callers
                    // never see these errors.
                    System.Console.WriteLine(@"Exception caught in watchdog: " + e.Message);
                }
                finally
                {
                    LibraryAccess.Wait(Stream.Workspace.UniqueName, Stream.Name, _name, 0);
                    Status.Invalidate(true);
                    RaisePropertyChanged("Progress");

                    // Signals the database with null keys and false, where StartWatchDog passes
                    // true. Ancestors and the image cache are not signalled.
                    if (!_isClosing && !Closed)
                    {
                        Database.SignalChanged(null, false);
                        RaisePropertyChanged("Progress");
                        RaisePropertyChanged("Status");
                        SignalModified(false);
                    }
                }
            });
        }

        #region IToolParameters Members

        IToolParameters ITool.Parameters
        {
            get { return ParametersBase as IToolParameters; }
        }

        BeldeVia.IParameters BeldeVia.ITool.ParametersBase
        {
            get { return ParametersBase; }
        }

        #endregion IToolParameters Members

        #region | Static Members |

        /// <summary>
        /// Maps each supported type to its subclass; any other type throws
        /// InvalidArgumentException. Product-variant types are built directly, with no conversion
        /// step. The object id is renewed after the constructor has already set one.
        /// </summary>
        internal static Tool Create(Stream stream, Tool parent, string name, ToolType type)
        {
            Tool tool = null;

            switch (type)
            {
                case ToolType.Blue:
                case ToolType.BlueRead:
                    tool = new BlueTool(stream, parent, name, type);
                    break;
                case ToolType.RedLegacy:
                case ToolType.RedStandard:
                case ToolType.AnomalyDetection:
                case ToolType.ProductVariant_RedOrder_Dynamic:
                case ToolType.RedProductVariant:
                case ToolType.RedHighDetailQuick:
                    tool = new RedTool(stream, parent, name, type);
                    break;
                case ToolType.GreenLegacy:
                case ToolType.GreenStandard:
                case ToolType.GreenProductVariant:
                case ToolType.GreenHighDetailQuick:
                    tool = new GreenTool(stream, parent, name, type);
                    break;
                default:
                    throw new InvalidArgumentException("unknown tool type");
            }

            tool._objectId = System.Guid.NewGuid();

            return tool;
        }

        #endregion | Static Members |

        #region Import/Export / Training Parameter

        /// <summary>
        /// Called from the constructor. For RedStandard or GreenStandard, it reads the
        /// product-knowledge and input-data-type training parameters from the library. The pairs
        /// true with single, and false with multi, turn the type into the matching product variant.
        /// Example: false with single stays standard. Every other type is returned unchanged.
        /// </summary>
        private ToolType ConvertType(ToolType type)
        {
            if (type == ToolType.RedStandard)
            {
                string pk = Stream.Workspace.LibraryAccess.GetParameter(ProductVariantProductKnowledgeParamPath);
                string idt = Stream.Workspace.LibraryAccess.GetParameter(ProductVariantInputDataTypeParamPath);

                if ((pk == "true" && idt == "single") || (pk == "false" && idt == "multi"))
                {
                    return ToolType.RedProductVariant;
                }
            }
            else if (type == ToolType.GreenStandard)
            {
                string pk = Stream.Workspace.LibraryAccess.GetParameter(ProductVariantProductKnowledgeParamPath);
                string idt = Stream.Workspace.LibraryAccess.GetParameter(ProductVariantInputDataTypeParamPath);

                if ((pk == "true" && idt == "single") || (pk == "false" && idt == "multi"))
                {
                    return ToolType.GreenProductVariant;
                }
            }

            return type;
        }

        /// <summary>
        /// Because of the ProductVariant-Hack, there is a mismatch between the actual tool type for the trainer, and the mirrored tools in the library.
        /// Most of the time, we just query that path directly. In some operations, like import, we have to reset that value.
        /// </summary>
        private ToolType GetCoreType()
        {
            var param_path = "workspaces/" + Stream.Workspace.UniqueName + "/streams/" + Stream.Name + "/tools/" + Name + "/tool_type";
            var hack_type = ToolTypeExt.Parse(Stream.Workspace.LibraryAccess.GetParameter(param_path));

            // Example: a core RedStandard with product knowledge true and input single gives
            // RedProductVariant. A core GreenStandard with false and multi gives
            // GreenProductVariant. Any other core type is returned as parsed.
            if (hack_type == ToolType.RedStandard)
            {
                string pk = Stream.Workspace.LibraryAccess.GetParameter(ProductVariantProductKnowledgeParamPath);
                string idt = Stream.Workspace.LibraryAccess.GetParameter(ProductVariantInputDataTypeParamPath);

                if ((pk == "true" && idt == "single") || (pk == "false" && idt == "multi"))
                {
                    return ToolType.RedProductVariant;
                }
            }
            else if (hack_type == ToolType.GreenStandard)
            {
                string pk = Stream.Workspace.LibraryAccess.GetParameter(ProductVariantProductKnowledgeParamPath);
                string idt = Stream.Workspace.LibraryAccess.GetParameter(ProductVariantInputDataTypeParamPath);

                if ((pk == "true" && idt == "single") || (pk == "false" && idt == "multi"))
                {
                    return ToolType.GreenProductVariant;
                }
            }

            return hack_type;
        }

        /// <summary>
        /// hand the requested type directly to the library.
        /// </summary>
        protected void SetCoreType(ToolType type)
        {
            var param_path = "workspaces/" + Stream.Workspace.UniqueName + "/streams/" + Stream.Name + "/tools/" + Name + "/tool_type";

            // ToolTypeExt.ToLibraryName gives the string the library stores, which GetCoreType
            // reads back with ToolTypeExt.Parse.
            Stream.Workspace.LibraryAccess.SetParameter(param_path, ToolTypeExt.ToLibraryName(type));
        }

        /// <summary>
        /// Gives ParametersBase the parameters of the tool's type; the constructors and a type change call it.
        /// </summary>
        protected virtual void ChooseParameters()
        {
        }

        /// <summary>
        /// Sends standard and product-variant types to conversions that write both the core type
        /// and the training parameters. ProductVariant_RedOrder_Dynamic first clears the database
        /// train flag for "bad and trained"; every other type writes only the core type. _type is
        /// assigned last, so if a library call throws it keeps its old value.
        /// </summary>
        protected void SetType(ToolType type)
        {
            if (type == ToolType.RedProductVariant)
            {
                ConvertToRedProductVariant();
            }
            else if (type == ToolType.GreenProductVariant)
            {
                ConvertToGreenProductVariant();
            }
            else if (type == ToolType.RedStandard)
            {
                ConvertToRedStandard();
            }
            else if (type == ToolType.GreenStandard)
            {
                ConvertToGreenStandard();
            }
            else if (type == ToolType.ProductVariant_RedOrder_Dynamic)
            {
                Database.SetTrainFlag("bad and trained", false);
                SetCoreType(type);
            }
            else
            {
                SetCoreType(type);
            }

            _type = type;
        }

        private void ConvertToRedProductVariant()
        {
            // The library keeps RedStandard as the core type, and the product variant is
            // expressed only through the training parameters (read back by GetCoreType). Only the
            // red conversion refreshes the database and watches the resulting processing.
            SetCoreType(ToolType.RedStandard);
            Stream.Workspace.LibraryAccess.SetParameter(ProductVariantProductKnowledgeParamPath, "true");
            Stream.Workspace.LibraryAccess.SetParameter(ProductVariantInputDataTypeParamPath, "single");
            Stream.Workspace.LibraryAccess.SetParameter(TrainingModeParamPath, "product_variant");
            // Database.Update runs before the watchdog starts. The watchdog's processing finally
            // block then signals the database and its ancestors again.
            Database.Update("", true, true);

            StartWatchDog(null, false, ToolTask.Processing);
        }

        /// <summary>
        /// Writes the pair that ConvertType and GetCoreType recognise as a product variant: product
        /// knowledge true with single input, plus the product_variant training mode.
        /// </summary>
        private void ConvertToGreenProductVariant()
        {
            SetCoreType(ToolType.GreenStandard);
            Stream.Workspace.LibraryAccess.SetParameter(ProductVariantProductKnowledgeParamPath, "true");
            Stream.Workspace.LibraryAccess.SetParameter(ProductVariantInputDataTypeParamPath, "single");
            Stream.Workspace.LibraryAccess.SetParameter(TrainingModeParamPath, "product_variant");
        }

        /// <summary>
        /// Product knowledge false with single input matches neither product-variant pair, so
        /// GetCoreType reads the tool back as RedStandard; the training mode becomes accurate.
        /// </summary>
        private void ConvertToRedStandard()
        {
            SetCoreType(ToolType.RedStandard);
            Stream.Workspace.LibraryAccess.SetParameter(ProductVariantProductKnowledgeParamPath, "false");
            Stream.Workspace.LibraryAccess.SetParameter(ProductVariantInputDataTypeParamPath, "single");
            Stream.Workspace.LibraryAccess.SetParameter(TrainingModeParamPath, "accurate");
        }

        /// <summary>
        /// Green counterpart of ConvertToRedStandard: core type GreenStandard with the same three
        /// parameter values.
        /// </summary>
        private void ConvertToGreenStandard()
        {
            SetCoreType(ToolType.GreenStandard);
            Stream.Workspace.LibraryAccess.SetParameter(ProductVariantProductKnowledgeParamPath, "false");
            Stream.Workspace.LibraryAccess.SetParameter(ProductVariantInputDataTypeParamPath, "single");
            Stream.Workspace.LibraryAccess.SetParameter(TrainingModeParamPath, "accurate");
        }

        /// <summary>
        /// Built from the current Name on every access, so after a rename these paths point at the
        /// new tool name.
        /// </summary>
        private string ProductVariantProductKnowledgeParamPath
        {
            get { return "workspaces/" + Stream.Workspace.UniqueName + "/streams/" + Stream.Name + "/tools/" + Name + "/training_parameters/product_knowledge"; }
        }

        private string ProductVariantInputDataTypeParamPath
        {
            get { return "workspaces/" + Stream.Workspace.UniqueName + "/streams/" + Stream.Name + "/tools/" + Name + "/training_parameters/input_data_type"; }
        }

        private string TrainingModeParamPath
        {
            get { return "workspaces/" + Stream.Workspace.UniqueName + "/streams/" + Stream.Name + "/tools/" + Name + "/training_parameters/training_mode"; }
        }

        #endregion Import/Export / Training Parameter
    }
}
