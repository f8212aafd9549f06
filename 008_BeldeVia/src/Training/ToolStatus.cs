/*
 * Reports a tool's readiness, busy state, errors and per-task state by finding the tool's entry,
 * by name, in the stream's cached tool tree. The constructor builds one TaskStatus for each of the
 * four tasks and subscribes to the tool's "Status" change. On that change it invalidates the
 * cached tree and then raises change notifications on itself, the stream, the workspace and each
 * task status. Every lookup falls back to false, null or "" when the tool or its status is absent
 * from the tree.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Linq;

using BeldeVia.Local;

namespace BeldeVia.Training
{
	internal class ToolStatus : IStatus
	{
		internal Tool tool;
		private readonly TaskStatus TrainingStatus;
		private readonly TaskStatus ProcessingStatus;
		private readonly TaskStatus CalcMaxBuffSizeStatus;
		private readonly TaskStatus LabelCheckStatus;


		internal ToolStatus(Tool tool)
		{
			this.tool = tool;
			TrainingStatus = new TaskStatus(ToolTask.Training, this, "Training");
			ProcessingStatus = new TaskStatus(ToolTask.Processing, this, "Processing");
			CalcMaxBuffSizeStatus = new TaskStatus(ToolTask.CalcMaxBuffSize, this, "CalcMaxBuffSize");
			LabelCheckStatus = new TaskStatus(ToolTask.LabelCheck, this, "LabelCheck");

			// The cache is invalidated before anything is raised, so handlers that re-read
			// IsReady, IsBusy and the rest see the refreshed tree rather than stale values.
			tool.PropertyChanged += delegate (object o, PropertyChangedEventArgs e)
			{
				if (e.PropertyName == "Status")
				{
					Invalidate();

					RaisePropertyChanged("IsReady");
					tool.Stream.RaisePropertyChanged("IsReady");
					tool.Stream.Workspace.RaisePropertyChanged("IsReady");

					RaisePropertyChanged("IsBusy");
					// Raising a task's own Name makes that TaskStatus re-raise IsBusy and
					// IsCanceled through the handler set up in its constructor.
					TrainingStatus.RaisePropertyChanged(TrainingStatus.Name);
					ProcessingStatus.RaisePropertyChanged(ProcessingStatus.Name);
					CalcMaxBuffSizeStatus.RaisePropertyChanged(CalcMaxBuffSizeStatus.Name);
					LabelCheckStatus.RaisePropertyChanged(LabelCheckStatus.Name);
					tool.Stream.RaisePropertyChanged("IsBusy");
					tool.Stream.Workspace.RaisePropertyChanged("IsBusy");

					RaisePropertyChanged(nameof(NeedsTraining));
					RaisePropertyChanged(nameof(IsLoaded));

					RaisePropertyChanged(nameof(LastErrorMessage));
					RaisePropertyChanged(nameof(LastTrainingErrorMessage));
					RaisePropertyChanged(nameof(LastProcessingErrorMessage));
					RaisePropertyChanged(nameof(LastCalcMaxBuffErrorMessage));
					RaisePropertyChanged(nameof(LastLabelCheckErrorMessage));
				}
			};
		}

		/// <summary>
		/// Passing false only invalidates the stream's tool list and skips UpdateCacheLocal.
		/// </summary>
		internal void Invalidate(bool updateStreamWorkspaceCache = true)
		{
			tool.Stream.Tools.Invalidate();
			if (updateStreamWorkspaceCache)
				tool.Stream.UpdateCacheLocal();
		}

		public string LastErrorMessage
		{
			// Returns null when the tool or its status is not in the tree, whereas the per-task
			// messages below return "".
			get => ToolTreeExtension.GetAllTools(tool.Stream.Tools.CachedObj).FirstOrDefault(t => t.Id == tool.Name)?.Status?.Error;
		}

		/// <summary>
		/// Matches a task by parsing its TaskId as a uint and comparing it with the enum value, so
		/// Training must equal the numeric id used in the tree. The first match wins. A non-numeric
		/// TaskId makes uint.Parse throw.
		/// </summary>
		private string LastTaskErrorMessage(ToolTask tooltask)
		{
			var tasks = ToolTreeExtension.GetAllTools(tool.Stream.Tools.CachedObj).FirstOrDefault(t => t.Id == tool.Name)?.Status?.Tasks;
			if (tasks != null)
			{
				foreach (var task in tasks)
				{
					if (uint.Parse(task.TaskId) == (uint)tooltask)
						return task.Error;
				}
			}
			return "";
		}

		public string LastTrainingErrorMessage { get => LastTaskErrorMessage(ToolTask.Training); }

		public string LastProcessingErrorMessage { get => LastTaskErrorMessage(ToolTask.Processing); }

		public string LastCalcMaxBuffErrorMessage { get => LastTaskErrorMessage(ToolTask.CalcMaxBuffSize); }

		public string LastLabelCheckErrorMessage { get => LastTaskErrorMessage(ToolTask.LabelCheck); }


		/// <summary>
		/// Indicates that the tool is ready to process (i.e. it is trained).
		/// </summary>
		public bool IsReady
		{
			// Comparing with true maps a missing tool or status, which gives null, to false.
			get => ToolTreeExtension.GetAllTools(tool.Stream.Tools.CachedObj).FirstOrDefault(t => t.Id == tool.Name)?.Status?.Ready == true;
		}

		public bool IsBusy
		{
			get => ToolTreeExtension.GetAllTools(tool.Stream.Tools.CachedObj).FirstOrDefault(t => t.Id == tool.Name)?.Status?.Busy == true;
		}

		public bool IsIdle => !IsBusy;

		public bool IsCanceled
		{
			get
			{
				// True if any task of the tool is canceled, unlike TaskStatus.IsCanceled, which
				// checks only its own task.
				var tasks = ToolTreeExtension.GetAllTools(tool.Stream.Tools.CachedObj).FirstOrDefault(t => t.Id == tool.Name)?.Status?.Tasks;
				if (tasks != null)
				{
					foreach (var task in tasks)
					{
						if (task.Canceled)
							return true;
					}
				}
				return false;
			}
		}


		/// <summary>
		/// Maps each task to a lowercase name and throws RuntimeException for any other enum value.
		/// </summary>
		public string TaskName(ToolTask toolTask)
		{
			return toolTask switch
			{
				ToolTask.Training => "training",
				ToolTask.Processing => "processing",
				ToolTask.CalcMaxBuffSize => "calcmaxbuff",
				ToolTask.LabelCheck => "labelcheck",
				_ => throw new RuntimeException("invalid tool task"),
			};
		}

		public ITaskStatus Training { get => TrainingStatus; }

		public ITaskStatus Processing { get => ProcessingStatus; }

		public ITaskStatus CalcMaxBuffSize { get => CalcMaxBuffSizeStatus; }

		public ITaskStatus LabelCheck { get => LabelCheckStatus; }

		public bool NeedsTraining
		{
			get => ToolTreeExtension.GetAllTools(tool.Stream.Tools.CachedObj).FirstOrDefault(t => t.Id == tool.Name)?.Status?.NeedsTraining == true;
		}

		/// <summary>
		/// Wether to keep previously added training data upon the next training
		/// </summary>
		public bool KeepTrainedData
		{
			// A plain in-memory flag that is not read from or written to the tool tree.
			get;
			set;
		}

		/// <summary>
		/// Is tool loaded in the provider?
		/// </summary>
		public bool IsLoaded
		{
			get => ToolTreeExtension.GetAllTools(tool.Stream.Tools.CachedObj).FirstOrDefault(t => t.Id == tool.Name)?.Status?.Loaded == true;
			// Writes only to the cached status object and raises no change. It does nothing when
			// the tool is not in the tree. The parameter indexer sets it to true on each read.
			internal set
			{
				var status = ToolTreeExtension.GetAllTools(tool.Stream.Tools.CachedObj).FirstOrDefault(t => t.Id == tool.Name)?.Status;
				if (status != null) status.Loaded = value;
			}
		}

		public bool IsSelected
		{
			// True when the stream has at least one descendant tool and its SelectedToolId equals
			// this tool's Uuid.
			get => tool.Stream.Tools.Descendants.FirstOrDefault(child => tool.Stream.Tools.SelectedToolId == tool.Uuid) != null;
		}

		#region PropertyChanged

		private void RaisePropertyChanged(string prop)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
		}

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion


		/// <summary>
		/// Tracks one ToolTask through the owning ToolStatus's tool, reading the same cached tree.
		/// </summary>
		internal class TaskStatus : ITaskStatus
		{
			private readonly ToolStatus ToolStatus;
			private readonly ToolTask ToolTask;


			internal TaskStatus(ToolTask toolTask, ToolStatus toolStatus, string name)
			{
				ToolTask = toolTask;
				ToolStatus = toolStatus;
				Name = name;

				// The object listens to its own event, so an outside raise of Name cascades into
				// the IsBusy and IsCanceled notifications.
				PropertyChanged += delegate (object o, PropertyChangedEventArgs e)
				{
					if (e.PropertyName == Name)
					{
						RaisePropertyChanged("IsBusy");
						RaisePropertyChanged("IsCanceled");
					}
				};
			}


			public string Name { get; }

			public bool IsBusy
			{
				get
				{
					var tasks = ToolTreeExtension.GetAllTools(ToolStatus.tool.Stream.Tools.CachedObj).FirstOrDefault(t => t.Id == ToolStatus.tool.Name)?.Status?.Tasks;
					if (tasks != null)
					{
						foreach (var task in tasks)
						{
							// Uses the first task whose numeric id equals this ToolTask. It gives
							// false when no task matches or the tool is missing.
							if (uint.Parse(task.TaskId) == (uint)ToolTask)
								return task.Busy;
						}
					}
					return false;
				}
			}

			public bool IsCanceled
			{
				get
				{
					var tasks = ToolTreeExtension.GetAllTools(ToolStatus.tool.Stream.Tools.CachedObj).FirstOrDefault(t => t.Id == ToolStatus.tool.Name)?.Status?.Tasks;
					if (tasks != null)
					{
						foreach (var task in tasks)
						{
							if (uint.Parse(task.TaskId) == (uint)ToolTask)
								return task.Canceled;
						}
					}
					return false;
				}
			}


			#region PropertyChanged

			public void RaisePropertyChanged(string prop)
			{
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(prop));
			}

			public event PropertyChangedEventHandler PropertyChanged;

			#endregion
		}
	}
}
