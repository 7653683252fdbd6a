using NorvaDor.Dsmps.SerialCommunication.Contract.Events;
using System;

namespace NorvaDor.Dsmps.SerialCommunication.Contract
{
    /// <summary>
    /// Disposing is expected to release the underlying serial port.
    /// </summary>
    public interface ISerialHandler : IDisposable
    {
        #region public properties
        /// <summary>
        /// Name des Handlers.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Name des Serialports
        /// </summary>
        string PortName { get; }

        /// <summary>
        /// Zeigt an, ob die serielle Schnittstelle geöffnet ist oder nicht.
        /// </summary>
        bool Active { get; }

        /// <summary>
        /// Zeigt an, ob der serielle Port konfiguriert werden kann.
        /// </summary>
        bool CanConfigurePort { get; }

        #endregion

        #region public events
        /// <summary>
        /// Event wird aufgerufen, wenn Nachrichten am seriellen Port empfangen wurden.
        /// </summary>
        event EventHandler<MessagesReceivedArgs> MessageReceived;

        #endregion

        #region public methods
        /// <summary>
        /// Aktiviert / öffnet einen seriellen Port mit den in den Parameteren des Handler angeführten
        /// Portname und Baudrate
        /// </summary>
        void ActivatePort();

        /// <summary>
        /// Port activation driven by an event that carries a connection model name, as an
        /// alternative to ActivatePort.
        /// </summary>
        void OnMyQaBeeActivatePortEvent(string conModel);

        /// <summary>
        /// Deaktiviert den seriellen Port.
        /// </summary>
        void DeactivatePort();

        /// <summary>
        /// The counterpart to OnMyQaBeeActivatePortEvent for deactivating the port.
        /// </summary>
        void OnMyQaBeeDeactivatePortEvent(string conModel);

        /// <summary>
        /// Zuordnung des Clienthandlers
        /// </summary>
        /// <param name="handler"></param>
        void AddHandlerForClient(IClientHandler handler);

        /// <summary>
        /// entfernt die Zuordnung zu dem Clienthandler
        /// </summary>
        /// <param name="handler"></param>
        void RemoveHandlerForClient(IClientHandler handler);


        #endregion
    }
}
