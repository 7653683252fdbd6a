using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace NorvaDor.Dsmps.SerialCommunication.Contract
{
    /// <summary>
    /// Changes to a message are reported through INotifyPropertyChanged, and CreatedAt holds the
    /// time of the last change.
    /// </summary>
    public interface ISerialMessage : INotifyPropertyChanged
    {
        /// <summary>
        /// Protokollangabe größer 128
        /// </summary>
        int ProtocolId { get; }

        /// <summary>
        /// Inhalt der Nachricht.
        /// </summary>
        List<byte> Content { get; }

        /// <summary>
        /// Angabe welche Prüfen verwendet werden sollen - Länge, Protokoll
        /// </summary>
        Dictionary<CRCValidation, bool> CRCTypeValue { get; }

        /// <summary>
        /// Zeitstempe der letzten Änderung
        /// </summary>
        DateTime CreatedAt { get; }

        /// <summary>
        /// Liefert den Inhalt der Nachricht als Bytearray zurück, aufgeteilt: Protokoll,`Länge,Daten
        /// </summary>
        /// <returns></returns>
        byte[] GetAsByteArray();
    }
}
