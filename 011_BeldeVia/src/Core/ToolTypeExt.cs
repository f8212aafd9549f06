using System;
using System.Linq;

namespace BeldeVia
{
    /// <summary>
    /// Tool types as the library names them ("type" of tools, "tool_type" of markings, the tool
    /// parameter): blue, blue_read, red_legacy, green_legacy, green_standard, red_standard,
    /// anomaly_detection, red_product_variant, green_product_variant; unknown for anything else.
    /// </summary>
    public static class ToolTypeExt
    {
        private static readonly (ToolType Type, string Name)[] names =
        {
            (ToolType.Unknown, "unknown"),
            (ToolType.Blue, "blue"),
            (ToolType.BlueRead, "blue_read"),
            (ToolType.RedLegacy, "red_legacy"),
            (ToolType.GreenLegacy, "green_legacy"),
            (ToolType.GreenStandard, "green_standard"),
            (ToolType.RedStandard, "red_standard"),
            (ToolType.AnomalyDetection, "anomaly_detection"),
            (ToolType.RedProductVariant, "red_product_variant"),
            (ToolType.GreenProductVariant, "green_product_variant"),
            (ToolType.ProductVariant_RedOrder_Dynamic, "red_product_variant_dynamic"),
            (ToolType.RedHighDetailQuick, "red_high_detail_quick"),
            (ToolType.GreenHighDetailQuick, "green_high_detail_quick"),
        };

        public static string ToLibraryName(this ToolType type) => names.First(n => n.Type == type).Name;

        /// <summary>The type a library name stands for (any case); Unknown when none does.</summary>
        public static ToolType Parse(this string name) =>
            names.FirstOrDefault(n => string.Equals(n.Name, name?.Trim(), StringComparison.OrdinalIgnoreCase)).Type;

        public static bool IsBlue(this ToolType type) => type == ToolType.Blue || type == ToolType.BlueRead;

        public static bool IsRed(this ToolType type) =>
            type == ToolType.RedLegacy || type == ToolType.RedStandard || type == ToolType.RedProductVariant || type == ToolType.AnomalyDetection || type == ToolType.ProductVariant_RedOrder_Dynamic || type == ToolType.RedHighDetailQuick;

        public static bool IsGreen(this ToolType type) =>
            type == ToolType.GreenLegacy || type == ToolType.GreenStandard || type == ToolType.GreenProductVariant || type == ToolType.GreenHighDetailQuick;

        /// <summary>Tools whose parameters are IToolParametersStandard (trained by epochs).</summary>
        public static bool IsStandard(this ToolType type) =>
            type == ToolType.RedStandard || type == ToolType.GreenStandard || type == ToolType.RedProductVariant || type == ToolType.GreenProductVariant || type == ToolType.ProductVariant_RedOrder_Dynamic;
    }
}
