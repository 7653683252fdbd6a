using EvtaTix.Ascent.Device.Utilities;
using EvtaTix.Ascent.Device.VWFA.Zephyr;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace EvtaTix.Data
{
    /// <summary>
    /// Layout: a 32-byte header, then 7 bytes per snapshot, then the 10-bit packed samples. The
    /// header holds a 10-byte ASCII magic, a version byte, zero padding, then 10 metadata bytes at
    /// offsets 22 to 31.
    /// </summary>
    public class EcgBlobObject
    {
        /// <summary>
        /// How many bytes constitute the header.
        /// Must be updated if file format changes!
        /// </summary>
        private const byte HeaderLength = 32;

        /// <summary>
        /// The number of bits required to encode an individual ECG sample point.
        /// </summary>
        private const byte BitsPerSample = 10;

        private const byte MagicNumberLength = 10;

        /// <summary>
        /// Derived from bytes.
        /// </summary>
        public byte FileVersion { get; }

        public byte SnapshotDurationSeconds { get; set; } = 10;

        /// <summary>
        /// Transfer sample rate from device (should be 252). can be derived from the data. Present for compatibility.
        /// </summary>
        public short EcgSampleRate { get; set; } = 252;

        public List<EcgSnapshotInfo> Snapshots { get; set; } = new List<EcgSnapshotInfo>();

        /// <summary>
        /// General raw ECG sample output. Bits per sample must be represented either with all 16 bits or with bit packing.
        /// </summary>
        public List<short> EcgSamples { get; set; } = new List<short>();
		

        private static int GetNumBytesToRepresentEcgSampleData(int sampleCount, int bitsPerSample)
        {
            // Ten bits per sample, rounded up to whole bytes. For example, 5 samples is 50 bits,
            // which takes 7 bytes.
            return (int)Math.Ceiling(((double)sampleCount * bitsPerSample) / 8.0);
        }

		private static int GetNumBytesToRepresentSnapshotBytes(int snapshotCount)
        {
            // Each snapshot is a 4-byte sample index, a 1-byte type and a 2-byte heart rate.
            return snapshotCount * 7;
        }

        /// <summary>
        /// Assumes the byte array starts at the EvtaTix magic number block.
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static EcgBlobObject FromBlob(byte[] bytes)
        {
            // The shortest accepted input is a bare header with no snapshots and no samples.
            if (bytes == null || bytes.Length < HeaderLength)
            {
                throw new InvalidDataException("EvtaTix file too small; not a valid file.");
            }

            if (!Blob.BlobsAreEqual(
                    bytes.Take(MagicNumberLength).ToList(),
                    Encoding.ASCII.GetBytes("EvtaTix\0\0\0").ToList()))
            {
                throw new InvalidDataException("Expected ASCII magic number 'EvtaTix'");
            }

            byte version = bytes[MagicNumberLength];

            // Only version 0 with 10-bit packing is read. Changing either requires changing this
            // check and the layout together.
            if (version != 0 /* not yet bumped */ || 
                
                bytes[HeaderLength - 10] != BitsPerSample /* must correspond to 10-bit bit packing */)
            {
                throw new InvalidDataException("Unexpected EvtaTix file version or sample bit configuration.");
            }

            // Metadata offsets count back from the end of the header: 22 bits, 23 snapshot
            // seconds, 24 rate, 26 sample count, 30 snapshot count.
            byte snapshotTimeSeconds = bytes[HeaderLength - 9];
            short sampleRate = BitConverter.ToInt16(bytes, HeaderLength - 8);
            int sampleCount = BitConverter.ToInt32(bytes, HeaderLength - 6);
            short snapshotCount = BitConverter.ToInt16(bytes, HeaderLength - 2);

            // This static is shared by every EcgSnapshotInfo, so loading a blob changes
            // TimeDisplay for snapshots already in memory.
            EcgSnapshotInfo.EcgSampleRate = sampleRate;

            var snapshotBytesLength = GetNumBytesToRepresentSnapshotBytes(snapshotCount);
            var expectedEcgLength = GetNumBytesToRepresentEcgSampleData(sampleCount, BitsPerSample);

            var expectedFileLength = HeaderLength + snapshotBytesLength + expectedEcgLength;

            // The size must match exactly. Trailing or missing bytes are both rejected before any
            // parsing.
            if (expectedFileLength != bytes.Length)
            {
                throw new InvalidDataException(string.Format(
                    "Expected a EvtaTix file size of {0} bytes but the actual size was {1} bytes.",
                    expectedFileLength,
                    bytes.Length));
            }

            int bytesPerSnapshot = GetNumBytesToRepresentSnapshotBytes(1);
            var snapshots = new List<EcgSnapshotInfo>(snapshotCount);

            int offset = HeaderLength;

            while (offset < HeaderLength + snapshotBytesLength)
            {
                var snapshot = new EcgSnapshotInfo();

                int tempOffset = offset;

                snapshot.SampleIndex = BitConverter.ToInt32(bytes, tempOffset);
                tempOffset += 4;
                snapshot.SnapshotType = (EcgSnapshotType)bytes[tempOffset];
                tempOffset += 1;
                snapshot.HeartRate = bytes[tempOffset];
                // The 2-byte heart-rate field is stepped over whole, even though only its first
                // byte is read above.
                tempOffset += 2;

                snapshots.Add(snapshot);

                offset += bytesPerSnapshot;
            }

            // Sample data runs from the end of the snapshot block to the end of the array.
            List<short> ecgSamples = ZephyrUtility.Unpack10BitValues(bytes, HeaderLength + snapshotBytesLength);

            return new EcgBlobObject
            {
                SnapshotDurationSeconds = snapshotTimeSeconds,
                EcgSampleRate = sampleRate,
                Snapshots = snapshots,
                EcgSamples = ecgSamples
            };
        }

        public byte[] ToBlob()
        {
            // Capacity is the exact final size, so the list never reallocates.
            var result = new List<byte>(HeaderLength +
                                        GetNumBytesToRepresentSnapshotBytes(Snapshots.Count) +
                                        GetNumBytesToRepresentEcgSampleData(EcgSamples.Count, BitsPerSample));

            result.AddRange(Encoding.ASCII.GetBytes("EvtaTix\0\0\0"));
			
			if (result.Count != MagicNumberLength)
            {
                throw new InvalidDataException("Incorrect number of bytes.");
            }

            // FromBlob accepts only 0 here, so this value must match that check.
            result.Add(FileVersion);

            var metadataBytes = new List<byte> (MagicNumberLength)
            {
                BitsPerSample,
                SnapshotDurationSeconds
            };

            metadataBytes.AddRange(BitConverter.GetBytes(EcgSampleRate));
            metadataBytes.AddRange(BitConverter.GetBytes(EcgSamples.Count));
            // The snapshot count is stored in 16 bits.
            metadataBytes.AddRange(BitConverter.GetBytes((short)Snapshots.Count));

            // Append padded 0s so that the size of the header block with reserved space is 32 bytes. 
            // The size of used space and reserved space of header is constant.

            int zeroPaddingCount = HeaderLength - result.Count - metadataBytes.Count;

            // 32 - 11 - 10 leaves 11 zero bytes. That places the metadata at offsets 22 to 31,
            // where FromBlob reads it.
            result.AddRange(Enumerable.Range(0, zeroPaddingCount).Select(_ => (byte)0));

            result.AddRange(metadataBytes);

            foreach (var snap in Snapshots)
            {
                Blob.AddValue(snap.SampleIndex, result, 4, false);
                result.Add((byte)snap.SnapshotType);
                Blob.AddValue(snap.HeartRate, result, 2, false);
            }

            var encoded10BitEcgData = ZephyrUtility.Pack10BitValues(EcgSamples);
			
            result.AddRange(encoded10BitEcgData);

            return result.ToArray();
        }
    }
}
