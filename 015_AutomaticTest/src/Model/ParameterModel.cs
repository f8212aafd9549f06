/*
 * Holds the editable parameters of test steps as MVVM Light observable objects that data bindings
 * can watch and Json.NET can serialize. StepParam gathers one parameter object per kind of step
 * behind interface-typed properties. Its constructor fills each of them with a default instance,
 * and its Clone builds an independent copy by asking each one to clone itself. The concrete
 * classes share one pattern: a private field, a [JsonProperty] property whose setter stores the
 * value and raises PropertyChanged, and a Clone that copies the values so edits to a copy do not
 * reach the source.
 */
using AutomaticTest.Interface;
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
namespace AutomaticTest.Model
{
    /// <summary>
    /// Implements IGreenToolHDMParam so StepParam can hold it behind that interface; the numeric
    /// properties take any int, and the setters do no range checking.
    /// </summary>
    public class GreenHDMParam : ObservableObject, IGreenToolHDMParam
    {
        #region UI Binding
        private bool _random;
        [JsonProperty]
        public bool IsRandom
        {
            get => _random;
            // The setter raises PropertyChanged on every assignment, even when the value is
            // unchanged; every property in this file works the same way.
            set
            {
                _random = value;
                // nameof keeps the notified name in step with the property if it is renamed; a
                // string that differs from the property name would leave bindings stale.
                RaisePropertyChanged(nameof(IsRandom));
            }
        }

        private string _model;

        [JsonProperty]
        public string NetworkModel
        {
            get => _model;
            set {
                _model = value;
                RaisePropertyChanged(nameof(NetworkModel));
            }
        }
        private int _epoch;

        [JsonProperty]
        public int Epoch
        {
            get => _epoch;
            set {
                _epoch = value;
                RaisePropertyChanged(nameof(Epoch));
            }
        }
        private int _minEpoch;

        [JsonProperty]
        public int MinEpoch
        {
            get => _minEpoch;
            set
            {
                _minEpoch = value;
                RaisePropertyChanged(nameof(MinEpoch));
            }
        }
        private int _patience;

        [JsonProperty]
        public int Patience
        {
            get => _patience;
            set
            {
                _patience = value;
                RaisePropertyChanged(nameof(Patience));
            }
        }
        private int _ratio;

        [JsonProperty]
        public int Ratio
        {
            get => _ratio;
            set {
                _ratio = value;
                RaisePropertyChanged(nameof(Ratio));
            }
        }
        private int _threshold;

        [JsonProperty]
        public int Threshold
        {
            get => _threshold;
            set
            {
                _threshold = value;
                RaisePropertyChanged(nameof(Threshold));
            }
        }
        private bool _heatMap;

        [JsonProperty]
        public bool HeatMap
        {
            get => _heatMap;
            set
            {
                _heatMap = value;
                RaisePropertyChanged(nameof(HeatMap));
            }
        }

        /// <summary>
        /// May be null, since nothing in this class assigns it at construction; Clone treats null
        /// as an empty list.
        /// </summary>
        private ObservableCollection<GreenHDMAug> _augs;

        [JsonProperty]
        public ObservableCollection<GreenHDMAug> Augs
        {
            get => _augs;
            set
            {
                _augs = value;
                RaisePropertyChanged(nameof(Augs));
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Deep copy: value and string members are copied directly, and Augs is rebuilt from new
        /// GreenHDMAug items that carry over only Name and IsChecked, so toggling an entry on the
        /// copy leaves the source untouched.
        /// </summary>
        public GreenHDMParam Clone()
        {
            ObservableCollection<GreenHDMAug> newList = new ObservableCollection<GreenHDMAug>();
            // A null Augs gives an empty collection in the copy, so a round trip through Clone
            // turns null into empty.
            if (this.Augs != null)
            {
                foreach (var i in Augs)
                {
                    // One new item per entry: a source list of two entries yields two fresh
                    // objects, and the copy never references the source entries.
                    newList.Add(new GreenHDMAug() { Name = i.Name,IsChecked=i.IsChecked});
                }
            }

            // Each initializer assignment goes through the property setter, so the new object
            // raises one PropertyChanged per property while it is being filled.
            return new GreenHDMParam()
            {
                HeatMap=this.HeatMap,
                Augs=newList,
                Epoch=this.Epoch,
                IsRandom=this.IsRandom,
                Ratio=this.Ratio,
                Threshold=this.Threshold,
                Patience=this.Patience,
                MinEpoch=this.MinEpoch,
                NetworkModel=this.NetworkModel
            };
        }
        #endregion
    }

    /// <summary>
    /// Holds the chosen feature names as an observable list of strings.
    /// </summary>
    public class BlueFeatureParam : ObservableObject, IBlueFeatureParam
    {
        #region UI Binding
        private ObservableCollection<String> _features;

        [JsonProperty]
        public ObservableCollection<String> Features
        {
            get => _features;
            set
            {
                _features = value;
                RaisePropertyChanged(nameof(Features));
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Copies the strings into a new collection, so adding or removing items on the copy leaves
        /// the source list unchanged; sharing the elements is enough because strings are immutable.
        /// A null Features becomes an empty collection.
        /// </summary>
        public BlueFeatureParam Clone()
        {
            ObservableCollection<String> newList = new ObservableCollection<string>();
            if (Features != null)
            {
                foreach (var i in Features)
                {
                    newList.Add(i);
                }
            }

            // The new list is assigned through the setter, so the new object raises one
            // PropertyChanged for Features.
            return new BlueFeatureParam()
            {
                Features = newList
            };
        }
        #endregion
    }

    /// <summary>
    /// Holds a manual flag, a width and height, and the IsShowDoc flag; Width and Height accept any
    /// int, including zero or negative values.
    /// </summary>
    public class ResizeParam : ObservableObject, IResizeParam
    {
        #region UI Binding
        private bool _isManual;

        [JsonProperty]
        public bool IsManual
        {
            get => _isManual;
            set {
                _isManual = value;
                RaisePropertyChanged(nameof(IsManual));
            }
        }
        private int _width;

        [JsonProperty]
        public int Width
        {
            get => _width;
            set {
                _width = value;
                RaisePropertyChanged(nameof(Width));
            }
        }
        private int _height;

        [JsonProperty]
        public int Height
        {
            get => _height;
            set {
                _height = value;
                RaisePropertyChanged(nameof(Height));
            }
        }
        private bool _isShowDoc;

        [JsonProperty]
        public bool IsShowDoc
        {
            get => _isShowDoc;
            set {
                _isShowDoc = value;
                RaisePropertyChanged(nameof(IsShowDoc));
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// All four members are value types, so a member-by-member copy already gives a fully
        /// independent object.
        /// </summary>
        public ResizeParam Clone()
        {
            return new ResizeParam()
            {
                IsManual = this.IsManual,
                Width = this.Width,
                Height = this.Height,
                IsShowDoc = this.IsShowDoc
            };
        }
        #endregion
    }

    /// <summary>
    /// Keeps an export path and an import path as plain strings; nothing here checks that they
    /// exist or are well formed.
    /// </summary>
    public class BlueModelParam : ObservableObject, IBlueModelParam
    {
        #region UI Binding
        private string _exportPath;

        [JsonProperty]
        public string ExportPath
        {
            get => _exportPath;
            set {
                _exportPath = value;
                RaisePropertyChanged(nameof(ExportPath));
            }
        }
        private string _importPath;

        [JsonProperty]
        public string ImportPath
        {
            get => _importPath;
            set {
                _importPath = value;
                RaisePropertyChanged(nameof(ImportPath));
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Strings are immutable, so copying the references gives an independent copy.
        /// </summary>
        public BlueModelParam Clone()
        {
            return new BlueModelParam()
            {
                ExportPath = this.ExportPath,
                ImportPath = this.ImportPath
            };
        }
        #endregion
    }
    /// <summary>
    /// Gathers the parameters of every step kind in one object, so a Scenario carries a single
    /// StepParam whatever its Step is. Twenty-two interface-typed properties each hold one
    /// parameter object, and five plain properties hold Filter and four flags.
    /// </summary>
    public class StepParam : ObservableObject, IParameter
    {
        #region UI Binding
        /// <summary>
        /// Typed by interface, so any implementation can be stored; Clone calls Clone on each one
        /// and therefore needs all of them to be non-null.
        /// </summary>
        private IWorkspaceParam _workspace;
        /// <summary>
        /// This class declares no converter or type information for its interface-typed properties,
        /// so reading them back from JSON depends on the serializer settings in use.
        /// </summary>
        [JsonProperty]
        public IWorkspaceParam WorkspaceTest
        {
            get => _workspace;
            set
            {
                _workspace = value;
                RaisePropertyChanged(nameof(WorkspaceTest));
            }
        }

        private IAddImagesParam _addImages;
        [JsonProperty]
        public IAddImagesParam AddImagesTest
        {
            get => _addImages;
            set
            {
                _addImages = value;
                RaisePropertyChanged(nameof(AddImagesTest));
            }
        }

        private IRemoveImagesParam _removeImages;
        [JsonProperty]
        public IRemoveImagesParam RemoveImagesTest
        {
            get => _removeImages;
            set
            {
                _removeImages = value;
                RaisePropertyChanged(nameof(RemoveImagesTest));
            }
        }

        private IRenameImagesParam _renameImages;
        [JsonProperty]
        public IRenameImagesParam RenameImagesTest
        {
            get => _renameImages;
            set
            {
                _renameImages = value;
                RaisePropertyChanged(nameof(RenameImagesTest));
            }
        }

        private IToolParam _tool;
        [JsonProperty]
        public IToolParam ToolTest
        {
            get => _tool;
            set
            {
                _tool = value;
                RaisePropertyChanged(nameof(ToolTest));
            }
        }
        private ISelectImagesParam _selectImages;
        [JsonProperty]
        public ISelectImagesParam SelectImageTest
        {
            get => _selectImages;
            set
            {
                _selectImages = value;
                RaisePropertyChanged(nameof(SelectImageTest));
            }
        }
        private ILabelViewParam _labelView;
        [JsonProperty]
        public ILabelViewParam LabelViewTest
        {
            get => _labelView;
            set
            {
                _labelView = value;
                RaisePropertyChanged(nameof(LabelViewTest));
            }
        }

        private IClearViewParam _clearView;
        [JsonProperty]
        public IClearViewParam ClearViewTest
        {
            get => _clearView;
            set
            {
                _clearView = value;
                RaisePropertyChanged(nameof(ClearViewTest));
            }
        }

        private IRoiParam _roi;
        [JsonProperty]
        public IRoiParam RoiTest
        {
            get => _roi;
            set
            {
                _roi = value;
                RaisePropertyChanged(nameof(RoiTest));
            }
        }

        private ITrainParam _trainTest;
        [JsonProperty]
        public ITrainParam TrainTest
        {
            get => _trainTest;
            set
            {
                _trainTest = value;
                RaisePropertyChanged(nameof(TrainTest));
            }
        }

        private IBlueLocateParam _blueToolModelTest;
        [JsonProperty]
        public IBlueLocateParam BlueLocateTest
        {
            get => _blueToolModelTest;
            set
            {
                _blueToolModelTest = value;
                RaisePropertyChanged(nameof(BlueLocateTest));
            }
        }

        private IBlueReadParam _blueReadTest;
        [JsonProperty]
        public IBlueReadParam BlueReadTest
        {
            get => _blueReadTest;
            set
            {
                _blueReadTest = value;
                RaisePropertyChanged(nameof(BlueReadTest));
            }
        }

        private IBlueLocateToolParam _blueToolParamTest;
        [JsonProperty]
        public IBlueLocateToolParam BlueLocateToolParamTest
        {
            get => _blueToolParamTest;
            set
            {
                _blueToolParamTest = value;
                RaisePropertyChanged(nameof(BlueLocateToolParamTest));
            }
        }

        private IBlueReadToolParam _blueReadToolParamTest;
        [JsonProperty]
        public IBlueReadToolParam BlueReadToolParamTest
        {
            get => _blueReadToolParamTest;
            set
            {
                _blueReadToolParamTest = value;
                RaisePropertyChanged(nameof(BlueReadToolParamTest));
            }
        }

        private IGreenToolHDMParam _greenParam;
        
        [JsonProperty]
        public IGreenToolHDMParam GreenHDMParamTest
        {
            get => _greenParam;
            set
            {
                _greenParam = value;
                RaisePropertyChanged(nameof(GreenHDMParamTest));
            }
        }
        private IGreenToolFocusParam _greenFocusParam;
        
        [JsonProperty]
        public IGreenToolFocusParam GreenFocusParamTest
        {
            get => _greenFocusParam;
            set
            {
                _greenFocusParam = value;
                RaisePropertyChanged(nameof(GreenFocusParamTest));
            }
        }
        private IRedToolFocusParam _redFocusParam;
        
        [JsonProperty]
        public IRedToolFocusParam RedFocusParamTest
        {
            get => _redFocusParam;
            set
            {
                _redFocusParam = value;
                RaisePropertyChanged(nameof(RedFocusParamTest));
            }
        }

        private IRedToolHDMParam _redHDMParam;
        [JsonProperty]
        public IRedToolHDMParam RedHDMParamTest
        {
            get => _redHDMParam;
            set
            {
                _redHDMParam = value;
                RaisePropertyChanged(nameof(RedHDMParamTest));
            }
        }

        private IToolChainParam _toolChainTest;
        [JsonProperty]
        public IToolChainParam ToolChainTest
        {
            get => _toolChainTest;
            set
            {
                _toolChainTest = value;
                RaisePropertyChanged(nameof(ToolChainTest));
            }
        }
        private IBlueFeatureParam _blueFeatureTest;
        [JsonProperty]
        public IBlueFeatureParam BlueFeatureTest
        {
            get => _blueFeatureTest;
            set
            {
                _blueFeatureTest = value;
                RaisePropertyChanged(nameof(BlueFeatureTest));
            }
        }
        private IBlueModelParam _blueModelParamTest;
        [JsonProperty]
        public IBlueModelParam BlueModelParamTest
        {
            get => _blueModelParamTest;
            set
            {
                _blueModelParamTest = value;
                RaisePropertyChanged(nameof(BlueModelParamTest));
            }
        }

        private IResizeParam _resizeTest;
        [JsonProperty]
        public IResizeParam ResizeTest
        {
            get => _resizeTest;
            set
            {
                _resizeTest = value;
                RaisePropertyChanged(nameof(ResizeTest));
            }
        }

        /// <summary>
        /// Filter may be null; Clone copies the reference, which is enough because strings are
        /// immutable.
        /// </summary>
        private string _filter;

        [JsonProperty]
        public string Filter
        {
            get => _filter;
            set {
                _filter = value;
                RaisePropertyChanged(nameof(Filter));
            }
        }
        private bool _showDatabaseOverview;

        [JsonProperty]
        public bool ShowDatabaseOverview
        {
            get => _showDatabaseOverview;
            set {
                _showDatabaseOverview = value;
                RaisePropertyChanged(nameof(ShowDatabaseOverview));
            }
        }
        private bool _showToolParameter;

        [JsonProperty]
        public bool ShowToolParameter
        {
            get => _showToolParameter;
            set {
                _showToolParameter = value;
                RaisePropertyChanged(nameof(ShowToolParameter));
            }
        }
        private bool _isExpertMode;

        [JsonProperty]
        public bool IsExpertMode
        {
            get => _isExpertMode;
            set {
                _isExpertMode = value;
                RaisePropertyChanged(nameof(IsExpertMode));
            }
        }
        private bool _isSelected;

        [JsonProperty]
        public bool IsSelected
        {
            get => _isSelected;
            set {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gives each of the 22 interface-typed properties a default instance, so a fresh StepParam
        /// can be cloned, bound or serialized without null checks; Filter stays null and the four
        /// flags stay false.
        /// </summary>
        public StepParam()
        {
            WorkspaceTest = new WorkspaceParam();
            AddImagesTest = new AddImagesParam();
            RemoveImagesTest = new RemoveImagesParam();
            RenameImagesTest = new RenameImagesParam();
            ToolTest = new ToolParam();
            SelectImageTest = new SelectImagesParam();
            LabelViewTest = new LabelViewParam();
            ClearViewTest = new ClearViewParam();
            RoiTest = new RoiParam();
            TrainTest = new TrainParam();
            BlueLocateTest = new BlueLocateParam();
            BlueReadTest = new BlueReadParam();
            GreenHDMParamTest = new GreenHDMParam();
            GreenFocusParamTest = new GreenFocusParam();
            ToolChainTest = new ToolChainParam();
            BlueFeatureTest = new BlueFeatureParam();
            ResizeTest = new ResizeParam();
            RedHDMParamTest = new RedHDMParam();
            RedFocusParamTest = new RedFocusParam();
            BlueLocateToolParamTest = new BlueLocateToolParam();
            BlueReadToolParamTest = new BlueReadToolParam();
            BlueModelParamTest = new BlueModelParam();

        }
       
        /// <summary>
        /// The copy is built in two stages: the constructor first fills each slot with a new
        /// default object, then the initializer replaces it with the source's clone, so each of
        /// those properties is set twice and raises PropertyChanged twice.
        /// </summary>
        public StepParam Clone()
        {
            // Every property of the class is listed here; one left out would keep the
            // constructor's default in the copy. If any sub-parameter of the source has been set
            // to null, its Clone call throws NullReferenceException before the copy is returned.
            return new StepParam()
            {
                WorkspaceTest = this.WorkspaceTest.Clone(),
                AddImagesTest = this.AddImagesTest.Clone(),
                RemoveImagesTest = this.RemoveImagesTest.Clone(),
                RenameImagesTest = this.RenameImagesTest.Clone(),
                ToolTest = this.ToolTest.Clone(),
                SelectImageTest = this.SelectImageTest.Clone(),
                LabelViewTest = this.LabelViewTest.Clone(),
                ClearViewTest = this.ClearViewTest.Clone(),
                RoiTest = this.RoiTest.Clone(),
                TrainTest = this.TrainTest.Clone(),
                BlueLocateTest = this.BlueLocateTest.Clone(),
                Filter = this.Filter,
                ShowDatabaseOverview = this.ShowDatabaseOverview,
                ShowToolParameter = this.ShowToolParameter,
                BlueReadTest = this.BlueReadTest.Clone(),
                GreenHDMParamTest = this.GreenHDMParamTest.Clone(),
                GreenFocusParamTest = this.GreenFocusParamTest.Clone(),
                ToolChainTest = this.ToolChainTest.Clone(),
                BlueFeatureTest = this.BlueFeatureTest.Clone(),
                ResizeTest = this.ResizeTest.Clone(),
                RedHDMParamTest = this.RedHDMParamTest.Clone(),
                RedFocusParamTest = this.RedFocusParamTest.Clone(),
                IsExpertMode = this.IsExpertMode,
                IsSelected = this.IsSelected,
                BlueLocateToolParamTest = this.BlueLocateToolParamTest.Clone(),
                BlueReadToolParamTest = this.BlueReadToolParamTest.Clone(),
                BlueModelParamTest=this.BlueModelParamTest.Clone(),
            };
        }
        #endregion
    }
}
