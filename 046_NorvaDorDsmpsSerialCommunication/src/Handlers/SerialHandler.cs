using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using NorvaDor.Dsmps.Common.Logger;
using NorvaDor.Dsmps.SerialCommunication.Contract;
using NorvaDor.Dsmps.SerialCommunication.Contract.Enums;
using NorvaDor.Dsmps.SerialCommunication.Contract.Events;

namespace NorvaDor.Dsmps.SerialCommunication.Handlers
{
    /// <summary>
    /// One serial port. Frames on the line are: protocol id, length, data, CRC-16 (high byte, low byte). The CRC
    /// covers the frame from the protocol id (check Pid) or from the length byte (check Length); each sent message
    /// names its check, each received one records which checks its CRC passed.
    /// </summary>
    public class SerialHandler : ISerialHandler
    {
        private const int DefaultPortSpeed = 115200;

        private readonly IApplicationLogger _logger;
        private readonly List<IClientHandler> _clientHandlers = new List<IClientHandler>();
        private readonly List<byte> _receiveBuffer = new List<byte>();
        private SerialPort _serialPort;
        private int _portSpeed = DefaultPortSpeed;

        public SerialHandler(string portName, IApplicationLogger logger)
        {
            PortName = portName;
            _logger = logger;
        }

        public string Name => PortName;

        public string PortName { get; private set; }

        public bool Active => _serialPort != null && _serialPort.IsOpen;

        public bool CanConfigurePort => !Active;

        public event EventHandler<MessagesReceivedArgs> MessageReceived;

        public static string[] GetSerialPortNames()
        {
            return SerialPort.GetPortNames();
        }

        public void ActivatePort()
        {
            if (Active)
            {
                return;
            }

            _logger.Info("Open serial port {0} at {1} baud", PortName, _portSpeed);
            var serialPort = new SerialPort(PortName, _portSpeed);
            serialPort.DataReceived += SerialPort_DataReceived;
            serialPort.Open();
            _serialPort = serialPort;
        }

        public void OnMyQaBeeActivatePortEvent(string conModel)
        {
            _logger.Debug("Activate port {0} for {1}", PortName, conModel);
            ActivatePort();
        }

        public void DeactivatePort()
        {
            if (_serialPort == null)
            {
                return;
            }

            _logger.Info("Close serial port {0}", PortName);
            _serialPort.DataReceived -= SerialPort_DataReceived;
            _serialPort.Close();
            _serialPort = null;
            lock (_receiveBuffer)
            {
                _receiveBuffer.Clear();
            }
        }

        public void OnMyQaBeeDeactivatePortEvent(string conModel)
        {
            _logger.Debug("Deactivate port {0} for {1}", PortName, conModel);
            DeactivatePort();
        }

        public void AddHandlerForClient(IClientHandler handler)
        {
            _clientHandlers.Add(handler);
            handler.MessageSent += ClientHandler_MessageSent;
            handler.DefaultCommunicationParameterChanged += ClientHandler_DefaultCommunicationParameterChanged;
        }

        public void RemoveHandlerForClient(IClientHandler handler)
        {
            handler.MessageSent -= ClientHandler_MessageSent;
            handler.DefaultCommunicationParameterChanged -= ClientHandler_DefaultCommunicationParameterChanged;
            _clientHandlers.Remove(handler);
        }

        public void Dispose()
        {
            DeactivatePort();
        }

        /// <summary>
        /// Appends the CRC for the check the message names; a message that names none is written as it is.
        /// </summary>
        private void ClientHandler_MessageSent(object sender, MessageReceivedArgs e)
        {
            var frame = e.Message.GetAsByteArray().ToList();
            var checks = e.Message.CRCTypeValue.Where(c => c.Value).Select(c => c.Key).ToList();
            if (checks.Any())
            {
                var crc = Crc16Ibm.CalculateCrc(checks[0] == CRCValidation.Pid ? frame : frame.Skip(1).ToList());
                frame.Add(crc.Crc16IbmHi);
                frame.Add(crc.Crc16IbmLo);
            }

            var serialPort = _serialPort;
            if (serialPort == null)
            {
                _logger.Warn("Serial port {0} is closed, message {1} not sent", PortName, e.Message.ProtocolId);
                return;
            }
            serialPort.Write(frame.ToArray(), 0, frame.Count);
            _logger.Trace("Sent on {0}: {1}", PortName, BitConverter.ToString(frame.ToArray()));
        }

        private void ClientHandler_DefaultCommunicationParameterChanged(object sender, DefaultCommunicationParameterChangedEventArgs e)
        {
            if (e.ParameterName != AllowedPropertyNamesForSetting.PortSpeed.ToString())
            {
                return;
            }

            _portSpeed = int.Parse(e.NewParameterValue);
            if (_serialPort != null)
            {
                _serialPort.BaudRate = _portSpeed;
            }
        }

        private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            var serialPort = (SerialPort)sender;
            var data = new byte[serialPort.BytesToRead];
            var count = serialPort.Read(data, 0, data.Length);

            var messages = new List<ISerialMessage>();
            lock (_receiveBuffer)
            {
                _receiveBuffer.AddRange(data.Take(count));
                // Protocol id and length, the data, then two CRC bytes; an incomplete frame waits for more bytes.
                while (_receiveBuffer.Count >= 2 && _receiveBuffer.Count >= _receiveBuffer[1] + 4)
                {
                    var length = _receiveBuffer[1];
                    var frame = _receiveBuffer.Take(length + 2).ToList();
                    var crcHi = _receiveBuffer[length + 2];
                    var crcLo = _receiveBuffer[length + 3];
                    _receiveBuffer.RemoveRange(0, length + 4);

                    var pidCrc = Crc16Ibm.CalculateCrc(frame);
                    var lengthCrc = Crc16Ibm.CalculateCrc(frame.Skip(1).ToList());
                    var crcTypeValue = new Dictionary<CRCValidation, bool>
                    {
                        { CRCValidation.Pid, pidCrc.Crc16IbmHi == crcHi && pidCrc.Crc16IbmLo == crcLo },
                        { CRCValidation.Length, lengthCrc.Crc16IbmHi == crcHi && lengthCrc.Crc16IbmLo == crcLo },
                    };
                    messages.Add(new SerialMessage(frame.ToArray(), crcTypeValue));
                }
            }

            if (messages.Any())
            {
                MessageReceived?.Invoke(this, new MessagesReceivedArgs(messages));
            }
        }
    }
}
