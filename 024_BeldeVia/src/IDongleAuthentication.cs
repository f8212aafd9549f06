namespace BeldeVia
{
    /// <summary>
    /// In the shown implementation, null from hashing or signing means failure, and false from
    /// validation covers any failure.
    /// </summary>
    internal interface IDongleAuthentication
    {
        /// <summary>
        /// Computes the hash of the byte array.
        /// </summary>
        byte[] HashMessage(byte[] message);

        /// <summary>
        /// Verifies the signature of the byte array using the given public key.
        /// </summary>
        bool HashMessageAndValidateSignature(byte[] message, byte[] signature, byte[] publicKey, BeldeVia.Common.Dongle.ProductCode productCode, ushort boxMask, uint serial);

        /// <summary>
        /// Generates the hash, then signs the byte array using the given dongle signer.
        /// </summary>
        byte[] HashAndSignMessage(byte[] message, CodeMeter.HCMSysEntry signer);
    }
}
