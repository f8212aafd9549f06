/*
 * Drives the screen where a user builds a test scenario. A fixed list of step templates, one per
 * distinct Step description, is shown in Samples; checking one makes it SelectedScenario, and the
 * dialog and node commands then edit that template's parameters. Adding a scene copies the
 * template into a new StepSample that goes both to the test framework and to the local Scenarios
 * list; removal and registration act on both in turn. SetUp builds the collections and commands
 * before the framework reference is stored, so the handlers rely on construction having finished.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Xml;
using BeldeVia.Training.GUI.Tests.Interface;
using BeldeVia.Training.GUI.Tests.Model;
using BeldeVia.UI;

namespace BeldeVia.Training.GUI.Tests.ViewModel
{
    public class ScenarioViewModel : ViewModelBase, IScenarioViewModel
    {
        #region Member Variables
        /// <summary>
        /// Source of the workspace list and the database summary read when a step is selected.
        /// </summary>
        private MainWindow MainWindow;
        /// <summary>
        /// Receives each queued step through Add and Remove, and the final test name through
        /// AddScenarios.
        /// </summary>
        private ICodedUITest TestFramework;
        /// <summary>
        /// Step templates; they are edited directly and are never added to the queue themselves.
        /// </summary>
        private ObservableCollection<ISample> _samples;
        /// <summary>
        /// Steps queued for the current test, in the order they were added.
        /// </summary>
        private ObservableCollection<ISample> _scenarios;
        private ISample _removeTarget;
        private ISample _selectedScenario;
        private string _testName;
        #endregion

        #region Constructor
        public ScenarioViewModel(ICodedUITest test)
        {
            // SetUp uses neither field assigned below, so running it first works; moving a
            // framework call into SetUp would hit a null reference.
            SetUp();

            TestFramework = test;
            MainWindow = test.MainWindow;
        }
        #endregion

        #region Commands
        public IRelayCommand ScenarioChangedCommand { get; private set; }
        public IRelayCommand FileDialogCommand { get; private set; }
        public IRelayCommand AddSceneCommand { get; private set; }
        public IRelayCommand RemoveCommand { get; private set; }
        public IRelayCommand RegisterCommand { get; private set; }
        public IRelayCommand AddNodeCommand { get; private set; }
        public IRelayCommand RemoveNodeCommand { get; private set; }
        public IRelayCommand AddLayoutCommand { get; private set; }
        public IRelayCommand RemoveLayoutCommand { get; private set; }
        #endregion

        #region Properties
        public ObservableCollection<ISample> Samples
        {
            get { return _samples; }
            set { _samples = value; RaisePropertyChanged("Samples"); }
        }
        public ObservableCollection<ISample> Scenarios
        {
            get { return _scenarios; }
            set { _scenarios = value; RaisePropertyChanged("Scenarios"); }
        }
        public ISample RemoveTargetScenario
        {
            get { return _removeTarget; }
            set { _removeTarget = value; RaisePropertyChanged("RemoveTargetScenario"); }
        }
        public ISample SelectedScenario
        {
            get { return _selectedScenario; }
            set { _selectedScenario = value; RaisePropertyChanged("SelectedScenario"); }
        }
        public string TestName
        {
            get { return _testName; }
            set { _testName = value; RaisePropertyChanged("TestName"); }
        }
        #endregion

        #region Method
        private void SetUp()
        {
            Samples = new ObservableCollection<ISample>();
            Scenarios = new ObservableCollection<ISample>();

            // Each index from 0 to the name count minus one is cast to Step and turned into its
            // description text.
            int numOfStep = Enum.GetNames(typeof(Step)).Length;

            for (int i = 0; i < numOfStep; ++i)
            {
                string stepName = EnumHelper.GetDescription((Step)i);
                StepSample sample = new StepSample { Content = stepName };

                // Two steps with the same description produce one sample: the second is skipped,
                // so Content is unique within Samples.
                if (Samples.Any(element => element.Content == stepName))
                    continue;

                Samples.Add(sample);
            }

            // Commands taking a string use it to pick a branch in their handler, e.g. "Locate" or
            // "Read" for the node commands.
            ScenarioChangedCommand = new RelayCommand<string>(OnScenarioChangedCommand);
            FileDialogCommand = new RelayCommand<string>(OnFileDialogCommand);
            AddSceneCommand = new RelayCommand(OnAddSceneCommand);
            RemoveCommand = new RelayCommand(OnRemoveCommand);
            RegisterCommand = new RelayCommand(OnRegisterCommand);
            AddNodeCommand = new RelayCommand<string>(OnAddNode);
            RemoveNodeCommand = new RelayCommand<string>(OnRemoveNode);
            AddLayoutCommand = new RelayCommand(OnAddLayout);
            RemoveLayoutCommand = new RelayCommand(OnRemoveLayout);
        }
        /// <summary>
        /// Needs a selected scenario; with none checked this does nothing.
        /// </summary>
        private void OnAddLayout()
        {
            if (SelectedScenario == null)
                return;

            // A missing list is created first, so the count below starts at zero.
            if (SelectedScenario.Parameter.BlueLocateTest.Layouts == null)
                SelectedScenario.Parameter.BlueLocateTest.Layouts = new ObservableCollection<BlueLocateModel>();

            int cnt = SelectedScenario.Parameter.BlueLocateTest.Layouts.Count;

            // With no LayoutName the name is numbered from the current count, e.g. two existing
            // layouts give "Region3"; a non-empty LayoutName is used as typed for every added
            // layout. Position and size start at zero.
            BlueLocateModel locateModel = new BlueLocateModel
            {
                Name = string.IsNullOrEmpty(SelectedScenario.Parameter.BlueLocateTest.LayoutName) ? string.Format("Region{0}", cnt + 1) : SelectedScenario.Parameter.BlueLocateTest.LayoutName,
                PosX = 0,
                PosY = 0,
                Width = 0,
                Height = 0,
            };
            SelectedScenario.Parameter.BlueLocateTest.Layouts.Add(locateModel);
        }
        private void OnRemoveLayout()
        {
        }
        private void OnRemoveNode(string param)
        {
            if (SelectedScenario == null)
                return;

            // Only the last node of the chosen list is removed; a null or empty list ends the
            // method without change.
            if (param == "Locate")
            {
                if (SelectedScenario.Parameter.BlueLocateTest.Nodes == null || SelectedScenario.Parameter.BlueLocateTest.Nodes.Count == 0)
                    return;

                var node = SelectedScenario.Parameter.BlueLocateTest.Nodes.Last();

                SelectedScenario.Parameter.BlueLocateTest.Nodes.Remove(node);
            }
            if (param == "Read")
            {
                if (SelectedScenario.Parameter.BlueReadTest.Nodes == null || SelectedScenario.Parameter.BlueReadTest.Nodes.Count == 0)
                    return;

                var node = SelectedScenario.Parameter.BlueReadTest.Nodes.Last();

                SelectedScenario.Parameter.BlueReadTest.Nodes.Remove(node);
            }
        }
        private void OnAddNode(string param)
        {
            if (SelectedScenario == null)
                return;

            // The new node is named from the list's count, e.g. three nodes give "Node4"; after
            // removing the last node the next add reuses its name.
            if (param == "Locate")
            {
                if (SelectedScenario.Parameter.BlueLocateTest.Nodes == null)
                    SelectedScenario.Parameter.BlueLocateTest.Nodes = new ObservableCollection<BlueLocateModel>();

                int cnt = SelectedScenario.Parameter.BlueLocateTest.Nodes.Count;
                BlueLocateModel locateModel = new BlueLocateModel
                {
                    Name = string.Format("Node{0}", cnt + 1),
                    PosX = 0,
                    PosY = 0,
                };
                SelectedScenario.Parameter.BlueLocateTest.Nodes.Add(locateModel);
            }
            // Same pattern for read nodes, using BlueReadModel.
            if (param == "Read")
            {
                if (SelectedScenario.Parameter.BlueReadTest.Nodes == null)
                    SelectedScenario.Parameter.BlueReadTest.Nodes = new ObservableCollection<BlueReadModel>();

                int cnt = SelectedScenario.Parameter.BlueReadTest.Nodes.Count;
                BlueReadModel rmodel = new BlueReadModel
                {
                    Name = string.Format("Node{0}", cnt + 1),
                    PosX = 0,
                    PosY = 0,
                };
                SelectedScenario.Parameter.BlueReadTest.Nodes.Add(rmodel);
            }
        }
        private void OnRegisterCommand()
        {
            // Registration needs at least one queued step and a test name; an empty name shows an
            // error box and keeps the queue.
            if (Scenarios == null || Scenarios.Count == 0)
                return;

            if (string.IsNullOrEmpty(TestName))
            {
                WindowService.ShowMessageBox("테스트 이름을 입력해주시기 바랍니다.", "", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            // The local queue is cleared before handing the name over; each step has already
            // reached the framework through Add in OnAddSceneCommand.
            Scenarios.Clear();
            TestFramework.AddScenarios(TestName);
        }
        private void OnRemoveCommand()
        {
            // RemoveTargetScenario comes from the "Target" branch of OnScenarioChangedCommand.
            if (RemoveTargetScenario == null || Scenarios == null || Scenarios.Count == 0)
                return;

            // The step leaves both the local list and the framework, and the target is reset so a
            // second click does nothing.
            Scenarios.Remove(RemoveTargetScenario);
            TestFramework.Remove(RemoveTargetScenario);
            RemoveTargetScenario = null;
        }
        private void OnAddSceneCommand()
        {
            if (SelectedScenario == null)
                return;

            // The queued step receives the result of Parameter.Clone() rather than the template's
            // own Parameter reference.
            StepSample sample = new StepSample
            {
                Content = SelectedScenario.Content,
                Parameter = SelectedScenario.Parameter.Clone(),
            };
            TestFramework.Add(sample);
            Scenarios.Add(sample);
        }
        private void OnFileDialogCommand(string param)
        {
            // The string picks which dialog opens; a cancelled dialog leaves the step's settings
            // untouched.
            if (string.IsNullOrEmpty(param) || SelectedScenario == null)
                return;

            if (param == "ImageFiles")
            {
                DefaultOpenFileDialog fileDialog = new DefaultOpenFileDialog();
                fileDialog.Multiselect = true;
                // Four image types, one filter entry each, and several files may be picked at
                // once.
                fileDialog.Filter = "PNG파일|*.png|BMP파일|*.bmp|JPG파일|*.jpg|JPEG파일|*.jpeg";

                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    var fileList = fileDialog.FileNames.ToList();

                    // The existing collection is cleared and refilled rather than replaced, so the
                    // new pick replaces the old one, e.g. picking two files after five leaves
                    // exactly two.
                    if (SelectedScenario.Parameter.AddImagesTest.Files == null)
                        SelectedScenario.Parameter.AddImagesTest.Files = new ObservableCollection<string>();

                    SelectedScenario.Parameter.AddImagesTest.Files.Clear();
                    fileList.ForEach(element => SelectedScenario.Parameter.AddImagesTest.Files.Add(element));
                }

            }
            if (param == "FolderImages")
            {
                FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();

                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                    SelectedScenario.Parameter.AddImagesTest.ImagesFolder = folderBrowserDialog.SelectedPath;
            }
            // The chosen workspace file goes into ImportPath, not OpenPath.
            if (param == "OpenWorkspace")
            {
                DefaultOpenFileDialog fileDialog = new DefaultOpenFileDialog();
                fileDialog.Multiselect = false;
                fileDialog.Filter = "워크스페이스 파일|*.vwsa";

                if (fileDialog.ShowDialog() == DialogResult.OK)
                    SelectedScenario.Parameter.WorkspaceTest.ImportPath = fileDialog.FileName;
            }
            if (param == "ExportWorkspace")
            {
                FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();

                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                    SelectedScenario.Parameter.WorkspaceTest.ExportPath = folderBrowserDialog.SelectedPath;
            }
            if (param == "ExportTool")
            {
                FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();

                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                    SelectedScenario.Parameter.ToolTest.ExportPath = folderBrowserDialog.SelectedPath;
            }
            // Three tool file types are offered; the chosen path goes into the tool step's
            // ImportPath.
            if (param == "ImportTool")
            {
                DefaultOpenFileDialog fileDialog = new DefaultOpenFileDialog();
                fileDialog.Multiselect = false;
                fileDialog.Filter = "Blue Tool|*.vbta|Red Tool|*.vrta|Green Tool|*.vgta";

                if (fileDialog.ShowDialog() == DialogResult.OK)
                    SelectedScenario.Parameter.ToolTest.ImportPath = fileDialog.FileName;
            }

        }
        private void OnScenarioChangedCommand(string param)
        {
            if (string.IsNullOrEmpty(param))
                return;

            // "Sample" syncs SelectedScenario with the checked template; if several are checked
            // the first in Samples order wins, and none checked gives null.
            if (param == "Sample")
            {
                SelectedScenario = Samples.FirstOrDefault(element => element.IsChecked);

                if (SelectedScenario != null && SelectedScenario.Content == "Open Workspace")
                {
                    // Each selection of the open-workspace step rebuilds its list from the main
                    // window's current workspaces, by display name.
                    if (SelectedScenario.Parameter.WorkspaceTest.WorkspaceList == null)
                        SelectedScenario.Parameter.WorkspaceTest.WorkspaceList = new ObservableCollection<string>();

                    SelectedScenario.Parameter.WorkspaceTest.WorkspaceList.Clear();
                    foreach (var item in MainWindow.WorkspaceBrowserViewModel.WorkspaceList)
                        SelectedScenario.Parameter.WorkspaceTest.WorkspaceList.Add(item.Workspace.DisplayName);

                }

                if (SelectedScenario != null && (SelectedScenario.Content == "Sets" || SelectedScenario.Content == "Set Training Views"))
                {
                    if (MainWindow.DatabaseExplorerViewModel != null)
                    {
                        // Each set element under /database_summary/counts/set of the summary XML
                        // becomes an unchecked SetInfo named by its name attribute; a null Summary
                        // or no match leaves list null, and the ?? below turns that into an empty
                        // collection.
                        var list = MainWindow.DatabaseOverviewViewModel.Summary?.SelectNodes("/database_summary/counts/set")
                            ?.Cast<XmlElement>()
                            .Select(e => new SetInfo
                            { SetName = e.GetAttribute("name"), IsChecked = false })
                            .ToList();

                        // SetList is replaced on each selection, so earlier checks on sets are not
                        // kept.
                        SelectedScenario.Parameter.TrainTest.SetList = new ObservableCollection<SetInfo>(list ?? new List<SetInfo>());
                    }
                }

                // The augmentation list is built only when still null, one unchecked entry per
                // GreenHDMPerturbation index, so checks made earlier survive reselecting this
                // step.
                if (SelectedScenario != null && SelectedScenario.Content == "Tool Parameter(Green HDM)" && SelectedScenario.Parameter.GreenHDMParamTest.Augs == null)
                {
                    SelectedScenario.Parameter.GreenHDMParamTest.Augs = new ObservableCollection<GreenHDMAug>();

                    for (int i = 0; i < Enum.GetNames(typeof(GreenHDMPerturbation)).Length; i++)
                    {
                        SelectedScenario.Parameter.GreenHDMParamTest.Augs.Add(new GreenHDMAug
                        {
                            IsChecked = false,
                            Name = (GreenHDMPerturbation)i
                        });
                    }
                }
                // The Red HDM list is built the same way, from GreenHDMAug entries and
                // GreenHDMPerturbation values.
                if (SelectedScenario != null && SelectedScenario.Content == "Tool Parameter(Red HDM)" && SelectedScenario.Parameter.RedHDMParamTest.Augs == null)
                {
                    SelectedScenario.Parameter.RedHDMParamTest.Augs = new ObservableCollection<GreenHDMAug>();

                    for (int i = 0; i < Enum.GetNames(typeof(GreenHDMPerturbation)).Length; i++)
                    {
                        SelectedScenario.Parameter.RedHDMParamTest.Augs.Add(new GreenHDMAug
                        {
                            IsChecked = false,
                            Name = (GreenHDMPerturbation)i
                        });
                    }
                }

            }
            else if (param == "Target")
            {
                // "Target" picks the first checked entry of the queued list as the one
                // OnRemoveCommand will remove, or null if none is checked.
                RemoveTargetScenario = Scenarios.FirstOrDefault(element => element.IsCheckedTarget);
            }
        }
        #endregion

    }
}
