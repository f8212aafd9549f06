/*
 * Declares the parameter contracts for automated test steps, plus the interface of the test
 * runner. Each parameter interface is a set of read/write properties with a Clone method that
 * returns the matching concrete class from AutomaticTest.Model; IBlueLocateModel, IBlueReadModel
 * and ICodedUITest have no Clone. IParameter bundles one property for each step parameter
 * interface in this file, along with a filter string and display flags. ICodedUITest takes
 * samples, runs and records them through Task-returning methods, and keeps a thread-safe log
 * queue. GreenHDMPerturbation is a plain enum of thirteen named values.
 */
using System.Collections.Concurrent;
using System.Collections.ObjectModel;

namespace AutomaticTest.Interface
{
    /// <summary>
    /// Values take default numbering from 0 in declaration order (HFlip 0 through Noise 12).
    /// Inserting or reordering members therefore changes the number behind any value stored or
    /// compared as an integer.
    /// </summary>
    public enum GreenHDMPerturbation
    {
        HFlip,
        VFlip,
        Rotate90,
        Rotate,
        ZoomIn,
        ColorWise,
        Gradation,
        Distortion,
        Contrast,
        Luminance,
        Sharpen,
        Blur,
        Noise,
    }

    /// <summary>
    /// Clone is declared to return the concrete AddImagesParam model, not this interface, so
    /// callers of Clone get the model type directly.
    /// </summary>
    public interface IAddImagesParam
    {        
        string ImagesFolder { get; set; }
        bool IsUsingFiles { get; set; }
        bool IsUsingFolder { get; set; }
        /// <summary>
        /// ObservableCollection raises change notifications when items are added or removed, so
        /// bound views can follow edits to the list.
        /// </summary>
        ObservableCollection<string> Files { get; set; }
        AutomaticTest.Model.AddImagesParam Clone();
    }    
    /// <summary>
    /// A single-list parameter set; its Clone returns the concrete BlueFeatureParam model.
    /// </summary>
    public interface IBlueFeatureParam {
        ObservableCollection<string> Features { get; set; }

        AutomaticTest.Model.BlueFeatureParam Clone();
    }

    /// <summary>
    /// Position, size and name only, with no Clone. IBlueLocateParam stores its entries as the
    /// concrete BlueLocateModel rather than this interface.
    /// </summary>
    public interface IBlueLocateModel
    {
        double PosX { get; set; }
        double PosY { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        string Name { get; set; }
    }

    public interface IBlueLocateParam
    {
        bool IsNode { get; set; }
        bool IsLayout { get; set; }
        string LayoutName { get; set; }
        /// <summary>
        /// Both lists hold concrete model objects, so added items must be BlueLocateModel
        /// instances, not just any IBlueLocateModel.
        /// </summary>
        ObservableCollection<AutomaticTest.Model.BlueLocateModel> Nodes { get; set; }
        ObservableCollection<AutomaticTest.Model.BlueLocateModel> Layouts { get; set; }
        AutomaticTest.Model.BlueLocateParam Clone();
    }

    /// <summary>
    /// A flat set of tool settings of mixed int, double, string and bool types; Clone returns the
    /// concrete BlueLocateToolParam.
    /// </summary>
    public interface IBlueLocateToolParam
    {
        string NetworkModel { get; set; }
        bool IsOriented { get; set; }
        bool IsScaled { get; set; }
        string ScaleMode { get; set; }
        bool IsLegacy { get; set; }
        int FeatureSize { get; set; }
        int Detail{ get; set; }
        int ColorCh { get; set; }
        string Border { get; set; }
        string MaskingMode { get; set; }
        int Epoch { get; set; }
        int RotationX { get; set; }
        int RotationY { get; set; }
        double Scale { get; set; }
        double AspectRatio { get; set; }
        double Shear { get; set; }
        string Flip { get; set; }
        double Luminance { get; set; }
        double Contrast { get; set; }
        bool IsInvert { get; set; }
        int Density{ get; set; }
        double Threshold{ get; set; }
        double Precision{ get; set; }
        double SizeRangeLow { get; set; }
        double SizeRangeHigh { get; set; }
        string FeatureFilter { get; set; }

        AutomaticTest.Model.BlueLocateToolParam Clone();
    }

    public interface IBlueModelParam
    {
        string ExportPath { get; set; }
        string ImportPath { get; set; }
        AutomaticTest.Model.BlueModelParam Clone();
    }

    /// <summary>
    /// Like IBlueLocateModel but with position and name only, and also without Clone.
    /// </summary>
    public interface IBlueReadModel
    {
        double PosX { get; set; }
        double PosY { get; set; }
        string Name { get; set; }
    }

    public interface IBlueReadParam
    {
        bool IsNode { get; set; }
        bool IsRegex { get; set; }
        bool IsString { get; set; }
        string Regex { get; set; }
        int StringLength { get; set; }
        /// <summary>
        /// Holds concrete BlueReadModel items, not the IBlueReadModel interface.
        /// </summary>
        ObservableCollection<AutomaticTest.Model.BlueReadModel> Nodes { get; set; }
        AutomaticTest.Model.BlueReadParam Clone();
    }

    /// <summary>
    /// Shares many property names with IBlueLocateToolParam but adds Polarity and an integer angle
    /// range. It has no network model, rotation, scale, flip or color channel settings.
    /// </summary>
    public interface IBlueReadToolParam
    {
        int FeatureSize { get; set; }
        string Polarity { get; set; }
		string Border { get; set; }
		string MaskingMode { get; set; }
		int Epoch { get; set; }
		double AspectRatio { get; set; }
		double Shear { get; set; }
		double Luminance { get; set; }
		double Contrast { get; set; }
		bool IsInvert { get; set; }
		int Density{ get; set; }
		double Threshold{ get; set; }
		int AngleRangeLow { get; set; }
		int AngleRangeHigh { get; set; }
		double SizeRangeLow { get; set; }
		double SizeRangeHigh { get; set; }
		string FeatureFilter { get; set; }

		AutomaticTest.Model.BlueReadToolParam Clone();
    }

    public interface IClearViewParam
    {
        string ClearTarget { get; set; }
        bool IsSelected { get; set; }
        AutomaticTest.Model.ClearViewParam Clone();
    }

    /// <summary>
    /// Add takes a sample and an optional name that defaults to null. The run, issue and setup
    /// members return Task, so they complete asynchronously.
    /// </summary>
    public interface ICodedUITest
    {
        BeldeVia.Training.GUI.MainWindow MainWindow { get; set; }
        int SleepTime { get; set; }
        string ScenePath { get; set; }

        void Add(ISample sample, string name = null);
        System.Threading.Tasks.Task RunSingle();
        bool SetRecordPath();
        /// <summary>
        /// ConcurrentQueue lets several threads enqueue and dequeue log lines without extra
        /// locking, in first-in first-out order.
        /// </summary>
        ConcurrentQueue<string> Logs { get; set; }
        /// <summary>
        /// Returns Task&lt;string&gt;, so the caller receives a string result once the issue call
        /// completes.
        /// </summary>
        System.Threading.Tasks.Task<string> CreateIssue(AutomaticTest.ViewModel.TestScenario test,string msg,string path,string id,string pass);
        System.Threading.Tasks.Task CreateIssueFromJira();

        System.Threading.Tasks.Task InitCreateFolder(string name);
        /// <summary>
        /// Accepts any IEnumerable of samples, so a list, an array or a LINQ query can be passed.
        /// </summary>
        System.Threading.Tasks.Task InitRecordScenarions(System.Collections.Generic.IEnumerable<ISample> scenes);
    }

    /// <summary>
    /// Clone returns GreenFocusParam, whose name differs from the interface name.
    /// </summary>
    public interface IGreenToolFocusParam
    {
        bool IsRandom { get; set; }
        bool IsIncremental { get; set; }
        bool IsLowPrecision { get; set; }
        string NetworkModel { get; set; }
        bool IsExclusive { get; set; }
        int FeatureSize { get; set; }
        int ColorCh { get; set; }
        int Epoch { get; set; }
		int RotationX { get; set; }
		int RotationY { get; set; }
		double Scale { get; set; }
		double AspectRatio { get; set; }
		double Shear { get; set; }
		string Flip { get; set; }
		double Luminance { get; set; }
		double Contrast { get; set; }
		double Density { get; set; }
		double Threshold { get; set; }
		AutomaticTest.Model.GreenFocusParam Clone();
    }

    /// <summary>
    /// Epoch, MinEpoch, Patience, Ratio and Threshold are all int here, unlike the double Threshold
    /// of the focus parameter sets.
    /// </summary>
    public interface IGreenToolHDMParam
    {
        bool IsRandom { get; set; }
        string NetworkModel { get; set; }
        int Epoch { get; set; }
        int MinEpoch { get; set; }
        int Patience { get; set; }
        int Ratio { get; set; }
        int Threshold { get; set; }
        bool HeatMap { get; set; }
        /// <summary>
        /// Entries are concrete GreenHDMAug objects held in an ObservableCollection.
        /// </summary>
        ObservableCollection<AutomaticTest.Model.GreenHDMAug> Augs { get; set; }

		AutomaticTest.Model.GreenHDMParam Clone();
    }

    /// <summary>
    /// Holds several independent bool flags; nothing in the interface ties them together, so any
    /// exclusivity between them comes from the implementing class.
    /// </summary>
    public interface ILabelViewParam
    {
        bool IsList { get; set; }
        bool IsSelected { get; set; }
        string TagName { get; set; }
        string RegularExpression { get; set; }
        bool IsTag { get; set; }
        bool IsRegularExpression { get; set; }
        bool IsGood { get; set; }
        bool IsBad { get; set; }
        bool IsCancel { get; set; }
        AutomaticTest.Model.LabelViewParam Clone();
    }

    /// <summary>
    /// Aggregates one property per step parameter interface in this file, plus filter text and
    /// display flags; Clone returns the concrete StepParam model.
    /// </summary>
    public interface IParameter
    {
        IWorkspaceParam WorkspaceTest { get; set; }
        IAddImagesParam AddImagesTest { get; set; }
        IRemoveImagesParam RemoveImagesTest { get; set; }
        IRenameImagesParam RenameImagesTest { get; set; }
        IToolParam ToolTest { get; set; }
        ISelectImagesParam SelectImageTest { get; set; }
        ILabelViewParam LabelViewTest { get; set; }
        IClearViewParam ClearViewTest { get; set; }
        IRoiParam RoiTest { get; set; }
        ITrainParam TrainTest { get; set; }
        IBlueLocateParam BlueLocateTest { get; set; }
        IBlueReadParam BlueReadTest { get; set; }
        IGreenToolHDMParam GreenHDMParamTest { get; set; }
        IGreenToolFocusParam GreenFocusParamTest { get; set; }
        IRedToolFocusParam RedFocusParamTest { get; set; }
        IRedToolHDMParam RedHDMParamTest { get; set; }
        IToolChainParam ToolChainTest { get; set; }
        IBlueFeatureParam BlueFeatureTest { get; set; }
        IResizeParam ResizeTest { get; set; }
        IBlueLocateToolParam BlueLocateToolParamTest { get; set; }
        IBlueReadToolParam BlueReadToolParamTest { get; set; }
        IBlueModelParam BlueModelParamTest { get; set; }
        string Filter { get; set; }
        bool ShowDatabaseOverview { get; set; }
        bool ShowToolParameter { get; set; }
        bool IsExpertMode { get; set; }
        bool IsSelected { get; set; }

        AutomaticTest.Model.StepParam Clone();
    }

    /// <summary>
    /// Same properties as IGreenToolFocusParam minus IsExclusive, plus Mode, Capacity,
    /// TrainingPasses and IsSimpleRegion.
    /// </summary>
    public interface IRedToolFocusParam
    {
        bool IsRandom { get; set; }
        string Mode { get; set; }
        bool IsIncremental { get; set; }
        bool IsLowPrecision { get; set; }
        string NetworkModel { get; set; }
        int FeatureSize { get; set; }
        int ColorCh { get; set; }
        int Epoch { get; set; }
		int RotationX { get; set; }
		int RotationY { get; set; }
		double Scale { get; set; }
		double AspectRatio { get; set; }
		double Shear { get; set; }
		string Flip { get; set; }
		double Luminance { get; set; }
		double Contrast { get; set; }
		double Density { get; set; }
		double Threshold { get; set; }
		string Capacity { get; set; }
		int TrainingPasses { get; set; }
		bool IsSimpleRegion { get; set; }
		AutomaticTest.Model.RedFocusParam Clone();
    }

}
