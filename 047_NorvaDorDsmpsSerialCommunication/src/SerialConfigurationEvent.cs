/*
 * Declares the kinds of serial configuration change and a Prism pub/sub event that carries one of
 * them as its payload; enum values count up from zero in declaration order.
 */
using Prism.Events;

namespace NorvaDor.Dsmps.SerialCommunication.Contract
{
    public enum SerialConfigurationEventType
    {
        RegisterNewClientHandler = 0,
        UnregisterClientHandler,
        AddHandlerMapping,
        RemoveHandlerMapping,
        RemoveHandlerMappingForClient,
        EnableCommunicationForClient,
        ActivatePort,
        DeactivatePort,
        CommunicationHandlerChange
    }
}

namespace NorvaDor.Dsmps.SerialCommunication.Contract.Events
{
    public class SerialConfigurationEvent : PubSubEvent<SerialConfigurationEventType>
    {
    }
}
