using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;

namespace BRANELOR.Cyrarex.Util
{
    /// <summary>
    /// Sends calls to one WCF server in the order they were queued, on a thread of its own, so
    /// the caller never waits on the network. The client is made by the factory when needed and
    /// made again after a failure. Finished is raised when the queue has run empty, Error when a
    /// call failed (the calls still queued are dropped).
    /// </summary>
    public sealed class Communicator<T> : IDisposable
        where T : class
    {
        private readonly Func<EndpointAddress, T> _factory;
        private readonly IDebugReporter _reporter;
        private readonly object _lock = new object();
        private readonly Queue<Action<T>> _tasks = new Queue<Action<T>>();
        private readonly ManualResetEvent _idle = new ManualResetEvent(true);
        private string _serverAddress;
        private T _client;
        private bool _working;
        private bool _disposed;

        public event EventHandler Finished;

        public event EventHandler Error;

        public Communicator(string serverAddress, Func<EndpointAddress, T> factory, IDebugReporter reporter)
        {
            _serverAddress = serverAddress;
            _factory = factory;
            _reporter = reporter;
        }

        /// <summary>
        /// The server's address; a new address closes the client made for the old one.
        /// </summary>
        public string ServerAddress
        {
            get { lock (_lock) return _serverAddress; }
            set
            {
                lock (_lock)
                {
                    if (string.Equals(_serverAddress, value, StringComparison.OrdinalIgnoreCase))
                        return;
                    _serverAddress = value;
                    if (!_working)
                        CloseClient();
                }
            }
        }

        /// <summary>
        /// True while calls are queued or running.
        /// </summary>
        public bool IsCommunicating
        {
            get { lock (_lock) return _working; }
        }

        /// <summary>
        /// Holds the communicator still (its state and events) while the lock is held.
        /// </summary>
        public IDisposable WaitToWrite()
        {
            Monitor.Enter(_lock);
            return new Releaser(_lock);
        }

        public void AddCommunicationTask(Action<T> task)
        {
            lock (_lock)
            {
                if (_disposed)
                    throw new ObjectDisposedException(GetType().Name);
                _tasks.Enqueue(task);
                if (_working)
                    return;
                _working = true;
                _idle.Reset();
            }
            ThreadPool.QueueUserWorkItem(Run);
        }

        /// <summary>
        /// Waits until every queued call has run; false when the time ran out first.
        /// </summary>
        public bool WaitForAllCommunicationsToFinish(int millisecondsTimeout)
        {
            return _idle.WaitOne(millisecondsTimeout);
        }

        public void Dispose()
        {
            lock (_lock)
            {
                if (_disposed)
                    return;
                _disposed = true;
                _tasks.Clear();
                if (!_working)
                    CloseClient();
            }
        }

        private void Run(object unused)
        {
            bool failed = false;
            while (true)
            {
                Action<T> task;
                string address;
                lock (_lock)
                {
                    if (_tasks.Count == 0 || _disposed)
                    {
                        _working = false;
                        if (_disposed || failed)
                            CloseClient();
                        _idle.Set();
                        break;
                    }
                    task = _tasks.Dequeue();
                    address = _serverAddress;
                }

                try
                {
                    // Making a client may already connect (Mono), so it fails like a call.
                    if (_client == null)
                        _client = _factory(new EndpointAddress(address));
                    task(_client);
                }
                catch (Exception e)
                {
                    if (_reporter != null)
                        _reporter.ExceptionReport(string.Format("Communication with {0} failed.", _serverAddress), e);
                    lock (_lock)
                    {
                        _tasks.Clear();
                        failed = true;
                    }
                }
            }

            EventHandler handler = failed ? Error : Finished;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        private void CloseClient()
        {
            ICommunicationObject channel = _client as ICommunicationObject;
            _client = null;
            if (channel == null)
                return;
            try
            {
                if (channel.State == CommunicationState.Opened)
                    channel.Close(TimeSpan.FromSeconds(5));
                else
                    channel.Abort();
            }
            catch (Exception)
            {
                // Under Mono, aborting a client whose connection was refused throws that error again.
                try { channel.Abort(); } catch (Exception) { }
            }
        }

        private sealed class Releaser : IDisposable
        {
            private object _lockObject;

            public Releaser(object lockObject)
            {
                _lockObject = lockObject;
            }

            public void Dispose()
            {
                if (_lockObject != null)
                {
                    Monitor.Exit(_lockObject);
                    _lockObject = null;
                }
            }
        }
    }
}
