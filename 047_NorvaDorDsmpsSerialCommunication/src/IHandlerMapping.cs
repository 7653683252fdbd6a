/*
 * Pairs one serial handler with one client handler and reports changes through property-change
 * notification.
 */
using System.ComponentModel;

namespace NorvaDor.Dsmps.SerialCommunication.Contract
{
    public interface IHandlerMapping : INotifyPropertyChanged
    {
        ISerialHandler SerialHandler { get; set; }

        IClientHandler ClientHandler { get; set; }
    }
}
