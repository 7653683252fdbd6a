using System.Collections.Generic;
using NorvaDor.Dsmps.SerialCommunication.Contract.Events;

namespace NorvaDor.Dsmps.SerialCommunication.Contract
{
    /// <summary>
    /// One client handler can be linked to several serial handlers through AddHandlerForSerialPort.
    /// </summary>
    public interface IClientHandler
    {
        string Name { get; }
        /// <summary>
        /// wird gesetzt wenn der ClientHandler zu einem SerialPort zugeordnet ist.
        /// </summary>
        bool IsMapped { get; }
        /// <summary>
        /// Event wird aufgerufen mit den zu versendenden Nachrichten.
        /// </summary>
        event System.EventHandler<MessageReceivedArgs> MessageSent;

        /// <summary>
        /// Default CommunicationsParameter (Portspeed..) changed.
        /// </summary>
        event System.EventHandler<DefaultCommunicationParameterChangedEventArgs> DefaultCommunicationParameterChanged;

        /// <summary>
        /// Versendet eine Nachricht.
        /// </summary>
        /// <param name="protocolId">Angabe eines Nachrichtenprotokoll (größer 128)</param>
        /// <param name="content">Nachrichten Payload wird um Protokoll und Länge erweitert.</param>
        void SendMessage(int protocolId, List<byte> content);

        /// <summary>
        /// The caller has already put the protocol ID and length in front, so this overload must
        /// not add them again.
        /// </summary>
        void SendMessage(List<byte> contentWithProtocolAndLength);

        /// <summary>
        /// Zuordnung des Adapter Handlers der für die Versendung der Nachricht zuständig ist.
        /// </summary>
        /// <param name="handler"></param>
        void AddHandlerForSerialPort(ISerialHandler handler);

        /// <summary>
        /// Entfernt die Zuordnung. <see cref="AddHandlerForSerialPort"/> 
        /// </summary>
        /// <param name="handler"></param>
        void RemoveHandlerForSerialPort(ISerialHandler handler);

        /// <summary>
        /// Sets the default communication parameter for this client 
        /// </summary>
        /// <param name="parameterName">Property name (e.g. PortSpeed</param>
        /// <param name="value">Value that should be used</param>
        void SetDefaultCommunicationParameter(string parameterName, string value);

        /// <summary>
        /// Returns all default parameters known for the client (e.g. PortSpeed, DataType, DataLength, Stopbits, MessageTimeout, LastMessageSent)
        /// </summary>
        /// <returns>Name/Value pairs as Dictionary</returns>
        Dictionary<string, string> GetDefaultCommunicationParameters();
    }
}
