namespace RalteFen.NET.Interfaces
{
    /// <summary>
    /// Differential type of the WorkspaceRecipient
    /// </summary>
    public class WorkspaceRecipient
    {
        /// <summary>
        /// Name of the recipient
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Email of the recipient
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// Assigned permission of the recipient in current Workspace, could be 'Owner' or 'None'
        /// </summary>
        public BeldeVia.WorkspacePermissions Permission { get; set; }

        /// <summary>
        /// Recipient type, could be 'Owner' or 'Reporter'
        /// </summary>
        public WorkspaceRecipientType Type { get; set; }

        /// <inheritdoc />
        protected bool Equals(WorkspaceRecipient other)
        {
            // Reached only from Equals(object), which has already excluded null, so other is never
            // null here. The strings compare ordinally and case-sensitively, so two recipients
            // whose Email differs only in letter case are not equal.
            return string.Equals(Name, other.Name) && string.Equals(Email, other.Email) && Permission == other.Permission && Type == other.Type;
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            // A null argument never equals an instance, as the Equals contract requires.
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            // Same reference returns early without comparing fields; the result is the same either
            // way.
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact runtime type rather than an is-check, so a derived recipient
            // never equals a base one with the same fields. This keeps a.Equals(b) and b.Equals(a)
            // in agreement.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            // The cast cannot fail because the runtime types were just shown to be identical.
            return Equals((WorkspaceRecipient)obj);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Unchecked makes the repeated multiplications wrap on overflow instead of throwing,
            // even in a project built with overflow checking on.
            unchecked
            {
                // A null Name contributes 0, matching Equals, where two null Names compare equal.
                // All four fields hashed here are the ones Equals compares, so equal recipients
                // always give equal hash codes.
                var hashCode = Name != null ? Name.GetHashCode() : 0;
                // Multiplying by 397 before each XOR makes field order matter, so swapping Name
                // and Email values usually changes the hash. For example, a Name hash of 1 and an
                // Email hash of 2 give 1 * 397 ^ 2 = 399.
                hashCode = (hashCode * 397) ^ (Email != null ? Email.GetHashCode() : 0);
                // The enum is folded in by its underlying int value. Because every hashed field
                // has a public setter, changing one after the recipient is stored in a HashSet or
                // used as a dictionary key leaves it in the wrong bucket, and lookups will miss
                // it.
                hashCode = (hashCode * 397) ^ (int)Permission;
                hashCode = (hashCode * 397) ^ (int)Type;
                return hashCode;
            }
        }
    }
}
namespace RalteFen.NET.Interfaces.training
{
    /// <summary>
    /// report training progress
    /// </summary>
    public interface IReportTrainingProgress
    {
        /// <summary>
        /// report training progress
        /// </summary>
        /// <param name="tool">the training tool</param>
        /// <returns></returns>
        System.Threading.Tasks.Task ReportProgressAsync(BeldeVia.Training.IProgress tool);
    }
}
namespace BeldeVia
{
    /// <summary>
    /// adaptive downsampling mode for images with resolution larger than input size during feature matching
    /// </summary>
    public enum AdaptiveDownsamplingMode
    {
        /// <summary>
        /// Zero value, so a field of this type that was never assigned reads as None.
        /// </summary>
        None = 0,
        /// <summary>
        /// use default settings
        /// </summary>
        Auto = 1,
        /// <summary>
        /// set custom settings
        /// </summary>
        Manual = 2
    }

    /// <summary>
    /// Defines the type of item used for auto-threshold adjustment
    /// </summary>
    public enum AutoThresholdMode
    {
        /// <summary>
        /// Use all views of the tool for auto-threshold adjustment
        /// </summary>
        Views = 1,
        /// <summary>
        /// Use only views that have not been already used in the tool training for auto-threshold adjustment
        /// </summary>
        UntrainedViews = 2,
        /// <summary>
        /// Use regions of all views of the tool for auto-threshold adjustment. Only available for Detect tools
        /// </summary>
        Regions = 3,
        /// <summary>
        /// Use regions of views that have not been already used in the tool training for auto-threshold adjustment. Only available for Detect tools
        /// </summary>
        UntrainedRegions = 4
    }

    /// <summary>
    /// Members carry explicit numbers, so persisted or marshalled values stay the same even if
    /// members are reordered.
    /// </summary>
    public enum CudaLoadMode
    {
        Legacy = 0,
        DlCore = 1
    }

    /// <summary>
    /// batched samples
    /// </summary>
    public interface IBatchedSample : System.IDisposable
    {
        /// <summary>
        /// name of the batch, must match the name of a file for file operations
        /// </summary>
        string Name
        { get; }

        /// <summary>
        /// number of images in this batch
        /// </summary>
        int NumImages();

        /// <summary>
        /// add an image to this batch
        /// </summary>
        /// <param name="image">the image to add</param>
        void AddImage(IImage image);

        /// <summary>
        /// Processes all images in this batch
        /// </summary>
        /// <param name="Tool">(optional) The tool to use for processing. The images must have been added to this tool! If null, no processing will be done.</param>
        void Process(ITool Tool = null, System.Collections.Generic.List<int> gpuDevices = null);

        /// <summary>
        /// returns the application annotations of an image after processing
        /// </summary>
        /// <param name="Tool">the tool that has been used for processing</param>
        /// <param name="index">the image index</param>
        /// <returns></returns>
        System.Collections.Generic.Dictionary<string, double> Tags(ITool Tool, int index);
    }

    /// <summary>
    /// Analysis region represented by the color blue
    /// </summary>
    public interface IBlueRegionOfInterest : IRegionOfInterest
    {
        /// <summary>
        /// The model that should match. Set to a null-reference to match any model.
        /// </summary>
        [System.Obsolete("Model Property is deprecated, please use Parameters.MatchFilter instead")]
        IModel Model
        { get; set; }

        /// <summary>
        /// The list of models that eligible for matching. Is empty if not initialized.
        /// </summary>
        [System.Obsolete("Models Property is deprecated")]
        IModelList Models
        { get; }

        /// <summary>
        /// size/offset/angle matching parameters of the blue anaylsis region
        /// </summary>
        IBlueRegionOfInterestParameters Parameters
        { get; }

        /// <summary>
        /// whether to find objects or defects
        /// </summary>
        [System.Obsolete("TargetMode is deprecated, please use Parameters.TargetMode instead", false)]
        BlueRegionOfInterestTargetMode TargetMode
        { get; set; }

        /// <summary>
        /// textual feature filter expression
        /// </summary>
        [System.Obsolete("FeatureFilter is deprecated, please use Parameters.FeatureFilter instead", false)]
        string FeatureFilter
        { get; set; }

        /// <summary>
        /// Deprecated in favour of Parameters.MatchFilter. The false flag makes any use a compiler
        /// warning, not an error, so existing callers still build.
        /// </summary>
        [System.Obsolete("MatchFilter is deprecated, please use Parameters.MatchFilter instead", false)]
        string MatchFilter
        { get; set; }

        /// <summary>
        /// Quantity used to match items to match items mode
        /// </summary>
        [System.Obsolete("MatchItems is deprecated, please use Parameters.MatchItems instead", false)]
        System.Collections.Generic.ICollection<int> MatchItems
        { get; set; }

        /// <summary>
        /// whether match items mode is count or max
        /// </summary>
        [System.Obsolete("MatchItemsMode is deprecated, please use Parameters.MatchItemsMode instead", false)]
        BlueRegionOfInterestMatchItemsMode MatchItemsMode
        { get; set; }

        /// <summary>
        /// whether to position the offset in the center or on the left corner of the search region
        /// </summary>
        [System.Obsolete("Centered is deprecated, please use Parameters.Centered instead", false)]
        bool Centered
        { get; set; }

        /// <summary>
        /// whether to interpret the offset and size of the region relatively to the object or in pixels
        /// </summary>
        [System.Obsolete("Units is deprecated, please use Parameters.Units instead", false)]
        UnitsMode Units
        { get; set; }

        /// <summary>
        /// extra width/height of the searched model in pixels/percentage
        /// </summary>
        [System.Obsolete("Offset is deprecated, please use Parameters.Offset instead", false)]
        [ParameterType(100.0, "%", "")]
        Point Offset
        { get; set; }

        /// <summary>
        /// size of the searched model in pixels/percentage
        /// </summary>
        [System.Obsolete("Size is deprecated, please use Parameters.Size instead", false)]
        [ParameterType(100.0, "%", "")]
        Size Size
        { get; set; }

        /// <summary>
        /// allowed rotation of the model
        /// </summary>
        [System.Obsolete("Angle is deprecated, please use Parameters.Angle instead", false)]
        [ParameterType(57.29577951308232, "°", "")]
        double Angle
        { get; set; }

        /// <summary>
        /// whether the object is expected to be scaled up/down relative to its original size during training
        /// </summary>
        [System.Obsolete("Scaled is deprecated, please use Parameters.Scaled instead", false)]
        bool Scaled
        { get; set; }

        /// <summary>
        /// allowed scale of the model
        /// </summary>
        [System.Obsolete("Scale is deprecated, please use Parameters.Scale instead", false)]
        double Scale
        { get; set; }
    }

    /// <summary>
    /// size/offset/angle matching parameters of the blue anaylsis region
    /// </summary>
    public interface IBlueRegionOfInterestParameters : IRegionOfInterestParameters
    {
        /// <summary>
        /// whether to find objects or defects
        /// </summary>
        BlueRegionOfInterestTargetMode TargetMode
        { get; set; }

        /// <summary>
        /// textual feature filter expression
        /// </summary>
        string FeatureFilter
        { get; set; }

        /// <summary>
        /// Target of the deprecated IBlueRegionOfInterest.MatchFilter and Model properties, whose
        /// obsolete messages both point here.
        /// </summary>
        string MatchFilter
        { get; set; }

        /// <summary>
        /// Quantity used to match items to match items mode
        /// </summary>
        System.Collections.Generic.ICollection<int> MatchItems
        { get; set; }

        /// <summary>
        /// whether match items mode is count or max
        /// </summary>
        BlueRegionOfInterestMatchItemsMode MatchItemsMode
        { get; set; }

        /// <summary>
        /// whether to position the offset in the center or on the left corner of the search region
        /// </summary>
        bool Centered
        { get; set; }

        /// <summary>
        /// whether to interpret the offset and size of the region relatively to the object or in pixels
        /// </summary>
        UnitsMode Units
        { get; set; }

        /// <summary>
        /// extra width/height of the searched model in pixels/percentage
        /// </summary>
        [ParameterType(100.0, "%", "")]
        Point Offset
        { get; set; }

        /// <summary>
        /// size of the searched model in pixels/percentage
        /// </summary>
        [ParameterType(100.0, "%", "")]
        Size Size
        { get; set; }

        /// <summary>
        /// allowed rotation of the model
        /// </summary>
        [ParameterType(57.29577951308232, "°", "")]
        double Angle
        { get; set; }

        /// <summary>
        /// whether the object is expected to be scaled up/down relative to its original size during training
        /// </summary>
        bool Scaled
        { get; set; }

        /// <summary>
        /// allowed scale of the model
        /// </summary>
        double Scale
        { get; set; }
    }

    /// <summary>
    /// parameters of the blue find objects tool
    /// </summary>
    public interface IBlueToolParameters : IToolParameters, IParameters, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// lower fitness threshold to select good points
        /// </summary>
        [ParameterType(100.0, "%", "[0,1]")]
        double Threshold
        { get; set; }

        /// <summary>
        /// maximum allowed error of the fit of model to points as percentage of the match region size
        /// </summary>
        [ParameterType(100.0, "%", "[0,1]")]
        double Precision
        { get; set; }

        /// <summary>
        /// whether any of the used features were trained with a fixed or unknown (=free) orientation
        /// </summary>
        bool OrientedFeatures
        { get; }

        /// <summary>
        /// whether any of the the used features were trained at a fixed defined or variable
        /// </summary>
        bool ScaledFeatures
        { get; }

        /// <summary>
        /// whether any of the the used features were trained at a fixed defined or variable
        /// </summary>
        bool NonUniformlyScaledFeatures
        { get; }

        /// <summary>
        /// allowed interval for the rotation of the model
        /// </summary>
        [ParameterType(57.29577951308232, "°", "")]
        Interval AngleRange
        { get; set; }

        /// <summary>
        /// allowed size deviation of the model
        /// </summary>
        Interval SizeRange
        { get; set; }

        /// <summary>
        /// allowed aspect ratio deviation of the model
        /// </summary>
        [ParameterType(100.0, "%", "")]
        Interval AspectRatioRange
        { get; set; }

        /// <summary>
        /// textual feature filter
        /// </summary>
        string FeatureFilter
        { get; set; }

        /// <summary>
        /// whether to draw a small point to mark all good features
        /// </summary>
        bool ShowFeatureChiclets
        { get; set; }

        /// <summary>
        /// whether to draw a small rectangle around features that were actually used, and not rotated
        /// </summary>
        bool ShowRectangularFeatures
        { get; set; }
    }

    /// <summary>
    /// computation device
    /// </summary>
    public interface IComputeDevice
    {
        /// <summary>
        /// index of the compute device
        /// </summary>
        int Index
        { get; }

        /// <summary>
        /// name of the device
        /// </summary>
        string Name
        { get; }

        /// <summary>
        /// type of the device, e.g. GPU
        /// </summary>
        string Type
        { get; }

        /// <summary>
        /// memory of the device
        /// </summary>
        ulong Memory
        { get; }

        /// <summary>
        /// Free memory of the device
        /// </summary>
        ulong FreeMemory
        { get; }

        /// <summary>
        /// Optimized GPU memory for deep-learning usage. This value is only correct if OptimizedGpuMemoryEnabled is true.
        /// </summary>
        ulong OptimizedGpuMemory
        { get; }

        /// <summary>
        /// <see langword="true" /> if this compute device has optimized GPU memory for deep-learning usage was assigned successfully.
        /// </summary>
        bool OptimizedGpuMemoryEnabled
        { get; }

        /// <summary>
        /// Version of the compute device
        /// </summary>
        string Version
        { get; }

        /// <summary>
        /// If training/inspecting with low precision is supported
        /// </summary>
        bool SupportsLowPrecision
        { get; }

        /// <summary>
        /// Performance state of the device (:= pstate).
        /// Set to -1 if unknown/unsupported
        /// </summary>
        int PerformanceState
        { get; }
    }

    /// <summary>
    /// controls the execution environment of the DLL
    /// </summary>
    public interface IControl : System.IDisposable
    {
        /// <summary>
        /// list of all logged workspaces
        /// </summary>
        INameList<IWorkspace> Workspaces
        { get; }

        /// <summary>
        /// all avaialble computaional devices
        /// </summary>
        System.Collections.Generic.List<IComputeDevice> ComputeDevices
        { get; }

        /// <summary>
        /// The complete version of the C-API.
        /// </summary>
        IVersion CLibraryVersion
        { get; }

        /// <summary>
        /// The complete version of the wrapper. Returns null if the wrapper doesn't contain the IControl.Version property.
        /// </summary>
        IVersion DotNETWrapperVersion
        { get; }

        /// <summary>
        /// raltefen license
        /// </summary>
        ILicense License
        { get; }

        /// <summary>
        /// all RalteFen messages
        /// </summary>
        System.Xml.XmlDocument LogMessages
        { get; }

        /// <summary>
        /// all RalteFen debug messages
        /// </summary>
        System.Xml.XmlDocument LogDebugMessages
        { get; }

        /// <summary>
        /// read log messages from a stream
        /// </summary>
        /// <param name="stream">input stream</param>
        /// <returns></returns>
        System.Xml.XmlDocument LogMessagesFromStream(System.IO.Stream stream);

        /// <summary>
        /// initialize or restore the usage of gpu devices
        /// </summary>
        /// <param name="mode">gpu selection mode</param>
        /// <param name="devicesList">if mode is not ComputeDevicesMode.Automatic, this list decides which devices should used(true) or marked as unused(false)</param>
        void InitializeComputeDevices(System.Enum mode, System.Collections.Generic.List<int> devicesList);

        /// <summary>
        /// Takes System.Enum like InitializeComputeDevices. Any enum type compiles here, so the
        /// compiler does not check that the right mode enum is passed.
        /// </summary>
        void StabilizeComputeDevices(System.Enum mode);

        /// <summary>
        /// Takes a ulong, the same type as IComputeDevice.Memory and OptimizedGpuMemory. A device's
        /// OptimizedGpuMemory is only meaningful once its OptimizedGpuMemoryEnabled reads true.
        /// </summary>
        void OptimizedGPUMemory(ulong value);

        /// <summary>
        /// Hidden from IntelliSense but still public and callable. The command and its arguments
        /// are plain strings, so no compile-time check applies to either.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        string ExecCommand(string commandName, string parameters);

        /// <summary>
        /// Same string-command entry point as ExecCommand, but the result is returned as raw bytes
        /// instead of a string.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        byte[] ExecCommandGetByte(string commandName, string parameters);

        /// <summary>
        /// view on important libraries
        /// </summary>
        ILibraryAccess LibraryAccess
        {
            get;
        }
    }

    /// <summary>
    /// View represented by the color green
    /// </summary>
    public interface IGreenLabeledView : IGreenView, IView, IProductVariantView, ILabeledView
    {
        /// <summary>
        /// Collection of tag names. Empty if tag was not known at training or is unknown...
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<string> LabeledTags
        {
            get;
        }

        /// <summary>
        /// Whether the view is unknown (not corresponding to a known tag)
        /// </summary>
        bool Unknown
        { get; }

        /// <summary>
        /// Quality of the assigned tag.
        /// </summary>
        double LabelQuality
        { get; }
    }

    /// <summary>
    /// Analysis region represented by the color green
    /// </summary>
    public interface IGreenRegionOfInterest : IRegionOfInterest
    {
        /// <summary>
        /// size/offset/angle matching parameters of the green anaylsis region
        /// </summary>
        IGreenRegionOfInterestParameters Parameters
        { get; }

        /// <summary>
        /// Deprecated in favour of Parameters.Filter. The false flag keeps use a warning, not an
        /// error.
        /// </summary>
        [System.Obsolete("Filter is deprecated, please use Parameters.Filter instead", false)]
        string Filter
        { get; set; }
    }

    /// <summary>
    /// size/offset/angle matching parameters of the green anaylsis region
    /// </summary>
    public interface IGreenRegionOfInterestParameters : IRegionOfInterestParameters
    {
        /// <summary>
        /// Target of the deprecated IGreenRegionOfInterest.Filter.
        /// </summary>
        string Filter
        { get; set; }
    }

    /// <summary>
    /// directly classifies a view
    /// </summary>
    public interface IGreenTool : ITool
    {
        /// <summary>
        /// Various parameters of the tool
        /// </summary>
        IGreenToolParameters Parameters
        { get; }

        /// <summary>
        /// Sorted case-insensitive collection of tag names
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<string> KnownTags
        { get; }
    }

    /// <summary>
    /// parameters of the green classify tool
    /// </summary>
    public interface IGreenToolParameters : IToolParameters, IParameters, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// minimum quality required for tag assignment
        /// </summary>
        [ParameterType(100.0, "%", "[0,1]")]
        double Threshold
        { get; set; }

        /// <summary>
        /// minimum quality required per tag
        /// </summary>
        System.Collections.Generic.IReadOnlyDictionary<string, double> TagThresholds
        { get; set; }
    }

    /// <summary>
    /// view that was evaluated by a green tool (green = LIIN tool technology)
    /// </summary>
    public interface IGreenView : IView, IProductVariantView
    {
        /// <summary>
        /// Exclusive class assignment
        /// </summary>
        bool Exclusive
        {
            get;
        }

        /// <summary>
        /// All tag assignments
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<ITag> Tags
        {
            get;
        }

        /// <summary>
        /// Reference to the tag with the highest quality, null if no class could be assigned
        /// </summary>
        ITag BestTag
        {
            get;
        }

        /// <summary>
        /// Threshold applied on the best tag quality
        /// </summary>
        double Threshold
        { get; }

        /// <summary>
        /// Per-class thresholds configuration
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyDictionary<string, double> TagThresholds
        { get; }

        /// <summary>
        /// This uncertainty value is caculated from the normalized confidences - higher value => more uncertain
        /// </summary>
        double Uncertainty
        { get; }

        /// <summary>
        /// HeatMap image of visual explanation. Hot pixels are more important than cold parts. Can be null.
        /// </summary>
        IImage HeatMap
        { get; }

        /// <summary>
        /// Score for the outlier detection result that represents an isolation score in [0, 1].
        ///
        /// The score is to be read as follows: It represents the isolation of the element with respect to other elements, the smaller the isolation, the more likely that it is an outlier.
        /// The typical practice is to set a threshold on the score to define outliers.
        /// If Score is close to 0.0: It is unlikely that the element is an outlier.
        /// If Score is close to 1.0: It is likely the element is an outlier.
        /// If Score is close to 0.5: The element is not isolated at all.
        /// </summary>
        double OutlierScore
        { get; }
    }

    /// <summary>
    /// pixel image
    /// </summary>
    public interface IImage : System.IDisposable
    {
        /// <summary>
        /// Image width
        /// </summary>
        int Width
        { get; }

        /// <summary>
        /// Image height
        /// </summary>
        int Height
        { get; }

        /// <summary>
        /// Number of channels per pixel. Together with ChannelDepth it sets the size of one pixel;
        /// for example, 3 channels at one byte each give 3 bytes per pixel and 3 * Width bytes per
        /// row before any padding.
        /// </summary>
        int Channels
        { get; }

        /// <summary>
        /// data type of a pixel element
        /// </summary>
        ImageChannelDepth ChannelDepth
        { get; }

        System.Drawing.Bitmap Bitmap
        { get; }

        /// <summary>
        /// Order of the colour channels in the pixel data. Check it before reading raw memory
        /// through Lock or mixing this image's data with the Bitmap, since the two may not share
        /// the same order.
        /// </summary>
        ImageRGBOrder RGBOrder
        { get; }

        /// <summary>
        /// lock the image for low-level operations
        /// </summary>
        IImageLock Lock
        { get; }

        /// <summary>
        /// save image to stream
        /// </summary>
        /// <param name="stream">target stream</param>
        void Save(System.IO.Stream stream, ImageFormat imageFormat);
    }

    /// <summary>
    /// Result of checking a label: a quality value together with a rectangle.
    /// </summary>
    public interface ILabelCheckResult
    {
        double LabelQuality
        { get; }

        /// <summary>
        /// X and Y with Width and Height describe the rectangle, which spans X to X + Width
        /// horizontally. For example, X = 10 and Width = 20 reach column 30.
        /// </summary>
        int X
        { get; }

        int Y
        { get; }

        int Width
        { get; }

        int Height
        { get; }
    }

    /// <summary>
    /// used during training only, not classifiable during training
    /// </summary>
    public interface ILabeledView : IView
    {
        /// <summary>
        /// whether to be used for AI training
        /// </summary>
        bool Train
        { get; }

        /// <summary>
        /// whether to be used for AI validation
        /// </summary>
        bool Validation
        { get; }

        /// <summary>
        /// whether to be used for inspection training
        /// </summary>
        bool Manual
        { get; }

        bool LabelChecking
        { get; }
    }

}
