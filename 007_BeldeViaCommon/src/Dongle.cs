/*
 * Checks and reads CodeMeter licenses under one fixed firm code. Dongle exposes a lazily created
 * shared IDongle, the product code enum and small result types. DongleInternal does the work
 * through one CodeMeter Api object, building CmAccess2 requests that allow demo licenses and
 * choosing local or local-plus-network access from the product code. Serial numbers travel as
 * "boxmask-serial" strings, which the methods split on '-' to fill the box mask and serial fields.
 */
using System;
using System.Collections.Generic;
using CodeMeter;

namespace BeldeVia.Common
{
    using Exception = System.Exception;

    public class Dongle
    {
        /// <summary>
        /// The firm code used for ALL our CodeMeter-managed Dongles
        /// </summary>
        internal const uint RalteFenFirmCode = 6000417;

        /// <summary>
        /// Product codes in this list are searched over the network as well as locally; see
        /// AccessOptionFromProductCode.
        /// </summary>
        internal static readonly List<ProductCode> LanProductCodes = new List<ProductCode>
        {
            ProductCode.Remote,
            ProductCode.RemoteClient
        };

        internal static IDongle dongle = null;

        /// <summary>
        /// Creates the DongleInternal on first read and returns that same object afterwards. The
        /// internal dongle field can also be assigned directly from within the assembly.
        /// </summary>
        public static IDongle Instance
        {
            get
            {
                if (dongle == null)
                {
                    dongle = new DongleInternal();
                }

                return dongle;
            }
        }

        /// <summary>
        /// Pairs a product code with its license quantity as reported by the box contents. The
        /// fields are set only through the internal constructor.
        /// </summary>
        public struct ProductInfo
        {
            uint ProductCode;
            uint Quantity;
            internal ProductInfo(uint code, uint quantity)
            {
                ProductCode = code;
                Quantity = quantity;
            }
        }
     
        public class DongleInfo
        {
            public readonly HCMSysEntry Dongle;
            public readonly ushort BoxMask;
            public readonly uint SerialNumber;
            public readonly byte[] SerialPublicKey;

            internal DongleInfo(HCMSysEntry dongle, ushort boxMask, uint serialNumber, byte[] serialPublicKey)
            {
                Dongle = dongle;
                BoxMask = boxMask;
                SerialNumber = serialNumber;
                SerialPublicKey = serialPublicKey;
            }

            /// <summary>
            /// Formats the box mask and serial as "boxmask-serial", e.g. 3 and 1234567 give
            /// "3-1234567", the same form the serial-number parameters expect.
            /// </summary>
            public string GetFullSerialNumber()
            {
                return $"{BoxMask}-{SerialNumber}";
            }
        }

        public enum ProductCode
        {
            // Extra product codes
            Generic = 1000,
            RuntimeLibrary = 1500,
            TrainingLibrary = 2000,
            NET = 2500,

            // Licensing product codes
            Internal = 3000,
            Training = 3100,
            Runtime = 3200,
            Base = 3500,

            // Dongle v2.0
            Standard = 3510,
            Advanced = 3520,
            GPUCount = 3600,
            [Obsolete("This feature is now requires either Standard or Advanced mode, instead of requiring its own product code.")]
            OptimizedMemory = 3610,

            // Blue Locate
            RuntimeBlueLocate = 4000,
            RuntimeBlueRead = 4010,
            RuntimeRed = 4100,
            RuntimeGreen = 4200,
            TrainingBlueLocate = 5000,
            TrainingBlueRead = 5010,
            TrainingRed = 5100,
            TrainingGreen = 5200,

            // DL
            RuntimeWorkspace = 6000,
            TrainingWorkspace = 6001,
            Auxiliary2 = 6002,
            Auxiliary3 = 6003,

            // Legacy
            LegacyWorkspace = 7000,

            // Remote
            ParameterSearch = 7500,
            Remote = 7501,
            RemoteService = 7502,
            RemoteClient = 7503,

            // Named by callers; their codes are unknown, so each holds a negative value, no product code
            Local = -1,
            RalteFenServer = -2,
            RalteFenTraining = -3,
            RalteFenTrainingServer = -4,
            RalteFenToolSuite = -5,
            RalteFen_4_3_Automation = -6,
            RALTEFEN_MACHINE_VISION_PREMIUM = -7,
            VPRO = -8,
            VPROSERVER = -9,
            RalteFen_NET_Service = -10,
            RalteFen_NET_Runtime = -11
        }
    }

    internal class DongleInternal : IDongle
    {
        Api cm = new Api();

        /// <summary>
        /// Casts the raw code to the enum so both overloads share one lookup. A code with no enum
        /// member fails the LAN list check and gets local access.
        /// </summary>
        CmAccessOption AccessOptionFromProductCode (uint pc)
        {
            return AccessOptionFromProductCode((Dongle.ProductCode) pc);
        }

        CmAccessOption AccessOptionFromProductCode (Dongle.ProductCode pc)
        {
            // For example, Remote (7501) and RemoteClient (7503) may be found on a networked
            // license server as well as a local box, while Training (3100) is searched locally
            // only.
            if (Dongle.LanProductCodes.Contains(pc))
            {
                return CmAccessOption.CM_ACCESS_LOCAL | CmAccessOption.CM_ACCESS_NETWORK;
            }

            return CmAccessOption.CM_ACCESS_LOCAL;
        }

        public bool TestRalteFenProductCode(Dongle.ProductCode productCode)
        {
            return TestRalteFenProductCode(productCode, "");
        }

        public bool TestRalteFenProductCode(Dongle.ProductCode productCode, string serialNumber)
        {
            return TestRalteFenProductCode((uint)productCode, serialNumber);
        }

        public Dongle.DongleInfo GetLocalDongleWithProductCode (Dongle.ProductCode productCode)
        {
            return GetLocalDongleWithFirmAndProductCode(Dongle.RalteFenFirmCode, (uint)productCode);
        }

        internal bool TestRalteFenProductCode(uint productCode)
        {
            return TestRalteFenProductCode(productCode, "");
        }

        /// <summary>
        /// Returns true when CodeMeter grants an access entry for the firm and product code, and
        /// false when it returns null. The entry is used only to test success and is disposed at
        /// once.
        /// </summary>
        bool TestRalteFenProductCode(uint productCode, string serialNumber)
        {
            var accessData2 = new CmAccess2();
            accessData2.Ctrl = CmAccess.Option.CM_ACCESS_ALLOW_DEMO;

            // An empty string leaves the box unspecified. Otherwise the serial must be
            // "boxmask-serial", e.g. "12-345678" sets box mask 12 and serial 345678 on the
            // request.
            if (serialNumber != "")
            {
                var parts = serialNumber.Split('-');
                accessData2.SerialNumber = uint.Parse(parts[1]);
                accessData2.BoxMask = ushort.Parse(parts[0]);
            }

            accessData2.FirmCode = Dongle.RalteFenFirmCode;
            accessData2.ProductCode = productCode;

            using (var entry = cm.CmAccess2(AccessOptionFromProductCode(productCode), accessData2))
            {
                if (entry == null)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Opens a network access entry for the firm code, then asks for the entries of the box
        /// identified by the serial string. Only the entries carrying this firm code are kept.
        /// </summary>
        public List<Dongle.ProductInfo> ListDongleProductCodes(string serialNumber)
        {
            var retVal = new List<Dongle.ProductInfo>();
            HCMSysEntry accessDataOut = null;
            var accessDataIn = new CmAccess2();
            accessDataIn.Ctrl = CmAccess.Option.CM_ACCESS_ALLOW_DEMO;
            accessDataIn.FirmCode = Dongle.RalteFenFirmCode;

            accessDataOut = cm.CmAccess2(CmAccessOption.CM_ACCESS_NETWORK, accessDataIn);

            CmBoxInfo boxInfo = new CmBoxInfo();
            var serialParts = serialNumber.Split('-');
            boxInfo.SerialNumber = uint.Parse(serialParts[1]);
            boxInfo.BoxMask = (ushort)ushort.Parse(serialParts[0]);

            foreach (var productCode in cm.CmGetBoxContents2(accessDataOut,
                CmGetBoxContentsOption.CM_GBC_GET_BOXENTRIES_BY_SN,
                Dongle.RalteFenFirmCode, boxInfo))
            {
                if (productCode.FirmCode == Dongle.RalteFenFirmCode)
                {
                    retVal.Add(new Dongle.ProductInfo(productCode.ProductCode, productCode.LicenseQuantity));
                }
            }

            // Releases the access entry opened above once the box contents have been read.
            cm.CmRelease(accessDataOut);

            return retVal;
        }

        /// <summary>
        /// Opens an access entry for the product and reads the box info through it. The info object
        /// is returned only when both the entry and the box info are non-null, and it keeps the
        /// entry as its Dongle field.
        /// </summary>
        Dongle.DongleInfo GetLocalDongleWithFirmAndProductCode(uint firmCode, uint productCode)
        {
            CmAccess2 Data = new CmAccess2();
            Data.Ctrl |= CmAccess.Option.CM_ACCESS_ALLOW_DEMO;
            Data.FirmCode = firmCode;
            Data.ProductCode = productCode;

            HCMSysEntry accessDataOut = cm.CmAccess2(AccessOptionFromProductCode(productCode), Data);

            var result = (CmBoxInfo)cm.CmGetInfo(accessDataOut, CmGetInfoOption.CM_GI_BOXINFO);

            if (accessDataOut != null && result != null)
            {
                return new Dongle.DongleInfo(accessDataOut, result.BoxMask, result.SerialNumber,
                    result.SerialPublicKey);
            }
            return null;
        }

        /// <summary>
        /// Splits on '-' and requires exactly two parts. Any parse failure or wrong part count
        /// yields false with both outputs set to zero, e.g. "7-100" gives 7 and 100, while
        /// "7-100-2" gives false.
        /// </summary>
        public bool ParseSerialNumber(string serialString, out ushort boxMask, out uint serialNumber)
        {
            bool retVal = false;

            try
            {
                string[] data = serialString.Split(new char[] { '-' });
                if (data.Length != 2)
                {
                    throw new ArgumentException("serialString");
                }

                boxMask = ushort.Parse(data[0]);
                serialNumber = uint.Parse(data[1]);
                retVal = true;
            }
            catch (Exception e)
            {
                boxMask = 0;
                serialNumber = 0;
                retVal = false;
            }

            return retVal;
        }
    }
}
