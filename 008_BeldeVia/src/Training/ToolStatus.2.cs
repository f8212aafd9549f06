/*
 * Reports a tool's state by querying the stream's cached tool XML for the tool element whose id
 * equals the tool name, reading attributes of its status element and of the task elements beneath
 * it. A nested TaskStatus answers busy and canceled for the training and processing tasks
 * separately. When the tool raises a "Status" change, the cache is invalidated first.
 * Notifications then go out for this object, both task statuses, and the stream's and workspace's
 * ready and busy properties. Missing attributes mostly read as false or empty, but
 * LastErrorMessage and the IsLoaded getter need their attribute to exist.
 */
using System.ComponentModel;
using System.Xml;

namespace BeldeVia.Training
{
    internal class ToolStatus : IStatus
    {
        /// <summary>
        /// A per-task view keyed by a ToolTask value; its task element is the one whose numeric
        /// taskid attribute equals that value cast to uint.
        /// </summary>
        internal class TaskStatus : ITaskStatus
        {
            ToolStatus ToolStatus;
            ToolTask ToolTask;

            public string Name { get; }

            internal TaskStatus(ToolTask toolTask, ToolStatus toolStatus, string name)
            {
                ToolTask = toolTask;
                ToolStatus = toolStatus;
                Name = name;
                // A change named after this task ("Training" or "Processing") is turned into
                // changes for IsBusy and IsCanceled, which is how the owner's "Status" handler
                // refreshes both.
                this.PropertyChanged += (o, e) =>
                {
                    if (e.PropertyName == Name)
                    {
                        RaisePropertyChanged(nameof(this.IsBusy));
                        RaisePropertyChanged(nameof(this.IsCanceled));
                    }
                };
            }

            public bool IsBusy
            {
                get
                {
                    XmlNodeList xmlTaskNodes = ToolStatus.tool.Stream.Tools.CachedXml.SelectNodes("//tool[@id='" + ToolStatus.tool.Name + "']/status/task");
                    foreach (XmlNode status in xmlTaskNodes)
                    {
                        // The first task whose taskid matches decides the result; with no match
                        // the task reads as not busy.
                        if (uint.Parse(status.Attributes["taskid"].Value) == ((uint)ToolTask))
                            return status.Attributes["busy"].Value == "true";
                    }
                    return false;
                }
            }

            public bool IsCanceled
            {
                get
                {
                    XmlNodeList xmlTaskNodes = ToolStatus.tool.Stream.Tools.CachedXml.SelectNodes("//tool[@id='" + ToolStatus.tool.Name + "']/status/task");
                    foreach (XmlNode status in xmlTaskNodes)
                    {
                        if (uint.Parse(status.Attributes["taskid"].Value) == ((uint)ToolTask))
                            return status.Attributes["canceled"].Value == "true";
                    }
                    return false;
                }
            }

            public void RaisePropertyChanged(string prop)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
            public event PropertyChangedEventHandler PropertyChanged;
        }

        private TaskStatus TrainingStatus;
        private TaskStatus ProcessingStatus;

        internal Tool tool;

        internal ToolStatus(Tool tool)
        {
            this.tool = tool;

            // The names come from nameof, so the two task statuses answer to "Processing" and
            // "Training".
            this.ProcessingStatus = new TaskStatus(ToolTask.Processing, this, nameof(this.Processing));
            this.TrainingStatus = new TaskStatus(ToolTask.Training, this, nameof(this.Training));

            tool.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName == "Status")
                {
                    // Invalidation comes first, so handlers reading status in response to the
                    // notifications below run after the cached XML has been invalidated.
                    this.Invalidate();
                    RaisePropertyChanged(nameof(this.IsReady));
                    tool.Stream.RaisePropertyChanged(nameof(tool.Stream.IsReady));
                    tool.Stream.Workspace.RaisePropertyChanged(nameof(tool.Stream.Workspace.IsReady));
                    RaisePropertyChanged(nameof(this.IsBusy));
                    this.TrainingStatus.RaisePropertyChanged(this.TrainingStatus.Name);
                    this.ProcessingStatus.RaisePropertyChanged(this.ProcessingStatus.Name);
                    tool.Stream.RaisePropertyChanged(nameof(tool.Stream.IsBusy));
                    tool.Stream.Workspace.RaisePropertyChanged(nameof(tool.Stream.Workspace.IsBusy));
                    RaisePropertyChanged(nameof(this.NeedsTraining));
                    RaisePropertyChanged(nameof(this.IsLoaded));
                    RaisePropertyChanged(nameof(this.LastErrorMessage));
                    RaisePropertyChanged(nameof(this.LastTrainingErrorMessage));
                    RaisePropertyChanged(nameof(this.LastProcessingErrorMessage));
                }
            };
        }

        internal void Invalidate(bool updateStreamWorkspaceCache = true)
        {
            // The stream's tool cache is always invalidated; passing false skips only the stream's
            // local cache update.
            tool.Stream.Tools.Invalidate();
            if (updateStreamWorkspaceCache)
                tool.Stream.UpdateCacheLocal();
        }

        public string LastErrorMessage
        {
            get
            {
                // There is no null check here: if the status element has no error attribute, Value
                // is read on null and throws.
                return tool.Stream.Tools.CachedXml.SelectSingleNode("//tool[@id='" + tool.Name + "']/status/@error").Value;
            }
        }

        string LastTaskErrorMessage(ToolTask tooltask)
        {
            XmlNodeList xmlTaskNodes = tool.Stream.Tools.CachedXml.SelectNodes("//tool[@id='" + tool.Name + "']/status/task");
            foreach (XmlNode status in xmlTaskNodes)
            {
                if (uint.Parse(status.Attributes["taskid"].Value) == ((uint)tooltask))
                    return status.Attributes["error"].Value;
            }
            // Returns an empty string when no task carries a matching taskid.
            return "";
        }

        public string LastTrainingErrorMessage
        {
            get { return LastTaskErrorMessage(ToolTask.Training); }
        }

        public string LastProcessingErrorMessage
        {
            get { return LastTaskErrorMessage(ToolTask.Processing); }
        }

        public bool IsReady
        {
            get
            {
                // A missing attribute gives null, which does not equal "true", so the tool reads
                // as not ready.
                return tool.Stream.Tools.CachedXml.SelectSingleNode("//tool[@id='" + tool.Name + "']/status/@ready")?.Value == "true";
            }
        }

        public bool IsBusy
        {
            get
            {
                return tool.Stream.Tools.CachedXml.SelectSingleNode("//tool[@id='" + tool.Name + "']/status/@busy")?.Value == "true";
            }
        }

        public bool IsCanceled
        {
            get
            {
                XmlNodeList xmlTaskNodes = tool.Stream.Tools.CachedXml.SelectNodes("//tool[@id='" + tool.Name + "']/status/task");
                foreach (XmlNode status in xmlTaskNodes)
                {
                    // Returns true when any task is canceled, whichever task it is; with no task
                    // elements the result is false.
                    if (status.Attributes["canceled"].Value == "true")
                        return true;
                }
                return false;
            }
        }

        public string TaskName(ToolTask toolTask)
        {
            switch (toolTask)
            {
                case ToolTask.Training:
                    return "training";
                case ToolTask.Processing:
                    return "processing";
                default:
                    // Only Training and Processing have names; any other value throws
                    // RuntimeException.
                    throw new RuntimeException("invalid tool task");
            }
        }

        public ITaskStatus Training
        {
            get { return this.TrainingStatus; }
        }

        public ITaskStatus Processing
        {
            get { return this.ProcessingStatus; }
        }

        public bool NeedsTraining
        {
            get
            {
                return tool.Stream.Tools.CachedXml.SelectSingleNode("//tool[@id='" + tool.Name + "']/status/@needs_training")?.Value == "true";
            }
        }

        /// <summary>
        /// A plain flag held in memory, never read from or written to the status XML.
        /// </summary>
        public bool KeepTrainedData { get; set; }

        public bool IsLoaded
        {
            get { return tool.Stream.Tools.CachedXml.SelectSingleNode("//tool[@id='" + tool.Name + "']/status/@loaded").Value == "true"; }
            internal set
            {
                // The value is written into the cached XML as "true" or "false" only when the
                // loaded attribute exists; otherwise nothing changes. No notification is raised.
                // ToolParametersHighDetail sets this to true on every parameter read.
                XmlNode status = tool.Stream.Tools.CachedXml.SelectSingleNode("//tool[@id='" + tool.Name + "']/status/@loaded");
                if (status != null)
                    status.Value = value.ToString().ToLower();
            }
        }

        private void RaisePropertyChanged(string prop)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
