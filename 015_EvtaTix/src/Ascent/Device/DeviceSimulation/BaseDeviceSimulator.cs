using System.Threading;
using System.Threading.Tasks;
using EvtaTix.Ascent.Device.Comm.Serial;

namespace EvtaTix.Ascent.Device.DeviceSimulation
{
    /// <summary>
    /// Runs a simulated device on the server end of an in-memory serial line; the bootstrap talks
    /// to it through the client end from GetClientCommObj. Connect brings the device online and
    /// starts SimulateDevice on its own thread; Disconnect stops it.
    /// </summary>
    public abstract class BaseDeviceSimulator : IDeviceSimulator
    {
        private CancellationTokenSource _cancel;
        private Task _simulation;

        public virtual string Title => GetType().Name;

        public bool IsOffline { get; set; }

        /// <summary>
        /// The device's end of the line: bytes written here are what the client reads.
        /// </summary>
        protected MemorySerialComm SerialComm { get; private set; }

        /// <summary>
        /// Sets up SerialComm for the given protocol before it is opened.
        /// </summary>
        protected abstract void SetupComm(int protocol);

        /// <summary>
        /// Plays the device until the token is cancelled.
        /// </summary>
        protected abstract void SimulateDevice(CancellationToken cancelToken);

        public bool Connect(int protocol, int comPort)
        {
            Disconnect();
            SerialComm = new MemorySerialComm();
            SetupComm(protocol);
            SerialComm.Open();
            IsOffline = false;
            _cancel = new CancellationTokenSource();
            var token = _cancel.Token;
            _simulation = Task.Factory.StartNew(() => SimulateDevice(token), token, TaskCreationOptions.LongRunning, TaskScheduler.Default);
            return true;
        }

        public ISerialComm GetClientCommObj()
        {
            var client = new MemorySerialComm(SerialComm);
            client.Open();
            return client;
        }

        public void Disconnect()
        {
            if (_cancel == null) return;
            _cancel.Cancel();
            try
            {
                _simulation.Wait();
            }
            catch (System.AggregateException)
            {
                // The simulation ended by cancellation or by its own fault; either way it is over.
            }
            _cancel.Dispose();
            _cancel = null;
            _simulation = null;
            IsOffline = true;
            SerialComm.Close();
            SerialComm.Dispose();
            SerialComm = null;
        }
    }
}
