/*
 * Holds one fixed set of serial-port settings plus a device protocol id, and stores it as a
 * nine-byte record. Save writes the bytes built by ToBlob to a file. Load reads the whole file and
 * passes the bytes to FromBlob, which rebuilds the settings or returns null. The record holds one
 * protocol-id byte and four baud-rate bytes written through the Blob helpers. Then come one byte
 * each for data bits, parity, stop bits and handshake. Equality compares all six values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using EvtaTix.Ascent.Device.Utilities;

namespace EvtaTix.Ascent.Device.Comm.Serial
{
    public class SerialSetup
    {
        public int DeviceProtocolId { get; }

        public int BaudRate { get; }

        public int DataBits { get; }

        public Parity Parity { get; }

        public StopBits StopBits { get; }

        public Handshake Handshake { get; }

        public SerialSetup(int deviceProtocolId, int baudRate, int dataBits, Parity parity, StopBits stopBits,
                           Handshake handshake)
        {
            DeviceProtocolId = deviceProtocolId;
            BaudRate = baudRate;
            DataBits = dataBits;
            Parity = parity;
            StopBits = stopBits;
            Handshake = handshake;
        }

        /// <summary>
        /// Copies all six values from source, which must not be null.
        /// </summary>
        public SerialSetup(SerialSetup source)
        {
            DeviceProtocolId = source.DeviceProtocolId;
            BaudRate = source.BaudRate;
            DataBits = source.DataBits;
            Parity = source.Parity;
            StopBits = source.StopBits;
            Handshake = source.Handshake;
        }

        private SerialSetup()
        {
        }

        /// <summary>
        /// A missing file, an empty file or an IOException leaves the byte list empty, so FromBlob
        /// returns null instead of throwing; callers must check for null. Other exception types,
        /// such as UnauthorizedAccessException, are not caught and reach the caller.
        /// </summary>
        public static SerialSetup Load(string filename)
        {
            var b = new List<byte>();

            try
            {
                if (File.Exists(filename))
                {
                    var reader = new BinaryReader(new FileStream(filename, FileMode.Open, FileAccess.Read));

                    var fileLength = (int)reader.BaseStream.Length;

                    if (fileLength > 0)
                        b.AddRange(reader.ReadBytes(fileLength));

                    reader.Close();
                }
            }
            catch (IOException)
            {
            }

            return FromBlob(b);
        }

        /// <summary>
        /// FileMode.Create creates the file or truncates an existing one. Only an IOException is
        /// turned into false; the InvalidOperationException that ToBlob throws for an out-of-range
        /// value reaches the caller.
        /// </summary>
        public bool Save(string filename)
        {
            try
            {
                var writer = new BinaryWriter(new FileStream(filename, FileMode.Create));
                writer.Write(ToBlob().ToArray());
                writer.Close();
            }
            catch (IOException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares all six values, including DeviceProtocolId.
        /// </summary>
        protected bool Equals(SerialSetup other)
        {
            return
                DeviceProtocolId == other.DeviceProtocolId &&
                BaudRate == other.BaudRate &&
                DataBits == other.DataBits &&
                Parity == other.Parity &&
                StopBits == other.StopBits &&
                Handshake == other.Handshake;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // Requires the exact same runtime type, so an instance of a derived class never equals
            // a plain SerialSetup.
            return obj.GetType() == GetType() && Equals((SerialSetup)obj);
        }

        /// <summary>
        /// Mixes five values and leaves out DeviceProtocolId. It still agrees with Equals, because
        /// objects that are equal always share these five values.
        /// </summary>
        public override int GetHashCode()
        {
            var result = BaudRate;
            result = (result * 397) ^ DataBits;
            result = (result * 397) ^ (int)Parity;
            result = (result * 397) ^ (int)StopBits;
            result = (result * 397) ^ (int)Handshake;
            return result;
        }

        /// <summary>
        /// The static object.Equals returns true for two nulls and false when only one side is
        /// null. Otherwise it calls the overridden Equals, so the operators never throw on null.
        /// </summary>
        public static bool operator ==(SerialSetup left, SerialSetup right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(SerialSetup left, SerialSetup right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Any count other than nine returns null. For a valid record, byte 0 is the protocol id,
        /// bytes 1 to 4 are the baud rate, and bytes 5 to 8 are data bits, parity, stop bits and
        /// handshake. The enum values are cast straight from the bytes without checking.
        /// </summary>
        public static SerialSetup FromBlob(List<byte> blob)
        {
            const int length = 9;

            if (blob.Count != length)
                return null;

            var b = 0;

            var protocolId = blob[b++];
            var baudRate = Blob.GetValue(blob, b, 4, false, false);
            b += 4;
            var dataBits = blob[b++];
            var parity = (Parity)blob[b++];
            var stopBits = (StopBits)blob[b++];
            var handshake = (Handshake)blob[b++];

            return new SerialSetup(protocolId, baudRate, dataBits, parity, stopBits, handshake);
        }

        /// <summary>
        /// Checks every value before building the list, so no partial record is returned. Each
        /// single-byte value must lie in 0..255; for example, DataBits of 256 throws
        /// InvalidOperationException. BaudRate only has to be non-negative, because it takes four
        /// bytes.
        /// </summary>
        public List<byte> ToBlob()
        {
            if (DeviceProtocolId < 0 || DeviceProtocolId > 0xFF)
                throw new InvalidOperationException(string.Format("DeviceProtocolId value {0} is invalid", DeviceProtocolId));

            if (BaudRate < 0)
                throw new InvalidOperationException(string.Format("BaudRate value {0} is invalid", BaudRate));

            if (DataBits < 0 || DataBits > 0xFF)
                throw new InvalidOperationException(string.Format("DataBits value {0} is invalid", DataBits));

            var parity = (int)Parity;
            if (parity < 0 || parity > 0xFF)
                throw new InvalidOperationException(string.Format("Parity value {0} is invalid", parity));

            var stopBits = (int)StopBits;
            if (stopBits < 0 || stopBits > 0xFF)
                throw new InvalidOperationException(string.Format("StopBits value {0} is invalid", stopBits));

            var handshake = (int)Handshake;
            if (handshake < 0 || handshake > 0xFF)
                throw new InvalidOperationException(string.Format("Handshake value {0} is invalid", handshake));

            var blob = new List<byte>();

            blob.Add((byte)DeviceProtocolId);
            Blob.AddValue(BaudRate, blob, 4, false);
            blob.Add((byte)DataBits);
            blob.Add((byte)parity);
            blob.Add((byte)stopBits);
            blob.Add((byte)handshake);

            return blob;
        }

        public override string ToString()
        {
            return string.Format("ProtocolID={0} Baud={1} DataBits={2} Parity={3} StopBits={4} Handshake={5}",
                                 DeviceProtocolId, BaudRate, DataBits, Parity, StopBits, Handshake);
        }
    }
}
