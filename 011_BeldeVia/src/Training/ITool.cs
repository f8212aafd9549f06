/*
 * Declares the contracts of the training layer: workspaces hold streams, streams hold a tree of
 * tools, and each tool owns a database of views, a parameter set, a region of interest and status
 * and progress objects. Many interfaces extend a same-named interface from the BeldeVia namespace
 * and use "new" to narrow a property to the richer type declared here. Training, processing, label
 * checking and buffer-size calculation are the ToolTask values. IStatus exposes one ITaskStatus
 * for each of these four, and the Wait overloads on ITool can target one task with an optional
 * timeout. Loss values flow through IProgress while a run is live and are kept as ILossGraphData
 * lists for the graph.
 */
namespace BeldeVia.Training
{
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Diagnostics;
    using System.Drawing;
    using System.Xml;

    /// <summary>
    /// Tools are added and removed by name. SelectedToolId points at a tool by Guid, the same type
    /// as ITool.ObjectID.
    /// </summary>
    public interface IToolList : BeldeVia.IToolList<ITool>, INameList<ITool>, IEnumerable<ITool>
    {
        ITool Add(string name, ToolType type);
        void Remove(string name);
        void Invalidate();
        Guid SelectedToolId { get; set; }
    }

    public interface IRedToolParameters : IRedParameters, IToolParameters, BeldeVia.IRedToolParameters
    {
        /// <summary>
        /// The range in the attribute limits TrainingPasses to 1 through 3, with factor 1 and no
        /// unit.
        /// </summary>
        [ParameterType(1, "", "[1,3]")]
        int TrainingPasses { get; set; }

        Interval Threshold { get; set; }

        RedCapacity Capacity { get; set; }
    }

    /// <summary>
    /// Each entry mirrors the loss and epoch fields of IProgress, plus ElapsedTime and an Index
    /// that orders the points.
    /// </summary>
    public interface ILossGraphData
    {
        uint Index { get; set; }
        int ElapsedTime { get; set; }
        double MinLoss { get; set; }
        double MinEpoch { get; set; }
        double CurrentLoss { get; set; }
        double CurrentEpoch { get; set; }
    }

    /// <summary>
    /// Implicit values give Training 0, Processing 1 and CalcMaxBuffSize 2. LabelCheck is pinned to
    /// 3, and None is set to 1000 so it stays apart from any task value.
    /// </summary>
    public enum ToolTask
    {
        Training,
        Processing,
        CalcMaxBuffSize,
        LabelCheck = 3,
        None = 1000,
    }

    public interface IToolPillObservable
    {
        IProgress Progress { get; }
        IStatus Status { get; }
        string Name { get; }
        string TypeStr { get; }
    }

    public interface ITool : BeldeVia.ITool, IToolPillObservable, INotifyPropertyChanged
    {
        /// <summary>
        /// Redeclares Name from IToolPillObservable with a setter added, so an implementing class
        /// can serve both interfaces with one property.
        /// </summary>
        string Name { get; set; }
        Guid ObjectID { get; }
        IStream Stream { get; }

        ToolType Type { get; set; }
        /// <summary>
        /// Parent, Children and Move form the tool tree. Move attaches this tool under another
        /// ITool.
        /// </summary>
        ITool Parent { get; }
        ToolTrainingStatus TrainingStatus { get; set; }

        IToolList Children { get; }
        ITool Clone(string cloneName);
        void Move(ITool newParent);

        /// <summary>
        /// The attribute carries no error flag, so callers only get a warning and keep compiling.
        /// </summary>
        [Obsolete("Tool.Mask is deprecated, please use RegionOfInterest.Mask")]
        IImage Mask { get; set; }

        [Obsolete("Tool.Parameters is deprecated, please use ParametersBase")]
        IToolParameters Parameters { get; }
        IToolDatabase Database { get; }
        void RenameClass(string name, string newName);
        void RemoveClass(string name);
        void SetClassColor(string name, string color);

        IProgress Progress { get; }
        IStatus Status { get; }
        RalteFen.NET.Interfaces.training.IReportTrainingProgress TrainingProgressReporter { get; set; }

        void Interrupt();
        void Reset();
        /// <summary>
        /// The device list defaults to null, so callers may omit it.
        /// </summary>
        void Train(List<int> devices = null);
        void Wait();
        /// <summary>
        /// Wait(ToolTask) waits on one task kind. The uint overloads take a timeout and report a
        /// bool instead of blocking without limit.
        /// </summary>
        void Wait(ToolTask task);
        bool Wait(uint timeout);
        bool Wait(ToolTask toolTask, uint timeout);

        IRegionOfInterest RegionOfInterest { get; }

        System.IO.Stream Export();
        void ExportToFile(string fileName);

        bool ValidateTool(System.IO.Stream stream);
        void Import(System.IO.Stream stream);
        void ImportFromFile(string fileName);
        void LabelChecker(List<int> devices = null);
        System.IO.Stream ExportTrainingArtifact();
        void ImportTrainingArtifact(System.IO.Stream stream);


        /// <summary>
        /// EditorBrowsable Never hides both ExecCommand members from IDE completion. They stay
        /// callable. One returns text, the other raw bytes.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        string ExecCommand(string commandName, string parameters);

        [EditorBrowsable(EditorBrowsableState.Never)]
        byte[] ExecCommandGetByte(string commandName, string parameters);

        event ToolModifiedEventHandler Modified;
        event ToolClosingEventHandler Closing;

        event EventHandler LossGraphUpdated;

        RecentFiltersQueue RecentFilters { get; }
        bool UpdateAvailable { get; }
        void Update();

        /// <summary>
        /// isRealTime picks between the live list (also reachable through ListRealtimeLossGraph)
        /// and stored data. RestoreLossGraphData and ClearBackupLossGraphData work on a backup copy
        /// of that data.
        /// </summary>
        IList<ILossGraphData> GetLossGraphData(bool isRealTime);
        void RestoreLossGraphData();
        void ClearBackupLossGraphData();
        IList<ILossGraphData> ListRealtimeLossGraph { get; set; }
        bool SyncedParameters { get; set; }

        void SignalModified(bool reset);
        void Open();

        /// <summary>
        /// batch_size defaults to 1. The GPU index, width and height must all be given.
        /// </summary>
        void OptimizeTensorRT(TensorRTMode mode, int gpuIndex, int width, int height, int batch_size = 1);
        void ConvertTrt(string gpuDevices);
        void SetIncrementalTrain(string preTrainedModelPath);
        void UnsetIncrementalTrain();

        /// <summary>
        /// Holds one ITargetCompatibility per DeploymentTarget, and each reports Compatible plus a
        /// collection of error strings. MakeTargetCompatible acts on one target.
        /// </summary>
        IDictionary<DeploymentTarget, ITargetCompatibility> TargetCompatibility { get; }

        void MakeTargetCompatible(DeploymentTarget target);
    }

    public interface IToolDatabase : IDatabase
    {
        ITool Tool { get; }

        void AcceptViews(string filter);

        IToolDatabaseParameters Parameters { get; }


        /// <summary>
        /// Both the filter and the ClearViewMode have defaults, so ClearViews() is a valid call.
        /// </summary>
        void ClearViews(string filter = "", ClearViewMode mode = ClearViewMode.Marking);
        void ClearTrainingSet();
        void ClearValidationSet();

        void SetBookmark(string filter, bool bookmark);
        void SetMemo(string filter, string memo);

        /// <summary>
        /// count is a double, not an int.
        /// </summary>
        void SelectTrainingSet(string filter, double count);
        void SelectValidationSet(string filter, double count);

        /// <summary>
        /// filter is passed by ref, so the call may rewrite the caller's filter. resMsg always
        /// comes back as an out string.
        /// </summary>
        void GetValidTrainingSet(List<Tuple<string, IView>> keyViewPairs, ref string filter, out string resMsg);

        void SetTrainFlag(string filter, bool flag);

        /// <summary>
        /// The true flag on Obsolete makes any call to this overload a compile error. Only the bool
        /// overload stays usable.
        /// </summary>
        [Obsolete("Use the method taking a bool argument instead", true)]
        void SetTrainFlag(string filter, TrainingFlagMode flag);

        void SetViewGroup(string filter, string group);
        void SetViewMask(string filter, IImage mask);
        IImage GetViewMask(ViewKey viewKey);

        [Obsolete("will be removed in next release")]
        IImage GetOverlayImage(ViewKey viewKey, string options = "", uint width = 0);
        /// <summary>
        /// width defaults to 0 here, as in GetOverlayImage.
        /// </summary>
        IImage GetViewImage(ViewKey viewKey, string format = "", uint width = 0);

        /// <summary>
        /// Runs asynchronously unless told otherwise. devices defaults to null, as in ITool.Train.
        /// </summary>
        void Process(string filter = "", bool asynchronous = true, List<int> devices = null);

        event BeforeProcessHandler BeforeProcess;
        void ProductKnowledgeProcess(string filter = "");
        void Update(string filter = "", bool asynchronous = true, bool updateCurrentViews = true);
        void UpdateLabels(bool asynchronous = true, bool updateCurrentViews = true);
        void UpdateLabeledTags();

        void ClearUncertainty(string filter = "");

        event ClassNameChangedHandler ClassNameChanged;
        event ClassColorChangedHandler ClassColorChanged;

        XmlElement GetProductVariantSetInfo();
        /// <summary>
        /// The "new" modifier hides an inherited member of the same signature, so a call through
        /// IToolDatabase binds to this declaration.
        /// </summary>
        new bool HasProductKnowledgeModel(string productName);
    }

    public interface IProductVariantTool
    {
        IProductVariantTrainer ProductVariantTrainer { get; }
    }

    /// <summary>
    /// Idle plus a training and a processing state for each of defect knowledge and product
    /// knowledge.
    /// </summary>
    public enum ProductVariantTrainerStatus
    {
        Idle,
        DefectKnowledgeTraining,
        DefectKnowledgeProcessing,
        ProductKnowledgeTraining,
        ProductKnowledgeProcessing,
    }

    /// <summary>
    /// Train and Process calls return Tasks. Abort and IsBusy let a caller stop or poll them.
    /// </summary>
    public interface IProductVariantTrainer
    {
        ProductVariantTrainerStatus status { get; }
        Task Process(string filter = "");
        Task Train();
        Task TrainProductKnowledge(string productSet);
        Task TrainAllProductKnowledge();
        Task ProcessProductKnowledge(string productSet);
        Task ProcessAllProductsKnowledge();
        bool IsTrainedProductKnowledge(string productSet);
        void Abort();
        /// <summary>
        /// targetProducts defaults to null.
        /// </summary>
        void SetParametersForDefectKnowledge(string[] targetProducts = null);
        bool IsBusy { get; }
    }

    public interface IProductVariantParameters
    {
        bool ProductKnowledge { get; set; }
        string InputDataType { get; set; }
        string ProductSet { get; set; }
        void SetProductKnowledge();
        void SetDefectKnowledge();
    }

    public interface IRedDatabase : IToolDatabase
    {
        /// <summary>
        /// Redeclares Tool with the narrower IRedTool type for callers going through IRedDatabase.
        /// </summary>
        IRedTool Tool { get; }

        void LabelViews(string filter, string className);

        void SetRegionsImage(ViewKey viewKey, string className, IImage region);

        IImage GetRegionsImage(ViewKey viewKey, string className);

        void AddRegion(ViewKey viewKey, string className, IEnumerable<BeldeVia.Point> outer, IEnumerable<IEnumerable<BeldeVia.Point>> inners);

        /// <summary>
        /// A region is picked by its index within the labeled or unlabeled set, as chosen by the
        /// bool.
        /// </summary>
        void RemoveRegion(ViewKey viewKey, bool labeled, int index);

        IRedMarking GetMarking(FrameKey frameKey);

        /// <summary>
        /// The encoder and decoder GPU indices written here are the pair that UnloadALModel takes
        /// back, so a caller must keep them until unloading.
        /// </summary>
        void LoadALModel(List<int> gpuDevice, out int encoderGPU, out int decoderGPU);
        void UnloadALModel(int encoderGPU, int decoderGPU);
        void EncodeImage(int gpuIndex, ViewKey viewKey, string format, bool force);
        void UnloadEncoding(ViewKey viewKey);

        void UpdatePrior(ViewKey viewKey, int gpuIndex, List<uint> labeledPoints, IImage labelImage);
        /// <summary>
        /// Both flags default to true, so ClearPrior(gpuIndex) clears positive and negative prior
        /// together.
        /// </summary>
        void ClearPrior(int gpuIndex, bool clearPos = true, bool clearNeg = true);

        /// <summary>
        /// Returns a list of images paired with a list of uint values in one tuple.
        /// </summary>
        Tuple<List<IImage>, List<uint>> SuggestedLabel(int gpuIndex, IImage image, ViewKey viewKey);

        void EncodeImage_Signal(List<ViewKey> viewkeys);
        List<IImage> DecodeImage(int gpuIndex, IImage image, ViewKey viewKey, List<int> points);
        /// <summary>
        /// Same as the overload above, but the decode is prompted by bounding boxes instead of
        /// point values.
        /// </summary>
        List<IImage> DecodeImage(int gpuIndex, IImage image, ViewKey viewKey, List<Rect> boundBoxes);
    }


    public interface IToolParameters : BeldeVia.IToolParameters, IParameters
    {
        [ParameterType(1, "", "[1,4]")]
        int ColorChannels { get; set; }

        BorderType BorderType { get; set; }

        MaskingMode MaskingMode { get; set; }

        /// <summary>
        /// This interface caps CountEpochs at 1000, while IToolParametersStandard allows up to
        /// 100000.
        /// </summary>
        [ParameterType(1, "", "[1,1000]")]
        int CountEpochs { get; set; }

        /// <summary>
        /// Both selection members are obsolete with error set to false, so they still compile.
        /// Selection is done through the database methods SelectTrainingSet and
        /// SelectValidationSet.
        /// </summary>
        [Obsolete("The training set selection is controlled explicitly through the corresponding database method since v3.4", false)]
        double TrainSelection { get; set; }

        [Obsolete("The training set selection is controlled explicitly through the corresponding database method since v3.4", false)]
        bool KeepTrainSelection { get; set; }

        /// <summary>
        /// The factor 180/π paired with the degree unit is the factor that turns radians into
        /// degrees, so 0.5 maps to about 28.6.
        /// </summary>
        [ParameterType(180 / Math.PI, "°", "")]
        List<Interval> Rotation { get; set; }

        /// <summary>
        /// Factor 100 with unit % pairs a stored value with its percent form, so 0.5 pairs with
        /// 50%. The range string is "[0,3]".
        /// </summary>
        [ParameterType(100, "%", "[0,3]")]
        double Scale { get; set; }

        [ParameterType(100, "%", "[0,3]")]
        double AspectRatio { get; set; }

        [ParameterType(100, "%", "[0,3]")]
        double Shear { get; set; }

        FlippingMode Flip { get; set; }

        [ParameterType(100, "%", "[0,3]")]
        double Luminance { get; set; }

        [ParameterType(100, "%", "[0,3]")]
        double Contrast { get; set; }

        bool InvertContrast { get; set; }

        bool GenerateLowPrecisionModel { get; set; }

        string NetworkModel { get; set; }
        ReadOnlyCollection<string> AvailableNetworkModels { get; }

        /// <summary>
        /// Returns an IDisposable, so a caller can scope the deferral with a using block.
        /// </summary>
        IDisposable DeferChangedSignal();

        bool UpdateAsync { get; set; }
        bool UpdateCurrentView { get; set; }

        /// <summary>
        /// Incremental training starts from the pre-trained model named by PreTrainedModelName.
        /// </summary>
        bool Incremental { get; set; }
        /// <summary>
        /// Names the model that Incremental training starts from. ITool.SetIncrementalTrain takes a
        /// model path instead.
        /// </summary>
        string PreTrainedModelName { get; set; }
        string TrainingMode { get; set; }
    }

    /// <summary>
    ///  Parameters for RED Classifier and BlockVI
    /// </summary>
    public interface IToolParametersStandard : IParameters
    {
        /// <summary>
        /// RedMode. Possible values <see cref="BeldeVia.SR.RedMode"/>
        /// </summary>
        string Mode { get; set; }

        /// <summary>
        /// Training epochs
        /// </summary>
        [ParameterType(1.0, "", "[1,100000]")]
        int CountEpochs { get; set; }

        /// <summary>
        ///  Stop after n iterations without improvement of validation error (0 = disabled).
        /// </summary>
        [ParameterType(1.0, "", "[0,100]")]
        int Patience { get; set; }

        /// <summary>
        /// Minimal ratio of validation set
        /// </summary>
        [ParameterType(1.0, "%", "[1,50]")]
        int ValidationSetRatio { get; set; }

        /// <summary>
        /// Use a selection filter.
        /// </summary>
        [ParameterType(1.0, "", "")]
        string SampleSelection { get; set; }

        /// <summary>
        ///  Continue the training process based on the existing model.
        /// </summary>
        bool ResumeTrain { get; set; }

        /// <summary>
        ///  Weights of classes to be added. (GPU only). Default weight for class is 1.
        /// Usage Example: classWeights = {defect=3, background=0.5}
        /// </summary>
        IReadOnlyDictionary<string, double> ClassWeights { get; set; }

        /// <summary>
        /// Is faster (up to twice as fast) but needs more memory.
        /// </summary>
        bool AcceleratedTraining { get; set; }

        /// <summary>
        /// Each flag switches one kind of image augmentation on or off.
        /// </summary>
        bool UseHFlip { get; set; }
        bool UseVFlip { get; set; }
        bool UseRotation90 { get; set; }
        bool UseRotation { get; set; }
        bool UseZoomIn { get; set; }
        bool UseColorwise { get; set; }
        bool UseGradation { get; set; }
        bool UseDistortion { get; set; }
        bool UseContrast { get; set; }
        bool UseLuminance { get; set; }
        bool UseSharpen { get; set; }
        bool UseBlur { get; set; }
        bool UseNoise { get; set; }

        /// <summary>
        /// Paired with ITool.OptimizeTensorRT, which takes the same enum type.
        /// </summary>
        TensorRTMode TensorRTMode { get; set; }

        bool UpdateAsync { get; set; }
        bool UpdateCurrentView { get; set; }
    }



    /// <summary>
    /// Both "new" members narrow the ITool versions to their RED-specific types for callers holding
    /// an IRedTool.
    /// </summary>
    public interface IRedTool : ITool, BeldeVia.IRedTool, IProductVariantTool
    {
        new IRedParameters Parameters { get; }
        new IRedDatabase Database { get; }

        int StatsSelected { get; set; }
    }

    public interface IRedRegionOfInterest : IRegionOfInterest, BeldeVia.IRedRegionOfInterest
    {
        new IRedRegionOfInterestParameters Parameters { get; }
    }

    public interface IRedParameters : IToolParameters, BeldeVia.IRedParameters
    {
        bool Centered { get; set; }
        bool UseBaseline { get; set; }
        /// <summary>
        /// Read-only here as a RedMode enum, while IToolParametersStandard.Mode is a settable
        /// string.
        /// </summary>
        RedMode Mode { get; }
    }

    /// <summary>
    ///  Parameters for RED Classifier and BlockVI
    /// </summary>
    public interface IRedStandardParameters : IToolParametersStandard
    {
        /// <summary>
        ///  Resolution for region classification. [WidthxHeight], with 1x1 <= WidthxHeight <= 1024x1024
        /// </summary>
        string PatchSize { get; set; }

        double AdaptiveDownsampling { get; set; }

        AdaptiveDownsamplingMode AdaptiveDownsamplingMode { get; set; }

        /// <summary>
        /// Region parameters, see SR studio section for more details
        /// </summary>
        IReadOnlyDictionary<string, double> RegionThresholds { get; set; }

        /// <summary>
        /// Colors of labels for classes, in a regions view
        /// </summary>
        IReadOnlyDictionary<string, string> ClassColors { get; set; }
        /// <summary>
        ///  Apply simple region shapes instead of flexible region shapes, when the flexible are default
        /// </summary>
        bool SimpleRegions { get; set; }

        /// <summary>
        /// Filter for region node filter, when the flexible are default
        /// </summary>
        string RegionFilter { get; set; }

        bool OptimizedBatchSizeOn { get; set; }
        bool RegionSmoothing { get; set; }
        AutoThresholdMode AutoThresholdMode { get; set; }
        bool AutoThresholdOn { get; set; }
    }

    /// <summary>
    /// IsReady, IsBusy and IsIdle are separate flags rather than one state value.
    /// </summary>
    public interface IStatus : INotifyPropertyChanged
    {
        bool IsReady { get; }
        bool IsBusy { get; }
        bool IsIdle { get; }

        /// <summary>
        /// There is one ITaskStatus for each ToolTask value except None.
        /// </summary>
        ITaskStatus LabelCheck { get; }
        ITaskStatus CalcMaxBuffSize { get; }
        ITaskStatus Processing { get; }
        ITaskStatus Training { get; }

        bool NeedsTraining { get; }
        bool KeepTrainedData { get; set; }

        string LastErrorMessage { get; }

        bool IsLoaded { get; }

        bool IsSelected { get; }
    }

    /// <summary>
    /// The values are fixed numbers: Never is 0, Always is 1 and the obsolete Auto is -1.
    /// </summary>
    public enum TrainingFlagMode
    {
        [Obsolete("TrainingFlagMode.Auto is no longer supported")]
        Auto = -1,
        Always = 1,
        Never = 0
    }

    public enum RenameMode
    {
        OldFilename,
        Index,
        RandomIndex
    }

    public interface ITargetCompatibility
    {
        bool Compatible { get; }
        ICollection<string> Errors { get; }
    }

    /// <summary>
    /// Redeclares Name with a setter and narrows Workspace to this namespace's IWorkspace.
    /// </summary>
    public interface IStream : BeldeVia.IStream, INotifyPropertyChanged
    {
        new string Name { get; set; }

        /// <summary>
        /// Sets the name regex and the frame window together. Only the regex can be read back
        /// through SampleNameRegex.
        /// </summary>
        void SetSampleMode(string sampleNameRegex, int frameWindow);
        string SampleNameRegex { get; }
        void SetSampleTitle(int sampleIndex, string sampleTitle);
        /// <summary>
        /// Titles are keyed by the sample index passed to SetSampleTitle.
        /// </summary>
        IReadOnlyDictionary<int, string> SampleTitles { get; }

        new IWorkspace Workspace { get; }

        bool IsReady { get; }
        bool IsBusy { get; }

        IStream Clone(string clonedName);

        IToolList Tools { get; }
        IDatabase Database { get; }

        /// <summary>
        /// Each of these three members is an obsolete warning, not an error. The messages point to
        /// the Database equivalents.
        /// </summary>
        [Obsolete("Stream.AddImage is deprecated, please use Database.AddImage instead", false)]
        string AddImage(IImage image, string name);

        [Obsolete("Stream.AddImage is deprecated, please use Database.AddImage instead", false)]
        string AddImage(System.IO.Stream stream, string name);

        [Obsolete("GetImage is deprecated, please use Database.GetImage instead", false)]
        new IImage GetImage(string imageName, uint width = 0);

        new event StreamModifiedEventHandler Modified;
    }

    public delegate void ImagesRemovedEventHandler(ICollection<SortedViewKey> fileNames);



    public interface IStreamList : INameList<IStream>, IEnumerable<IStream>
    {
        IStream Add(string name);
        void Move(string name, IWorkspace workspace);
        void Remove(string name);
    }

    public delegate void StreamModifiedEventHandler(IStream stream);

    public delegate void ToolClosingEventHandler(ITool tool, ClosingEventArgs args);
    /// <summary>
    /// The reset flag is the same one that ITool.SignalModified takes.
    /// </summary>
    public delegate void ToolModifiedEventHandler(ITool tool, bool reset);

    public interface ITaskStatus
    {
        bool IsBusy { get; }
        bool IsCanceled { get; }
    }

    public interface IProgress
    {
        double Value { get; }
        string Description { get; }
        string DisplayedDescription { get; }
        /// <summary>
        /// ETA is a TimeSpan, and FuzzyETA is its text form for display.
        /// </summary>
        TimeSpan ETA { get; }
        string FuzzyETA { get; }
        int ElapsedTime { get; }
        double MinLoss { get; }
        double MinEpoch { get; }
        double CurrentLoss { get; }
        double CurrentEpoch { get; }
    }

    public interface IWorkspace : BeldeVia.IWorkspace
    {
        IControl Control { get; }
        new IWorkspaceParameters Parameters { get; }
        new string DisplayName { get; set; }

        new long Size { get; }
        /// <summary>
        /// Defaults: Open does not recover from auto-save, Close discards the auto-save and does
        /// not force, and Save is a full save.
        /// </summary>
        new void Open(bool recoverFromAutoSave = false);
        new void Close(bool discardAutoSave = true, bool force = false);
        new void Save(bool autoSave = false);
        new void Clone(string newName);

        IStreamList Streams { get; }

        bool IsReady { get; }
        bool IsBusy { get; }
        /// <summary>
        /// True when nothing (export, clone, training) runs on the workspace.
        /// </summary>
        bool CanDeleteAllSessions { get; }

        System.IO.Stream Export(bool withImages = true);
        void ExportRuntimeWorkspaceToFile(string exportWorkspaceName, string exportOption = "");
        System.IO.Stream ExportRuntimeWorkspace(string exportOption = "");

        IWorkspaceVersion Version { get; }

        bool IsModified { get; }
        bool IsModifiedSinceAutoSave { get; }
        bool HasAutoSave { get; }

        new event WorkspaceModifiedEventHandler Modified;

        /// <summary>
        /// TryLock and Unlock each report success as a bool. IsLocked gives the current state.
        /// </summary>
        bool TryLock();
        bool Unlock();
        bool IsLocked { get; }

        void MakeTargetCompatible(DeploymentTarget target);
        bool IsCompatibleWithDeploymentTarget(DeploymentTarget target);
        bool AreAllImagesCompatibleWithDeploymentTarget(DeploymentTarget target);
    }

    public interface IWorkspaceList : INameList<IWorkspace>, IEnumerable<IWorkspace>
    {
        /// <summary>
        /// "new" hides the Add inherited through INameList. The second overload builds the
        /// workspace from a stream.
        /// </summary>
        new IWorkspace Add(string name);
        IWorkspace Add(string name, System.IO.Stream stream);
        void Remove(string name);
        void Refresh();
        /// <summary>
        /// A settable SynchronizationContext kept on the list.
        /// </summary>
        SynchronizationContext SynchronizationContext { get; set; }
    }

    public interface IWorkspaceVersion
    {
        void New();
        void Delete();
        /// <summary>
        /// Current is settable to switch versions, and Available lists the version numbers. Changed
        /// reports a version as an int.
        /// </summary>
        void DeleteLaterVersion(int version);
        int Current { get; set; }
        List<int> Available { get; }
        event WorkspaceVersionChangedHandler Changed;
    }

    public delegate void WorkspaceModifiedEventHandler(IWorkspace workspace);

    public delegate void WorkspaceVersionChangedHandler(int version);
}
