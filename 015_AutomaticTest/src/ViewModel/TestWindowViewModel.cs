/*
 * Drives a WPF test window: users build test scenarios from step templates, fill in step
 * parameters through file and folder dialogs, save and load scenarios as JSON ".scenario" files,
 * and run the selected scenarios through an ICodedUITest instance. A run walks each selected
 * test's steps, repeats each step Total times with a pause in between, and marks a step failed
 * when the log gathered for it contains "FAIL". While a run is busy, a background loop moves log
 * lines and timing values into the bound log and into the line and box plots. MvvmLight messages
 * bring in list selections, step timings and error reports. An error report opens a login dialog,
 * creates an issue, and copies the scene folder and the scenario JSON into a folder named after
 * the issue key.
 */
namespace AutomaticTest.ViewModel
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using AutomaticTest.Interface;
    using ISample = AutomaticTest.Interface.ISample;
    using Model = AutomaticTest.Model;
    using Exception = System.Exception;
    using AutomaticTest.View;

    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Messaging;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using OxyPlot;

    using BeldeVia;
    using BeldeVia.Training.GUI;
    using BeldeVia.UI;

    /// <summary>
    /// TestWindowViewModel
    /// </summary>
    public class TestWindowViewModel : ViewModelBase
    {
        #region Field
        /// <summary>
        /// Backs HistoryVisible; starting at true means the history area is shown before anything
        /// toggles it.
        /// </summary>
        private bool _history = true;
        /// <summary>
        /// Template steps offered to the user, one per distinct Step description, filled by SetUp.
        /// </summary>
        private ObservableCollection<ISample> _samples;
        private ISample _selectedSample;
        /// <summary>
        /// Wraps the same list object as _scenes, so adding to Scenarios only shows in the grid
        /// after Tests.View.Refresh is called.
        /// </summary>
        private CollectionViewSource _tests;
        private string _name;
        private string _description;
        private TestScenario _selectedTest;
        private bool _isBusy;
        private ObservableCollection<string> _log;
        private string _currentLog;
        private PlotModel _linePlot;
        private PlotModel _boxPlot;
        private bool _analysis;
        private double _max;
        private double _min;
        private double _avr;
        /// <summary>
        /// Every timing value moved out of the selected test's ProcessTimes during a run; DrawGraph
        /// plots and summarises it, and StopScenario empties it.
        /// </summary>
        private List<double> _historyTimes = new List<double>();
        private ICodedUITest _testFramework;
        private List<TestScenario> _scenes;
        /// <summary>
        /// Set from each SelectionChangedMessage; when true, OnFileDialog writes dialog results
        /// into SelectedSample instead of the selected step of the selected test.
        /// </summary>
        private bool FocusBefore;
        private Core.GraphService _graphService;
        /// <summary>
        /// Root under which CreateIssueFolder makes one folder per issue key, and which is also
        /// handed to CreateIssue as its save path.
        /// </summary>
        private static readonly string RESULT_FOLDER = Config.TestSettings.Share("_DevAndQA") + @"\555_QA_TEST BASIS\04_테스트 데이터\00_자동화 이슈 관리 폴더\\";
        /// <summary>
        /// Set by StopScenario and cleared when PlayScenario starts; the step loop checks it before
        /// each step and stops early.
        /// </summary>
        private bool _isStop;
        /// <summary>
        /// Index into _selectedTests of the test being run; PlayScenario advances it and both
        /// StopScenario and the end of the last test reset it to 0.
        /// </summary>
        private int _testIdx;
        /// <summary>
        /// Snapshot of the grid's selected tests, ordered by Num, taken when Play is pressed; later
        /// grid selection changes do not alter a run in progress.
        /// </summary>
        private IList<TestScenario> _selectedTests;
        /// <summary>
        /// Incremented on every Play; each PlayScenario call keeps its own copy and quits as soon
        /// as the field no longer matches, so a newer run supersedes an older one that is still
        /// awaiting.
        /// </summary>
        private int _runId;
        #endregion

        #region Property
        /// <summary>
        /// Bound list of step templates; OnAddScene copies from these rather than adding them
        /// directly.
        /// </summary>
        public ObservableCollection<ISample> Samples
        {
            get { return this._samples; }
            set
            {
                this._samples = value;
                this.RaisePropertyChanged("Samples");
            }
        }

        public ISample SelectedSample
        {
            get => this._selectedSample;
            set
            {
                _selectedSample = value;
                this.RaisePropertyChanged("SelectedSample");
            }
        }

        public CollectionViewSource Tests
        {
            get { return this._tests; }
            set
            {
                this._tests = value;
                this.RaisePropertyChanged("Tests");
            }
        }

        public string Name
        {
            get => this._name;
            set
            {
                this._name = value;
                this.RaisePropertyChanged("Name");
            }
        }

        public string Description
        {
            get => this._description;
            set
            {
                this._description = value;
                this.RaisePropertyChanged("Description");
            }
        }

        public TestScenario SelectedTest
        {
            get => _selectedTest;
            set
            {
                this._selectedTest = value;
                this.RaisePropertyChanged("SelectedTest");
            }
        }

        /// <summary>
        /// Read by the run loops as the "keep going" flag: OnGetMessage polls while it is true,
        /// PlayScenario returns at once when it is false, and OnPlayStop treats false as Stop.
        /// </summary>
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                this._isBusy = value;
                this.RaisePropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// Full history of log lines; CurrentLog holds only the lines since the current step
        /// started.
        /// </summary>
        public ObservableCollection<string> LogMessage
        {
            get => this._log;
            set
            {
                this._log = value;
                this.RaisePropertyChanged("LogMessage");
            }
        }

        /// <summary>
        /// Reset to empty before each step, so the "FAIL" check in PlayScenario sees only that
        /// step's log lines.
        /// </summary>
        public string CurrentLog
        {
            get => this._currentLog;
            set
            {
                this._currentLog = value;
                this.RaisePropertyChanged("CurrentLog");
            }
        }

        public PlotModel LinePlot
        {
            get => this._linePlot;
            set
            {
                this._linePlot = value;
                this.RaisePropertyChanged("LinePlot");
            }
        }

        public PlotModel BoxPlot
        {
            get => this._boxPlot;
            set
            {
                this._boxPlot = value;
                this.RaisePropertyChanged("BoxPlot");
            }
        }

        public bool HistoryVisible
        {
            get => this._history;
            set
            {
                this._history = value;
                this.RaisePropertyChanged("HistoryVisible");
            }
        }

        public bool AnalysisVisible
        {
            get => this._analysis;
            set
            {
                this._analysis = value;
                this.RaisePropertyChanged("AnalysisVisible");
            }
        }

        /// <summary>
        /// MaxTime, MinTime and AvrTime are recomputed by DrawGraph from _historyTimes and set to 0
        /// when it is empty.
        /// </summary>
        public double MaxTime
        {
            get => this._max;
            set
            {
                this._max = value;
                this.RaisePropertyChanged("MaxTime");
            }
        }

        public double MinTime
        {
            get => this._min;
            set
            {
                this._min = value;
                this.RaisePropertyChanged("MinTime");
            }
        }

        public double AvrTime
        {
            get => this._avr;
            set
            {
                this._avr = value;
                this.RaisePropertyChanged("AvrTime");
            }
        }

        public IRelayCommand AddSceneCommand { get; set; }

        public IRelayCommand AddTestCaseCommand { get; set; }

        public IRelayCommand SaveTestCaseCommand { get; set; }

        public IRelayCommand LoadTestCaseCommand { get; set; }

        public IRelayCommand PlayStopCommand { get; set; }

        public IRelayCommand FileDialogCommand { get; set; }

        public IRelayCommand EditScenarioListCommand { get; set; }

        /// <summary>
        /// Raises no change notification and is a plain List, so code that adds to it refreshes
        /// Tests.View itself.
        /// </summary>
        public List<TestScenario> Scenarios
        {
            get => this._scenes;
            set
            {
                this._scenes = value;
            }
        }

        /// <summary>
        /// Owner for dialogs and message boxes, and the window re-focused after each step; set from
        /// outside this class.
        /// </summary>
        public Window View { get; set; }

        /// <summary>
        /// Set from outside; its SelectedItems decide which tests a Play runs, and OnPlayStop does
        /// nothing while it is null.
        /// </summary>
        public DataGrid TestsDataGrid { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// TestWindowViewModel
        /// </summary>
        public TestWindowViewModel()
        {
            // SetUp runs before the message registrations, so the collections and _testFramework
            // already exist when the first message arrives.
            SetUp();
            // A selection change both fills list parameters for the chosen step and records
            // whether the template list had focus.
            Messenger.Default.Register<SelectionChangedMessage>(this, (m) =>
            {
                InitFromSelectionChangedMessage(m);
                CheckFocus(m);
            });

            // Step timings are queued on whichever test is selected at that moment; OnGetMessage
            // later moves them into _historyTimes and redraws the graphs.
            Messenger.Default.Register<Core.TimeMessage>(this, (m) =>
            {
                SelectedTest.ProcessTimes.Enqueue(m.Time);
            });

            // Each error report starts its own login and issue flow; the work is posted back to
            // the UI thread inside LoginAndCreate.
            Messenger.Default.Register<ErrorReportMessage>(this, async (m) =>
            {
                await Task.Run(() => LoginAndCreate(m));
            });
        }
        #endregion

        /// <summary>
        /// Login and create.
        /// </summary>
        private async Task LoginAndCreate(ErrorReportMessage m)
        {
            // Invoke runs the async lambda on the UI thread and returns its Task, which is
            // awaited, so this method finishes only after the login dialog and the issue work are
            // done.
            await Application.Current.Dispatcher.Invoke(async () =>
            {
                var loginView = new LoginView()
                {
                    Owner = Application.Current.MainWindow
                };
                loginView.ShowDialog();

                // Becomes true once an issue was created. After that, a failure does not start
                // another login attempt.
                var issueCreated = false;
                if (loginView.DialogResult == true)
                {
                    try
                    {
                        // The user id and password are trimmed before use; CreateIssue returns the
                        // new issue key, and null is treated as no issue created.
                        var result = await CreateIssue(m.ErrorMsg, RESULT_FOLDER, loginView.idTxt.Text.Trim(), loginView.psTxt.Text.Trim());
                        if (result != null)
                        {
                            issueCreated = true;
                            // Once an issue exists, its folder is filled; an exception from the
                            // copy or save reaches the catch with issueCreated already true, so it
                            // is logged without another login prompt.
                            CreateIssueFolder(result);

                            // Every open ErrorReport window gets its close button back: the label
                            // is restored from _originName and the button enabled again.
                            foreach (var window in Application.Current.Windows)
                            {
                                if (window.GetType() == typeof(ErrorReport))
                                {
                                    var errorWindow = window as ErrorReport;
                                    var openBtn = VisualTreeHelperUtil.FindVisualChildByName<Button>(errorWindow, "ErrorCloseBtn");
                                    openBtn.Content = errorWindow._originName;
                                    openBtn.IsEnabled = true;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure before the issue is created shows the login dialog
                        // again, for example bad credentials or a CreateIssue error. Cancelling
                        // the dialog ends the loop, because only DialogResult == true gets here.
                        LogMessage.Add($"[ERROR] {e.Message}");
                        if (!issueCreated)
                        {
                            await Task.Run(() => LoginAndCreate(m));
                        }
                    }
                }
            });
        }

        #region Method - 보류
        /// <summary>
        /// Copies a folder tree depth-first, creating each destination folder as needed; File.Copy
        /// is called without overwrite, so it throws IOException when a file of that name already
        /// exists in dest.
        /// </summary>
        private void CopyFolder(string source, string dest)
        {
            if (!Directory.Exists(dest))
            {
                Directory.CreateDirectory(dest);
            }

            string[] files = Directory.GetFiles(source);
            string[] dirs = Directory.GetDirectories(source);
            foreach (string file in files)
            {
                string name = Path.GetFileName(file);
                string destFile = Path.Combine(dest, name);

                File.Copy(file, destFile);
            }

            foreach (string folder in dirs)
            {
                string name = Path.GetFileName(folder);
                string dest2 = Path.Combine(dest, name);
                CopyFolder(folder, dest2);
            }
        }

        /// <summary>
        /// Writes the selected test as JSON to folderName\fileName.scenario, for example "Smoke"
        /// becomes "Smoke.scenario", overwriting any file of that name.
        /// </summary>
        private void SaveJson(string folderName, string fileName)
        {
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(SelectedTest);
            var fullname = Path.Combine(folderName, fileName + ".scenario");
            File.WriteAllText(fullname, json);
        }

        /// <summary>
        /// Creates RESULT_FOLDER\issueKey if missing, then copies the framework's ScenePath into it
        /// and saves the selected test's JSON there under the test's name.
        /// </summary>
        private void CreateIssueFolder(string issueKey)
        {
            var fullname = Path.Combine(RESULT_FOLDER, issueKey);
            var info = new DirectoryInfo(fullname);
            if (!info.Exists)
            {
                info.Create();
            }

            CopyFolder(_testFramework.ScenePath, fullname);
            SaveJson(fullname, SelectedTest.Name);
        }

        #endregion

        private void CheckFocus(SelectionChangedMessage m)
        {
            FocusBefore = m.IsBefore;
        }

        /// <summary>
        /// Init From SelectionChangedMessage
        /// </summary>
        /// <param name="m"></param>
        private void InitFromSelectionChangedMessage(SelectionChangedMessage m)
        {
            // A message without a changed target carries nothing to fill in.
            if (m == null || m.ChangedTarget is null)
            {
                return;
            }

            // The switch keys on the step's display text, so these case labels must match the Step
            // descriptions exactly.
            var target = m.ChangedTarget.Content;
            try
            {
                switch (target)
                {
                    case "Open Workspace":
                        {
                            // The workspace list is rebuilt from the application's workspace
                            // browser on every selection, so repeated selections do not add
                            // duplicates.
                            if (m.ChangedTarget.Parameter.WorkspaceTest.WorkspaceList == null)
                            {
                                m.ChangedTarget.Parameter.WorkspaceTest.WorkspaceList = new ObservableCollection<string>();
                            }

                            m.ChangedTarget.Parameter.WorkspaceTest.WorkspaceList.Clear();

                            foreach (var item in this._testFramework.MainWindow.WorkspaceBrowserViewModel.WorkspaceList)
                            {
                                m.ChangedTarget.Parameter.WorkspaceTest.WorkspaceList.Add(item.Workspace.DisplayName);
                            }

                            break;
                        }

                    case "Sets":
                        {
                            if (this._testFramework.MainWindow.DatabaseExplorerViewModel is null)
                            {
                                break;
                            }

                            // Each /database_summary/counts/set element becomes one unchecked
                            // SetInfo named by its "name" attribute; the list is replaced on every
                            // selection, so earlier checks are lost.
                            List<Model.SetInfo> list = this._testFramework.MainWindow.DatabaseOverviewViewModel.Summary?.SelectNodes($"/database_summary/counts/set").Cast<System.Xml.XmlElement>().Select(e => new Model.SetInfo
                            {
                                SetName = e.GetAttribute("name"),
                                IsChecked = false
                            }).ToList();

                            m.ChangedTarget.Parameter.TrainTest.SetList = new ObservableCollection<Model.SetInfo>(list);

                            break;
                        }

                    case "Set Training Views":
                        {
                            if (this._testFramework.MainWindow.DatabaseExplorerViewModel is null)
                            {
                                break;
                            }

                            // Same set list as the "Sets" case, for the training-view step.
                            List<Model.SetInfo> list = this._testFramework.MainWindow.DatabaseOverviewViewModel.Summary?.SelectNodes($"/database_summary/counts/set").Cast<System.Xml.XmlElement>().Select(e => new Model.SetInfo
                            {
                                SetName = e.GetAttribute("name"),
                                IsChecked = false
                            }).ToList();
                            m.ChangedTarget.Parameter.TrainTest.SetList = new ObservableCollection<Model.SetInfo>(list);

                            break;
                        }

                    case "Tool Parameter(Green HDM)":
                        {
                            // The augmentation list is built only once; after that it is kept, so
                            // checks the user made survive later selections.
                            if (m.ChangedTarget.Parameter.GreenHDMParamTest.Augs != null)
                            {
                                break;
                            }

                            m.ChangedTarget.Parameter.GreenHDMParamTest.Augs = new ObservableCollection<Model.GreenHDMAug>();

                            // One unchecked entry per name in GreenHDMPerturbation, with the value
                            // taken by casting the loop index.
                            for (int i = 0;
                                i < Enum.GetNames(typeof(GreenHDMPerturbation)).Length;
                                i++)
                            {
                                m.ChangedTarget.Parameter.GreenHDMParamTest.Augs.Add(new Model.GreenHDMAug()
                                {
                                    IsChecked = false,
                                    Name = (GreenHDMPerturbation)i
                                });
                            }

                            break;
                        }

                    case "Tool Parameter(Red HDM)":
                        {
                            // Same one-time build as the green case, also using
                            // GreenHDMPerturbation names.
                            if (m.ChangedTarget.Parameter.RedHDMParamTest.Augs != null)
                            {
                                break;
                            }

                            m.ChangedTarget.Parameter.RedHDMParamTest.Augs = new ObservableCollection<Model.GreenHDMAug>();

                            for (int i = 0;
                                i < Enum.GetNames(typeof(GreenHDMPerturbation)).Length;
                                i++)
                            {
                                m.ChangedTarget.Parameter.RedHDMParamTest.Augs.Add(new Model.GreenHDMAug()
                                {
                                    IsChecked = false,
                                    Name = (GreenHDMPerturbation)i
                                });
                            }

                            break;
                        }
                }
            }
            catch { }
        }

        #region Initailize
        /// <summary>
        /// SetUp.
        /// </summary>
        private void SetUp()
        {
            // Scenarios must exist before it is assigned as Tests.Source below; the plots come
            // from GraphService and are later updated in place by DrawGraph.
            this.Samples = new ObservableCollection<ISample>();
            this.Scenarios = new List<TestScenario>();
            this.Tests = new CollectionViewSource();
            this.LogMessage = new ObservableCollection<string>();

            this.Tests.Source = Scenarios;

            this._graphService = new Core.GraphService();
            this.LinePlot = _graphService.InitLinePlot();
            this.BoxPlot = _graphService.InitBoxPlot();
            
            // Builds one template per Step value; a description that appears twice is added only
            // once thanks to the Any check.
            var length = Enum.GetNames(typeof(Step)).Length;
            for (int i = 0; i < length; i++)
            {
                var desc = EnumHelper.GetDescription((Step)i);
                var step = new Model.StepSample()
                {
                    Content = desc
                };
                if (!this.Samples.Any(element => element.Content == desc))
                {
                    this.Samples.Add(step);
                }
            }

            this.AddSceneCommand = new RelayCommand<object>(this.OnAddScene);
            this.AddTestCaseCommand = new RelayCommand(this.OnAddTestCase);
            this.SaveTestCaseCommand = new RelayCommand(this.OnSave);
            this.LoadTestCaseCommand = new RelayCommand(this.OnLoad);
            this.PlayStopCommand = new RelayCommand(this.OnPlayStop);
            this.FileDialogCommand = new RelayCommand<string>(this.OnFileDialog);
            this.EditScenarioListCommand = new RelayCommand(this.OnEditScenarioList);

            // The framework is created before the acceptance tests are added, and the constructor
            // registers its handlers only after all of this.
            this._testFramework = new Core.CodedUITest();

            InitAcceptanceTest();
        }

        /// <summary>
        /// Plots _historyTimes as points numbered from 1 and updates the summary values; for times
        /// 2, 4, 3 the points are (1,2), (2,4), (3,3), with Min 2, Max 4 and average 3. An empty
        /// list clears both plots and sets the summaries to 0.
        /// </summary>
        private void DrawGraph()
        {
            var pts = new List<DataPoint>();
            var idx = 1;

            if (_historyTimes.Count > 0)
            {
                _historyTimes.ForEach(element => pts.Add(new DataPoint(idx++, element)));
                _graphService.AddForLine(LinePlot, pts, _historyTimes.Min(), _historyTimes.Max());
                _graphService.AddForBox(BoxPlot, _historyTimes);
                MaxTime = _historyTimes.Max();
                MinTime = _historyTimes.Min();
                AvrTime = _historyTimes.Average();
            }
            else
            {
                _graphService.Clear(LinePlot);
                _graphService.Clear(BoxPlot);

                MaxTime = default(double);
                MinTime = default(double);
                AvrTime = default(double);
            }

            // InvalidatePlot(true) makes OxyPlot re-read the series data; without it the new
            // points would not appear.
            LinePlot.InvalidatePlot(true);
            BoxPlot.InvalidatePlot(true);
        }

        /// <summary>
        /// Replaces the step's image file list with the files picked in a multi-select dialog;
        /// cancelling leaves the old list untouched.
        /// </summary>
        private void SetImageFilesPaths(ISample sample)
        {
            var dialog = new DefaultOpenFileDialog();
            dialog.Multiselect = true;
            dialog.Filter = "PNG파일|*.png|BMP파일|*.bmp|JPG파일|*.jpg|JPEG파일|*.jpeg";

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var list = dialog.FileNames.ToList();
                if (sample.Parameter.AddImagesTest.Files == null)
                {
                    sample.Parameter.AddImagesTest.Files = new ObservableCollection<string>();
                }

                sample.Parameter.AddImagesTest.Files.Clear();

                list.ForEach(element =>
                {
                    sample.Parameter.AddImagesTest.Files.Add(element);
                });
            }
        }

        /// <summary>
        /// The folder dialogs below each store the chosen path in one parameter field and change
        /// nothing when cancelled.
        /// </summary>
        private void SetFolderImages(ISample sample)
        {
            var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                sample.Parameter.AddImagesTest.ImagesFolder = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Stores a single ".vwsa" file path as the workspace import path.
        /// </summary>
        private void SetOpenWorkspace(ISample sample)
        {
            var dialog = new DefaultOpenFileDialog();
            dialog.Multiselect = false;
            dialog.Filter = "워크스페이스 파일|*.vwsa";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                sample.Parameter.WorkspaceTest.ImportPath = dialog.FileName;
            }
        }

        private void SetRuntimeWorkspace(ISample sample)
        {
            var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                sample.Parameter.WorkspaceTest.RuntimePath = folderBrowserDialog.SelectedPath;
            }
        }

        private void SetExportWorkspace(ISample sample)
        {
            var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                sample.Parameter.WorkspaceTest.ExportPath = folderBrowserDialog.SelectedPath;
            }
        }

        private void SetExportBlueModel(ISample sample)
        {
            var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                sample.Parameter.BlueModelParamTest.ExportPath = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Stores a single ".vbtma" file path as the model import path.
        /// </summary>
        private void SetImportBlueModel(ISample sample)
        {
            var dialog = new DefaultOpenFileDialog();
            dialog.Multiselect = false;
            dialog.Filter = "Blue Tool Model|*.vbtma";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                sample.Parameter.BlueModelParamTest.ImportPath = dialog.FileName;
            }
        }

        private void SetExportTool(ISample sample)
        {
            var folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                sample.Parameter.ToolTest.ExportPath = folderBrowserDialog.SelectedPath;
            }
        }

        /// <summary>
        /// Accepts one tool file of any of the three listed extensions as the import path.
        /// </summary>
        private void SetImportTool(ISample sample)
        {
            var dialog = new DefaultOpenFileDialog();
            dialog.Multiselect = false;
            dialog.Filter = "Blue Tool|*.vbta|Red Tool|*.vrta|Green Tool|*.vgta";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                sample.Parameter.ToolTest.ImportPath = dialog.FileName;
            }
        }

        /// <summary>
        /// Routes a view's dialog request, named by param, to the setter for that field; an unknown
        /// name does nothing.
        /// </summary>
        private void OnFileDialog(string param)
        {
            if (string.IsNullOrEmpty(param))
            {
                return;
            }

            ISample sample = null;

            // The target is the template when it had focus, otherwise the selected test's current
            // step, falling back to the template when there is none.
            if (FocusBefore == true)
            {
                sample = SelectedSample;
            }
            else
            {
                if (SelectedTest != null && SelectedTest.SelectedScenenario != null)
                {
                    sample = SelectedTest.SelectedScenenario;
                }
                else
                {
                    sample = SelectedSample;
                }
            }

            switch (param)
            {
                case "ImageFiles":
                    {
                        SetImageFilesPaths(sample);
                        break;
                    }

                case "FolderImages":
                    {
                        SetFolderImages(sample);
                        break;
                    }

                case "OpenWorkspace":
                    {
                        SetOpenWorkspace(sample);
                        break;
                    }

                case "ExportWorkspace":
                    {
                        SetExportWorkspace(sample);
                        break;
                    }
                case "ExportBlueModel":
                    {
                        SetExportBlueModel(sample);
                        break;
                    }

                case "ImportBlueModel":
                    {
                        SetImportBlueModel(sample);
                        break;
                    }

                case "ExportTool":
                    {
                        SetExportTool(sample);
                        break;
                    }

                case "ImportTool":
                    {
                        SetImportTool(sample);
                        break;
                    }

                case "RuntimeWorkspace":
                    {
                        SetRuntimeWorkspace(sample);
                        break;
                    }
            }
        }

        /// <summary>
        /// Opens a modal editor on the selected test's step list and takes the editor's list back
        /// unless the dialog returned false.
        /// </summary>
        private void OnEditScenarioList()
        {
            if (SelectedTest?.ScenarioList == null)
            {
                return;
            }

            var scenarioListEditor = new ScenarioListEditorView();
            scenarioListEditor.DataContext = new ScenarioListEditorViewModel(scenarioListEditor, SelectedTest.ScenarioList);
            scenarioListEditor.Owner = this.View;
            var result = scenarioListEditor.ShowDialog();

            if (result == false)
            {
                return;
            }

            SelectedTest.ScenarioList = (scenarioListEditor.DataContext as ScenarioListEditorViewModel).ScenarioList;
        }

        /// <summary>
        /// Adds four fixed acceptance tests; Num is read before each add, so they are numbered 1 to
        /// 4 when the list starts empty.
        /// </summary>
        private void InitAcceptanceTest()
        {
            var init = new InitializeAcceptanceTests();

            var tests_green = init.InitGreen();
            var test_green = new TestScenario()
            {
                Num = this.Scenarios.Count + 1,
                Name = "Acceptance Test - Green",
                Description = string.Empty,
            };
            AddAcceptanceTest(tests_green, test_green);

            var test_red = init.InitRed();
            var red = new TestScenario()
            {
                Num = this.Scenarios.Count + 1,
                Name = "Acceptance Test - Red",
                Description = string.Empty,
            };
            AddAcceptanceTest(test_red, red);

            var test_blue_read = init.InitBlueRead();
            var blue_read = new TestScenario()
            {
                Num = this.Scenarios.Count + 1,
                Name = "Acceptance Test - Blue Read",
                Description = string.Empty,
            };
            AddAcceptanceTest(test_blue_read, blue_read);

            var test_blue_loc = init.InitBlueLocate();
            var blue_loc = new TestScenario()
            {
                Num = this.Scenarios.Count + 1,
                Name = "Acceptance Test - Blue Locate",
                Description = string.Empty,
            };
            AddAcceptanceTest(test_blue_loc, blue_loc);

            // A single refresh after all four adds, since Scenarios raises no notifications.
            this.Tests.View.Refresh();
        }

        /// <summary>
        /// Copies each sample into a fresh StepSample with a cloned parameter, so edits to a test's
        /// steps do not touch the template; a null parameter stays null.
        /// </summary>
        private void AddAcceptanceTest(List<ISample> samples, TestScenario testCase)
        {
            samples.ForEach(element =>
            {
                var s = new Model.StepSample()
                {
                    Content = element.Content,
                    Parameter = element.Parameter?.Clone(),
                };

                // Total, the number of times the step runs, comes from SetCount.
                s.Total = SetCount(s);

                testCase.ScenarioList.Add(s);
            });

            this.Scenarios.Add(testCase);
        }

        /// <summary>
        /// Starts a background loop that runs until IsBusy turns false; every 100 ms it moves at
        /// most one log line and at most one timing value. Each call starts its own loop.
        /// </summary>
        private void OnGetMessage()
        {
            Task.Run(async () =>
            {
                while (IsBusy)
                {
                    await Task.Delay(100);
                    if (this._testFramework.Logs.TryDequeue(out var log))
                    {
                        // Blank or whitespace-only lines are dropped; the others are added on the
                        // UI thread because both collections are bound.
                        if (!string.IsNullOrEmpty(log) && !string.IsNullOrWhiteSpace(log))
                        {
                            if (string.IsNullOrEmpty(CurrentLog))
                            {
                                // The first line of a step starts CurrentLog; later lines are
                                // appended after a CRLF.
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    CurrentLog = log;
                                    LogMessage.Add(log);
                                });
                            }
                            else
                            {
                                Application.Current.Dispatcher.Invoke(() =>
                                {
                                    CurrentLog += $"\r\n{log}";
                                    LogMessage.Add(log);
                                });
                            }
                        }
                    }

                    //GraphLine
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        // One queued timing per pass goes into _historyTimes, and the graphs are
                        // redrawn on the UI thread.
                        if (SelectedTest.ProcessTimes.TryDequeue(out var time))
                        {
                            lock (this._historyTimes)
                            {
                                this._historyTimes.Add(time);//Graph 데이터
                            }

                            DrawGraph();
                        }
                    });
                }
            });
        }

        /// <summary>
        /// OnLoad.
        /// </summary>
        private void OnLoad()
        {
            try
            {
                var dialog = new System.Windows.Forms.OpenFileDialog();
                dialog.Filter = "Scenario File|*.scenario";
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Reads the file as a JObject and looks up top-level properties with
                    // case-insensitive names; a missing NAME or ID property, or an ID that is not
                    // a GUID, throws and ends up logged below.
                    using (StreamReader file = File.OpenText(dialog.FileName))
                    using (JsonTextReader reader = new JsonTextReader(file))
                    {
                        JObject o2 = (JObject)JToken.ReadFrom(reader);
                        var name = o2.Properties().FirstOrDefault(element => element.Name.ToUpper().Equals("NAME")).Value.ToString();
                        // Takes the first top-level property whose name contains "ID" in any case,
                        // so property order in the file decides which one is used.
                        var id = o2.Properties().FirstOrDefault(element => element.Name.ToUpper().Contains("ID")).Value.ToString();
                        var description = string.Empty;
                        if (o2.Properties().Any(element => element.Name.ToUpper().Contains("DESCRIPTION")))
                        {
                            description = o2.Properties().FirstOrDefault(element => element.Name.ToUpper().Contains("DESCRIPTION")).Value.ToString();
                        }

                        // The loaded test always gets a new Num at the end of the list; the ID
                        // comes from the file.
                        var test = new TestScenario()
                        {
                            Num = this.Scenarios.Count + 1,
                            ID = Guid.Parse(id),
                            Name = name,
                            Description = description
                        };

                        // The test is added and selected before the step list is checked, so a
                        // file without ScenarioList still leaves the test in Scenarios, and the
                        // exception skips the grid refresh.
                        this.Scenarios.Add(test);
                        this.SelectedTest = test;

                        if (o2.Properties().Any(element => element.Name.ToUpper() == nameof(TestScenario.ScenarioList).ToUpper()))
                        {
                            var list = o2.Properties().FirstOrDefault(element => element.Name.ToUpper().Equals(nameof(TestScenario.ScenarioList).ToUpper())).Value.ToString();
                            // The step list is taken back as JSON text and deserialised into
                            // StepSample objects.
                            var scenarioList = JsonConvert.DeserializeObject<List<Model.StepSample>>(list);

                            SelectedTest.ScenarioList = new ObservableCollection<ISample>(scenarioList);
                        }
                        else
                        {
                            throw new Exception("Scenario file has no SCENARIOLIST Property");
                        }

                        this.Tests.View.Refresh();
                    }
                }
            }
            catch (Exception e)
            {
                LogMessage.Add($"[ERROR] {e.Message}");
            }
        }

        /// <summary>
        /// OnSave.
        /// </summary>
        private void OnSave()
        {
            if (SelectedTest is null)
            {
                return;
            }

            var json = Newtonsoft.Json.JsonConvert.SerializeObject(SelectedTest);

            var dialog = new System.Windows.Forms.SaveFileDialog();
            dialog.Filter = "Scenario File|*.scenario";
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    File.WriteAllText(dialog.FileName, json);
                }
                catch (Exception e)
                {
                    LogMessage.Add($"[ERROR] {e.Message}");
                }
            }

            return;
        }

        /// <summary>
        /// Runs the framework's issue creation on a worker thread so the UI thread stays free while
        /// it works; the returned key is null when no issue was made.
        /// </summary>
        private async Task<string> CreateIssue(string msg, string savePath, string id, string pass)
        {
            var issueKey = await Task.Run(() => _testFramework.CreateIssue(SelectedTest, msg, savePath, id, pass));
            return issueKey;
        }

        /// <summary>
        /// One command handles both buttons: the IsBusy value decides which. With IsBusy false the
        /// current run is stopped; with IsBusy true the grid's selected tests are run in Num order.
        /// </summary>
        private void OnPlayStop()
        {
            if (SelectedTest is null)
            {
                return;
            }

            if (TestsDataGrid is null)
            {
                return;
            }

            if (IsBusy == false)
            {
                StopScenario();
            }
            else
            {
                // run selected items only
                _selectedTests = TestsDataGrid.SelectedItems.Cast<TestScenario>().OrderBy(s => s.Num).ToList();
                if (_selectedTests.Count == 0)
                {
                    IsBusy = false;
                    return;
                }
                // Only reached while IsBusy is true, so the play/stop toggle binding is expected
                // to have set IsBusy before the command runs. _testIdx starts at 0 here because
                // StopScenario and the end of the last run both reset it to 0. With no grid rows
                // selected, no run is started.
                SelectedTest = _selectedTests[_testIdx];
                _runId++;
                PlayScenario();
            }
        }

        /// <summary>
        /// Flags the run to stop and resets the index first, then on the UI thread clears the
        /// selected test's step marks, the log, the timing history and queue, and redraws the empty
        /// graphs.
        /// </summary>
        private void StopScenario()
        {
            this._isStop = true;
            this._testIdx = 0;

            Application.Current.Dispatcher.Invoke(() =>
            {
                var scenarioList = SelectedTest.ScenarioList;
                if (SelectedTest is null || scenarioList.Count() == 0)
                {
                    return;
                }

                ClearStepStates(scenarioList);

                CurrentLog = string.Empty;
                LogMessage.Clear();

                _historyTimes.Clear();
                if (!SelectedTest.ProcessTimes.IsEmpty)
                {
                    // Drains the queue so timings from the stopped run do not reach the next
                    // graph.
                    while (SelectedTest.ProcessTimes.TryDequeue(out var tmp))
                    {
                        ;
                    }
                }
                DrawGraph();
            });
        }

        /// <summary>Clears the marks and the repetition count a run leaves on each step.</summary>
        private static void ClearStepStates(IEnumerable<ISample> steps)
        {
            foreach (var item in steps)
            {
                item.IsRun = false;
                item.IsError = false;
                item.IsCompleted = false;
                item.Current = 0;
            }
        }

        /// <summary>
        /// Runs _selectedTests[_testIdx] and then calls itself for the next index. For three
        /// selected tests the index goes 0, 1, 2, and after index 2 IsBusy turns false and the
        /// index returns to 0.
        /// </summary>
        private async void PlayScenario()
        {
            if (IsBusy == false)
            {
                return;
            }

            _isStop = false;
            var runId = _runId;

            SelectedTest = _selectedTests[_testIdx];

            var selectedItems = SelectedTest.ScenarioList;

            // Clears the marks of an earlier run or of a loaded test, as StopScenario does, so only
            // the steps of this run are marked and filed.
            Application.Current.Dispatcher.Invoke(() => ClearStepStates(selectedItems));

            // The framework's folder and scenario recording are prepared on worker threads before
            // any step runs.
            await Task.Run(() => this._testFramework.InitCreateFolder(SelectedTest.Name));
            await Task.Run(() => this._testFramework.InitRecordScenarions(selectedItems));

            OnGetMessage();

            foreach (var scene in selectedItems)
            {
                // Checked before each step: a Stop or a newer Play ends this run before the next
                // step starts.
                if (_isStop || runId != _runId)
                {
                    break;
                }

                // The step is made current, handed to the framework, and its log is reset, all on
                // the UI thread since these values are bound.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    _testFramework.MainWindow.Focus();
                    SelectedTest.SelectedScenenario = scene;
                    this._testFramework.Add(SelectedTest.SelectedScenenario);
                    CurrentLog = string.Empty;
                    SelectedTest.SelectedScenenario.IsRun = true;
                });

                // Each repetition bumps Current, runs the step on a worker thread, then waits 1.5
                // s; a newer Play ends the repetitions, but a Stop alone does not.
                for (var i = 0; runId == _runId && i < SelectedTest.SelectedScenenario.Total; i++)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        SelectedTest.SelectedScenenario.Current++;
                    });
                    await Task.Run(() => this._testFramework.RunSingle());
                    await Task.Delay(1500);
                }

                // A newer run owns the step marks now, so this one leaves them alone.
                if (runId != _runId)
                {
                    break;
                }

                // The step is marked failed when any log line gathered since it started contains
                // "FAIL", otherwise completed.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    View.Focus();
                    if (CurrentLog.Contains("FAIL"))
                    {
                        SelectedTest.SelectedScenenario.IsRun = false;
                        SelectedTest.SelectedScenenario.IsError = true;
                        SelectedTest.SelectedScenenario.IsCompleted = false;
                    }
                    else
                    {
                        SelectedTest.SelectedScenenario.IsRun = false;
                        SelectedTest.SelectedScenenario.IsError = false;
                        SelectedTest.SelectedScenenario.IsCompleted = true;
                    }
                });
            }

            // A stopped or superseded run neither moves to the next test nor clears IsBusy.
            if (_isStop || runId != _runId)
            {
                return;
            }

            if (_selectedTests?.Count - 1 <= _testIdx)
            {
                this.IsBusy = false;
                _testIdx = 0;
            }
            else
            {
                _testIdx++;
                PlayScenario();
            }
        }

        /// <summary>
        /// Adds an empty test from the Name and Description inputs, which must have a name; the
        /// inputs are cleared, and the new test becomes selected only when no test was selected
        /// before.
        /// </summary>
        private void OnAddTestCase()
        {
            if (string.IsNullOrEmpty(Name))
            {
                return;
            }

            var test = new TestScenario()
            {
                Num = this.Scenarios.Count + 1,
                Name = Name,
                Description = Description
            };

            this.Scenarios.Add(test);
            this.Name = string.Empty;
            this.Description = string.Empty;

            if (SelectedTest is null)
            {
                SelectedTest = test;
            }

            this.Tests.View.Refresh();
        }

        /// <summary>
        /// Counts how many Step values have a description equal to the step's content; with unique
        /// descriptions this gives 1 for a known step and 0 for an unknown one, and 0 means the
        /// step's repetition loop never runs.
        /// </summary>
        private int SetCount(ISample step)
        {
            var length = Enum.GetNames(typeof(Step)).Length;
            var count = 0;
            for (int i = 0; i < length; i++)
            {
                var desc = EnumHelper.GetDescription((Step)i);
                if (desc == step.Content)
                {
                    count += 1;
                }
            }

            return count;
        }

        /// <summary>
        /// Adds a copy of a template step to the selected test; only an exact StepSample is
        /// accepted, and nothing is added while a run is busy, when no tests exist, or when no test
        /// is selected.
        /// </summary>
        private void OnAddScene(object obj)
        {
            if ((obj is null) || (obj.GetType() != typeof(Model.StepSample)))
            {
                return;
            }

            if (IsBusy == true)
            {
                MessageBox.Show(View, "진행 중인 테스트가 있습니다.", "Process is busy", MessageBoxButton.OK, MessageBoxImage.Hand);

                return;
            }

            if (Scenarios.Count == 0)
            {
                MessageBox.Show(View, "먼저 테스트 케이스 문서를 만들어주세요.", "No Test Cases", MessageBoxButton.OK, MessageBoxImage.Hand);

                return;
            }

            if (SelectedTest is null)
            {
                MessageBox.Show(View, "작성할 테스트 케이스를 선택해주세요.", "Please Select Test Case", MessageBoxButton.OK, MessageBoxImage.Hand);

                return;
            }

            // The copy gets its own cloned parameter and becomes the selected step, so the next
            // file dialog fills it.
            var sample = obj as ISample;
            var s = new Model.StepSample()
            {
                Content = sample.Content,
                Parameter = sample.Parameter.Clone(),
            };

            s.Total = SetCount(s);
            SelectedTest.ScenarioList.Add(s);
            SelectedTest.SelectedScenenario = s;
        }
        #endregion
    }
}
