using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BeldeVia.Properties;

namespace BeldeVia.Training
{
    /// <summary>
    /// Database of one tool. ToolName is the tool's name, so listing, markings and summaries are
    /// scoped to that tool. Every signal also notifies the tool's parameters.
    /// </summary>
    internal class ToolDatabase : Database, IToolDatabase
    {
        #region fields

        protected Tool tool;

        #endregion

        #region constructor

        internal ToolDatabase(Tool tool)
            : base(tool.Stream)
        {
            this.tool = tool;
        }

        #endregion

        #region properties

        public ITool Tool => tool;
        public DatabaseParameters Parameters { get; protected set; }
        IToolDatabaseParameters IToolDatabase.Parameters => Parameters;
        protected override string ToolName => tool.Name;

        #endregion

        #region methods

        /// <summary>
        /// Takes the views specified by the filter from the current training set and replaces the training set by only those views
        /// </summary>
        /// <param name="filter"> the filter specifying which views to use as new training set. An empty filter selects all views</param>
        /// <param name="count">For regression: number of views to select in a random way, less or equal 1: percentage of all views</param>
        public void SelectTrainingSet(string filter, double count)
        {
            libraryAccess.SelectTrainingSet(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter, count);
            // No key list is passed, so listeners get a full refresh.
            SignalChanged();
        }

        /// <summary>
        /// Clears the views specified by the filter. Clearing will usually make the views untrained, unlabeled 
        /// and also remove the defects, detections and/or regions they contain
        /// </summary>
        /// <param name="filter">The filter choosing the views to clear</param>
        /// <param name="choice">Specifies which aspects of the view should be cleared, such as the label, the detections ...</param>
        public void ClearViews(string filter, ClearViewMode choice)
        {
            // Keys are captured before the views are cleared, so listeners hear about the views
            // that matched beforehand.
            var vks = List(filter).Cast<ViewKey>().ToList();
            libraryAccess.ClearViews(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter, (int)choice);
            SignalChanged(vks);
            // Parameters may be null. They are invalidated only after listeners were told.
            Parameters?.Invalidate();
        }

        /// <summary>
        /// Accepts the views specified by the filter. Accepting means the labels and regions will become ground truth, which results in a different marking representation for the user.
        /// </summary>
        /// <param name="filter">The filter choosing the views to accept</param>
        public void AcceptViews(string filter)
        {
            var vks = List(filter).Cast<ViewKey>().ToList();
            libraryAccess.AcceptViews(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter);
            // No SignalChanged call here. The captured keys go to the watchdog process instead.
            tool.StartWatchDogProcess(vks);
            Parameters?.Invalidate();
        }
                   

        /// <summary>
        /// Event that notifies the user, that some tool process is about to start. The event arguments are the list of ViewKeys that might be processed. 
        /// The exact list of view keys to be processed might result from another filter expression, possibly returning less view keys. 
        /// Also the resulting training process might not lead to an actually new tool state (i.e. all processing results stay the same). 
        /// </summary>
        public event BeforeProcessHandler BeforeProcess;
        internal override void SignalChanged(List<ViewKey> vks = null, bool workspaceIsModified = true)
        {
            // Runs for every signal, including deferred ones, because deferral happens only inside
            // the base call. Parameter listeners are told before the base drops the caches.
            Parameters?.SignalChanged("LabeledClass"); 
            Parameters?.SignalChanged("Exclusive");
            base.SignalChanged(vks, workspaceIsModified);
        }
        /// <summary>
        /// Triggers the tool processing (i.e. the training in trainable tool). Triggers the processing for the frames specified by the filter.
        /// </summary>
        /// <param name="filter">Specifies which frames are affected by the operation. Use an empty string to select all.</param>
        /// <param name="async">False means this method will block until the tool process has ended. Otherwise this method will return immediately.</param>
        /// <param name="gpuDevices">specifies which GPUs are used for processing</param>
        public void Process(string filter, bool async, List<int> gpuDevices)
        {
            var vks = List(filter).Cast<ViewKey>().ToList();
            // Handlers run synchronously before the library call and get every view the filter
            // matches. An exception in one stops processing from starting.
            BeforeProcess?.Invoke(vks);
            libraryAccess.ProcessDatabase(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter, Helper.DeviceListToString(gpuDevices));
            // The second argument is true when blocking. In that case the call then waits for
            // PreparingProcess.
            tool.StartWatchDogProcess(null, !async);
            if(!async)
            {
                tool.Wait(ToolTask.PreparingProcess);
            }
        }

        /// <summary>
        /// Renews the RED measure baseline. This will affect only red tools in measure mode.
        /// </summary>
        /// <param name="async">False means this method will block until the tool process has ended. Otherwise this method will return immediately.</param>
        public void RedMeasureBaseline(bool async)
        {
            libraryAccess.RedMeasureBaseline(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name);
            tool.StartWatchDogProcess(null, !async);
            if (!async)
            {
                tool.Wait(ToolTask.PreparingProcess);
            }
        }

        /// <summary>
        /// Updates cached labeled regions and cached process results if cached values are out of date.
        /// </summary>
        /// <param name="async">False means this method will block until the tool process has ended. Otherwise this method will return immediately.</param>
        /// <param name="updateCurrentViews">will update the current views and any processing steps which depend on them</param>
        public void Update(string filter, bool async, bool updateCurrentViews)
        {
            var vks = List(filter).Cast<ViewKey>().ToList();
            libraryAccess.UpdateDatabase(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter);
           
            if (updateCurrentViews)
            {
                tool.StartWatchDogProcess(vks, !async);
                if(!async)
                {
                    tool.Wait(ToolTask.PreparingProcess);
                }
            }
            // Passing false tells listeners without marking the workspace modified. When blocking,
            // this comes after the wait.
            SignalChanged(vks, false);
        }

        /// <summary>
        /// Updates cached labels if cached values are out of date.
        /// </summary>
        /// <param name="async">False means this method will block until the tool process has ended. Otherwise this method will return immediately.</param>
        /// <param name="updateCurrentViews">will update the current views and any processing steps which depend on them</param>
        public void UpdateLabels(bool async, bool updateCurrentViews)
        {
            // An empty filter lists every view of the tool.
            var vks = List("").Cast<ViewKey>().ToList();
            libraryAccess.UpdateDatabaseLabels(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name);

            if (updateCurrentViews)
            {
                tool.StartWatchDogProcess(vks, !async);
                if (!async)
                {
                    tool.Wait(ToolTask.PreparingProcess);
                }
            }
            SignalChanged(vks, false);
        }

        public void UpdateLabeledTags()
        {
            libraryAccess.UpdateLabeledTags(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name);
        }

        /// <summary>
        /// Retrieves an (encoded) image for a certain view from the database
        /// </summary>
        public IImage GetViewImage(ViewKey viewKey, string format, uint width)
        {
            // Passes the tool and the marking's Added value to the image cache. A null cache or a
            // miss falls back to the library.
            return Stream.Workspace.ImageCache?.Get(tool.Stream, viewKey, GetMarking(viewKey).Added, format, width, tool)
                ?? libraryAccess.ToolGetImage(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString(), format, width);
        }
        
        /// <summary>
        /// Retrieves an image overlay for the frame, search space and origin of a certain view. 
        /// The overlay does not (yet) include regions or decisions. 
        /// </summary>
        [Obsolete("will be removed in next release")]
        public IImage GetOverlayImage(ViewKey viewKey, string options, uint width)
        {
            return libraryAccess.ToolGetOverlay(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString(), width, options);
        }

        /// <summary>
        /// Set the TrainFlag of views
        /// </summary>
        /// <param name="filter">selects the views for which the flag shall be set</param>
        /// <param name="train">TrainFlag to set</param>
        public void SetTrainFlag(string filter, TrainingFlagMode train)
        {
            // Only TrainInTrainingSet sets the flag; every other mode clears it.
            SetTrainFlag(filter, train == TrainingFlagMode.TrainInTrainingSet);
        }

        /// <summary>
        /// Set the TrainFlag of views
        /// </summary>
        /// <param name="filter">selects the views for which the flag shall be set</param>
        /// <param name="train">TrainFlag to set</param>
        public void SetTrainFlag(string filter, bool train)
        {
            var vks = List(filter).Cast<ViewKey>().ToList();
            libraryAccess.SetViewTrain(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter, train ? 1 : 0);
            SignalChanged(vks);
        }

        /// <summary>
        /// Checks candidate views and narrows filter to those that may be trained. resMsg stays
        /// empty when no problem is found. filter is left unchanged when every pair is kept. When
        /// some are dropped, it becomes the kept keys joined by " or " (keys "a" and "b" give "a or
        /// b"). It becomes null when none is kept, including for an empty list.
        /// </summary>
        public void GetValidTrainingSet(List<Tuple<string, IView>> keyViewPairs, ref string filter, out string resMsg)
        {
            var res = true;
            var hadBedWithoutDefect = false;
            var hadBedDefect = false;
            var trainFilter = new List<string>();
            var reasonStringBuilder = new StringBuilder();
            resMsg = string.Empty;
            foreach (var item in keyViewPairs)
            {
                // Only IRedLabeledView entries can reach trainFilter; any other view is dropped.
                if (item.Item2 is IRedLabeledView view)
                {
                    if (tool.Type == ToolType.Classification || tool.Type == ToolType.Segmentation ||
                        (tool.Type == ToolType.RedTool &&
                         ((IRedToolParameters) Tool.ParametersBase)?.Mode == RedMode.Supervised))
                    {
                        // Only the first labeled region is checked. An area of 0 excludes the view
                        // and reports it as without defect. A view with no regions is kept.
                        if (view.LabeledRegions.Count() != 0 && view.LabeledRegions[0].Area == 0)
                        {
                            hadBedWithoutDefect = true;
                        }
                        else
                        {
                            trainFilter.Add(item.Item1);
                        }
                    }
                    else if (((IRedToolParameters) Tool.ParametersBase)?.Mode == RedMode.Localization &&
                             view.LabeledRegions.Count() != 0)
                    {
                        hadBedDefect = true;
                    }
                    else
                    {
                        trainFilter.Add(item.Item1);
                    }
                }
            }

            // Unlabeled views are reported but stay in trainFilter.
            var missingLabels = keyViewPairs.Where(item => !item.Item2.IsLabeled).ToList();
            if (missingLabels.Count() != 0)
            {
                reasonStringBuilder.Append(Environment.NewLine);
                reasonStringBuilder.Append(Resources.Database_AddViewsToTrainingSet_MissingLabels);
                res = false;
            }

            // Only one of the two reasons is reported; "without defect" takes precedence.
            if (hadBedWithoutDefect)
            {
                reasonStringBuilder.Append(Environment.NewLine);
                reasonStringBuilder.Append(Resources.Database_AddViewsToTrainingSet_LabeledAsBedWithoutDefect);
                res = false;
            }
            else if (hadBedDefect)
            {
                reasonStringBuilder.Append(Environment.NewLine);
                reasonStringBuilder.Append(Resources.Database_AddViewsToTrainingSet_LabeledAsBed);
                res = false;
            }

            if (!res)
            {
                // Each reason is preceded by a newline before it is placed into the resource
                // format string.
                resMsg = string.Format(Resources.Database_AddViewsToTrainingSet_Reason, reasonStringBuilder.ToString());
            }

            if (trainFilter.Count != 0)
            {
                filter = trainFilter.Count != keyViewPairs.Count
                    ? string.Join(" or ", trainFilter)
                    : filter;
            }
            else
            {
                filter = null;
            }
        }

        /// <summary>
        /// Sets the ViewGroup of views
        /// </summary>
        /// <param name="filter">selects the views for which the group shall be set</param>
        /// <param name="group">group to set</param>
        public void SetViewGroup(string filter, string group)
        {
            var vks = List(filter).Cast<ViewKey>().ToList();
            libraryAccess.SetViewGroup(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter, group);
            SignalChanged(vks);
        }

        /// <summary>
        /// Sets the ViewMask of views
        /// </summary>
        /// <param name="filter">selects the views for which the mask shall be set</param>
        /// <param name="mask">mask image to set</param>
        public void SetViewMask(string filter, IImage mask)
        {
            var vks = List(filter).Cast<ViewKey>().ToList();
            libraryAccess.ViewSetMask(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, filter, mask);
            SignalChanged(vks);
        }

        /// <summary>
        /// Gets the ViewMask of a view
        /// </summary>
        /// <param name="viewKey">view selected</param>
        /// <returns>mask of the view</returns>
        public IImage GetViewMask(ViewKey viewKey)
        {
            return libraryAccess.ViewGetMask(tool.Stream.Workspace.UniqueName, tool.Stream.Name, tool.Name, viewKey.ToString());
        }

        #endregion
        #region events

        /// <summary>
        /// Handlers run synchronously on the calling thread.
        /// </summary>
        internal void SignalClassNameChanged(ClassNameChangedEventArgs changes)
        {
            ClassNameChanged?.Invoke(changes);
        }

        internal void SignalClassColorChanged(ClassColorChangedEventArgs changes)
        {
            ClassColorChanged?.Invoke(changes);
        }

        /// <summary>
        /// Notify class name will be changed
        /// </summary>
        public event ClassNameChangedHandler ClassNameChanged;

        /// <summary>
        /// Notify class color will be changed
        /// </summary>
        public event ClassColorChangedHandler ClassColorChanged;

        #endregion

    }
}
