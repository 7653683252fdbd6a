using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using NorvaDor.Dsmps.SerialCommunication.Contract;

namespace NorvaDor.Dsmps.SerialCommunication.Handlers
{
    /// <summary>
    /// One message on the line: protocol id, length byte and data, without the CRC. CRCTypeValue tells, for an
    /// outgoing message, which check the serial handler computes the CRC for and, for a received one, which checks
    /// its CRC passed.
    /// </summary>
    public class SerialMessage : ISerialMessage
    {
        private readonly byte[] _frame;

        public SerialMessage(int protocolId, List<byte> content, Dictionary<CRCValidation, bool> crcTypeValue)
            : this(new[] { (byte)protocolId, (byte)content.Count }.Concat(content).ToArray(), crcTypeValue)
        {
            // Kept whole: a CAN identifier does not fit the protocol byte of the frame.
            ProtocolId = protocolId;
        }

        /// <summary>
        /// Takes a frame that already starts with protocol id and length.
        /// </summary>
        public SerialMessage(byte[] frame, Dictionary<CRCValidation, bool> crcTypeValue)
        {
            _frame = frame;
            ProtocolId = frame[0];
            Content = frame.Skip(2).ToList();
            CRCTypeValue = crcTypeValue;
            CreatedAt = DateTime.Now;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int ProtocolId { get; private set; }

        public List<byte> Content { get; private set; }

        public Dictionary<CRCValidation, bool> CRCTypeValue { get; private set; }

        public DateTime CreatedAt { get; private set; }

        public byte[] GetAsByteArray()
        {
            return (byte[])_frame.Clone();
        }
    }
}
