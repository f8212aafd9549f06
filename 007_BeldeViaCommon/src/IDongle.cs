using System.Collections.Generic;
using NLog;
using static BeldeVia.Common.Dongle;

namespace BeldeVia.Common
{
    /// <summary>
    /// Contract for querying licence dongles and the product codes they hold.
    /// </summary>
    public interface IDongle
    {
        /// <summary>
        /// This function returns all dongles with all locally available product codes, including free trial dongles.
        /// </summary>
        List<ProductInfo> ListDongleProductCodes(string serialNumber);

        /// <summary>
        /// Check for the validity of a current product code.
        /// </summary>
        /// <param name="productCode"></param>
        bool TestRalteFenProductCode(ProductCode productCode);

        /// <summary>
        /// Check for the validity of a current product code on a specific dongle.
        /// </summary>
        /// <param name="productCode"></param>
        /// <param name="serialNumber"></param>
        bool TestRalteFenProductCode(ProductCode productCode, string serialNumber);

        /// <summary>
        /// Parses a serial number string into its box mask and serial number.
        /// </summary>
        bool ParseSerialNumber(string serialString, out ushort boxMask, out uint serialNumber);

        /// <summary>
        /// Gets the local dongle that holds the given product code.
        /// </summary>
        DongleInfo GetLocalDongleWithProductCode(ProductCode productCode);
    }
}
