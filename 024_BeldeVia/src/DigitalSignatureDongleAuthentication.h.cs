/*
 * Hashes, signs and verifies byte messages through the CodeMeter Api. A message is first digested
 * with CmCalculateDigest. HashAndSignMessage then asks the given dongle entry to sign that digest.
 * The public validation overload fixes the firm code to a constant and hands the digest, product
 * code, box mask and serial number to CmValidateSignature, checking against a supplied public key.
 * Failures come back as null or false rather than exceptions.
 */
using CodeMeter;

namespace BeldeVia
{
    using System;
    using static BeldeVia.Common.Dongle;

    /// <summary>
    /// Digital signature is a technic relying on public/private key and a hash of the data which covers most of the cryptology 
    /// features such as authentication, integrity, no repudiation.
    /// Note that you might find additional information on the CodeMeter private key signature located in the CodeMeter white paper.
    /// </summary>
    internal class DigitalSignatureDongleAuthentication : IDongleAuthentication
    {
        /// <summary>
        /// Fixed firm code that the public validation overload always sends; callers cannot pick
        /// another one.
        /// </summary>
        internal const UInt32 AuthenticationFirmCode = 6000417;

        /// <summary>
        /// Virtual, and both signing and validation call it, so an override changes what gets
        /// signed and what gets checked.
        /// </summary>
        public virtual byte[] HashMessage(byte[] message)
        {
            byte[] hash = new byte[32];

            // hash the data
            bool success = new Api().CmCalculateDigest(message, out hash);
            // A failed digest yields null, which both callers turn into their own failure result.
            if(success == false)
            {
                return null;
            }
            return hash;
        }

        public byte[] HashAndSignMessage(byte[] message, HCMSysEntry signer)
        {
            byte[] hash = HashMessage(message);
            if(hash == null)
            {
                return null;
            }

            Api api = new Api();

            // The digest is cloned so the Api gets its own array rather than the one returned by
            // HashMessage.
            CmAuthenticate auth =
                new CmAuthenticate()
                {
                    Ctrl =
                        CmAuthenticate.Option.Digest |
                        CmAuthenticate.Option.UseProductCode |
                        CmAuthenticate.Option.ExtDigestOnly,
                    Digest = (byte[])hash.Clone()
                };

            byte[] signature = new byte[64];
            // A false return from the Api becomes a null signature, and no error detail is kept.
            bool success = api.CmCalculateSignature(signer, auth, out signature);
            if(success == false)
            {
                return null;
            }

            return signature;
        }

        /// <summary>
        /// Unlike signing, this also fills FirmCode, ProductCode and BoxInfo with the mask and
        /// serial before calling the Api.
        /// </summary>
        private bool HashMessageAndValidateSignature(byte[] message, byte[] signature, byte[] publicKey, UInt32 firmCode, UInt32 productCode, ushort boxMask, uint serial)
        {
            byte[] hash = HashMessage(message);
            if(hash == null)
            {
                return false;
            }

            Api api = new Api();

            CmAuthenticate auth =
                new CmAuthenticate()
                {
                    Ctrl =
                        CmAuthenticate.Option.Digest |
                        CmAuthenticate.Option.UseProductCode |
                        CmAuthenticate.Option.ExtDigestOnly,
                    FirmCode = firmCode,
                    ProductCode = productCode,
                    BoxInfo = new CmBoxInfo()
                    {
                        BoxMask = boxMask,
                        SerialNumber = serial,
                    },
                    Digest = (byte[])hash.Clone()
                };

            bool success = api.CmValidateSignature(auth, signature, publicKey);
            if(success == false)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Casts the ProductCode enum to its numeric value and supplies AuthenticationFirmCode, so
        /// callers only choose the product, box mask and serial.
        /// </summary>
        public bool HashMessageAndValidateSignature(byte[] message, byte[] signature, byte[] publicKey, ProductCode productCode, ushort boxMask, uint serial)
        {
            return HashMessageAndValidateSignature(
                message,
                signature,
                publicKey,
                AuthenticationFirmCode,
                (UInt32)productCode,
                boxMask,
                serial);
        }
    }
}
