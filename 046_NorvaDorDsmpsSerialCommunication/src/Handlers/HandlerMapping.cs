using NorvaDor.Dsmps.SerialCommunication.Contract;
using Prism.Mvvm;

namespace NorvaDor.Dsmps.SerialCommunication.Handlers
{
    public class HandlerMapping : BindableBase, IHandlerMapping
    {
        private ISerialHandler _serialHandler;
        private IClientHandler _clientHandler;

        public ISerialHandler SerialHandler
        {
            get { return _serialHandler; }
            set { SetProperty(ref _serialHandler, value); }
        }

        public IClientHandler ClientHandler
        {
            get { return _clientHandler; }
            set { SetProperty(ref _clientHandler, value); }
        }
    }
}
