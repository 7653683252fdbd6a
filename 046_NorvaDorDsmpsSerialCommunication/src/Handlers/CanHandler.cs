using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NorvaDor.Dsmps.Common.Logger;
using NorvaDor.Dsmps.SerialCommunication.Contract;
using NorvaDor.Dsmps.SerialCommunication.Contract.Events;

namespace NorvaDor.Dsmps.SerialCommunication.Handlers
{
    /// <summary>
    /// A CAN adapter channel used as a port: the protocol id is the CAN identifier, the content goes out in frames of
    /// up to eight data bytes, and each received frame becomes one message (the adapter has checked its CRC).
    /// </summary>
    public abstract class CanHandler : ISerialHandler
    {
        protected readonly IApplicationLogger Logger;
        private readonly List<IClientHandler> _clientHandlers = new List<IClientHandler>();
        private Thread _readThread;

        protected CanHandler(string portName, IApplicationLogger logger)
        {
            PortName = portName;
            Logger = logger;
        }

        public string Name => PortName;

        public string PortName { get; private set; }

        public bool Active { get; private set; }

        public bool CanConfigurePort => !Active;

        public event EventHandler<MessagesReceivedArgs> MessageReceived;

        public void ActivatePort()
        {
            if (Active)
            {
                return;
            }

            Logger.Info("Open CAN channel {0}", PortName);
            Open();
            Active = true;
            _readThread = new Thread(ReadLoop) { IsBackground = true, Name = PortName };
            _readThread.Start();
        }

        public void OnMyQaBeeActivatePortEvent(string conModel)
        {
            ActivatePort();
        }

        public void DeactivatePort()
        {
            if (!Active)
            {
                return;
            }

            Logger.Info("Close CAN channel {0}", PortName);
            Active = false;
            _readThread.Join();
            Close();
        }

        public void OnMyQaBeeDeactivatePortEvent(string conModel)
        {
            DeactivatePort();
        }

        public void AddHandlerForClient(IClientHandler handler)
        {
            _clientHandlers.Add(handler);
            handler.MessageSent += ClientHandler_MessageSent;
        }

        public void RemoveHandlerForClient(IClientHandler handler)
        {
            handler.MessageSent -= ClientHandler_MessageSent;
            _clientHandlers.Remove(handler);
        }

        public void Dispose()
        {
            DeactivatePort();
        }

        protected abstract void Open();

        protected abstract void Close();

        /// <summary>
        /// Returns false when no frame is waiting.
        /// </summary>
        protected abstract bool TryRead(out int id, out byte[] data);

        protected abstract void Write(int id, byte[] data);

        private void ClientHandler_MessageSent(object sender, MessageReceivedArgs e)
        {
            if (!Active)
            {
                Logger.Warn("CAN channel {0} is closed, message {1} not sent", PortName, e.Message.ProtocolId);
                return;
            }

            var content = e.Message.Content;
            for (var offset = 0; offset < content.Count || offset == 0; offset += 8)
            {
                Write(e.Message.ProtocolId, content.Skip(offset).Take(8).ToArray());
            }
        }

        private void ReadLoop()
        {
            while (Active)
            {
                if (!TryRead(out var id, out var data))
                {
                    Thread.Sleep(10);
                    continue;
                }

                var crcTypeValue = new Dictionary<CRCValidation, bool> { { CRCValidation.Pid, true }, { CRCValidation.Length, true } };
                var message = new SerialMessage(id, data.ToList(), crcTypeValue);
                MessageReceived?.Invoke(this, new MessagesReceivedArgs(new List<ISerialMessage> { message }));
            }
        }
    }
}
