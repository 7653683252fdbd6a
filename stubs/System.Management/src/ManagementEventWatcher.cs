// Stand-in for WMI's Win32_DeviceChangeEvent (System.Management): Mono's System.Management throws
// NotImplementedException. This watcher looks at the device folder every half second (/dev, or the folder named
// by SERIAL_PORT_DIR, the same one the serial port stand-in lists) and raises EventArrived with EventType 2
// when a tty device appears and 3 when one disappears, as WMI does for plugging and unplugging.
// Only the members the serial communication controller (046) calls.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace System.Management
{
    public class WqlEventQuery
    {
        public WqlEventQuery(string queryOrEventClassName)
        {
            QueryString = queryOrEventClassName;
        }

        public string QueryString { get; private set; }
    }

    public delegate void EventArrivedEventHandler(object sender, EventArrivedEventArgs e);

    public class EventArrivedEventArgs : EventArgs
    {
        internal EventArrivedEventArgs(ManagementBaseObject newEvent)
        {
            NewEvent = newEvent;
        }

        public ManagementBaseObject NewEvent { get; private set; }
    }

    public class ManagementBaseObject
    {
        internal ManagementBaseObject(Dictionary<string, object> properties)
        {
            Properties = new PropertyDataCollection(properties);
        }

        public PropertyDataCollection Properties { get; private set; }
    }

    public class PropertyDataCollection
    {
        private readonly Dictionary<string, object> _properties;

        internal PropertyDataCollection(Dictionary<string, object> properties)
        {
            _properties = properties;
        }

        public PropertyData this[string propertyName] => new PropertyData(_properties[propertyName]);
    }

    public class PropertyData
    {
        internal PropertyData(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }

    public class ManagementEventWatcher : IDisposable
    {
        private readonly object _pollLock = new object();
        private Timer _timer;
        private HashSet<string> _devices;

        public ManagementEventWatcher(WqlEventQuery query)
        {
            Query = query;
        }

        public event EventArrivedEventHandler EventArrived;

        public WqlEventQuery Query { get; private set; }

        public void Start()
        {
            _devices = ListDevices();
            _timer = new Timer(_ => Poll(), null, 500, 500);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }

        public void Dispose()
        {
            Stop();
        }

        private void Poll()
        {
            // A slow subscriber must not let two polls report the same change.
            if (!Monitor.TryEnter(_pollLock))
            {
                return;
            }
            try
            {
                PollDevices();
            }
            finally
            {
                Monitor.Exit(_pollLock);
            }
        }

        private void PollDevices()
        {
            var devices = ListDevices();
            var arrived = devices.Except(_devices).Any();
            var removed = _devices.Except(devices).Any();
            _devices = devices;
            if (arrived)
            {
                Raise(2);
            }
            if (removed)
            {
                Raise(3);
            }
        }

        private void Raise(ushort eventType)
        {
            var properties = new Dictionary<string, object> { { "EventType", eventType } };
            EventArrived?.Invoke(this, new EventArrivedEventArgs(new ManagementBaseObject(properties)));
        }

        private static HashSet<string> ListDevices()
        {
            var folder = Environment.GetEnvironmentVariable("SERIAL_PORT_DIR");
            if (string.IsNullOrEmpty(folder))
            {
                folder = "/dev";
            }
            return Directory.Exists(folder)
                ? new HashSet<string>(Directory.GetFileSystemEntries(folder, "tty*"))
                : new HashSet<string>();
        }
    }
}
