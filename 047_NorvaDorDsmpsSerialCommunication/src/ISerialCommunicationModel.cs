/*
 * Model contract that raises events carrying messages or raw content to send, takes received
 * messages through Refresh, and describes itself.
 */
using NorvaDor.Dsmps.SerialCommunication.Contract.Events;
using System.Collections.Generic;

namespace NorvaDor.Dsmps.SerialCommunication.Contract
{
    public interface ISerialCommunicationModel
    {
        event System.EventHandler<MessageSendingArgs> MessageReadyForSending;

        event System.EventHandler<ContentSendingArgs> SendMessage;

        void Refresh(List<ISerialMessage> messages);
        string GetModelDescription();
    }
}
