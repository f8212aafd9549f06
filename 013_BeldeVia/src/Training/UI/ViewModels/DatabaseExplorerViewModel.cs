/*
 * Lists the entries of a training database page by page, filtered and sorted, and offers commands
 * that add, remove, rename and group those images or samples. The constructor subscribes to
 * database-change and stream-property events, builds the commands and calls Update once. Update
 * queries the database with the current Filter, computes sort bins and the page count, then
 * rebuilds viewList on the UI thread under a lock so that the CollectionView shows the current
 * page in query order. Adding images runs inside a progress control, going AddImagesFromFiles →
 * AddImagesAndUpdateProgressControl → OpenFileCheckAndAddToDatabase →
 * CheckAndAddToDatabaseProvider → ImageCompatibilityChecker and AddImageToDatabase, where both
 * providers default to this instance. Cleanup detaches the event handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.ComponentModel;
using BeldeVia.Training.UI.Properties;
using System.Threading;
using System.IO;
using System.Threading.Tasks;
using BeldeVia;
using BeldeVia.Common.Utilities;
using BeldeVia.Training;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;

namespace BeldeVia.Training.UI.ViewModels
{
    /// <summary>
    /// The class implements the compatibility and add interfaces itself, so it can serve as the
    /// default for both replaceable providers below.
    /// </summary>
    public class DatabaseExplorerViewModel : ViewModelBase, IDatabaseExplorerViewModel, ICheckIsImageCompatible, ICheckAndAddToDatabaseProvider
    {
		/// <summary>
		/// Both fields stay null unless a replacement is assigned; the matching properties then
		/// fall back to this instance.
		/// </summary>
		private ICheckIsImageCompatible _ImageCompatibilityChecker;
        private ICheckAndAddToDatabaseProvider _CheckAndAddToDatabaseProvider;
        /// <summary>
        /// Inclusive upper limit on image width and height, applied by IsImageCompatible only for
        /// the SoftwareSdk deployment target.
        /// </summary>
        private const int MaxImageLength = 3500;

		/// <summary>
		/// These commands start as the shared disabledCommand, whose CanExecute is always false;
		/// derived classes can swap in real commands through the protected setters.
		/// </summary>
		public IRelayCommand ClearViews { get; protected set; } = disabledCommand;
		
		public IRelayCommand AcceptViews { get; protected set; } = disabledCommand;
		
		public IRelayCommand SetViewTrainFlags { get; protected set; } = disabledCommand;
		
		public IRelayCommand SetViewGroup { get; protected set; } = disabledCommand;
		
		public IRelayCommand SelectTrainingSet { get; protected set; } = disabledCommand;
		
		public IRelayCommand FixtureViews { get; protected set; } = disabledCommand;
		
		public IRelayCommand ExportDatabase { get; protected set; } = disabledCommand;
		
		public IRelayCommand LabelViews { get; protected set; } = disabledCommand;
		
		public IRelayCommand AcceptView { get; protected set; } = disabledCommand;
		
		public IRelayCommand ClearViewMarking { get; protected set; } = disabledCommand;
		
		public IRelayCommand ClearViewMarkingAndLabels { get; protected set; } = disabledCommand;
		
		public IRelayCommand ProcessView { get; protected set; } = disabledCommand;

		/// <summary>
		/// Expands the user's chosen paths into (string, IFileInfo) tuples; AddImageToDatabase
		/// combines the string with the file name to form the stored image name.
		/// </summary>
		public IImageFileProvider ImageFileProvider { get; set; } = new ImageFileProvider();

		/// <summary>
		/// OpenFileDialog filter syntax: alternating description and pattern segments separated by
		/// '|'.
		/// </summary>
		public string ImageFileFilters { get; set; } = $"{Resources.Generic_Images}|*.png;*.bmp;*.jpg;*.tiff|{Resources.AllFiles}|*.*";

		/// <summary>
		/// Zero-based page index; the Page property exposes it one-based.
		/// </summary>
		private int _Page = 0;

		private int viewsPerPage = 1000;

		private Filter filter = new Filter();
		

		/// <summary>
		/// Number of views matching the filter across all pages, not only the page shown.
		/// </summary>
		private int countViews = 0;


		/// <summary>
		/// Holds only the items of the current page and backs CollectionView; Update and
		/// UpdateViewImages touch it under lock(viewList).
		/// </summary>
		private List<ViewModels.DatabaseExplorer.ViewItemViewModel> viewList = new List<ViewModels.DatabaseExplorer.ViewItemViewModel>();

		/// <summary>
		/// Up to 20 sampled sort values; null when there are 10 or fewer non-NaN sort values.
		/// </summary>
		private double[] sortCriteriaBins = null;


		private BeldeVia.Training.ViewKey selectedView = null;

		private double itemWidth = 100;

		public System.Windows.Controls.Orientation Orientation { get; set; } = System.Windows.Controls.Orientation.Vertical;
		
		private bool _ShowOverlay = true;

        private BeldeVia.Training.RecentFiltersQueue _RecentFilters;

		public string DisplayChannelFormat { get; set; } = String.Empty;

		private bool _canAddImages = true;

        public DatabaseExplorerViewModel(BeldeVia.Training.IDatabase database, BeldeVia.Training.RecentFiltersQueue recentlyUsedFilters = null) : base(false)
		{
			Database = database;
			// viewList is a plain List, which raises no change notifications, so Update calls
			// CollectionView.Refresh after reordering it.
			this.CollectionView = System.Windows.Data.CollectionViewSource.GetDefaultView(viewList);

			// Both subscriptions are removed again in Cleanup.
			Database.ChangedAsync += DatabaseChangedHandler;
			Database.Stream.PropertyChanged += StreamPropertyChangedHandler;

			// Registered with Database as token, so only FilterRequestedMessages sent with that
			// same token change this explorer's Filter.
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<FilterRequestedMessage>(this, Database, (m) => { Filter = m.Filter; });

			// Update never adds a filter to the recent queue when it matches one of these by Value
			// or by Name.
			StandardFilters = new List<Filter>()
			{
				new Filter("all", "", "", true),
			};


			// A caller can pass a queue shared between explorers; otherwise the explorer gets a
			// queue of its own.
			if (recentlyUsedFilters != null)
			{
                _RecentFilters = recentlyUsedFilters;
			}
			else
			{
				_RecentFilters = new RecentFiltersQueue();
			}

			// The new sample mode is applied only if the dialog is accepted, the regex is
			// non-null, the regex or frame window actually changed, and the user confirms the
			// warning; a re-query then follows.
			EditSampleMode = new RelayCommand(() =>
			{
				var viewModel = new EditSampleModeData()
				{
					SampleNameRegex = Database.Stream.SampleNameRegex,
					FrameWindow = ((BeldeVia.IStream)Database.Stream).FrameWindow
				};
				var dialog = new Training.UI.Dialog()
				{
					Title = Resources.StreamCommands_EditSampleMode,
					DataContext = viewModel
				};
				if (dialog.ShowDialog().Value)
				{
					if (viewModel.SampleNameRegex != null)
					{
						
						if ((!(Database.Stream.SampleNameRegex == viewModel.SampleNameRegex)) || ((BeldeVia.IStream)Database.Stream).FrameWindow != viewModel.FrameWindow)
						{
							if (UIView.ShowMessageBox(Resources.SampleMode_ApplyWarning,
								Resources.StreamCommands_EditSampleMode, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
							{
								Database.Stream.SetSampleMode(viewModel.SampleNameRegex, viewModel.FrameWindow);

								this.Update();
							}
						}
					}
				}

			}, () => !IsStreamBusy);

			// Enabled only while CanAddImages is set and the stream is not busy; both conditions
			// re-raise CanExecuteChanged when they change.
			AddImages = new RelayCommand(() =>
			{
				var diag = new Microsoft.Win32.OpenFileDialog();
				diag.Multiselect = true;
				diag.Filter = this.ImageFileFilters;

				if (diag.ShowDialog() == true)
				{
					this.AddImagesFromFiles(diag.FileNames);
				}
			}, () => CanAddImages && !IsStreamBusy);

			// Collects only the chosen folder's immediate files plus its subfolder paths; any
			// deeper expansion is left to ImageFileProvider.GetAllImageFiles.
			AddImagesRecursive = new RelayCommand(() =>
			{
				var diag = new System.Windows.Forms.FolderBrowserDialog() { ShowNewFolderButton = false, Description = Resources.DatabaseCommands_AddRecursiveFolderSelect };
				if (diag.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					var dInfo = new System.IO.DirectoryInfo(diag.SelectedPath);
					var filenames = new List<string>();
					foreach (var dName in dInfo.GetFiles())
					{
						filenames.Add(dName.FullName);
					}
					foreach (var dName in dInfo.GetDirectories())
					{
						filenames.Add(dName.FullName);
					}
					this.AddImagesFromFiles(filenames);
				}
			}, () => !IsStreamBusy);

			// Removes every image matching the current filter value, across all pages and not just
			// the visible one, then runs the workspace Save command.
			RemoveSamples = new RelayCommand(() =>
			{
				if (UIView.ShowMessageBox(
					string.Format(Resources.DatabaseCommands_Remove0Confirm, ImagesOrSamplesText),
					string.Format(Resources.DatabaseCommands_Remove0, ImagesOrSamplesText), MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
				{
					Database.RemoveImages(this.Filter.Value);
					Training.UI.WorkspaceCommands.Save.Execute(null, null);
				}
			}, () => CountViews > 0 && !IsStreamBusy);

			// The default prefix is the lower-cased singular text plus a dash, for example
			// "image-".
			RenameSamples = new RelayCommand(() =>
			{
				var viewModel = new RenameImagesData()
				{
					Prompt = string.Format(Resources.Dialog_RenameViews, ImagesOrSamplesText),
					Prefix = ImageOrSampleText.ToLower()+"-",
					AppendMode = RenameMode.Append
				};
				var dialog = new Training.UI.Dialog()
				{
					Title = string.Format(Resources.DatabaseCommands_Rename0, ImagesOrSamplesText),
					DataContext = viewModel
				};
				// ShowDialog returns a nullable bool; .Value treats only true as acceptance.
				if (!dialog.ShowDialog().Value)
				{
					return;
				}
				// A prefix containing an invalid path character is reported before anything is renamed.
				foreach (var chars in Path.GetInvalidPathChars())
				{
					if (viewModel.Prefix.Contains(chars))
					{
						UIView.ShowMessageBox(String.Format(Resources._0IsAnInvalidCharacterForAFilename, chars), Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
						return;
					}
				}

				// Like removal, renaming applies to every match of the filter value and is
				// followed by a workspace save.
				Database.RenameImages(this.Filter.Value, viewModel.Prefix, viewModel.AppendMode);
				Training.UI.WorkspaceCommands.Save.Execute(null, null);

			}, () => CountViews > 0 && !IsStreamBusy);

			// A Filter argument is cloned before it is assigned, because the Filter setter may
			// write to the assigned object's Name; without an argument the same filter is simply
			// queried again.
			Refresh = new RelayCommand<object>((o) =>
			{
				try
				{
					var filter = o as Filter;
					if (filter != null)
					{
						this.Filter = filter.Clone();
					}
					else
					{
						this.Update();
					}
				}
				catch (InvalidArgumentException ex)
				{
					UIView.ShowMessageBox(ex.Message, Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
				}
			});

			AddSamplesToSet = new RelayCommand(() =>
			{
				// The dialog receives the filter string, so the set operation covers all matching
				// entries rather than the current page.
				var dialog = new Training.UI.Dialog { Title = string.Format(Resources.DatabaseCommands_Add0ToSet, ImagesOrSamplesText), DataContext = new AddSamplesToSetViewModel(Database, this.Filter.Value) { Prompt = string.Format(Resources.DatabaseCommands_Add0ToSetPrompt, ImagesOrSamplesText) } };
				dialog.ShowDialog();

			}, () => CountViews > 0);

			RemoveSamplesFromSet = new RelayCommand(() =>
			{
				var dialog = new Training.UI.Dialog { Title = string.Format(Resources.DatabaseCommands_Remove0FromSet, ImagesOrSamplesText), DataContext = new RemoveSamplesFromSetViewModel(Database, this.Filter.Value) { Prompt = string.Format(Resources.DatabaseCommands_Remove0FromSetPrompt, ImagesOrSamplesText) } };
				dialog.ShowDialog();

			}, () => CountViews > 0);
			
			// A single key is turned into a filter string so the same set dialog model can handle
			// one sample.
			AddSampleToSet = new RelayCommand<BeldeVia.Training.ViewKey>((viewKey) =>
			{
				var dialog = new Training.UI.Dialog
				{
					Title = Resources.ViewerCommand_AddSampleToSet,
					DataContext = new AddSamplesToSetViewModel(Database, viewKey.ToFilterString()) { Prompt = Resources.ViewerCommand_AddSampleToSetPrompt }
				};
				dialog.ShowDialog();
			});
			
			// Handled is set only when the cursor actually moves, so other keys and presses at
			// either end are left to the control.
			UpDownKeyCommand = new RelayCommand<KeyEventArgs>((args) =>
			{
				if (args.Key == Key.Up && CollectionView.CurrentPosition > 0)
				{
					CollectionView.MoveCurrentToPrevious();
					args.Handled = true;
				}
				else if (args.Key == Key.Down && CollectionView.CurrentPosition < CountViews - 1)
				{
					CollectionView.MoveCurrentToNext();
					args.Handled = true;
				}
			});

			// Bounded by viewList.Count, so navigation stays within the current page.
			NextView = new RelayCommand(() =>
			{
				this.CollectionView.MoveCurrentToNext();
			}, () => CollectionView.CurrentPosition < viewList.Count - 1);

			PreviousView = new RelayCommand(() =>
			{
				CollectionView.MoveCurrentToPrevious();
			}, () => CollectionView.CurrentPosition > 0);

			// Because Page is one-based, the page commands keep it within 1..CountPages.
			NextPage = new RelayCommand(() =>
			{
				Page++;
			}, () => Page < CountPages);

			PreviousPage = new RelayCommand(() =>
			{
				Page--;
			}, () => Page > 1);

			ToggleOverlay = new RelayCommand(() =>
			{
				ShowOverlay = !ShowOverlay;
			});

			// Fills the list for the initial filter before the view binds to it.
			this.Update();
		}

		public string ImageOrSampleText
		{
			// Any regex other than the literal "(.*)" switches the wording from image(s) to
			// sample(s).
			get { return Database.Stream.SampleNameRegex != "(.*)" ? Resources.Generic_Sample : Resources.Generic_Image; }
		}
		public string ImagesOrSamplesText
		{
			get { return Database.Stream.SampleNameRegex != "(.*)" ? Resources.Generic_Samples : Resources.Generic_Images; }
		}

		/// <summary>
		/// Without unsubscribing, the database and stream would keep calling Update and the command
		/// refreshes on a discarded view model.
		/// </summary>
		public override void Cleanup()
		{
			base.Cleanup();
			Database.ChangedAsync -= this.DatabaseChangedHandler;
			Database.Stream.PropertyChanged -= StreamPropertyChangedHandler;
		}

		/// <summary>
		/// Commands whose CanExecute reads IsStreamBusy or CountViews are re-evaluated when IsBusy
		/// changes, and the wording properties are re-raised when the sample regex changes.
		/// </summary>
		private void StreamPropertyChangedHandler(object o, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(Database.Stream.IsBusy))
			{
				var commands = new HashSet<IRelayCommand> { AddImages, AddImagesRecursive, AddSamplesToSet, AddSampleToSet, EditSampleMode, RemoveSamples, RemoveSamplesFromSet, RenameSamples };
				foreach (var c in commands)
					c.RaiseCanExecuteChanged(true);
			}
			if (e.PropertyName == nameof(Database.Stream.SampleNameRegex))
			{
				RaisePropertyChanged(nameof(ImageOrSampleText));
				RaisePropertyChanged(nameof(ImagesOrSamplesText));
			}
		}

		public IDatabaseExplorerView UIView { get; set; }

		private bool IsStreamBusy => Database.Stream.IsBusy;

		public IRelayCommand EditSampleMode { get; }

		public IRelayCommand AddImages { get; }

		public IRelayCommand AddImagesRecursive { get; }
		
		public IRelayCommand RemoveSamples { get; }
		
		public IRelayCommand RenameSamples { get; }
		
		public IRelayCommand Refresh { get; }
		
		public IRelayCommand AddSamplesToSet { get; }

		public IRelayCommand RemoveSamplesFromSet { get; }
		
		public IRelayCommand UpDownKeyCommand { get; }
		
		public IRelayCommand NextView { get; }
		
		public IRelayCommand PreviousView { get; }
		
		public IRelayCommand NextPage { get; }
		
		public IRelayCommand PreviousPage { get; }
		
		public IRelayCommand ToggleOverlay { get; }

		public IRelayCommand AddSampleToSet { get; protected set; }
		
		public Effect ImageEffect { get; set; }
		
		public bool ShowOverlay
		{
			get
			{
				return _ShowOverlay;
			}
			set
			{
				_ShowOverlay = value;
				RaisePropertyChanged("ShowOverlay");
			}
		}

		/// <summary>
		/// True whenever the control protocol is anything other than Classic.
		/// </summary>
		public bool IsRemoteControl => ControlProtocolType.Value != ControlProtocol.Classic;
		

		public CdbFileHandler ImageDatabaseFileHandler { get; set; }

        /// <summary>
        /// Returns this instance while no other checker has been assigned, so IsImageCompatible
        /// below is the default rule.
        /// </summary>
        public ICheckIsImageCompatible ImageCompatibilityChecker
        {
            get
            {
                return _ImageCompatibilityChecker ?? (ICheckIsImageCompatible) this;
            }
            set
            {
                _ImageCompatibilityChecker = value;
            }
        }

        public ICheckAndAddToDatabaseProvider CheckAndAddToDatabaseProvider
        {
            get
            {
                if (_CheckAndAddToDatabaseProvider != null)
                    return _CheckAndAddToDatabaseProvider;

                return (ICheckAndAddToDatabaseProvider) this;
            }
            set
            {
                _CheckAndAddToDatabaseProvider = value;
            }
        }


        /// <summary>
        /// Builds the status-bar item and expands the file list on the calling thread; the progress
        /// delegate then posts the item, adds the files and removes the item again. Each status
        /// message is sent twice, once untokened and once with Database as token, so general
        /// listeners and listeners bound to this database both see it.
        /// </summary>
        public virtual void AddImagesFromFiles(IEnumerable<string> fileNames)
		{
			var statusBarItem = ServiceLocator.Instance.GetNewInstance<IStatusBarItemFactory>().Create();

			var images = ImageFileProvider.GetAllImageFiles(fileNames);

			statusBarItem.Content = ServiceLocator.Instance.GetNewInstance<IProgressControlFactory>().Create((progressControl, token) =>
			{
				ServiceLocator.Instance.GetExistingInstance<IDispatcher>().InvokeAndBlock(new Action(() =>
				{
					GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new AddToStatusBarMessage(statusBarItem));
					GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new AddToStatusBarMessage(statusBarItem), Database);
				}));
				
				this.AddImagesAndUpdateProgressControl(progressControl, token, images);
				
				ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(new Action(() =>
				{
					GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new RemoveFromStatusBarMessage(statusBarItem));
					GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new RemoveFromStatusBarMessage(statusBarItem), Database);
				}));
			});
		}
		
		/// <summary>
		/// Change signals from the stream's databases are deferred for the whole batch, so
		/// listeners get one notification at the end instead of one per image. The loop stops when
		/// an add returns false, the token is cancelled, or the user presses Cancel in an error
		/// box. An error message is shown only the first time it occurs; later files that fail with
		/// the same text are skipped without a prompt.
		/// </summary>
		protected virtual void AddImagesAndUpdateProgressControl(IProgressControl progressControl, CancellationToken token
			, List<Tuple<string, BeldeVia.UI.IFileInfo>> images)
		{
			var canceled = false;
			ResetProgressControl(progressControl, images.Count);

			var messages = new List<string>();
			var deferrers = GetDeferrersForEntireStream();

			try
			{
				var count = 0;

				foreach (var imageInfo in images)
				{
					// Position gets the count before it is incremented, so the first file reports
					// 0 of images.Count.
					progressControl.Position = count++;
					progressControl.Description = Resources.DatabaseCommands_AddingImage + " '" + imageInfo.Item2.Name + "' ...";

					try
					{
						// Operating-system folder metadata files are skipped; they still advance
						// the progress count, but continue also bypasses the cancellation check
						// below.
						if (imageInfo.Item2.FullName.EndsWith("Thumbs.db") || imageInfo.Item2.FullName.EndsWith(".DS_Store"))
						{
							continue;
						}

						// Database files are routed to the handler only when one is set; the
						// extension comparison is case-sensitive, so ".CDB" goes down the image
						// path.
						var isImageDatabase = ImageDatabaseFileHandler != null
							&& ((imageInfo.Item2.Extension == ".cdb") || (imageInfo.Item2.Extension == ".idb"));

						if (isImageDatabase)
						{
							ImageDatabaseFileHandler(imageInfo.Item2.SystemFileInfo, Database);
						}
						else if (!OpenFileCheckAndAddToDatabase(imageInfo))
						{
							return;
						}
					}
					catch (Exception ex)
					{
						if (!messages.Contains(ex.Message))
						{
							//Note: this needs to be synced into the UI thread (it cannot run in a ThreadPool thread)
							ServiceLocator.Instance.GetExistingInstance<IDispatcher>().InvokeAndBlock(() =>
							{
								if (UIView.ShowMessageBox(
										Resources.DatabaseCommands_FailedToAdd + " '" + imageInfo.Item2.Name + "': " + ex.Message,
										Resources.DatabaseCommands_AddingImage, MessageBoxButton.OKCancel,
										MessageBoxImage.Error) == MessageBoxResult.Cancel)
								{
									canceled = true;
								}
							});
							messages.Add(ex.Message);
						}
					}
					
					// Checked after each file that was not skipped, so a cancel takes effect
					// between files and never interrupts one.
					if (token.IsCancellationRequested || canceled)
						return;
				}
			}
			finally
			{
				// Runs on every exit path, including early returns and exceptions: releasing the
				// deferrers lets the batched change signals go out, and Update re-queries once.
				deferrers.ForEach(d => d.Dispose());
				this.Update();
			}
		}

		private static void ResetProgressControl(IProgressControl progressControl, int targetLength)
		{
			progressControl.Position = 0;
			progressControl.TargetLength = targetLength;
			progressControl.Unit = "img(s)";
			progressControl.ProgressFormat = "{0:0}";
			progressControl.ScalingFactor = 1;
		}

		/// <summary>
		/// Defers the stream's own database plus the database of every descendant tool, so a batch
		/// add changes nothing visible until the deferrers are disposed.
		/// </summary>
		private List<IDisposable> GetDeferrersForEntireStream()
		{
			var deferrers = new List<IDisposable> {
				Database.Stream.Database.DeferChangedSignal(),
				};
			deferrers.AddRange(Database.Stream.Tools.Descendants.Select(t => t.Database.DeferChangedSignal()));
			return deferrers;
		}

		/// <summary>
		/// The file is opened read-only with shared read access. The image is disposed as soon as
		/// CheckAndAddToDatabase returns, so the provider must finish with it inside that call; the
		/// result is passed through, and false ends the batch.
		/// </summary>
		public virtual bool OpenFileCheckAndAddToDatabase(Tuple<string, IFileInfo> file)
		{
			using (var openStream = ServiceLocator.Instance
                    .GetNewInstance<UI.IStreamFactory>()
                    .OpenFile(file.Item2.FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (var img = ServiceLocator.Instance
                        .GetNewInstance<UI.IImageFactory>()
                        .Create(openStream))
                {
                    return this.CheckAndAddToDatabaseProvider.CheckAndAddToDatabase(file, img);
                }
            }                
		}

        /// <summary>
        /// Returns false only when the image is incompatible and the user declines to continue; an
        /// incompatible image the user lets pass is skipped but the batch goes on, and a compatible
        /// image is added.
        /// </summary>
        public bool CheckAndAddToDatabase(Tuple<string, IFileInfo> file, IImage image)
        {
            if (!this.ImageCompatibilityChecker.IsImageCompatible(image))
            {
                if (!PromptUserIfShouldContinue(file.Item2.Name))
                {
                    return false;
                }
            }
            else
            {
                this.AddImageToDatabase(file, image);
            }

            return true;
        }

        /// <summary>
        /// Only the SoftwareSdk target is size-limited: a 4000×300 image is rejected there (4000
        /// &gt; 3500) but accepted for any other target.
        /// </summary>
        public bool IsImageCompatible(IImage image)
        {
            return ( (image.Width <= MaxImageLength) && (image.Height <= MaxImageLength))
                || Database.Stream.Workspace.Parameters.DeploymentTarget != DeploymentTarget.SoftwareSdk;
        }

        /// <summary>
        /// The dialog runs on the UI thread and blocks until answered; the result starts as No, so
        /// anything other than an explicit Yes stops the batch.
        /// </summary>
        protected virtual bool PromptUserIfShouldContinue(string imageName)
        {
            var keepAddingImages = MessageBoxResult.No;
            ServiceLocator.Instance.GetExistingInstance<IDispatcher>().InvokeAndBlock(() =>
            {
                keepAddingImages = ServiceLocator.Instance.GetNewInstance<IMessageBoxService>().Show(
                                        String.Format(Resources.Generic_Image0IncompatibleWithWorkspace, imageName),
                                        Resources.Generic_AddingImages, MessageBoxButton.YesNo, MessageBoxImage.Error);
            });

            return !(keepAddingImages == MessageBoxResult.No);

        }

        /// <summary>
        /// The stored name is the tuple's path joined with the file name, for example ("sub",
        /// "a.png") gives "sub\a.png" on Windows; the value returned by Database.AddImage is passed
        /// through.
        /// </summary>
        protected virtual string AddImageToDatabase(Tuple<string, BeldeVia.UI.IFileInfo> imageInfo, IImage image)
        {
            var (path, fileInfo) = imageInfo;
            return Database.AddImage(image, System.IO.Path.Combine(path, fileInfo.Name));
        }
		
		/// <summary>
		/// One-based view of _Page. The setter clamps only loosely and relies on Update for the
		/// upper end: with 3 pages, setting 10 gives _Page = min(9, 3) = 3, and Update then sees 3
		/// &gt;= 3 and resets it to 2, so Page reads 3.
		/// </summary>
		public int Page
		{
			get
			{
				return _Page + 1;
			}
			set
			{
				_Page = Math.Min(Math.Max(0, value - 1), CountPages);
				Update();
				RaisePropertyChanged("Page");
				GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
				{
					NextPage.RaiseCanExecuteChanged(true);
					PreviousPage.RaiseCanExecuteChanged(true);
				});
			}
		}

		/// <summary>
		/// Setting the total also re-raises CountPages and, on the UI thread, re-evaluates every
		/// command that depends on there being views.
		/// </summary>
		public int CountViews
		{
			get
			{
				return countViews;
			}
			private set
			{
				countViews = value;
				RaisePropertyChanged(nameof(CountPages));
				RaisePropertyChanged(nameof(CountViews));
				GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
				{
					RenameSamples.RaiseCanExecuteChanged(true);
					RemoveSamples.RaiseCanExecuteChanged(true);
					AddSamplesToSet.RaiseCanExecuteChanged(true);
					RemoveSamplesFromSet.RaiseCanExecuteChanged(true);

					AcceptViews.RaiseCanExecuteChanged(true);
					ClearViews.RaiseCanExecuteChanged(true);
					ClearViewMarkingAndLabels.RaiseCanExecuteChanged(true);
					ClearViewMarking.RaiseCanExecuteChanged(true);
					SetViewTrainFlags.RaiseCanExecuteChanged(true);
				});
			}
		}

		public int CountPages
		{
			get
			{
				// At least 1, even for an empty result. For example, 2500 views at 1000 per page
				// give ceil(2.5) = 3 pages, and 0 views give 1.
				return Math.Max((int)Math.Ceiling((double)CountViews / (double)viewsPerPage), 1);
			}
		}

		public int ViewsPerPage
		{
			get
			{
				return viewsPerPage;
			}
			// The current page index is kept, and Update pulls it back if the new page size leaves
			// fewer pages.
			set
			{
				viewsPerPage = value;
				Update();
				RaisePropertyChanged("ViewsPerPage");
				RaisePropertyChanged("CountPages");
			}
		}

		/// <summary>
		/// A null or Equals-equal filter is ignored. A re-query happens only when Value,
		/// SortCriteria or Ascending differ, so a change of Name alone just raises the property
		/// change. An empty Name is filled from Value on the assigned object itself.
		/// </summary>
		public Filter Filter
		{
			get
			{
				return filter;
			}
			set
			{
				if ((value != null) && (!filter.Equals(value)))
				{
					var doUpdate = filter.Value != value.Value || filter.SortCriteria != value.SortCriteria || filter.Ascending != value.Ascending;
					filter = value;
					if (string.IsNullOrEmpty(filter.Name))
					{
						filter.Name = filter.Value;
					}
					if (doUpdate)
					{
						Update();
					}
					RaisePropertyChanged("Filter");
				}
			}
		}
		
		/// <summary>
		/// A null collection triggers a full Update, an empty one triggers none, and any other list
		/// updates only those keys. In every case the filter message registration is dropped and
		/// registered again with the same token.
		/// </summary>
		private void DatabaseChangedHandler(System.Collections.Generic.ICollection<Training.ViewKey> vks)
		{
			if (vks == null || vks.Count > 0)
			{
				Update(vks);
			}
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<FilterRequestedMessage>(this);
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<FilterRequestedMessage>(this, Database, (m) => { Filter = m.Filter; });
		}

		/// <summary>
		/// Locks viewList because Update also changes it from the UI-thread dispatch.
		/// </summary>
		public void UpdateViewImages()
		{
			lock (viewList)
			{
				viewList.ForEach(i => i.UpdateImage());
			}
		}

		public ICollectionView CollectionView { get; }


		public double[] SortCriteriaBins
		{
			get
			{
				return sortCriteriaBins;
			}
		}

		/// <summary>
		/// Factory hook for derived explorers. Update keeps only existing items of itemType, so
		/// overriding this replaces all current items on the next Update.
		/// </summary>
		internal virtual void CreateUpdateViewItems(out Type itemType, out Func<Training.SortedViewKey, ViewModels.DatabaseExplorer.ViewItemViewModel> createView)
		{
			itemType = typeof(ViewModels.DatabaseExplorer.FullViewItemViewModel);
			createView = key => new ViewModels.DatabaseExplorer.FullViewItemViewModel(this, key);
		}
		

		private void Update(ICollection<Training.ViewKey> changedList = null)
		{
			var newViewKeys = new List<Training.SortedViewKey>();
			try
			{
				// The current filter joins the recent queue only when it matches no standard
				// filter; the property change is raised only when Enqueue returns true.
				if (!StandardFilters.Any(x => x.Value == Filter.Value || x.Name == Filter.Name) && _RecentFilters.Enqueue(Filter))
				{
					RaisePropertyChanged("RecentFilters");
				}
				// If the query throws, newViewKeys stays empty after the error box, so the page is
				// cleared and CountViews becomes 0.
				newViewKeys = Database.List(Filter.Value, Filter.SortCriteria, Filter.Ascending).ToList();
			}
			catch (FilterParseError ex)
			{
				string message = ex.Message + ":\n\n" + "expected " + ex.Expected + " after \"" + ex.Before + "\"\n" + "but got \"" + ex.After + "\" instead";
				UIView.ShowMessageBox(message, Resources.UpdatingDatabaseExplorer, MessageBoxButton.OK, MessageBoxImage.Error);
			}
			catch (Exception ex)
			{
				UIView.ShowMessageBox(ex.Message, Resources.UpdatingDatabaseExplorer, MessageBoxButton.OK, MessageBoxImage.Error);
			}

			// NaN sort values are left out of the bins.
			var validSortValues = newViewKeys.Where(k => !double.IsNaN(k.SortValue)).Select(k => k.SortValue).ToList();

			if (validSortValues.Count > 10)
			{
				this.sortCriteriaBins = new double[Math.Min(20, validSortValues.Count)];
				for (int i = 0; i < sortCriteriaBins.Length; ++i)
				{
					// Bin i takes the value at index floor((i + 0.5) * n / bins), in the order the
					// query returned them. With 50 valid values there are 20 bins: bin 0 takes
					// index 1 and bin 19 takes index 48. With 11 values, bin i takes index i.
					sortCriteriaBins[i] = validSortValues[(int)(((double)(0.5 + i)) * validSortValues.Count / sortCriteriaBins.Length)];
				}
			}
			else
			{
				sortCriteriaBins = null;
			}

			RaisePropertyChanged(nameof(SortCriteriaBins));

			// While scanning, each Update schedules another one a second later, so the list keeps
			// refreshing until scanning stops.
			if (Database.IsScanning)
			{
				// re-update while scanning images
				Task.Delay(1000).ContinueWith(_ => { Update(); });
			}
			
			CountViews = newViewKeys.Count;

			// Pulls the page index back inside the page count, which may have shrunk with the new
			// result.
			if (_Page >= CountPages)
			{
				_Page = CountPages - 1;
				RaisePropertyChanged("Page");
			}
			
			// Keeps only the current page; for example _Page 2 at 1000 per page skips 2000 keys
			// and takes up to 1000.
			newViewKeys = newViewKeys.Skip(viewsPerPage * _Page).Take(viewsPerPage).ToList();

			Type itemType;
			Func<Training.SortedViewKey, ViewModels.DatabaseExplorer.ViewItemViewModel> createView;
			CreateUpdateViewItems(out itemType, out createView);
			
			GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
			{
				lock (viewList)
				{
					// Keys of the reusable items, in their current list order, captured before
					// anything is removed or added.
					var viewKeys = viewList.Where(i => itemType.IsInstanceOfType(i)).Select(i => i.Key).ToList();

					// Keys count as equal only when the view key and the sort value match, with
					// NaN equal to NaN, so an item whose sort value changed is removed and
					// recreated.
					var compare = new Compare();
					var intersect = viewKeys.Intersect(newViewKeys, compare).ToList();

					// While the selected view is itself being changed and still has a valid index,
					// it is neither removed nor re-sorted, so its editor stays in place.
					var keepSelectedViewInListForEditing = changedList != null && changedList.Contains(SelectedView) && SelectedView.Index != -1;

					// Removes items of a different item type, and items whose key is no longer on
					// the new page.
					var removeList = viewList
						.Where(view => !keepSelectedViewInListForEditing || !view.Key.Equals(SelectedView)).
						Where(view => !itemType.IsInstanceOfType(view) || viewKeys.Except(intersect, compare).Contains(view.Key, compare)).ToList();

					// When the selected item is about to be removed, the temporary view moves
					// current to the next item, or to the previous one at the end. Because the
					// loop continues, a run of removed items is stepped over one by one.
					if (!keepSelectedViewInListForEditing && SelectedView != null)
					{
						var nc = new System.Windows.Data.ListCollectionView(viewList);
						foreach (var view in viewList)
						{
							if (view.Key.Equals(SelectedView))
							{
								nc.MoveCurrentTo(view);
							}
							if (view.Equals(nc.CurrentItem) && removeList.Contains(view))
							{
								if (!nc.MoveCurrentToNext())
								{
									nc.MoveCurrentTo(view);
									nc.MoveCurrentToPrevious();
								}
							}
						}
						CollectionView.MoveCurrentTo(nc.CurrentItem);
					}



					foreach (var i in removeList)
					{
						viewList.Remove(i);
					}

					// A full update refreshes every remaining item; a targeted update refreshes
					// only items whose keys are in changedList.
					if (changedList == null)
					{
						foreach (var component in viewList)
						{
							component.Update();
						}
					}
					else
					{
						foreach (var key in changedList)
						{
							// key is changed, so we can find it in the list
							var item = viewList.Find(i => i.Key.Equals(key));
							if (item != null)
							{
								item.Update();
							}
						}
					}




					// Only keys that are not already present get new items, so existing items and
					// their state are reused.
					foreach (var key in newViewKeys.Except(intersect, compare))
					{
						viewList.Add(createView(key));
					}

					// The list is re-sorted into query order when the key sequence changed or is
					// empty, using each key's index in newViewKeys as the sort position.
					if (newViewKeys.Count == 0 || !newViewKeys.SequenceEqual(viewKeys, compare))
					{
						if (!keepSelectedViewInListForEditing)
						{
							viewList.Sort((a, b) => newViewKeys.FindIndex(k => k.Equals(a.Key)).CompareTo(newViewKeys.FindIndex(k => k.Equals(b.Key))));
						}
						CollectionView.Refresh();
					}

					// Falls back to the first item of the page when nothing is selected, leaving
					// null for an empty page.
					if (this.SelectedView == null)
					{
						this.SelectedView = viewList.FirstOrDefault()?.Key;
					}

					this.UIView?.ScrollToSelectedView();
				}
			});
		}

		private class Compare : IEqualityComparer<Training.SortedViewKey>
		{
			/// <summary>
			/// NaN never equals NaN with ==, so it is tested explicitly to let two unsorted keys
			/// match.
			/// </summary>
			public bool Equals(Training.SortedViewKey x, Training.SortedViewKey y)
			{
				return
					x.Equals((Training.ViewKey)y)
					&& (double.IsNaN(x.SortValue) && double.IsNaN(y.SortValue) || x.SortValue == y.SortValue);
			}

			public int GetHashCode(Training.SortedViewKey obj)
			{
				return obj.GetHashCode();
			}
		}

		

		public Training.ViewKey SelectedView
		{
			get
			{
				return selectedView;
			}
			set
			{
				selectedView = value;
				RaisePropertyChanged("SelectedView");
			}
		}

        /// <summary>
        /// Exposes the front of the recent-filter queue; Update raises "RecentFilters" when it
        /// changes.
        /// </summary>
        public List<Filter> RecentFilters => _RecentFilters.Front;

        public List<Filter> StandardFilters { get; }

        public BeldeVia.Training.IDatabase Database { get; }

		public double ItemWidth
		{
			get
			{
				return itemWidth;
			}
			set
			{
				itemWidth = value;
				RaisePropertyChanged("ItemWidth");
			}
		}

		

		/// <summary>
		/// Static, so it is initialized before any instance's property initializers above read it;
		/// its CanExecute always returns false.
		/// </summary>
		private static IRelayCommand disabledCommand = new RelayCommand(() => { }, () => false);


		/// <summary>
		/// Setting this re-evaluates the AddImages command so that bound buttons follow it at once.
		/// </summary>
		public bool CanAddImages
		{
			get
			{
				return _canAddImages;
			}

			set
			{
				_canAddImages = value;
				RaisePropertyChanged(nameof(CanAddImages));
				AddImages.RaiseCanExecuteChanged(true);
			}
		}
	}
}
