/*
 * A WPF view model that lists database views one page at a time and drives the commands for
 * adding, renaming and removing images and for set membership. Update is the central path: it
 * lists the database with the current Filter, computes sort bins and clamps the page, then on the
 * UI thread reconciles viewList with the new keys and keeps SelectedView stable. Database changes,
 * the Filter, Page and ViewsPerPage setters, and several commands all end in Update. Adding images
 * runs inside a progress control: each file goes through OpenFileCheckAndAddToDatabase, then
 * CheckAndAddToDatabaseProvider and ImageCompatibilityChecker, which both fall back to this
 * instance, while database change signals are deferred. Changes to the stream's busy state and to
 * the view count re-raise CanExecute on the commands that depend on them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows.Input;
using BeldeVia;
using BeldeVia.Common.Utilities;
using BeldeVia.Logging;
using BeldeVia.Training;
using BeldeVia.Training.UI;
using BeldeVia.Training.UI.ViewModels.DatabaseExplorer;
using BeldeVia.UI;
using BeldeVia.UI.ViewModels;
using GalaSoft.MvvmLight.Messaging;
using Forms = System.Windows.Forms;
using GalaSoft.MvvmLight.Threading;
using System.Windows.Media.Effects;

namespace BeldeVia.Training.UI.ViewModels {

    /// <summary>
    /// Implements the compatibility check and the add provider itself, so the two replaceable
    /// properties can return this instance when nothing else is assigned.
    /// </summary>
    public class DatabaseExplorerViewModel : ViewModelBase, IDatabaseExplorerViewModel, ICheckIsImageCompatible, ICheckAndAddToDatabaseProvider {
        #region Fields and Properties

        /// <summary>
        /// Optional replacements for this instance's own checks; while a field is null, its
        /// property returns this.
        /// </summary>
        private ICheckIsImageCompatible _ImageCompatibilityChecker;
        private ICheckAndAddToDatabaseProvider _CheckAndAddToDatabaseProvider;

        /// <summary>
        /// Shared placeholder whose CanExecute always returns false; every command property
        /// initialised with it stays disabled unless a subclass assigns a real command through the
        /// protected setter.
        /// </summary>
        private static IRelayCommand disabledCommand = new RelayCommand(() => { }, () => false);

        /// <summary>
        /// Max image size that can be added to the database.
        /// An exception may occur during training if image size is larger than the given service resolution and the service has default deployment target setting.
        /// </summary>
        private const int MaxImageLength = 3500;

        /// <summary>
        /// This class never assigns these placeholder commands, yet CountViews still raises
        /// CanExecuteChanged on several of them, so a subclass's commands pick up count changes.
        /// </summary>
        public IRelayCommand AcceptViews { get; protected set; } = disabledCommand;
        public IRelayCommand SetViewTrainFlags { get; protected set; } = disabledCommand;

        [Obsolete("View groups are discontinued since 5.0.0")]
        public IRelayCommand SetViewGroup { get; protected set; } = disabledCommand;

        public IRelayCommand SelectTrainingSet { get; protected set; } = disabledCommand;

        public IRelayCommand FixtureViews { get; protected set; } = disabledCommand;

        public IRelayCommand ExportDatabase { get; protected set; } = disabledCommand;

        public IRelayCommand LabelViews { get; protected set; } = disabledCommand;

        public IRelayCommand LabelViewsForMultiSelection { get; protected set; } = disabledCommand;

        public IRelayCommand RemoveSamplesForMultiSelection { get; protected set; } = disabledCommand;

        public IRelayCommand SetViewTrainFlagsForMultiSelection { get; protected set; } = disabledCommand;

        public IRelayCommand AcceptView { get; protected set; } = disabledCommand;
        public IRelayCommand ClearViews { get; protected set; } = disabledCommand;
        public IRelayCommand ClearViewMarking { get; protected set; } = disabledCommand;
        public IRelayCommand ClearViewLabels { get; protected set; } = disabledCommand;
        public IRelayCommand ClearViewMarkingAndLabels { get; protected set; } = disabledCommand;
        public IRelayCommand ProcessView { get; protected set; } = disabledCommand;
        public IRelayCommand Sets { get; protected set; } = disabledCommand;
        public IRelayCommand AddSampleToSet { get; protected set; } = disabledCommand;

        // choose file provider / configuration
        // -------------------------------------------------
        public IImageFileProvider ImageFileProvider { get; set; } = new ImageFileProvider();

        /// <summary>
        /// Open-file dialog filter made of label and pattern pairs separated by '|': one image
        /// group covering png, bmp, jpg and tiff, then an all-files entry.
        /// </summary>
        public string ImageFileFilters { get; set; } = BeldeVia.UI.Properties.Resources.Generic_Images
                                                       + "|*.png;*.bmp;*.jpg;*.tiff|"
                                                       + BeldeVia.UI.Properties.Resources.AllFiles + "|*.*";

        public Orientation Orientation { get; set; } = Orientation.Vertical;
        public string DisplayChannelFormat { get; set; } = "";

        #region Filter
        /// <summary>
        /// Items per page; CountPages divides by it and Update skips and takes by it.
        /// </summary>
        private int viewsPerPage = 1000;
        private Filter filter = new Filter();
        #endregion

        /// <summary>
        /// Items backing CollectionView; Update and UpdateViewImages lock on this list before
        /// touching its items.
        /// </summary>
        private List<ViewItemViewModel> viewList = new List<ViewItemViewModel>();

        // -------------------------------------------------
        public DatabaseExplorerViewModel(IDatabase database, RecentFiltersQueue recentlyUsedFilters = null) : base(saveDatabaseOnCleanup: false) {
            // Database must be set before the handlers are attached, and CollectionView before the
            // final Update; both handlers are detached again in Cleanup.
            Database = database;
            CollectionView = CollectionViewSource.GetDefaultView(viewList);
            Database.ChangedAsync += DatabaseChangedHandler;
            Database.Stream.PropertyChanged += StreamPropertyChangedHandler;
            // Passing Database as the token means only filter requests sent for this database
            // change the filter.
            Messenger.Default.Register<FilterRequestedMessage>(this, Database, m => { Filter = m.Filter; });
            //Add initial global filter
            StandardFilters = new List<Filter>() { new Filter("all", "", "", true) };

            // Reuses the caller's queue when one is given, so the caller and this instance work on
            // the same recent-filter list.
            if (recentlyUsedFilters != null) {
                _RecentFilters = recentlyUsedFilters;
            } else {
                _RecentFilters = new RecentFiltersQueue();
            }

            // Edit sample mode
            // -------------------------------------------------
            EditSampleMode = new RelayCommand(() => {
                // The dialog edits a copy of the current regex and frame window; the stream is
                // changed only after OK, a non-null regex, an actual difference in either value
                // and a Yes to the warning.
                var viewModel = new EditSampleModeData {
                    SampleNameRegex = Database.Stream.SampleNameRegex,
                    FrameWindow = Database.Stream.FrameWindow
                };
                var dialog = new Dialog {
                    Title = BeldeVia.UI.Properties.Resources.StreamCommands_EditSampleMode,
                    DataContext = viewModel
                };
                if (dialog.ShowDialog().Value && viewModel.SampleNameRegex != null) {
                    if (Database.Stream.SampleNameRegex != viewModel.SampleNameRegex || Database.Stream.FrameWindow != viewModel.FrameWindow) {
                        if (UIView.ShowMessageBox(BeldeVia.UI.Properties.Resources.SampleMode_ApplyWarning, BeldeVia.UI.Properties.Resources.StreamCommands_EditSampleMode, MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes) {
                            // Changing the sample mode changes which samples exist, so the list is
                            // rebuilt right away.
                            Database.Stream.SetSampleMode(viewModel.SampleNameRegex, viewModel.FrameWindow);
                            Update();
                        }
                    }
                }
            }, () => !IsStreamBusy);

            AddImages = new RelayCommand(() => {
                // Multiple files can be chosen; the filter string is read at the moment the
                // command runs, so later changes to ImageFileFilters take effect.
                DefaultOpenFileDialog fileDialog = new DefaultOpenFileDialog { Multiselect = true, Filter = ImageFileFilters };
                if (Forms.DialogResult.OK == fileDialog.ShowDialog()) {
                    AddImagesFromFiles(fileDialog.FileNames);
                }
            }, () => CanAddImages && !IsStreamBusy);

            // Collects the files at the folder root plus the paths of its direct subfolders; the
            // subfolder paths are passed as they are, so expanding them falls to
            // ImageFileProvider.GetAllImageFiles.
            AddImagesRecursive = new RelayCommand(delegate {
                // select directory and create list of all subdirectories (for recursive add)
                var dialog = new Forms.FolderBrowserDialog {
                    ShowNewFolderButton = false,
                    Description = BeldeVia.UI.Properties.Resources.DatabaseCommands_AddRecursiveFolderSelect
                };
                if (dialog.ShowDialog() == Forms.DialogResult.OK) {
                    // add everything at folder root...
                    DirectoryInfo directoryInfo = new DirectoryInfo(dialog.SelectedPath);
                    var list = new List<string>();
                    foreach (var file in directoryInfo.GetFiles()) {
                        list.Add(file.FullName);
                    }

                    // ... and subfolders
                    foreach (var directory in directoryInfo.GetDirectories()) {
                        list.Add(directory.FullName);
                    }

                    // lists folder and add files
                    AddImagesFromFiles(list);
                }
            }, () => !IsStreamBusy);

            // -------------------------------------------------
            RemoveSamples = new RelayCommand(() => {
                // Removes every view that matches the current filter, after confirmation.
                RemoveSamplesHandler(false);
            }, () => CountViews > 0 && !IsStreamBusy);
            // -------------------------------------------------
            RemoveSamplesForMultiSelection = new RelayCommand(() => {
                // Removes only the multi-selected keys; the command is enabled only while
                // something is selected and the stream is idle.
                RemoveSamplesHandler(true);
            }, () => CanExecuteDatabaseExplorerContextMenu(true));
            // -------------------------------------------------
            RenameSamples = new RelayCommand(() => {
                // The default prefix is the lower-cased image or sample word plus '-', and an
                // index is appended to each name.
                var viewModel = new RenameImagesData {
                    Prompt = string.Format(BeldeVia.UI.Properties.Resources.Dialog_RenameViews, ImagesOrSamplesText),
                    Prefix = ImageOrSampleText.ToLower() + '-',
                    AppendMode = RenameMode.Index,
                };
                var dialog = new Dialog {
                    Title = string.Format(BeldeVia.UI.Properties.Resources.DatabaseCommands_Rename0, ImagesOrSamplesText),
                    DataContext = viewModel
                };
                if (dialog.ShowDialog().Value == false) return;
                // Any invalid path character in the prefix aborts the rename and the message names
                // the first one found, so the database is left untouched.
                foreach (var c in Path.GetInvalidPathChars()) {
                    if (viewModel.Prefix.Contains(c)) {
                        UIView.ShowMessageBox(string.Format(BeldeVia.UI.Properties.Resources._0IsAnInvalidCharacterForAFilename, c),
                            BeldeVia.UI.Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }
                // use filtername in case of overall rename (re-engineered: overall rename no longer available, use all-filter instead)
                Database.RenameImages(Filter.Value, viewModel.Prefix, viewModel.AppendMode);
                // this is an expensive rename instruction that requires saving
                ServiceLocator.Instance.GetNewInstance<IBusyService>().PrepareForLongRunningOperation();
                // After the workspace is saved, the current items reload their images and
                // listeners are told that view keys changed.
                Database.Stream.Workspace.Save(false);
                UpdateViewImages();
                // Send rename update message to Image View
                Messenger.Default.Send<RenameViewKeyChanged>(new RenameViewKeyChanged());
            }, () => CountViews > 0 && !IsStreamBusy);

            // A Filter argument goes through the Filter setter as a clone, and that setter does
            // nothing if the clone equals the current filter; any other argument forces Update.
            Refresh = new RelayCommand<object>(o => {
                try {
                    if (o is Filter filter)
                        Filter = filter.Clone();
                    else
                        Update();
                } catch (InvalidArgumentException e) {
                    // Only InvalidArgumentException is caught and shown here; other exceptions
                    // propagate out of the command.
                    UIView.ShowMessageBox(e.Message, BeldeVia.UI.Properties.Resources.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            });

            AddSamplesToSet = new RelayCommand(() => {
                // The dialog's own view model adds every view matching the current filter to the
                // chosen set; this command only opens it.
                var viewModel = new AddSamplesToSetViewModel(Database, Filter.Value) {
                    Prompt = string.Format(BeldeVia.UI.Properties.Resources.DatabaseCommands_Add0ToSetPrompt, ImagesOrSamplesText),
                };
                var dialog = new Dialog {
                    Title = string.Format(BeldeVia.UI.Properties.Resources.DatabaseCommands_Add0ToSet, ImagesOrSamplesText),
                    DataContext = viewModel
                };
                dialog.ShowDialog();
            }, () => CountViews > 0);

            RemoveSamplesFromSet = new RelayCommand(() => {
                // Same as AddSamplesToSet, but the dialog removes the matching views from a set.
                var viewModel = new RemoveSamplesFromSetViewModel(Database, Filter.Value) {
                    Prompt = string.Format(BeldeVia.UI.Properties.Resources.DatabaseCommands_Remove0FromSetPrompt, ImagesOrSamplesText),
                };
                var dialog = new Dialog {
                    Title = string.Format(BeldeVia.UI.Properties.Resources.DatabaseCommands_Remove0FromSet, ImagesOrSamplesText),
                    DataContext = viewModel
                };
                dialog.ShowDialog();
            }, () => CountViews > 0);

            AddSampleToSet = new RelayCommand<ViewKey>((viewKey) => {
                // The dialog targets the OR of the selected keys from GetMultiSelectFilter rather
                // than the current filter.
                var viewModel = new AddSamplesToSetViewModel(Database, GetMultiSelectFilter()) {
                    Prompt = BeldeVia.UI.Properties.Resources.ViewerCommand_AddSamplesToSetPrompt
                };
                var dialog = new Dialog {
                    Title = BeldeVia.UI.Properties.Resources.ViewerCommand_AddSamplesToSet,
                    DataContext = viewModel
                };
                dialog.ShowDialog();
            }, viewKey => CanExecuteDatabaseExplorerContextMenu(), null, true);
            // -------------------------------------------------
            UpDownKeyCommand = new RelayCommand<KeyEventArgs>(
                (args) => {
                    // Up and Down move the current item and mark the key handled so the list
                    // control does not move it again; at either bound the key is left unhandled.
                    if (args.Key == Key.Up && CollectionView.CurrentPosition > 0) {
                        CollectionView.MoveCurrentToPrevious();
                        args.Handled = true;
                    } else if (args.Key == Key.Down && CollectionView.CurrentPosition < CountViews - 1) {
                        CollectionView.MoveCurrentToNext();
                        args.Handled = true;
                    }
                });

            // -------------------------------------------------
            NextView = new RelayCommand(() => { CollectionView.MoveCurrentToNext(); },
                                        () => CollectionView.CurrentPosition < viewList.Count - 1);
            // -------------------------------------------------
            PreviousView = new RelayCommand(() => { CollectionView.MoveCurrentToPrevious(); },
                                            () => CollectionView.CurrentPosition > 0);
            // -------------------------------------------------
            NextPage = new RelayCommand(() => { Page++; }, () => Page < CountPages);
            // Page is 1-based, so paging is limited to the range 1 to CountPages.
            PreviousPage = new RelayCommand(() => { Page--; }, () => Page > 1);
            // -------------------------------------------------
            ToggleOverlay = new RelayCommand(() => { ShowOverlay = !ShowOverlay; });
            // -------------------------------------------------

            Update();
        }

        // -------------------------------------------------
        public bool CanExecuteDatabaseExplorerContextMenu(bool isCheckBusy = false) => (!isCheckBusy || !IsStreamBusy) && SelectedKeys?.Count > 0;

        /// <summary>
        /// When the sample regex is exactly "(.*)" the labels use the image wording; any other
        /// regex switches them to the sample wording.
        /// </summary>
        public string ImageOrSampleText => Database.Stream.SampleNameRegex == "(.*)" ? BeldeVia.UI.Properties.Resources.Generic_Image : BeldeVia.UI.Properties.Resources.Generic_Sample;
        public string ImagesOrSamplesText => Database.Stream.SampleNameRegex == "(.*)" ? BeldeVia.UI.Properties.Resources.Generic_Images : BeldeVia.UI.Properties.Resources.Generic_Samples;

        /// <summary>
        /// Detaches the handlers attached in the constructor so the database and stream stop
        /// calling into this instance.
        /// </summary>
        public override void Cleanup() {
            base.Cleanup();
            Database.ChangedAsync -= DatabaseChangedHandler;
            Database.Stream.PropertyChanged -= StreamPropertyChangedHandler;
        }

        /// <summary>
        /// A change in IsBusy re-evaluates the commands whose CanExecute may read the busy state; a
        /// change in SampleNameRegex refreshes the two label properties that depend on it.
        /// </summary>
        private void StreamPropertyChangedHandler(object o, PropertyChangedEventArgs e) {
            if (e.PropertyName == nameof(IStream.IsBusy)) {
                // The set only removes duplicates; each command is raised once.
                var delegatesWithBusyCheck = new HashSet<IRelayCommand> { AddImages, AddImagesRecursive, AddSamplesToSet, AddSampleToSet, EditSampleMode, RemoveSamples, RemoveSamplesFromSet, RenameSamples };
                foreach (var relayCommand in delegatesWithBusyCheck) {
                    relayCommand.RaiseCanExecuteChanged(true);
                }
            }

            if (e.PropertyName == nameof(IStream.SampleNameRegex)) {
                RaisePropertyChanged(nameof(ImageOrSampleText));
                RaisePropertyChanged(nameof(ImagesOrSamplesText));
            }
        }

        public IDatabaseExplorerView UIView { get; set; }

        private bool IsStreamBusy => Database.Stream.IsBusy;

        // -------------------------------------------------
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

        public System.Windows.Media.Effects.Effect ImageEffect { get; set; }

        bool _ShowOverlay = true;
        public bool ShowOverlay {
            get { return _ShowOverlay; }
            set { _ShowOverlay = value; RaisePropertyChanged(nameof(ShowOverlay)); }
        }

        /// <summary>
        /// Any protocol other than Local counts as remote control.
        /// </summary>
        public bool IsRemoteControl => ControlProtocolType.Value != ControlProtocol.Local;

        public CdbFileHandler ImageDatabaseFileHandler { get; set; }

        public ICheckIsImageCompatible ImageCompatibilityChecker {
            // Without an assigned checker, compatibility is decided by this instance's
            // IsImageCompatible.
            get { return _ImageCompatibilityChecker ?? this; }
            set { _ImageCompatibilityChecker = value; }
        }

        public ICheckAndAddToDatabaseProvider CheckAndAddToDatabaseProvider {
            get { return _CheckAndAddToDatabaseProvider ?? this; }
            set { _CheckAndAddToDatabaseProvider = value; }
        }

        /// <summary>
        /// The file list is resolved before the progress control starts; the work delegate then
        /// shows the status bar item, adds the images and removes the item again.
        /// </summary>
        public virtual void AddImagesFromFiles(IEnumerable<string> fileNames) {
            var statusBarItem = ServiceLocator.Instance.GetNewInstance<IStatusBarItemFactory>().Create();
            var images = ImageFileProvider.GetAllImageFiles(fileNames);

            statusBarItem.Content = ServiceLocator.Instance.GetNewInstance<IProgressControlFactory>().Create((progressControl, token) => {
                // The status bar item is shown and the caller blocks until that finishes, before
                // any image is added; each message goes out once without a token and once with
                // Database as the token, so listeners of either kind receive it.
                ServiceLocator.Instance.GetExistingInstance<IDispatcher>().InvokeAndBlock(() => {
                    Messenger.Default.Send(new AddToStatusBarMessage(statusBarItem));
                    Messenger.Default.Send(new AddToStatusBarMessage(statusBarItem), Database);
                });
                AddImagesAndUpdateProgressControl(progressControl, token, images);
                ServiceLocator.Instance.GetExistingInstance<IDispatcher>().Invoke(() => {
                    Messenger.Default.Send(new RemoveFromStatusBarMessage(statusBarItem));
                    Messenger.Default.Send(new RemoveFromStatusBarMessage(statusBarItem), Database);
                });
            });
        }

        // -------------------------------------------------
        public IList<string> SelectedKeys { get; set; }

        /// <summary>
        /// Backing field for SelectedViewsCount; the setter raises change notification on every
        /// assignment.
        /// </summary>
        int _selectedViewsCount;

        public int SelectedViewsCount {
            get { return _selectedViewsCount; }
            set { _selectedViewsCount = value; RaisePropertyChanged(nameof(SelectedViewsCount)); }
        }

        /// <summary>
        /// Selected views has combined filter string
        /// </summary>
        /// <returns></returns>
        public string GetMultiSelectFilter() {
            // No selection yields null, which RemoveSamplesHandler treats as nothing to remove;
            // keys "a", "b", "c" give "a or b or c", and an empty list gives an empty string.
            if (SelectedKeys == null)
                return null;

            var multiSelectFilter = new StringBuilder();
            var lastSelected = SelectedKeys.LastOrDefault();
            foreach (var selected in SelectedKeys) {
                multiSelectFilter.Append(selected);
                if (lastSelected != selected)
                    multiSelectFilter.Append(" or ");
            }

            return multiSelectFilter.ToString();
        }

        // -------------------------------------------------
        protected virtual void AddImagesAndUpdateProgressControl(IProgressControl progressControl,
                                                                 CancellationToken token,
                                                                 List<Tuple<string, IFileInfo>> images) {
            // Set from the UI thread when the user presses Cancel in an error box; it is read
            // after InvokeAndBlock returns.
            var canceled = false;
            ResetProgressControl(progressControl, images.Count);
            var exceptionMessages = new List<string>();
            // Holds back change signals from the stream database and every descendant tool
            // database, so listeners see one change when the batch ends instead of one per image.
            var deferrers = GetDeferrersForEntireStream();
            try {
                int j = 0;
                foreach (Tuple<string, IFileInfo> imageInfo in images) {
                    // Position shows how many files were handled before the current one.
                    progressControl.Position = j++;
                    progressControl.Description = BeldeVia.UI.Properties.Resources.DatabaseCommands_AddingImage + " '" +
                                                  imageInfo.Item2.Name + "' ...";
                    try {
                        // Folder thumbnail and metadata files are skipped by name, so they are
                        // neither reported as failures nor counted as added.
                        if (imageInfo.Item2.FullName.EndsWith("Thumbs.db") ||
                            imageInfo.Item2.FullName.EndsWith(".DS_Store")) continue;

                        // Other files always get handled after loading the pixel which allows us to extract metadata and
                        // decide what to do with the extracted metadata
                        if (ImageDatabaseFileHandler != null && (imageInfo.Item2.Extension == ".cdb" || imageInfo.Item2.Extension == ".idb")) {
                            // Image database files go to the handler together with the target
                            // database when a handler is set; without one they are opened like any
                            // other image.
                            ImageDatabaseFileHandler(imageInfo.Item2.SystemFileInfo, Database);
                        } else {
                            // False means the user declined to continue after an incompatible
                            // image, so the whole batch stops; the finally block still releases
                            // the deferrers and updates.
                            var wasSuccessful = OpenFileCheckAndAddToDatabase(imageInfo);
                            // fails if user stops during dialog popup
                            if (!wasSuccessful) {
                                return;
                            }
                        }

                    } catch (Exception ex) {
                        // Checking cached messages
                        // Succeeding error messages will be handled as is without the cached error message popup
                        if (!exceptionMessages.Contains(ex.Message)) {
                            // Each distinct exception message is shown once per batch and later
                            // failures with the same message are skipped silently; pressing Cancel
                            // stops the loop after the current file.
                            ServiceLocator.Instance.GetExistingInstance<IDispatcher>().InvokeAndBlock(delegate {
                                if (UIView.ShowMessageBox(
                                        BeldeVia.UI.Properties.Resources.DatabaseCommands_FailedToAdd + " '" +
                                        imageInfo.Item2.Name + "': " + ex.Message,
                                        BeldeVia.UI.Properties.Resources.DatabaseCommands_AddingImage,
                                        MessageBoxButton.OKCancel, MessageBoxImage.Error) == MessageBoxResult.Cancel) {
                                    canceled = true;
                                }
                            });
                            exceptionMessages.Add(ex.Message);
                        }
                    }

                    // The non-short-circuit '|' evaluates both operands, but the result matches
                    // '||'.
                    if (token.IsCancellationRequested | canceled) break;
                }
            } finally {
                // Releasing the deferrers first lets the held change signals through before the
                // list is rebuilt once.
                deferrers.ForEach(d => d.Dispose());
                Update();
            }
        }

        /// <summary>
        /// Targets one step per file; a scaling factor of 1.0 with format "{0:0}" shows whole image
        /// counts.
        /// </summary>
        private static void ResetProgressControl(IProgressControl progressControl, int targetLength) {
            progressControl.Position = 0;
            progressControl.TargetLength = targetLength;
            progressControl.Unit = "img(s)";
            progressControl.ProgressFormat = "{0:0}";
            progressControl.ScalingFactor = 1.0;
        }

        private List<IDisposable> GetDeferrersForEntireStream() {
            var deferrers = new List<IDisposable> { Database.Stream.Database.DeferChangedSignal() };
            deferrers.AddRange(Database.Stream.Tools.Descendants.Select(t => t.Database.DeferChangedSignal()));
            return deferrers;
        }

        public virtual bool OpenFileCheckAndAddToDatabase(Tuple<string, IFileInfo> file) {

            // The file is opened read-only with read sharing, and both the stream and the image
            // are disposed as soon as the provider returns, so the provider must finish with the
            // image inside the call.
            using (var stream = ServiceLocator.Instance.GetNewInstance<IStreamFactory>().OpenFile(file.Item2.FullName, FileMode.Open, FileAccess.Read, FileShare.Read)) {
                using (var image = ServiceLocator.Instance.GetNewInstance<IImageFactory>().Create(stream)) {
                    return CheckAndAddToDatabaseProvider.CheckAndAddToDatabase(file, image);
                }
            }
        }

        /// <summary>
        /// Returns whether the batch should go on: compatible images are added and give true;
        /// incompatible ones are skipped and the user's answer decides.
        /// </summary>
        public bool CheckAndAddToDatabase(Tuple<string, IFileInfo> file, IImage image) {
            if (!ImageCompatibilityChecker.IsImageCompatible(image)) {
                var wantsContinue = PromptUserIfShouldContinue(file.Item2.Name);
                if (!wantsContinue) {
                    return false;
                }
            } else {
                AddImageToDatabase(file, image);
            }

            return true;
        }

        public bool IsImageCompatible(IImage image) {
            // A 3500 by 3500 image passes the size check; a 4000 by 3000 image fails it, because
            // 4000 is over 3500, and is accepted only when the workspace deployment target is PC.
            bool imageSizeIsSufficient = image.Width <= MaxImageLength && image.Height <= MaxImageLength;
            bool storedDeploymentTarget = Database.Stream.Workspace.Parameters.DeploymentTarget == DeploymentTarget.PC;

            return imageSizeIsSufficient || storedDeploymentTarget; // If the image is large, the deployment target must be GPU and not CPU.
        }

        protected virtual bool PromptUserIfShouldContinue(string imageName) {
            // The result starts at No and the box is shown on the UI thread while the worker
            // waits; any answer other than No continues.
            var keepAddingImages = MessageBoxResult.No;

            ServiceLocator.Instance.GetExistingInstance<IDispatcher>().InvokeAndBlock(() =>
                keepAddingImages = ServiceLocator.Instance.GetNewInstance<IMessageBoxService>().Show(
                    string.Format(BeldeVia.UI.Properties.Resources.Generic_Image0IncompatibleWithWorkspace, imageName), BeldeVia.UI.Properties.Resources.Generic_AddingImages, MessageBoxButton.YesNo,
                    MessageBoxImage.Error)
            );

            return keepAddingImages != MessageBoxResult.No;
        }

        protected virtual string AddImageToDatabase(Tuple<string, IFileInfo> imageInfo, IImage image) {
            (string dir, IFileInfo imageFile) = imageInfo;
            // The stored name joins the tuple's directory text with the file name, so ("sub",
            // "a.png") becomes "sub\a.png"; the value AddImage returns is passed back.
            return Database.AddImage(image, Path.Combine(dir, imageFile.Name));
        }

        // -------------------------------------------------
        int _Page;

        /// <summary>
        /// Exposes a 1-based page over the 0-based _Page. Setting 0 or less gives _Page 0 and so
        /// Page 1. With CountPages 3, setting 5 first gives _Page min(4, 3) = 3; Update then pulls
        /// it back to 2 and raises Page again.
        /// </summary>
        public int Page {
            get { return _Page + 1; }
            set {
                _Page = Math.Min(Math.Max(0, value - 1), CountPages);
                Update();
                RaisePropertyChanged(nameof(Page));
                // Paging commands are re-evaluated on the UI thread because the setter may run on
                // another thread.
                DispatcherHelper.CheckBeginInvokeOnUI(() => {
                    NextPage.RaiseCanExecuteChanged(true);
                    PreviousPage.RaiseCanExecuteChanged(true);
                });
            }
        }

        int countViews;

        /// <summary>
        /// Changing the total count also changes CountPages and the enabled state of every
        /// count-dependent command, so all of them are raised together on the UI thread.
        /// </summary>
        public int CountViews {
            get { return countViews; }
            private set {
                countViews = value;
                RaisePropertyChanged(nameof(CountPages));
                RaisePropertyChanged(nameof(CountViews));
                DispatcherHelper.CheckBeginInvokeOnUI(() => {
                    RenameSamples.RaiseCanExecuteChanged(true);
                    RemoveSamples.RaiseCanExecuteChanged(true);

                    AddSamplesToSet.RaiseCanExecuteChanged(true);
                    RemoveSamplesFromSet.RaiseCanExecuteChanged(true);

                    AcceptViews.RaiseCanExecuteChanged(true);
                    ClearViews.RaiseCanExecuteChanged(true);
                    ClearViewLabels.RaiseCanExecuteChanged(true);
                    ClearViewMarkingAndLabels.RaiseCanExecuteChanged(true);
                    ClearViewMarking.RaiseCanExecuteChanged(true);
                    SetViewTrainFlags.RaiseCanExecuteChanged(true);
                    NextPage.RaiseCanExecuteChanged(true);
                    PreviousPage.RaiseCanExecuteChanged(true);
                });
            }
        }

        /// <summary>
        /// 2500 views at 1000 per page give ceil(2.5) = 3 pages; 0 views give 0, which is raised to
        /// 1 so there is always one page.
        /// </summary>
        public int CountPages => Math.Max((int)Math.Ceiling(CountViews / (double)viewsPerPage), 1);

        public int ViewsPerPage {
            get { return viewsPerPage; }
            set {
                // Update re-slices the current page at the new size and may pull _Page back if the
                // page count shrank.
                viewsPerPage = value;
                Update();
                RaisePropertyChanged(nameof(ViewsPerPage));
                RaisePropertyChanged(nameof(CountPages));
            }
        }

        public Filter Filter {
            get { return filter; }
            set {
                // Null and equal filters are ignored. The list is rebuilt only when the filter
                // value, sort criteria or direction differ; a change to anything else, such as the
                // name, only raises the notification.
                if (value != null && !filter.Equals(value)) {
                    var learnStatusChanged = filter.Value != value.Value || filter.SortCriteria != value.SortCriteria ||
                                             filter.Ascending != value.Ascending;
                    filter = value;
                    // The assigned instance itself gets its value as its name when the name is
                    // empty, so the filter shown never has a blank name.
                    if (string.IsNullOrEmpty(filter.Name))
                        filter.Name = filter.Value;
                    if (learnStatusChanged)
                        Update();
                    RaisePropertyChanged(nameof(Filter));
                }
            }
        }

        private void RemoveSamplesHandler(bool isContextMenu) {
            if (UIView.ShowMessageBox(string.Format(BeldeVia.UI.Properties.Resources.DatabaseCommands_Remove0Confirm, ImagesOrSamplesText),
                string.Format(BeldeVia.UI.Properties.Resources.DatabaseCommands_Remove0, ImagesOrSamplesText), MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK) {
                // The header command removes by the current filter; the context menu removes by
                // the OR of the selected keys.
                var filterString = isContextMenu ? GetMultiSelectFilter() : Filter.Value;
                if (filterString == null) return;
                Database.RemoveImages(filterString);
                ServiceLocator.Instance.GetNewInstance<IBusyService>().PrepareForLongRunningOperation();
                Database.Stream.Workspace.Save(false);

                // Clears the selection only when the selected view's filter no longer matches any
                // remaining view.
                var removeSelectedView = Database.List(SelectedView?.ToFilterString()).Count == 0;
                if (removeSelectedView) SelectedView = null;
            }
        }

        /// <summary>
        /// A null collection means the whole database changed and triggers a full update; an empty
        /// collection changes nothing in the list. The filter-request registration is removed and
        /// added again after every change.
        /// </summary>
        private void DatabaseChangedHandler(ICollection<ViewKey> vks) {
            // changedList == null means that the whole database content has changed
            if (vks == null || vks.Count > 0)
                Update(vks);

            Messenger.Default.Unregister<FilterRequestedMessage>(this);
            Messenger.Default.Register<FilterRequestedMessage>(this, Database, m => { Filter = m.Filter; });
        }

        /// <summary>
        /// Reloads the image of every current item, such as after a rename.
        /// </summary>
        public void UpdateViewImages() {
            lock (viewList) {
                viewList.ForEach(i => i.UpdateImage());
            }
        }

        /// <summary>
        /// With isActionForMenu true, this returns every item on the current page; otherwise it
        /// returns the items whose key filter string equals a selected key, in SelectedKeys order.
        /// Each result pairs the key's filter string with its view.
        /// </summary>
        protected List<Tuple<string, IView>> GetSelectedViews(bool isActionForMenu) {
            // If isActionForMenu == true, return all viewList(database conditions) instead ,
            // If isActionForMenu == false, return only selected ViewList
            var viewsMenu = isActionForMenu
                ? viewList
                : SelectedKeys
                    .SelectMany(keys => viewList, (keys, views) => new { keys, views })
                    .Where(a => a.keys.Equals(a.views.Key.ToFilterString()))
                    .Select(a => a.views).ToList();

            if (viewsMenu == null)
                return null;
            return viewsMenu.Select(item => new Tuple<string, IView>(item.Key.ToFilterString(), item.View)).ToList();
        }
        #endregion

        // -------------------------------------------------
        #region View

        /// <summary>
        /// Creates the update view items.
        /// </summary>
        /// <param name="itemType">Type of the item.</param>
        /// <param name="createView">The create view.</param>
        internal virtual void CreateUpdateViewItems(out Type itemType,
                                                     out Func<SortedViewKey, ViewItemViewModel> createView) {
            // Subclasses can supply other item types; Update reuses only existing items of
            // itemType and builds new items with createView.
            itemType = typeof(FullViewItemViewModel);
            createView = (key) => new FullViewItemViewModel(this, key);
        }

        public ICollectionView CollectionView { get; }

        /// <summary>
        /// Up to 20 sort values sampled evenly from the listed views, or null when 10 or fewer
        /// views have a sort value.
        /// </summary>
        double[] sortCriteriaBins;

        public double[] SortCriteriaBins => sortCriteriaBins;

        private void Update(ICollection<ViewKey> changedList = null) {
            List<SortedViewKey> newViewKeys = new List<SortedViewKey>();
            try {
                //If the filter is custom and unique, save as recently used filter
                if (!StandardFilters.Any(x => x.Value == Filter.Value || x.Name == Filter.Name) && _RecentFilters.Enqueue(Filter))
                    RaisePropertyChanged(nameof(RecentFilters));

                // On a parse or any other error the key list stays empty, so the page is cleared
                // and CountViews becomes 0 after the message.
                newViewKeys = Database.List(Filter.Value, Filter.SortCriteria, Filter.Ascending).ToList();
            } catch (FilterParseError e) {
                // The message quotes the text before the error, the text found and what the parser
                // expected there.
                var err = e.Message + ":\n\nexpected " + e.Expected + " after \"" + e.Before + "\"\nbut got \"" +
                          e.After + "\" instead";
                UIView.ShowMessageBox(err, BeldeVia.UI.Properties.Resources.UpdatingDatabaseExplorer, MessageBoxButton.OK,
                    MessageBoxImage.Error);
            } catch (Exception e) {
                UIView.ShowMessageBox(e.Message, BeldeVia.UI.Properties.Resources.UpdatingDatabaseExplorer, MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }

            // Sort values keep list order and NaN ones are dropped. With 100 values there are 20
            // bins and bin i takes index (int)(2.5 + 5i), so indices 2, 7, ... 97; with 11 values
            // there are 11 bins and bin i takes index i.
            var sortCriteria = newViewKeys.Where(k => !double.IsNaN(k.SortValue)).Select(k => k.SortValue).ToList();
            if (sortCriteria.Count > 10) {
                sortCriteriaBins = new double[Math.Min(20, sortCriteria.Count)];
                for (int i = 0; i < sortCriteriaBins.Length; i++) {
                    sortCriteriaBins[i] = sortCriteria[(int)((0.5 + i) * sortCriteria.Count / sortCriteriaBins.Length)];
                }
            }
            else {
                sortCriteriaBins = null;
            }
            RaisePropertyChanged(nameof(SortCriteriaBins));

            // While the database is still scanning, another full update runs a second later on a
            // task continuation, and this repeats until scanning ends.
            if (Database.IsScanning) // check again after getting the view list
            {
                Task.Delay(1000).ContinueWith(t => { Update(); });
            }

            // The count covers every matching view before paging; a _Page past the last page, such
            // as after a removal, is moved to the last page.
            CountViews = newViewKeys.Count;
            if (_Page >= CountPages) {
                _Page = CountPages - 1;
                RaisePropertyChanged(nameof(Page));
            }

            // With 1000 per page and _Page 2, this keeps items 2000 to 2999 of the full list.
            newViewKeys = newViewKeys.Skip(viewsPerPage * _Page).Take(viewsPerPage).ToList();

            CreateUpdateViewItems(out var itemType, out var createView);

            // The list and the selection are changed only on the UI thread, under the list lock.
            DispatcherHelper.CheckBeginInvokeOnUI(() => {
                lock (viewList) {
                    // Keys of the existing items that match the current item type, in their
                    // current order; used for reuse and for the order check below.
                    var viewKeys = viewList.Where(i => itemType.IsInstanceOfType(i)).Select(i => i.Key).ToList();

                    // Remove any views that no longer exist
                    var compare = new Compare();
                    // Compare also matches sort values, so a key whose sort value changed counts
                    // as new: its old item is removed and a fresh one is created.
                    var intersect = viewKeys.Intersect(newViewKeys, compare).ToList();
                    // When the selected view is among the changed keys and its Index is not -1,
                    // its item is kept even if it left the page, and the list is not re-sorted.
                    var keepSelectedViewInListForEditing = changedList != null && changedList.Contains(SelectedView) && SelectedView.Index != -1;
                    var viewModelRemoveResults = viewList.Where(view => {
                        if (keepSelectedViewInListForEditing)
                            if (view.Key.Equals(SelectedView))
                                return false;
                        // keep if it is in the newView and old view
                        if (itemType.IsInstanceOfType(view) &&
                            intersect.Contains(view.Key, compare))
                            return false;
                        return true;
                    }
                    );

                    var viewItemsForRemove = viewModelRemoveResults.ToList();
                    foreach (var viewKey in viewItemsForRemove) {
                        // Removes items that are gone, off this page, of another type, or whose
                        // sort value changed.
                        viewList.Remove(viewKey);
                    }

                    // If currently selected key does not exist anymore, reset selection
                    if (!viewList.Any(o => o.Key == SelectedView)) {
                        SelectedView = null;
                    }

                    // If the currently selected item has been updated,
                    // make sure the selection does not shift as the list updates
                    if (!keepSelectedViewInListForEditing && SelectedView != null) {
                        // A temporary collection view over the remaining items finds the item with
                        // the selected key, and CollectionView is then moved to it so the
                        // selection stays on the same key.
                        var lcv = new ListCollectionView(viewList);
                        foreach (var view in viewList) {
                            if (view.Key.Equals(SelectedView))
                                lcv.MoveCurrentTo(view);
                            if (view.Equals(lcv.CurrentItem) && viewItemsForRemove.Contains(view) && !lcv.MoveCurrentToNext()) {
                                lcv.MoveCurrentTo(view);
                                lcv.MoveCurrentToPrevious();
                            }
                        }
                        CollectionView.MoveCurrentTo(lcv.CurrentItem);
                    }

                    // Update those that have changed
                    if (changedList == null) {
                        // A full change updates every item; otherwise only items whose key is in
                        // the changed list are updated, and unknown keys are ignored.
                        foreach (var item in viewList) item.Update();
                    } else {
                        foreach (var key in changedList) {
                            var view = viewList.Find(i => i.Key.Equals(key));
                            view?.Update();
                        }
                    }

                    // Add those that are new
                    foreach (var vk in newViewKeys.Except(intersect, compare)) {
                        viewList.Add(createView(vk));
                    }

                    // Update sorting
                    if (newViewKeys.Count == 0 || !newViewKeys.SequenceEqual(viewKeys, compare)) {
                        if (!keepSelectedViewInListForEditing) {
                            viewList.Sort((a, b) => newViewKeys.FindIndex(k => k.Equals(a.Key)).CompareTo(newViewKeys.FindIndex(k => k.Equals(b.Key))));
                        }

                        // List<T> raises no change notifications, so CollectionView has to be
                        // refreshed to show removals, additions and the new order.
                        CollectionView.Refresh();
                    }

                    // With nothing selected, the first item on the page becomes the selection, or
                    // null if the page is empty.
                    if (SelectedView == null)
                        SelectedView = viewList.FirstOrDefault()?.Key;

                    UIView?.ScrollToSelectedView();
                }
            });
        }

        // Hold on to which image is selected
        // Otherwise selected image for preview can change when database is manipulated by SDK or Client
        public ViewKey SelectedView {
            // Update and RemoveSamplesHandler reset this key; it is raised on every assignment,
            // even when the value is unchanged.
            get { return selectedView; }
            set {
                selectedView = value;
                RaisePropertyChanged(nameof(SelectedView));
            }
        }
        ViewKey selectedView;
        #endregion

        // -------------------------------------------------
        #region Filter

        private RecentFiltersQueue _RecentFilters;

        /// <summary>
        /// Recent filters come from the front of the queue, whose content Update adds to.
        /// </summary>
        public List<Filter> RecentFilters => _RecentFilters.Front;

        public List<Filter> StandardFilters { get; }

        public IDatabase Database { get; }
        #endregion

        #region ItemWidth

        /// <summary>
        /// Width of each item in the view, raised for binding on every assignment.
        /// </summary>
        private double itemWidth = 100;
        public double ItemWidth {
            get { return itemWidth; }
            set {
                itemWidth = value;
                RaisePropertyChanged(nameof(ItemWidth));
            }
        }
        #endregion

        #region CanAddImages

        private bool _canAddImages = true;
        /// <summary>
        /// AddImages also checks this flag, so its enabled state is re-raised with every
        /// assignment.
        /// </summary>
        public bool CanAddImages {
            get => _canAddImages;
            set {
                _canAddImages = value;
                RaisePropertyChanged(nameof(CanAddImages));
                AddImages.RaiseCanExecuteChanged(true);
            }
        }
        #endregion

        /// <summary>
        /// A view key kept apart from SelectedView; it only raises change notification when set.
        /// </summary>
        public ViewKey Selected {
            get { return _selected; }
            set {
                _selected = value;
                RaisePropertyChanged(nameof(Selected));
            }
        }

        ViewKey _selected;

        /// <summary>
        /// Keys match when they are equal and their sort values are equal, with two NaN sort values
        /// counted as equal even though NaN == NaN is false; hashing is left to
        /// SortedViewKey.GetHashCode.
        /// </summary>
        private class Compare : IEqualityComparer<SortedViewKey> {
            public bool Equals(SortedViewKey x, SortedViewKey y) {
                return x.Equals(y) && (double.IsNaN(x.SortValue) && double.IsNaN(y.SortValue) || x.SortValue == y.SortValue);
            }

            public int GetHashCode(SortedViewKey obj) {
                return obj.GetHashCode();
            }
        }
    }
}
