/*
 * Drives a model-and-image import from the migration service into a workspace stream. InitData
 * loads the model list and the multi-class popup, and the user's row selection decides which
 * models are checked. OnOk then reuses or creates the workspace, adds a stream, adds every image
 * to the stream's database, and builds one tool per checked model. The first tool is built from
 * images, ROIs, classes and masks, and each later one is cloned from it. Finally OnOk imports each
 * non-contextual model file into its tool, updates and saves. The background loops share
 * resetEvent (pause) and cancel (stop), _filesDic (filled by the image import, then read while
 * tools are configured) and _modelParameters (filled in checked-model order and consumed by
 * index).
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using RalbeLor.Interface;
using RalbeLor.Model;
using RalbeLor.Service;
using RalbeLor.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using BeldeVia;
using BeldeVia.Training;
using BeldeVia.UI;
using BeldeVia.Training.UI;
using IWorkspace = BeldeVia.Training.IWorkspace;
using IStream = BeldeVia.Training.IStream;
using ILibraryAccess = BeldeVia.Training.ILibraryAccess;
using WpfImage = BeldeVia.UI.WpfImage;
using Exception = System.Exception;
using InvalidOperationException = System.InvalidOperationException;


namespace RalbeLor.ViewModel
{
    // 메인뷰의 기능을 담당하는 뷰모델
    public class MainViewModel : ViewModelBase, IMainViewModel 
    {
        #region 속성 (Property)
        /// <summary>
        /// Base of the numbered stream names that SetStreamName and AddStream build in the form
        /// STANDARD_NAME + "+(n)".
        /// </summary>
        private const string STANDARD_NAME = "TalmeVo";
        /// <summary>
        /// Gives access to the main window's workspace browser control, which supplies the
        /// workspace collection and the library access used to read and import model files.
        /// </summary>
        private IPluginContext _context;
        /// <summary>
        /// Invoked by Close on the UI thread, at most once per instance because of _isClosing; when
        /// nothing is attached, Close does nothing visible.
        /// </summary>
        public Action RequestClose;
               
        // 컨버팅 서비스
        public IMigration Migration { get; private set; }

        // 모델 목록
        private ObservableCollection<IHighDetailModel> _suaModelList;

        // 멀티이미져 팝업
        private Visibility _multiImportPopup = Visibility.Collapsed;

        // No Model 메시지
        private Visibility _noModelMessage = Visibility.Collapsed;
        /// <summary>
        /// Bound to OnOk, which runs the whole import; created in InitCommand.
        /// </summary>
        public ICommand OkBtnCommand { get; private set; }

        /// <summary>
        /// Bound to OnCancel, which only calls Close and does not touch the cancellation token or
        /// the pause event.
        /// </summary>
        public ICommand CancelBtnCommand { get; private set; }
        /// <summary>
        /// Receives the grid's selected items as an IList; see OnSelectionChanged.
        /// </summary>
        public ICommand SelectionChangedCommand { get; private set; }
        public ICommand CheckboxClickCommand { get; set; }
        public ICommand DataGridLoadedCommand { get; set; }

        // 멀티이미져 뷰모델
        private MultiImportViewModel _multiImportViewModel;
        /// <summary>
        /// Created in InitData only when the migration reports more than one class; otherwise it
        /// stays null.
        /// </summary>
        public MultiImportViewModel MultiImportViewModel
        {
            get => _multiImportViewModel; set
            {
                _multiImportViewModel = value;
                // Like the other properties here, the setter raises PropertyChanged on every
                // assignment, even when the value is unchanged.
                RaisePropertyChanged(nameof(MultiImportViewModel));
            }
        }

        // 모델 리스트 속성 
        public ObservableCollection<IHighDetailModel> SuaModelList
        {
            get => _suaModelList; 
            set
            {
                _suaModelList = value;
                RaisePropertyChanged(nameof(SuaModelList));
            }
        }

        // 멀티이미져 팝업
        public Visibility MultiImportPopup
        {
            get => _multiImportPopup;
            set
            {
                _multiImportPopup = value;
                RaisePropertyChanged(nameof(MultiImportPopup));
            }
        }

        // No Model 메시지
        public Visibility NoModelMessage
        {
            get => _noModelMessage;
            set
            {
                _noModelMessage = value;
                RaisePropertyChanged(nameof(NoModelMessage));
            }
        }

        // 체크시에 보여줄 메시지 
        private string _noteMessage;
        public string NoteMessage
        {
            get => _noteMessage;
            set
            {
                _noteMessage = value;
                RaisePropertyChanged(nameof(NoteMessage));
            }
        }

        // 프로그래스 바 가시성 
        private Visibility _running = Visibility.Hidden;
        public Visibility Running
        {
            get => _running;
            set
            {
                _running = value;
                RaisePropertyChanged(nameof(Running));
            }
        }

        /// <summary>
        /// Written from worker threads through the dispatcher; the += 1 updates run inside
        /// Dispatcher.Invoke, so they run one at a time on the UI thread.
        /// </summary>
        private volatile int _currentCount;
        // 프로그래스바 현재 카운트
        public int CurrentCount
        {
            get => _currentCount;
            set
            {
                _currentCount = value;
                RaisePropertyChanged(nameof(CurrentCount));
            }

        }

        /// <summary>
        /// Upper bound of the progress bar; SetProgress resets it at the start of each stage.
        /// </summary>
        private int _maxCount;
        // 프로그래스 바 MAX 카운트
        public int MaxCount
        {
            get => _maxCount;
            set
            {
                _maxCount = value;
                RaisePropertyChanged(nameof(MaxCount));
            }
        }

        private string _progress;
        // 프로그래스 바 텍스트
        public string Progress
        {
            get => _progress;
            set
            {
                _progress = value;
                RaisePropertyChanged(nameof(Progress));
            }
        }

        /// <summary>
        /// Cleared by OnOk once the workspace and stream exist, just before the image import
        /// starts.
        /// </summary>
        private bool _isNotBusy = true;
        // 버튼 비활성화 프로퍼티
        public bool IsNotBusy
        {
            get => _isNotBusy;
            set
            {
                _isNotBusy = value;
                RaisePropertyChanged(nameof(IsNotBusy));
            }
        }

        /// <summary>
        /// SetProgress assigns its flag argument here, which defaults to false.
        /// </summary>
        private bool _isNotCountProcess;
        // 프로그래스 바 인핀트 처리할 때 true로 전환
        public bool IsNotCountProcess
        {
            get => _isNotCountProcess;
            set
            {
                _isNotCountProcess = value;
                RaisePropertyChanged(nameof(IsNotCountProcess));
            }
        }

        // 변환 작업 완료되었을 경우 true로 전환
        public bool IsCompleted { get; set; }

        // 작업 취소하기 위한 토큰 객체
        private CancellationTokenSource cancel = new CancellationTokenSource();

        // 작업 멈추기 위한 이벤트 핸들러
        private ManualResetEvent resetEvent = new ManualResetEvent(false);

        // 이미지 변환 프로그래스바 텍스트 조회를 위해 파일 이름 Key(ID) 와 인덱스 Value로 가진 딕셔너리
        private Dictionary<string, int> _filesDic = new Dictionary<string, int>();

        /// <summary>
        /// Set by Close after the first close request so that RequestClose is not raised twice.
        /// </summary>
        private bool _isClosing;

        // 모델 파라미터 XML리스트 
        private List<IModelParam> _modelParameters = new List<IModelParam>();

        #endregion

        // 초기화
        public MainViewModel(IPluginContext context, IMigration service)
        {
            _context = context;
            Migration = service;
            // The model list is not loaded here; InitData fills SuaModelList, which
            // OnSelectionChanged and CheckData iterate.
            InitCommand();
        }

        #region 초기화 메서드 
        // 커맨드 등록
        private void InitCommand()           
        { 
            OkBtnCommand = new RelayCommand(OnOk);
            CancelBtnCommand = new RelayCommand(OnCancel);
            SelectionChangedCommand = new RelayCommand<object>(OnSelectionChanged);
        }

        /// <summary>
        /// Makes the check state mirror the grid selection: every model is unchecked first, then
        /// each selected item is checked, and the note message is refreshed. A null argument leaves
        /// all check states unchanged.
        /// </summary>
        private void OnSelectionChanged(object obj)
        {
            // Demo 모델은 체크표시, 체크할 수 없기 때문에 알고리즘 사용에 큰 영향을 끼치지 않음.
            if(obj==null)
            { return; }
            foreach(var item in SuaModelList)
            {
                item.IsChecked = false;
            }
            var currentItems = (System.Collections.IList)obj;
            // The items are cast to the concrete HighDetailModel, so a selected item of another
            // IHighDetailModel type throws InvalidCastException when the loop enumerates it.
            var collection = currentItems.Cast<HighDetailModel>();

            foreach (var item in collection)
            {
                item.IsChecked = true;
            }

            CheckData();
        }

        /// <summary>
        /// Loads the model list, shows the no-model message when it is empty, sorts it by Num,
        /// prepares the multi-class popup when needed, and sets the initial note message.
        /// </summary>
        public void InitData()
        {
            // 모델 데이터 가져오기
            var suaModelList = Migration.GetSuaModelInfo();
            if(suaModelList == null)
            {
                SuaModelList = new ObservableCollection<IHighDetailModel>();
            }
            else
            {
                SuaModelList = new ObservableCollection<IHighDetailModel>(suaModelList);
            }
           
            // An empty list from the service (or null, which became an empty collection above)
            // shows the no-model message; the rest of InitData still runs.
            if( SuaModelList==null || SuaModelList.Count==0)
            {
                NoModelMessage = Visibility.Visible;
            }

            #region Demo 가장 아래에 위치 조정
            // Rebuilds the list so that position i holds the model whose Num is i + 1. For
            // example, Nums 2, 3, 1 come out in the order 1, 2, 3. Nums must cover 1..Count
            // exactly: a missing number makes First throw InvalidOperationException, and with a
            // duplicate First takes the earlier element.
            List <IHighDetailModel> TempModelList = new List<IHighDetailModel>();
            for (int i = 0; i < SuaModelList.Count; i++)
            {
                TempModelList.Add(SuaModelList.First((element) => element.Num == i + 1));
            }

            
            SuaModelList = new ObservableCollection<IHighDetailModel>(TempModelList);
            #endregion

            // The popup appears only for more than one class entry; a single class or a null
            // result skips it.
            var multiRedModelList = Migration.CheckClassList();
            if (multiRedModelList !=null && multiRedModelList.Count > 1)
            {
                MultiImportPopup = Visibility.Visible;
                MultiImportViewModel = new MultiImportViewModel();
                // The first list is the service's class list as it is, and Classes collects each
                // of its class names in the same order.
                MultiImportViewModel.MultiRedModelList1 = new ObservableCollection<MultiRedInfoModel>(multiRedModelList);

                if (MultiImportViewModel.MultiRedModelList1 != null)
                {
                    MultiImportViewModel.Classes = new List<string>();
                    foreach (var model in MultiImportViewModel.MultiRedModelList1)
                    {
                        MultiImportViewModel.Classes.Add(model.ClassName);
                    }
                }

                // The second list comes from the service, built from the class list and the total
                // image count.
                MultiImportViewModel.MultiRedModelList2 = new ObservableCollection<MultiRedInfoModel>(Migration.CreateRaltefenClassList(multiRedModelList, Migration.AllImageCount));
            }

            // Sets the note message from the current check states, which at this point come
            // straight from the service's models.
            CheckData();
        }

        /// <summary>
        /// Picks the checked-model note when at least one model is checked and the no-selection
        /// note otherwise, including for an empty list. The loop returns at the first checked
        /// model.
        /// </summary>
        public void CheckData()
        {
            foreach(var item in SuaModelList)
            {
                if(item.IsChecked)
                {
                    NoteMessage = PluginResources.RalbeLor.ResourcesRalbeLor.NoteMessage_IfChecked;
                    return;
                }
            }
            NoteMessage = PluginResources.RalbeLor.ResourcesRalbeLor.NoteMessage_NoSelectedModels;
        }
        #endregion 
        #region 작업 취소 메서드 
        /// <summary>
        /// Runs synchronously on the UI thread and returns true when the user confirms the close.
        /// </summary>
        public bool CancelTask()
        {
            bool result = true;
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Resetting the event makes every worker loop block at its next WaitOne while the
                // confirmation dialog is open.
                resetEvent.Reset();

                var finalResult = WindowService.ShowMessageBox(
                    PluginResources.RalbeLor.ResourcesRalbeLor.CloseAlert_Message, 
                    PluginResources.RalbeLor.ResourcesRalbeLor.CloseAlert_Caption, 
                    MessageBoxButton.OKCancel, 
                    MessageBoxImage.Question);

                if (finalResult == MessageBoxResult.OK)
                {
                    // Confirming requests cancellation; the worker loops check the token after
                    // WaitOne and skip their remaining work.
                    cancel.Cancel();
                }
                else
                {
                    // Declining lets the paused loops continue, and the method returns false.
                    resetEvent.Set();
                    result = false;
                }
            });
            return result;
        }
        #endregion

        #region 워크스페이스 생성, 스트림 생성 
        // 스트림 이름 중복 시 사용 메서드 
        public string SetStreamName(string alreadyName)
        {
            // A name that does not start with STANDARD_NAME, or whose bracketed part is not a
            // number, always falls back to "TalmeVo+(1)".
            if(alreadyName.StartsWith(STANDARD_NAME))
            {
                // For "TalmeVo+(3)" the split gives "TalmeVo" and "(3)"; a name without '+' gives
                // a single part and falls to the "+(1)" branch.
                var temps = alreadyName.Split('+');
                int num = 0;
                if (temps.Length >= 2)
                {
                    // Takes the text between the brackets of the part after '+'. For "TalmeVo+(3)"
                    // the part is "(3)", the inner text is "3", and the result is "TalmeVo+(4)". A
                    // part shorter than two characters makes Substring throw.
                    var temp = temps[1].Substring(1, temps[1].Length - 2);
                    // A non-numeric inner text such as "x" from "TalmeVo+(x)" fails TryParse and
                    // yields "TalmeVo+(1)".
                    if (int.TryParse(temp, out num))
                    {
                        num++;
                        string name = string.Empty;
                        name += string.Format("{0}+({1})", STANDARD_NAME, num);

                        return name;
                    }
                    else
                    {
                        return STANDARD_NAME + "+(1)";
                    }
                }
                else
                {
                    return STANDARD_NAME + "+(1)";
                }
            }
            else
            {
                return STANDARD_NAME + "+(1)";
            }
        }

        // 워크스페이스 생성
        public IWorkspace AddWorkspace(string name)
        {
            try
            {
                // Trimming means " Proj " and "Proj" match the same workspace; a null name throws
                // here and is rethrown below.
                name = name.Trim();
                // An existing workspace whose display name matches is reused, so repeated imports
                // with one project name add to the same workspace.
                if (_context.MainWindow.WorkspaceBrowserViewModel.Control.Workspaces.Any(element => element.DisplayName == name))
                {
                    var workspace = _context.MainWindow.WorkspaceBrowserViewModel.Control.Workspaces.FirstOrDefault(element => element.DisplayName == name);
                    return workspace;
                }
                else
                {
                    var newWorkspace = _context.MainWindow.WorkspaceBrowserViewModel.Control.Workspaces.Add(name);
                    return newWorkspace;
                }
            }
            catch(Exception)
            {
                // Any failure surfaces as this one type and message; the original exception is not
                // attached as the inner exception.
                throw new InvalidOperationException("An error occured while creating workspace");
            }
            
        }

        // 스트림 생성
        public IStream AddStream(IWorkspace workspace, string name)
        {
            try
            {
                // A workspace without a stream collection yields null, and OnOk then stops before
                // importing anything.
                if (workspace.Streams == null)
                {
                    return null;
                }

                // Only a name that is already taken is renamed; a free name such as "default" is
                // added unchanged.
                if (workspace.Streams.Any(element => element.Name == name))
                {
                    // When the requested name is taken, the new name is derived from existing
                    // "TalmeVo+(n)" streams. Otherwise "TalmeVo+(1)" is used as the first numbered
                    // name.
                    if (workspace.Streams.Any(item=>item.Name.StartsWith(STANDARD_NAME + "+(") && item.Name.EndsWith(")")))
                    {
                        // Last takes the last matching stream in the collection's order, not the
                        // one with the largest number. With "TalmeVo+(1)" then "TalmeVo+(2)", Last
                        // is "TalmeVo+(2)" and the new stream is "TalmeVo+(3)".
                        var list = workspace.Streams.Where(temp => temp.Name.StartsWith(STANDARD_NAME + "+(") && temp.Name.EndsWith(")")).Select(temp => temp.Name);
                        var result = SetStreamName(list.Last());
                        
                        return workspace.Streams.Add(result);
                    }
                    else
                    {
                        string temp = STANDARD_NAME + "+(1)";
                        return workspace.Streams.Add(temp);
                    }
                }
                else
                    return workspace.Streams.Add(name);
            }
            catch(Exception)
            {
                throw new InvalidOperationException("An error occured while adding stream");
            }
        }
        #endregion

        #region 프로그래스바 셋팅 
        /// <summary>
        /// Starts a progress stage on the UI thread and waits for it: the bar is shown, the count
        /// is reset to 0, and the maximum and text are replaced. A max of 0 is used while no
        /// counting takes place.
        /// </summary>
        private void SetProgress(string initMessage, int max, bool flag = false)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                Running = Visibility.Visible;
                MaxCount = max;
                Progress = initMessage;
                CurrentCount = 0;
                IsNotCountProcess = flag;
            });
        }
        #endregion
        #region 이미지 데이터베이스 변치. 도구 추가 및 셋팅 & 파라미터 파서 

        // 이미지 데이터베이스에 추가
        public async Task AddImagesIntoDatabase(IStream stream)
        {
            try
            {
                if (_filesDic != null)
                {
                    // Clearing drops the entries of an earlier run; otherwise a repeated filename
                    // would make Add throw on the duplicate key.
                    _filesDic.Clear();
                }

                var images = Migration.GetImageInfo();
                var directory = Migration.GetImagePath();
                var fullPath = directory.FullName;

                // The bar's maximum is the full image count, including images whose files turn out
                // to be missing.
                SetProgress("Add Images", images.Count);
                // Defers the database change notification so that each AddImage call does not
                // raise its own change signal; the one signal goes out when the import ends.
                using (stream.Database.DeferChangedSignal())
                await Task.Run(() =>
                {
                    images.ForEach(element =>
                    {
                        // Blocks while CancelTask's dialog holds the event reset; OnOk sets the
                        // event before this loop starts.
                        resetEvent.WaitOne();
                        if (cancel.IsCancellationRequested)
                        {
                            // The return only leaves this element's lambda, so after cancellation
                            // the ForEach still visits the remaining elements, and each returns at
                            // once.
                            return;
                        }

                        var imageFileName = Path.Combine(fullPath, element.ImageFilesName);
                        // An image whose file is missing is skipped: it is not added to the
                        // database or to _filesDic, and the counter does not move for it.
                        if (Migration.Exists(imageFileName))
                        {
                            using (WpfImage img = new WpfImage(imageFileName))
                            {
                                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    // The bar shows the image's position in the list, not the
                                    // number added so far. With the second image missing, the
                                    // third one sets the count to 3.
                                    CurrentCount = images.IndexOf(element) + 1;
                                });
                                string filename = stream.Database.AddImage(img, element.ImageFilesName);
                                // Maps the sample name that the database returned to the image's
                                // list index; UnitTaskForAddTool later finds each frame's image
                                // through this key. A name returned twice throws
                                // ArgumentException, which is rethrown as the add-images error.
                                _filesDic.Add(filename, images.IndexOf(element));
                            }
                        }
                    });
                }, cancel.Token);
            }
            catch(Exception)
            {
                throw new InvalidOperationException("An error occured while adding images");
            }
        }
        
        // 도구에 추가할 파라미터 리스트 생성
        public void CreateModelParamList()
        {
            // The bar shows this stage's text with a maximum of 0 while the model files are
            // parsed.
            SetProgress("Getting Model Parameters", 0);
            if (SuaModelList != null && SuaModelList.Count > 0)
            {
                // Model files are read from a "Model" folder next to the directory of the
                // migration path.
                DirectoryInfo directory = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(Migration.GetPath()), "Model"));
                foreach (var item in SuaModelList)
                {
                    if (item.IsChecked)
                    {
                        // One entry is appended per checked model in list order, null when parsing
                        // failed. DoTaskForConvertToolAndSetTool uses this order to pair entries
                        // with models by index.
                        _modelParameters.Add(XmlDataParsing(directory.ToString(), item.ModelName));
                    }
                }
            }
        }

        // 도구에 파라미터 추가
        public async Task UnitTaskForAddTool(IConvertService service, IStream stream, IModelParam modelParam = null, IHighDetailModel model = null)
        {
            // If the token is already cancelled when Task.Run is called, the delegate never runs
            // and awaiting the task throws TaskCanceledException.
            await Task.Run(() =>
            {
                try
                {
                    // Only the first call builds the tool from the images, ROIs, classes and
                    // masks. Every later call clones the tool named "TalmeVo_1" and applies only
                    // that model's parameters.
                    if (stream.Tools.Count == 0)
                    {
                        // The first tool is created with the prefix "TalmeVo_" and the migration's
                        // tool mode.
                        var tool = service.AddTool("TalmeVo_", Migration.ToolMode, stream);
                        var images = Migration.GetImageInfo();

                        SetProgress("Configuring Datas", images.Count);

                        // ROIs are gathered from every image first and then applied to the tool in
                        // one SetROI call.
                        images.ForEach(element =>
                        {
                            service.GetROI(element);
                        });
                        service.SetROI(tool);
                        tool.Wait();

                        // Every frame in the tool database is listed, with both filters empty.
                        var frameKeyList = tool.Database.List("", "").ToList();
                        // Frames are configured in parallel. Each frame finds its image through
                        // _filesDic by sample name, so AddImagesIntoDatabase must have run first,
                        // and a frame without an entry throws KeyNotFoundException, which is
                        // rethrown as the conversion error.
                        Parallel.ForEach(frameKeyList, element =>
                        {
                            resetEvent.WaitOne();
                            if (cancel.IsCancellationRequested)
                            {
                                return;
                            }
                            // 프로그래스바에 증가된 이미지 수를 업데이트
                            var image = images[_filesDic[element.SampleName]];
                            service.SetImageInfoToRalteFen(image, tool, element);
                            
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                CurrentCount += 1;
                            }) ;
                        });
                        tool.Wait();
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            // The bar is forced to full even when frames were skipped because of
                            // cancellation.
                            CurrentCount = MaxCount;
                        }) ;
                        
                        // A three-step stage: tagging and model parameters advance it to 2 of 3,
                        // and the step count is not advanced again before the mask stage.
                        SetProgress("Processing Datas", 3);
                        if (!cancel.IsCancellationRequested)
                        {
                            // 프로그래스바에 태그와 셋트 단계를 표시
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                Progress = "Applying Tag and Set";
                                CurrentCount += 1;
                            });

                            service.SetClassInfoToRalteFen(tool, Migration.GetClassData());

                            // 프로그래스바에 모델파라미터 단계를 표시
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                Progress = "Applying Model Parameters";
                                CurrentCount += 1;
                            });

                            // For the call without a model, both modelParam and model are null
                            // here.
                            service.SetModelParameterToRalteFen(tool, modelParam, model);
                        }
                        tool.Wait();

                        SetProgress("Add Masks", images.Count);
                        // Masks are applied one frame at a time. The counter advances before the
                        // cancel check, so after a cancel the bar still runs through every frame.
                        frameKeyList.ForEach(element =>
                        {
                            resetEvent.WaitOne();
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                CurrentCount += 1;
                            });
                            if (cancel.IsCancellationRequested)
                            {
                                return;
                            }
                            // 프로그래스바에 증가된 이미지 수를 업데이트
                            var image = images[_filesDic[element.SampleName]];
                            service.SetRegionsToRalteFen(image, tool, element);

                            // RalteFen 프리뷰 화면에서 마스크가 입혀지지 않는 문제 해결
                            Thread.Sleep(1);
                        });
                        tool.Wait();
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            // The bar is forced to full, whatever was skipped.
                            CurrentCount = MaxCount;
                        });
                    }
                    else
                    {
                        if (!cancel.IsCancellationRequested)
                        {
                            // The name depends on AddTool numbering the first tool "TalmeVo_1". A
                            // missing tool with that name fails here and is rethrown as a data
                            // conversion error.
                            var oriTool = stream.Tools["TalmeVo_1"];
                            // The clone gets the same "TalmeVo_" prefix and is added to the same
                            // stream, so it shares the first tool's data setup.
                            var cloneTool = service.CloneTool("TalmeVo_", oriTool, stream);

                            // 모델 파라미터가 "None"일 경우 건너 뜀
                            if (model != null)
                            {
                                // Without a model the clone keeps the parameters copied from the
                                // original tool.
                                service.SetModelParameterToRalteFen(cloneTool, modelParam, model);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Every failure in the delegate, including a lookup or cast error, reaches the
                    // awaiting caller as this single exception.
                    throw new InvalidOperationException("An error occured during data conversion");
                }
                
            }, cancel.Token);
        }

        // 변환 서비스, 스트림, 모델 파라미터 리스트 
        public async Task DoTaskForConvertToolAndSetTool(IConvertService service, IStream stream)
        {
            try
            {
                // Index into _modelParameters. It advances only for checked models, matching
                // CreateModelParamList. With checked models at positions 0 and 2, they receive
                // entries 0 and 1.
                int cnt = 0;
                // 선택된 모델이 없을 경우(DEMO) 1회만 호출
                if (SuaModelList != null && SuaModelList.Count > 0)
                {
                    if (SuaModelList.Any((element) => element.IsChecked == true))
                    {
                        foreach (var model in SuaModelList)
                        {
                            // Pauses between models while the cancel dialog is open; after
                            // cancellation no further model is processed.
                            resetEvent.WaitOne();
                            if (cancel.IsCancellationRequested)
                            {
                                break;
                            }

                            if (model.IsChecked == true)
                            {
                                // Task.Run unwraps the returned task, so each model's tool is
                                // finished before the next one starts, and cnt++ runs in that same
                                // order.
                                await Task.Run(() => UnitTaskForAddTool(service, stream, _modelParameters[cnt++], model), cancel.Token);
                            }
                        }
                    }
                    else
                    {
                        // Nothing is checked, so a single tool is built without model parameters.
                        await Task.Run(() => UnitTaskForAddTool(service, stream), cancel.Token);
                    }
                }
                else
                {
                    await Task.Run(() => UnitTaskForAddTool(service, stream), cancel.Token);
                }
            }
            catch(Exception)
            {
                // The error is shown and swallowed here, so OnOk continues to the model import
                // with whatever tools exist.
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    WindowService.ShowMessageBox("An error occurred while adding the tool", "Add Tool Error", MessageBoxButton.OK, MessageBoxImage.Error);
                });
            }
        }

        // bool 파서 0 -> false 1-> true
        private bool StringToBool(string s)
        {
            // "1" gives true and "0" gives false; any other integer gives true, and null or
            // non-numeric text throws.
            return Convert.ToBoolean(int.Parse(s));
        }

        // SUA 모델 XML -> 파라미터 추출
        private ModelParams XmlDataParsing(string modelPath, string modelName)
        {
            try
            {
                // SUA와 VIsual 호환
                using (FileStream fs = File.OpenRead(Path.Combine(modelPath, modelName)))
                {

                    // The model file's stream is turned into trained-model XML by the library
                    // access of the workspace browser control.
                    var xml = ((_context.MainWindow.WorkspaceBrowserViewModel.Control.LibraryAccess)
                        as ILibraryAccess).GetTrainedModelInfo(fs);

                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(xml);
                    XmlNode node = doc.SelectSingleNode("trained_model_info");
                    // The augmentation flags come from a nested node; the other parameters come
                    // from the root node.
                    XmlNode augNode = doc.SelectSingleNode("trained_model_info/augmentation_config");

                    // A missing node gives null InnerText, and int.Parse(null) throws
                    // ArgumentNullException, which ends in the catch below. Patience equal to
                    // long.MaxValue maps to 0. Any other value is parsed again as an int, so a
                    // value outside the int range throws.
                    var parser = new ModelParams
                    {
                        CountEpochs = int.Parse(node.SelectSingleNode("epochs")?.InnerText),
                        MinimumEpochs = int.Parse(node.SelectSingleNode("minimum_epoch")?.InnerText),
                        ValidationSetRatio = int.Parse(node.SelectSingleNode("validation_ratio")?.InnerText),
                        Patience = long.Parse(node.SelectSingleNode("patience")?.InnerText) == long.MaxValue ? 0 : int.Parse(node.SelectSingleNode("patience")?.InnerText),

                        UseHFlip = StringToBool(augNode.SelectSingleNode("lr_flip")?.InnerText),
                        UseVFlip = StringToBool(augNode.SelectSingleNode("ud_flip")?.InnerText),
                        UseRotation = StringToBool(augNode.SelectSingleNode("rotation")?.InnerText),
                        UseRotation90 = StringToBool(augNode.SelectSingleNode("rotation90")?.InnerText),
                        UseZoomIn = StringToBool(augNode.SelectSingleNode("zoom_in")?.InnerText),
                        UseColorwise = StringToBool(augNode.SelectSingleNode("colorwise")?.InnerText),
                        UseGradation = StringToBool(augNode.SelectSingleNode("gradation")?.InnerText),
                        UseDistortion = StringToBool(augNode.SelectSingleNode("distortion")?.InnerText),
                        UseContrast = StringToBool(augNode.SelectSingleNode("contrast")?.InnerText),
                        UseLuminance = StringToBool(augNode.SelectSingleNode("brightness")?.InnerText),
                        UseSharpen = StringToBool(augNode.SelectSingleNode("sharpen")?.InnerText),
                        UseBlur = StringToBool(augNode.SelectSingleNode("blur")?.InnerText),
                        UseNoise = StringToBool(augNode.SelectSingleNode("noise")?.InnerText),
                        Stride = int.Parse(node.SelectSingleNode("stride_ratio")?.InnerText),
                        PatchWidth = int.Parse(node.SelectSingleNode("network_width")?.InnerText),
                        PatchHeight = int.Parse(node.SelectSingleNode("network_height")?.InnerText),
                        ModelType = int.Parse(node.SelectSingleNode("model_type")?.InnerText),
                    };
                    return parser;

                   
                }
            }
            catch(Exception)
            {
                // The alert names the failing model file; the failure does not stop the import.
                GalaSoft.MvvmLight.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    string temp = string.Format(PluginResources.RalbeLor.ResourcesRalbeLor.ModelParseAlert_Message, modelName);
                    WindowService.ShowMessageBox(temp, PluginResources.RalbeLor.ResourcesRalbeLor.ModelParseAlert_Caption, MessageBoxButton.OK, MessageBoxImage.Error);
                });
                // The null result is still added to _modelParameters, which keeps the index
                // pairing with the checked models.
                return null;
            }
            
        }
        #endregion
        #region OK / CANCEL 버튼 함수 
        // 이미지 수집 TalmeVo 변환
        public async void OnOk()
        {
            var images = Migration.GetImageInfo();
            // When ROIs are applied, the user must confirm in a dialog; only an explicit false
            // result stops the import, before anything is created.
            if (Migration.RoiApplied == true)
            {
                AlertROIView view = new AlertROIView();
                view.Owner = Application.Current.MainWindow;
                var isOk = view.ShowDialog();
                if(isOk==false)
                {
                    return;
                }
            }
            // Opens the pause gate so that every WaitOne in the worker loops passes until
            // CancelTask resets it.
            resetEvent.Set();
            IsCompleted = false;

            // Called outside a try, so a failure here escapes this async void method.
            var workspace = AddWorkspace(Migration.ProjectName);
            if (workspace == null)
            {
                return;
            }

            if (!workspace.IsOpen)
            {
                workspace?.Open();
            }
            
            // Requests a stream called "default"; when that name is taken, AddStream picks a
            // numbered name.
            var stream = AddStream(workspace, "default");
            if (stream == null)
            {
                return;
            }

            // Disables the bound buttons for the rest of the import.
            Application.Current.Dispatcher.Invoke(() => { return IsNotBusy = false; });

            // 이미지 데이터베이스에 이미지 추가
            try
            {
                // An image import failure shows the message and closes the window without building
                // any tool.
                await AddImagesIntoDatabase(stream);
            }
            catch(Exception ex)
            {
                WindowService.ShowMessageBox(ex.Message, "Import Plugin Error", MessageBoxButton.OK, MessageBoxImage.Error);
                Close();
                return;
            }
            // A confirmed cancel during the image import ends the operation here, before the
            // workspace is saved.
            if (cancel.IsCancellationRequested)
            {
                return;
            }
            // Saves the workspace with the imported images before any tool is built.
            workspace.Save();

            CreateModelParamList();

            try
            {
                // A new conversion service is created for each import, over the same migration
                // data.
                var ralteFenService = new RalteFenConvertService(Migration);
                await DoTaskForConvertToolAndSetTool(ralteFenService, stream);

                #region ImportModel
                var tool = stream.Tools;
                List<string> ToolName = new List<string>();
                // Tool names are collected in stream order, which pairs them by position with the
                // checked models below.
                foreach (var item in tool)
                {
                    ToolName.Add(item.Name);
                }

                // The same "Model" folder that CreateModelParamList reads from.
                DirectoryInfo di = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(Migration.GetPath()), "Model"));

                int i = 0;
                // Tool names are consumed in stream order, one for each checked model, as
                // UnitTaskForAddTool made one tool per checked model. A contextual model's tool
                // gets no model imported.
                foreach(var model in SuaModelList)
                {
                    if (model.IsChecked == true)
                    {
                        if (model.IsContextual == false)
                        {
                            string path = Path.Combine(di.FullName, model.ModelName);
                            // Each non-contextual checked model file is opened and imported into
                            // the tool at the same position.
                            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                            ((_context.MainWindow.WorkspaceBrowserViewModel.Control.LibraryAccess)
                                        as ILibraryAccess).ImportTalmeVoModelFromMemory(workspace.UniqueName, stream.Name, ToolName[i], fs);
                        }
                        i++;
                    }
                }
                #endregion
                foreach (var t in tool)
                {
                    // Every tool in the stream is updated, including the clones.
                    t.Update();
                }
                workspace.Save();

                // Marks the import as finished only when every step above succeeded.
                IsCompleted = true;
            }
            catch(Exception ex)
            {
                WindowService.ShowMessageBox(ex.Message, "Import Plugin Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                // The window closes on success and on failure alike.
                Close();
            }
        }

        // 작업 취소
        private void OnCancel()
        {
            // Closes the window only; a running import is not cancelled here.
            Close();
        }

        /// <summary>
        /// Raises RequestClose once on the UI thread. The flag is set only after the invoke
        /// returns, and any exception is swallowed, so Close can be called from any path without
        /// failing.
        /// </summary>
        public virtual void Close()
        {
            try
            {
                if (!_isClosing)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        RequestClose?.Invoke();
                    });

                    _isClosing = true;
                }
            }
            catch(Exception)
            {
            }
        }
        #endregion
    }
}
