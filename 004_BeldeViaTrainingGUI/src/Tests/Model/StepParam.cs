/*
 * Bundles the settings of every test step kind into one observable object that Newtonsoft.Json can
 * write and that can be copied. The constructor fills each interface-typed sub-parameter slot with
 * a concrete default, and each property raises PropertyChanged only when a new object is assigned,
 * while edits inside a sub-parameter raise events on that object. Clone calls every
 * sub-parameter's Clone and copies the four plain values, so parts of the copy are independent as
 * far as each part's own Clone goes.
 */
using GalaSoft.MvvmLight;
using Newtonsoft.Json;
using BeldeVia.Training.GUI.Tests.Interface;


namespace BeldeVia.Training.GUI.Tests.Model
{
    public class StepParam : ObservableObject, IParameter
    {
        /// <summary>
        /// Several backing fields don't match their property names: _blueToolModelTest backs
        /// BlueLocateTest, _greenParam backs GreenHDMParamTest, _tool backs ToolTest.
        /// </summary>
        private IWorkspaceParam _workspace;
        private IAddImagesParam _addImages;
        private IRemoveImagesParam _removeImages;
        private IRenameImagesParam _renameImages;
        private IToolParam _tool;
        private ISelectImagesParam _selectImages;
        private ILabelViewParam _labelView;
        private IClearViewParam _clearView;
        private IRoiParam _roi;
        private ITrainParam _trainTest;
        private IBlueLocateParam _blueToolModelTest;
        private IBlueReadParam _blueReadTest;
        private IGreenToolHDMParam _greenParam;
        private IGreenToolFocusParam _greenFocusParam;
        private IRedToolFocusParam _redFocusParam;
        private IRedToolHDMParam _redHDMParam;
        private IToolChainParam _toolChainTest;
        private IBlueFeatureParam _blueFeatureTest;
        private IResizeParam _resizeTest;
        /// <summary>
        /// The four plain values have no initializer: Filter starts null and the three flags start
        /// false.
        /// </summary>
        private string _filter;
        private bool _showDatabaseOverview;
        private bool _showToolParameter;
        private bool _isExpertMode;

        /// <summary>
        /// All properties share one pattern: [JsonProperty] writes them under the property name,
        /// and the setter stores the value and raises PropertyChanged without comparing to the old
        /// one. The sub-parameter properties are interface-typed, so any implementation, or null,
        /// is accepted.
        /// </summary>
        [JsonProperty]
        public IWorkspaceParam WorkspaceTest { get { return _workspace; } set { _workspace = value; RaisePropertyChanged(nameof(WorkspaceTest)); } }
        [JsonProperty]
        public IAddImagesParam AddImagesTest { get { return _addImages; } set { _addImages = value; RaisePropertyChanged(nameof(AddImagesTest)); } }
        [JsonProperty]
        public IRemoveImagesParam RemoveImagesTest { get { return _removeImages; } set { _removeImages = value; RaisePropertyChanged(nameof(RemoveImagesTest)); } }
        [JsonProperty]
        public IRenameImagesParam RenameImagesTest { get { return _renameImages; } set { _renameImages = value; RaisePropertyChanged(nameof(RenameImagesTest)); } }
        [JsonProperty]
        public IToolParam ToolTest { get { return _tool; } set { _tool = value; RaisePropertyChanged(nameof(ToolTest)); } }
        [JsonProperty]
        public ISelectImagesParam SelectImageTest { get { return _selectImages; } set { _selectImages = value; RaisePropertyChanged(nameof(SelectImageTest)); } }
        [JsonProperty]
        public ILabelViewParam LabelViewTest { get { return _labelView; } set { _labelView = value; RaisePropertyChanged(nameof(LabelViewTest)); } }
        [JsonProperty]
        public IClearViewParam ClearViewTest { get { return _clearView; } set { _clearView = value; RaisePropertyChanged(nameof(ClearViewTest)); } }
        [JsonProperty]
        public IRoiParam RoiTest { get { return _roi; } set { _roi = value; RaisePropertyChanged(nameof(RoiTest)); } }
        [JsonProperty]
        public ITrainParam TrainTest { get { return _trainTest; } set { _trainTest = value; RaisePropertyChanged(nameof(TrainTest)); } }
        [JsonProperty]
        public IBlueLocateParam BlueLocateTest { get { return _blueToolModelTest; } set { _blueToolModelTest = value; RaisePropertyChanged(nameof(BlueLocateTest)); } }
        [JsonProperty]
        public IBlueReadParam BlueReadTest { get { return _blueReadTest; } set { _blueReadTest = value; RaisePropertyChanged(nameof(BlueReadTest)); } }
        [JsonProperty]
        public IGreenToolHDMParam GreenHDMParamTest { get { return _greenParam; } set { _greenParam = value; RaisePropertyChanged(nameof(GreenHDMParamTest)); } }
        [JsonProperty]
        public IGreenToolFocusParam GreenFocusParamTest { get { return _greenFocusParam; } set { _greenFocusParam = value; RaisePropertyChanged(nameof(GreenFocusParamTest)); } }
        [JsonProperty]
        public IRedToolFocusParam RedFocusParamTest { get { return _redFocusParam; } set { _redFocusParam = value; RaisePropertyChanged(nameof(RedFocusParamTest)); } }
        [JsonProperty]
        public IRedToolHDMParam RedHDMParamTest { get { return _redHDMParam; } set { _redHDMParam = value; RaisePropertyChanged(nameof(RedHDMParamTest)); } }
        [JsonProperty]
        public IToolChainParam ToolChainTest { get { return _toolChainTest; } set { _toolChainTest = value; RaisePropertyChanged(nameof(ToolChainTest)); } }
        [JsonProperty]
        public IBlueFeatureParam BlueFeatureTest { get { return _blueFeatureTest; } set { _blueFeatureTest = value; RaisePropertyChanged(nameof(BlueFeatureTest)); } }
        [JsonProperty]
        public IResizeParam ResizeTest { get { return _resizeTest; } set { _resizeTest = value; RaisePropertyChanged(nameof(ResizeTest)); } }
        /// <summary>
        /// Filter is not interpreted here; it is only stored, serialized and copied.
        /// </summary>
        [JsonProperty]
        public string Filter { get { return _filter; } set { _filter = value; RaisePropertyChanged(nameof(Filter)); } }
        [JsonProperty]
        public bool ShowDatabaseOverview { get { return _showDatabaseOverview; } set { _showDatabaseOverview = value; RaisePropertyChanged(nameof(ShowDatabaseOverview)); } }
        [JsonProperty]
        public bool ShowToolParameter { get { return _showToolParameter; } set { _showToolParameter = value; RaisePropertyChanged(nameof(ShowToolParameter)); } }
        [JsonProperty]
        public bool IsExpertMode { get { return _isExpertMode; } set { _isExpertMode = value; RaisePropertyChanged(nameof(IsExpertMode)); } }

        /// <summary>
        /// Fills every slot with a fresh concrete default, so a new StepParam never starts with a
        /// null sub-parameter and Clone works on it at once. All nineteen assignments go through
        /// the notifying setters, though no handler can be attached yet inside the constructor.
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
            // Red HDM comes before red focus here, the reverse of the interface order; this has no
            // effect because the setters don't depend on each other.
            RedHDMParamTest = new RedHDMParam();
            RedFocusParamTest = new RedFocusParam();
        }

        /// <summary>
        /// Each sub-parameter is copied by its own Clone, whose concrete return type fits the
        /// interface-typed property. Any sub-parameter that was set to null, by a caller or by JSON
        /// holding null, makes this throw NullReferenceException before a copy is returned.
        /// </summary>
        public StepParam Clone()
        {
            // new StepParam() first builds a full set of defaults, which the initializer then
            // replaces one by one; its order differs from the declarations but no setter reads
            // another property. Filter is an immutable string and the flags are bools, so plain
            // assignment copies them independently.
            return new StepParam()
            {
                WorkspaceTest = WorkspaceTest.Clone(),
                AddImagesTest = AddImagesTest.Clone(),
                RemoveImagesTest = RemoveImagesTest.Clone(),
                RenameImagesTest = RenameImagesTest.Clone(),
                ToolTest = ToolTest.Clone(),
                SelectImageTest = SelectImageTest.Clone(),
                LabelViewTest = LabelViewTest.Clone(),
                ClearViewTest = ClearViewTest.Clone(),
                RoiTest = RoiTest.Clone(),
                TrainTest = TrainTest.Clone(),
                BlueLocateTest = BlueLocateTest.Clone(),
                Filter = this.Filter,
                ShowDatabaseOverview = ShowDatabaseOverview,
                ShowToolParameter = ShowToolParameter,
                BlueReadTest = BlueReadTest.Clone(),
                GreenHDMParamTest = GreenHDMParamTest.Clone(),
                GreenFocusParamTest = GreenFocusParamTest.Clone(),
                ToolChainTest = ToolChainTest.Clone(),
                BlueFeatureTest = BlueFeatureTest.Clone(),
                ResizeTest = ResizeTest.Clone(),
                RedHDMParamTest = RedHDMParamTest.Clone(),
                RedFocusParamTest = RedFocusParamTest.Clone(),
                IsExpertMode = IsExpertMode
            };
        }
    }
}
