using System;
using System.Threading;

namespace BRANELOR.Cyrarex.Util
{
    /// <summary>
    /// A periodic timer whose callback never runs twice at once and never lets an exception out.
    /// </summary>
    public sealed class SafeTimer : IDisposable
    {
        private readonly Action<object> _callback;
        private readonly object _state;
        private readonly Timer _timer;
        private readonly object _runLock = new object();
        private double _interval;
        private bool _running;

        public SafeTimer(Action<object> callback, object state, double interval)
        {
            _callback = callback;
            _state = state;
            _interval = interval;
            _timer = new Timer(Tick, null, Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Starts the ticks: the first one at once, or after one interval.
        /// </summary>
        public void Start(bool immediately)
        {
            _running = true;
            _timer.Change(immediately ? 0 : (long)_interval, (long)_interval);
        }

        public void Stop()
        {
            _running = false;
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        /// <summary>
        /// Changes the interval; a running timer goes on with the new one.
        /// </summary>
        public void SetInterval(double interval)
        {
            _interval = interval;
            if (_running)
                _timer.Change((long)_interval, (long)_interval);
        }

        public void Dispose()
        {
            _running = false;
            _timer.Dispose();
        }

        private void Tick(object unused)
        {
            if (!Monitor.TryEnter(_runLock))
                return;
            try
            {
                if (_running)
                    _callback(_state);
            }
            catch (Exception)
            {
            }
            finally
            {
                Monitor.Exit(_runLock);
            }
        }
    }
}
