// Stand-in for the CodeMeter .NET API (licence dongle runtime), written from the calls in 007 and 024.
// No dongle and no runtime can be reached from it: every access finds no entry, so it grants nothing.
using System;
using System.Security.Cryptography;

namespace CodeMeter
{
    [Flags]
    public enum CmAccessOption : uint { CM_ACCESS_LOCAL = 1, CM_ACCESS_NETWORK = 2 }

    public enum CmGetBoxContentsOption { CM_GBC_GET_BOXENTRIES_BY_SN }

    public enum CmGetInfoOption { CM_GI_BOXINFO }

    /// <summary>Handle of an open licence entry; only a found entry would yield one.</summary>
    public sealed class HCMSysEntry : IDisposable
    {
        internal bool Released;
        public void Dispose() { Released = true; }
    }

    public class CmAccess
    {
        [Flags]
        public enum Option : uint { CM_ACCESS_ALLOW_DEMO = 1 }
    }

    public class CmAccess2 : CmAccess
    {
        public Option Ctrl { get; set; }
        public uint FirmCode { get; set; }
        public uint ProductCode { get; set; }
        public ushort BoxMask { get; set; }
        public uint SerialNumber { get; set; }
    }

    public class CmBoxInfo
    {
        public ushort BoxMask { get; set; }
        public uint SerialNumber { get; set; }
        public byte[] SerialPublicKey { get; set; }
    }

    public class CmBoxEntry
    {
        public uint FirmCode { get; set; }
        public uint ProductCode { get; set; }
        public uint LicenseQuantity { get; set; }
    }

    public class CmAuthenticate
    {
        [Flags]
        public enum Option : uint { Digest = 1, UseProductCode = 2, ExtDigestOnly = 4 }

        public Option Ctrl { get; set; }
        public uint FirmCode { get; set; }
        public uint ProductCode { get; set; }
        public CmBoxInfo BoxInfo { get; set; }
        public byte[] Digest { get; set; }
    }

    public class Api
    {
        /// <summary>No box is attached to this machine, locally or on the network: nothing is found.</summary>
        public HCMSysEntry CmAccess2(CmAccessOption option, CmAccess2 access) => null;

        public bool CmRelease(HCMSysEntry entry)
        {
            if (entry == null || entry.Released) return false;
            entry.Dispose();
            return true;
        }

        /// <summary>Entries are only read through an open handle, which this machine never gives.</summary>
        public CmBoxEntry[] CmGetBoxContents2(HCMSysEntry entry, CmGetBoxContentsOption option, uint firmCode, CmBoxInfo box)
            => new CmBoxEntry[0];

        public object CmGetInfo(HCMSysEntry entry, CmGetInfoOption option) => null;

        /// <summary>32-byte digest of the message (SHA-256).</summary>
        public bool CmCalculateDigest(byte[] message, out byte[] digest)
        {
            digest = null;
            if (message == null) return false;
            using (var sha = SHA256.Create()) digest = sha.ComputeHash(message);
            return true;
        }

        /// <summary>Signing needs the private key inside a box; there is none.</summary>
        public bool CmCalculateSignature(HCMSysEntry entry, CmAuthenticate auth, out byte[] signature)
        {
            signature = null;
            return false;
        }

        /// <summary>Only a box-held key signs, so no signature seen here can be valid.</summary>
        public bool CmValidateSignature(CmAuthenticate auth, byte[] signature, byte[] publicKey) => false;
    }
}
