using RalteFen.NET.Interfaces;

namespace BeldeVia
{
    /// <summary>
    /// Defines the type of a tool.
    /// </summary>
    public enum ToolType
    {
        /// <summary>
        /// Unknown is 0, so a tool whose type was never set reads as Unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Feature Learning Tool
        /// </summary>
        Blue = 1,

        /// <summary>
        /// Read of FLT Tool
        /// </summary>
        BlueRead = 2,

        /// <summary>
        /// Legacy, standard and product-variant types of Red and Green are interleaved by number,
        /// so test each value rather than a range.
        /// </summary>
        RedLegacy = 3,

        GreenLegacy = 4,

        GreenStandard = 5,

        RedStandard = 6,

        /// <summary>
        /// Anomaly Detection Tool
        /// </summary>
        AnomalyDetection = 7,

        /// <summary>
        /// RedStandard with Product Variant
        /// </summary>
        RedProductVariant = 8,

        /// <summary>
        /// GreenStandard with Product Variant
        /// </summary>
        GreenProductVariant = 9,

        /// <summary>
        /// Red product variant tool whose training set leaves out the defective views it trained on.
        /// </summary>
        ProductVariant_RedOrder_Dynamic = 10,

        /// <summary>
        /// Red and Green tools in the quick high detail mode (new values: the library reads the type by name).
        /// </summary>
        RedHighDetailQuick = 11,

        GreenHighDetailQuick = 12,
    }
}
