/*
 * Event data holding a list of received serial messages; despite its singular name, Message is the
 * whole list.
 */
using System;
using System.Collections.Generic;

namespace NorvaDor.Dsmps.SerialCommunication.Contract.Events
{
    public class MessagesReceivedArgs : EventArgs
    {
        public List<ISerialMessage> Message { get; private set; }

        public MessagesReceivedArgs(List<ISerialMessage> message)
        {
            Message = message;

        }
    }
}
