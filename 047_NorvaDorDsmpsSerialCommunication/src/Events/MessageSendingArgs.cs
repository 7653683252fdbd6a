using System;
using System.Collections.Generic;

namespace NorvaDor.Dsmps.SerialCommunication.Contract.Events
{
    /// <summary>
    /// The CRC is not part of Content here; the serial handler has to append it before writing to
    /// the port.
    /// </summary>
    public class MessageSendingArgs : EventArgs
    {
        public int ProtocolId { get; private set; }

        public List<byte> Content { get; private set; }     //Data without protocol and length (CRC will need to be added in Serialhandler)

        public MessageSendingArgs(int protocolId, List<byte> content)
        {
            ProtocolId = protocolId;
            Content = content;
        }
    }
}
