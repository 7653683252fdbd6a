using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

namespace EvtaTix.Ascent.Common.Logging
{
    /// <summary>
    /// Queues log lines and appends them to a file from a timer, so callers never wait on the disk.
    /// With MaxEntries set, a file that holds that many lines is moved to "[file].old" and a new one
    /// begins.
    /// </summary>
    public class LoggingQueue
    {
        private readonly ConcurrentQueue<string> _entries = new ConcurrentQueue<string>();
        private readonly object _writeLock = new object();
        private string _path;
        private int _entriesInFile;
        private Timer _timer;

        public int? MaxEntries { get; set; }

        /// <summary>
        /// Starts writing to the file at path every flushIntervalMs milliseconds.
        /// </summary>
        public void Open(string path, int flushIntervalMs)
        {
            _path = path;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            _entriesInFile = 0;
            _timer = new Timer(_ => Flush(), null, flushIntervalMs, flushIntervalMs);
        }

        public void Enqueue(string entry)
        {
            _entries.Enqueue($"{DateTime.Now:HH:mm:ss.fff} {entry}");
        }

        public void Flush()
        {
            lock (_writeLock)
            {
                if (_path == null) return;
                StreamWriter writer = null;
                try
                {
                    while (_entries.TryDequeue(out var entry))
                    {
                        if (MaxEntries.HasValue && _entriesInFile >= MaxEntries.Value)
                        {
                            writer?.Dispose();
                            writer = null;
                            File.Copy(_path, _path + ".old", true);
                            File.Delete(_path);
                            _entriesInFile = 0;
                        }
                        writer = writer ?? new StreamWriter(_path, true);
                        writer.WriteLine(entry);
                        _entriesInFile++;
                    }
                }
                finally
                {
                    writer?.Dispose();
                }
            }
        }

        public void Close()
        {
            _timer?.Dispose();
            _timer = null;
            Flush();
            _path = null;
        }
    }
}
