using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NorvaDor.Dsmps.SerialCommunication.Contract;
using NorvaDor.Dsmps.SerialCommunication.Contract.Enums;
using NorvaDor.Dsmps.SerialCommunication.Contract.Events;

namespace NorvaDor.Dsmps.SerialCommunication.Handlers
{
    /// <summary>
    /// A named client of the serial layer: hands the messages it sends to its serial handlers (MessageSent) and
    /// passes the messages they receive to its message handler, split by its CRC check into good and bad ones. The
    /// handler runs on the UI context the controller was given (posted, so the port's receive thread never waits
    /// for the UI), since it updates the client's screens.
    /// </summary>
    public class ClientHandler : IClientHandler
    {
        private readonly Func<List<ISerialMessage>, List<ISerialMessage>, bool> _messageHandler;
        private readonly CRCValidation _crc;
        private readonly SynchronizationContext _uiContext;
        private readonly List<ISerialHandler> _serialHandlers = new List<ISerialHandler>();
        private readonly Dictionary<string, string> _defaultCommunicationParameters = new Dictionary<string, string>();

        public ClientHandler(string name, Func<List<ISerialMessage>, List<ISerialMessage>, bool> messageHandler, CRCValidation crc,
            SynchronizationContext uiContext)
        {
            Name = name;
            _messageHandler = messageHandler;
            _crc = crc;
            _uiContext = uiContext;
        }

        public string Name { get; private set; }

        public bool IsMapped => _serialHandlers.Count > 0;

        public event EventHandler<MessageReceivedArgs> MessageSent;

        public event EventHandler<DefaultCommunicationParameterChangedEventArgs> DefaultCommunicationParameterChanged;

        public void SendMessage(int protocolId, List<byte> content)
        {
            Send(new SerialMessage(protocolId, content, NewCrcTypeValue()));
        }

        public void SendMessage(List<byte> contentWithProtocolAndLength)
        {
            Send(new SerialMessage(contentWithProtocolAndLength.ToArray(), NewCrcTypeValue()));
        }

        public void AddHandlerForSerialPort(ISerialHandler handler)
        {
            _serialHandlers.Add(handler);
            handler.MessageReceived += SerialHandler_MessageReceived;
        }

        public void RemoveHandlerForSerialPort(ISerialHandler handler)
        {
            handler.MessageReceived -= SerialHandler_MessageReceived;
            _serialHandlers.Remove(handler);
        }

        public void SetDefaultCommunicationParameter(string parameterName, string value)
        {
            if (!Enum.GetNames(typeof(AllowedPropertyNamesForSetting)).Contains(parameterName))
            {
                throw new ArgumentException("Parameter '" + parameterName + "' cannot be set", nameof(parameterName));
            }

            _defaultCommunicationParameters.TryGetValue(parameterName, out var oldValue);
            _defaultCommunicationParameters[parameterName] = value;
            DefaultCommunicationParameterChanged?.Invoke(this,
                new DefaultCommunicationParameterChangedEventArgs(parameterName, oldValue, value));
        }

        public Dictionary<string, string> GetDefaultCommunicationParameters()
        {
            return new Dictionary<string, string>(_defaultCommunicationParameters);
        }

        private Dictionary<CRCValidation, bool> NewCrcTypeValue()
        {
            return new Dictionary<CRCValidation, bool> { { _crc, true } };
        }

        private void Send(ISerialMessage message)
        {
            MessageSent?.Invoke(this, new MessageReceivedArgs(message));
        }

        private void SerialHandler_MessageReceived(object sender, MessagesReceivedArgs e)
        {
            var good = e.Message.Where(m => m.CRCTypeValue.TryGetValue(_crc, out var valid) && valid).ToList();
            var bad = e.Message.Except(good).ToList();
            _uiContext.Post(s => _messageHandler(good, bad), null);
        }
    }
}
