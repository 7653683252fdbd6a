/*
 * Carries response data to event handlers, together with a verified flag that handlers can change.
 * The flag starts from a BlobReader value, and handlers can replace both the flag and the data
 * array.
 */
using System;

namespace Licensing
{
    internal class ResponseEventArgs
        : EventArgs
    {
        internal byte[] DataBytes;
        internal bool VerifiedFlag;

        internal ResponseEventArgs(byte[] data)
            :   base()
        {
            VerifiedFlag = BlobReader.ReadInt32(16001) != 0;
            DataBytes = data;
        }
        public byte[] Data
        {
            get { return DataBytes; }
            set { DataBytes = value; }
        }
        public bool IsVerified
        {
            get { return VerifiedFlag; }
            set { VerifiedFlag = value; }
        }
    }
}
