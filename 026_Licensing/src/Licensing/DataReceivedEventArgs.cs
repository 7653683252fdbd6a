/*
 * Carries a received payload and its signature to event handlers, together with encrypted and
 * verified flags that handlers can change. Both flags start from BlobReader values, while the
 * payload and signature arrays are stored as given and can only be read.
 */
using System;

namespace Licensing
{
    internal class DataReceivedEventArgs
        : EventArgs
    {
        internal bool EncryptedFlag;
        internal byte[] PayloadBytes;
        internal byte[] SignatureBytes;
        internal bool VerifiedFlag;
        internal DataReceivedEventArgs(byte[] payload, byte[] signature)
            :   base()
        {
            // The starting flag values come from BlobReader and are not taken from the constructor
            // arguments.
            EncryptedFlag = BlobReader.ReadInt32(15993) != 0;
            VerifiedFlag = BlobReader.ReadInt32(15997) != 0;
            PayloadBytes = payload;
            SignatureBytes = signature;
        }
        public bool IsEncrypted
        {
            get { return EncryptedFlag; }
            set { EncryptedFlag = value; }
        }
        public byte[] Payload
        {
            get { return PayloadBytes; }
        }
        public byte[] Signature
        {
            get { return SignatureBytes; }
        }
        public bool IsVerified
        {
            get { return VerifiedFlag; }
            set { VerifiedFlag = value; }
        }
    }
}
