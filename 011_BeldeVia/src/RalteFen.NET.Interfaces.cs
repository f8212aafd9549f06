namespace BeldeVia
{
    using System;

    // Summary:
    //     How items of match is selected overlay a feature enhancement mode
    public enum BlueRegionOfInterestMatchItemsMode
    {
        //
        // Summary:
        //     Indicates all match items overlay a feature
        Any = 0,
        //
        // Summary:
        //     Indicates no match items overlay a feature
        Unmatched = 1,
        //
        // Summary:
        //     Indicates at least one match items overlay a feature
        Matched = 2
    }

    // Summary:
    //     Blue, green or red context inside a deep learning region definition.
    public enum BlueRegionOfInterestTargetMode
    {
        //
        // Summary:
        //     Feature physical representation
        Features = 0,
        //
        // Summary:
        //     Matches physical representation
        Matches = 1,
        //
        // Summary:
        //     Match items physical representation
        MatchItems = 2
    }

    // Summary:
    //     Image borders mode
    public enum BorderType
    {
        //
        // Summary:
        //     Pixels around image border are black
        [DisplayName(typeof(RalteFen.NET.Interfaces.Properties.Resources), "Black")]
        Black = 0,
        //
        // Summary:
        //     Pixels around image border are white (READ ONLY)
        [Obsolete("BorderType White is deprecated as of v3.1")]
        [DisplayName(typeof(RalteFen.NET.Interfaces.Properties.Resources), "White")]
        White = 1,
        //
        // Summary:
        //     Pixels around image border are obtained by mirroring image border pixels (READ
        //     ONLY)
        [Obsolete("BorderType Reflect is deprecated as of v3.1")]
        [DisplayName(typeof(RalteFen.NET.Interfaces.Properties.Resources), "Reflect")]
        Reflect = 2,
        //
        // Summary:
        //     Pixels around image border are obtained by wrapping image border pixels (READ
        //     ONLY)
        [Obsolete("BorderType Wrap is deprecated as of v3.1")]
        [DisplayName(typeof(RalteFen.NET.Interfaces.Properties.Resources), "Wrap")]
        Wrap = 3,
        //
        // Summary:
        //     Pixels around image border are replicas of image border pixels
        [DisplayName(typeof(RalteFen.NET.Interfaces.Properties.Resources), "Replicate")]
        Replicate = 4
    }

    /// <summary>
    /// These numbers may be stored or sent elsewhere, so the explicit values should stay the same.
    /// </summary>
    public enum ControlProtocol
    {
        //
        // Summary:
        //     Local instance of the runtime.
        Local = 0,
        //
        // Summary:
        //     TCP (binary) remote.
        // Remarks:
        //     If only an host is specified in the connection string, the default port is used.
        Tcp = 1,
        //
        // Summary:
        //     HTTP (JSON) remote.
        // Remarks:
        //     If only an host is specified in the connection string, the default port is used.
        Http = 2
    }

    /// <summary>
    /// DevelConsole sits apart at 20 and is hidden from IntelliSense, so any new sink should avoid
    /// the numbers from 4 to 20 to keep clear of it.
    /// </summary>
    public enum DebugSink
    {
        //
        // Summary:
        //     Log to the the console.
        Console = 0,
        //
        // Summary:
        //     Log to the default log file.
        File = 1,
        //
        // Summary:
        //     Stop execution when a critical error occurs, simulating a crash.
        Stop = 2,
        //
        // Summary:
        //     Log only those messages written in debug configuration.
        Debug = 3,
        //
        // Summary:
        //     Log to the development console
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        DevelConsole = 20
    }

    // Summary:
    //     Flipping mode
    public enum FlippingMode
    {
        //
        // Summary:
        //     No flipping
        [DisplayName(typeof(RalteFen.NET.Interfaces.Properties.Resources), "None")]
        None = 0,
        //
        // Summary:
        //     Horizontal flipping
        [DisplayName(typeof(RalteFen.NET.Interfaces.Properties.Resources), "Horizontal")]
        Horizontal = 1,
        //
        // Summary:
        //     Vertical flipping
        [DisplayName(typeof(RalteFen.NET.Interfaces.Properties.Resources), "Vertical")]
        Vertical = 2,
        //
        // Summary:
        //     Horizontal + vertical
        [DisplayName(typeof(RalteFen.NET.Interfaces.Properties.Resources), "Both")]
        Both = 3
    }

    // Summary:
    //     GPU mode
    public enum GpuMode
    {
        //
        // Summary:
        //     Mode used: only one single device to perform all calcuations (Encore version)/One
        //     device per tool ("GO" version)
        Default = 0,
        //
        // Summary:
        //     Mode used: Only one single device to perform all calcuations (Encore version)/
        //     One device per tool ("GO" version) *** Deprecated item ***
        SingleDevicePerTool = 0,
        //
        // Summary:
        //     Mode used: Multiple devices to perform single tool calculations (Encore version)
        //     *** Deprecated item ***
        MultipleDevicesPerTool = 1,
        //
        // Summary:
        //     No GPU support
        NoSupport = -1,
        //
        // Summary:
        //     Cycle learning deferred (applies to Encore and GO versions) *** Deprecated item
        //     ***
        Deferred = -1,
        //
        // Summary:
        //     Pick a GPU when there is one (engine number unknown)
        Auto = 2,
        //
        // Summary:
        //     Require a GPU (engine number unknown)
        ForceGpu = 3
    }

    /// <summary>
    /// The labeled view repeats the features and matches as separate collections, next to the ones
    /// it inherits from IBlueView.
    /// </summary>
    public interface IBlueLabeledView : IBlueView, IView, ILabeledView
    {
        System.Collections.ObjectModel.ReadOnlyCollection<IFeature> LabeledFeatures { get; }
        System.Collections.ObjectModel.ReadOnlyCollection<IMatch> LabeledMatches { get; }
        /// <summary>
        /// Null is not excluded by this contract, so callers should handle a view that has no
        /// metrics element.
        /// </summary>
        System.Xml.XmlElement FeatureMetrics { get; }
    }

    public interface IBlueMarking : IMarking
    {
        System.Collections.ObjectModel.ReadOnlyCollection<IBlueView> Views { get; }
    }

    public interface IBlueTool : ITool
    {
        /// <summary>
        /// Typed as IModelList rather than a read-only collection, so models are reached through
        /// that list type.
        /// </summary>
        IModelList Models { get; }
        IBlueToolParameters Parameters { get; }
        System.Collections.ObjectModel.ReadOnlyCollection<string> KnownFeatures { get; }
    }

    public interface IBlueView : IView
    {
        /// <summary>
        /// These flags say which geometry the features carry; for example, Angle on IFeature is
        /// meaningful only when OrientedFeatures is true.
        /// </summary>
        bool OrientedFeatures { get; }
        bool ScaledFeatures { get; }
        bool AspectRatioFeatures { get; }
        bool ShowFeatureChiclets { get; }
        bool ShowRectangularFeatures { get; }
        System.Collections.ObjectModel.ReadOnlyCollection<IFeature> Features { get; }
        System.Collections.ObjectModel.ReadOnlyCollection<IMatch> Matches { get; }
    }

    /// <summary>
    /// Id is obsolete but still part of the interface, so every implementation has to keep
    /// supplying it.
    /// </summary>
    public interface IFeature
    {
        // Summary:
        //     Class name identifier
        [Obsolete("Id is deprecated, please use Name instead")]
        char Id { get; }
        //
        // Summary:
        //     Class name
        string Name { get; }
        //
        // Summary:
        //     Probability
        double Score { get; }
        //
        // Summary:
        //     Position
        Point Position { get; }
        //
        // Summary:
        //     Angle measured in degrees Range: (-180, 180].
        double Angle { get; }
        //
        // Summary:
        //     Width and height
        Size Size { get; }
        /// <summary>
        /// Another feature of the same kind; the contract does not say whether it may be null.
        /// </summary>
        IFeature Covers { get; }
        //
        // Summary:
        //     Indicates if the feature has been manually selected by the user or system, as
        //     the regions of interest selection edit controls allow for the selection and
        //     positioning of results both during the training and runtime process.
        bool IsSelected { get; }
    }

    public interface IGreenMarking : IMarking
    {
        System.Collections.ObjectModel.ReadOnlyCollection<IGreenView> Views { get; }
    }

    public interface IImageFactory
    {
        /// <summary>
        /// The format is only a hint and defaults to PNG, so a caller that leaves it out gets PNG
        /// even for other encodings.
        /// </summary>
        IImage Load(System.IO.Stream stream, ImageFormat hint = ImageFormat.PNG);
    }

    public interface IImageInfo
    {
        int Width { get; }
        int Height { get; }
        int Channels { get; }
        int BitsPerChannel { get; }
        string Filename { get; }
    }

    /// <summary>
    /// Dispose the lock to release the pixels; PixelData should not be used after Dispose.
    /// </summary>
    public interface IImageLock : IDisposable
    {
        /// <summary>
        /// Step is the number of bytes per row. For example, a 3-channel 8-bit image 100 pixels
        /// wide needs at least 300 bytes per row, and it may be more if rows are padded.
        /// </summary>
        int Step { get; }
        /// <summary>
        /// This is a raw unmanaged pointer, so reading past Height times Step is not checked.
        /// </summary>
        IntPtr PixelData { get; }
    }

    public interface ILayoutModel : IModel
    {
        ILayoutModelRegionList Regions { get; }
    }

    public interface ILayoutModelMatch : IMatch
    {
        System.Collections.ObjectModel.ReadOnlyCollection<ILayoutModelMatchRegion> Regions { get; }
        /// <summary>
        /// Refers to the Regions listed above, each of which is checked against its own occurrence
        /// count.
        /// </summary>
        bool AllRegionsPassed { get; }
    }

    public interface ILayoutModelMatchRegion
    {
        string Name { get; }
        Point Origin { get; }
        Size Size { get; }
        System.Collections.ObjectModel.ReadOnlyCollection<IFeature> Features { get; }
        /// <summary>
        /// Compare this with the Occurrences set on ILayoutModelRegion to see whether the region
        /// passed.
        /// </summary>
        int Occurrences { get; }
    }

    public interface ILayoutModelRegion
    {
        string Name { get; set; }
        /// <summary>
        /// Decides whether Origin and Size are read as pixels or as percent, so changing Units
        /// without also changing those values moves the region.
        /// </summary>
        UnitsMode Units { get; set; }
        Point Origin { get; set; }
        Size Size { get; set; }
        int Occurrences { get; set; }
        /// <summary>
        /// A string filter on feature names; the rules for its syntax live in the implementation.
        /// </summary>
        string FeatureFilter { get; set; }
    }

    public interface ILayoutModelRegionList : IModelItemList<ILayoutModelRegion>, System.Collections.Generic.IEnumerable<ILayoutModelRegion>, System.Collections.IEnumerable
    {
        /// <summary>
        /// Creates a region and returns it; whether duplicate names are rejected is left to the
        /// implementation.
        /// </summary>
        ILayoutModelRegion Add(string regionName);
    }
}
