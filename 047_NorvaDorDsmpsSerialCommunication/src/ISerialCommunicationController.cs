using NorvaDor.Dsmps.SerialCommunication.Contract.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace NorvaDor.Dsmps.SerialCommunication.Contract
{
    /// <summary>
    /// Owns the lists of serial handlers, client handlers and their mappings, and exposes them
    /// read-only so that changes go through its methods.
    /// </summary>
    public interface ISerialCommunicationController
    {
        #region public properties
        /// <summary>
        /// List der möglichen Serialhanler
        /// </summary>
        ReadOnlyObservableCollection<ISerialHandler> SerialHandlers { get; }

        /// <summary>
        /// Liste der möglichen Clienthandler 
        /// </summary>
        ReadOnlyObservableCollection<IClientHandler> ClientHandlers { get; }

        /// <summary>
        ///  Zuordnungsliste der Serialhandler & Clienthandler
        /// </summary>
        ReadOnlyObservableCollection<IHandlerMapping> HandlerMappings { get; }

        #endregion

        #region public methods

        /// <summary>
        /// Expected to run before handlers are registered or mapped.
        /// </summary>
        void InitController();

        /// <summary>
        /// Erstellt einen Clienthandler der von außen angesprochen werden kann.
        /// </summary>
        /// <param name="clientHandlerName">Eindeutiger Name der Handlers</param>
        /// <param name="messageHandler">Methodenaufruf bei ankommender Nachricht.</param>
        /// <returns>Client Handler object mit dem die gewünschte Nachricht zum SerialPort übertragen werden kann.</returns>
        IClientHandler RegisterNewClientHandler(string clientHandlerName, Func<List<ISerialMessage>, List<ISerialMessage>, bool> messageHandler, CRCValidation crc);

        /// <summary>
        /// entregistriert einen Clienthandler, falls nicht mehr benötigt.
        /// </summary>
        /// <param name="clientHandlerName">eindeutiger Name des ClientHandlers</param>
        void UnregisterClientHandler(string clientHandlerName);

        /// <summary>
        /// Returns an empty mapping object that is not yet registered with the controller.
        /// </summary>
        IHandlerMapping NewHandlerMapping();

        /// <summary>
        /// Verknüpfung der Serialhandler fällt der Serialport eine Nachricht mit dem richtigen Protokoll (ist wichtig, wenn mehrere Anwendungen
        /// mit unterschiedlichen Protokollen den gleichen Port benutzen), wird die Nachricht weitergeleitet. siehe
        /// <see cref="RegisterNewClientHandler"/>
        /// </summary>
        void AddHandlerMapping(ISerialHandler serialHandler, IClientHandler clientHandler);

        /// <summary>
        /// Returns whether handlers are mapped or not
        /// </summary>
        /// <param name="serialHandler"></param>
        /// <param name="clientHandler"></param>
        /// <returns></returns>
        bool CheckHandlerMapping(ISerialHandler serialHandler, IClientHandler clientHandler);

        /// <summary>
        /// Löscht die Verknüpfung zwischen Serial Handler und ClientHandler. 
        /// </summary>
        /// <param name="serialHandler"></param>
        /// <param name="clientHandler"></param>
        void RemoveHandlerMapping(ISerialHandler serialHandler, IClientHandler clientHandler);

        /// <summary>
        /// Es wird für den übergebenen ClientHandler alle Verknüpfungen gelöscht
        /// </summary>
        /// <param name="clientHandler"></param>
        void RemoveHandlerMappingForClient(IClientHandler clientHandler);

        /// <summary>
        /// Enables/disables serial communication for specified client
        /// </summary>
        /// <param name="clientHandler">client handler</param>
        /// <param name="enabled">True for enabling communication, false for disabling</param>
        void EnableCommunicationForClient(IClientHandler clientHandler, bool enabled);

        /// <summary>
        /// Reports the state set by EnableCommunicationForClient.
        /// </summary>
        bool IsCommunicationEnabledForClient(IClientHandler clientHandler);

        /// <summary>
        /// Lists every serial handler currently mapped to the client, which can be more than one.
        /// </summary>
        List<ISerialHandler> GetSerialHandlersForClient(IClientHandler clientHandler);
        #endregion
    }

    /// <summary>
    /// Chooses which field the incoming-message check covers: the protocol ID or the length.
    /// </summary>
    public enum CRCValidation
    {
        Pid,
        Length
    }
}
