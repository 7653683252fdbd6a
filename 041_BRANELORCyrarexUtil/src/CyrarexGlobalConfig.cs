using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Linq;

namespace BRANELOR.Cyrarex.Util
{
    /// <summary>
    /// The settings shared by every Cyrarex program, kept in CyrarexGlobal.config (appSettings
    /// form) beside the program. A value set here is written back to the file; a change made to
    /// the file by another program is read again and announced through SettingChanged and Updated.
    /// </summary>
    public sealed class CyrarexGlobalConfig : IDisposable
    {
        public const string FileName = "CyrarexGlobal.config";

        public const string BooleanString_True = "true";
        public const string BooleanString_False = "false";

        /// <summary>
        /// Format of durations (seconds) in the service logs.
        /// </summary>
        public const string NumericDisplayFormat = "0.000";

        private static readonly object s_defaultLock = new object();
        private static CyrarexGlobalConfig s_default;

        private readonly object _lock = new object();
        private readonly string _path;
        private Dictionary<string, string> _values;
        private FileSystemWatcher _watcher;

        /// <summary>
        /// Raised after the file was changed on disk and read again.
        /// </summary>
        public event EventHandler Updated;

        /// <summary>
        /// Raised for each setting whose value changed; the property name is the setting's name.
        /// </summary>
        public event PropertyChangedEventHandler SettingChanged;

        public static CyrarexGlobalConfig Default
        {
            get
            {
                lock (s_defaultLock)
                {
                    if (s_default == null)
                        s_default = new CyrarexGlobalConfig(null, null);
                    return s_default;
                }
            }
        }

        /// <summary>
        /// The service and application names select nothing: one file serves every program.
        /// </summary>
        public CyrarexGlobalConfig(string serviceName, string appName)
        {
            _path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName);
            _values = Load();

            try
            {
                _watcher = new FileSystemWatcher(Path.GetDirectoryName(_path), FileName);
                _watcher.Changed += (sender, e) => Reload();
                _watcher.Created += (sender, e) => Reload();
                _watcher.EnableRaisingEvents = true;
            }
            catch
            {
                // Without a watcher the values stay as read at start.
                _watcher = null;
            }
        }

        public void Dispose()
        {
            if (_watcher != null)
            {
                _watcher.EnableRaisingEvents = false;
                _watcher.Dispose();
                _watcher = null;
            }
        }

        #region Settings

        public bool IsEnabledCommunications { get { return GetBool(nameof(IsEnabledCommunications)); } }

        public string ServiceName_AnalysisExecutionEngine { get { return GetString(nameof(ServiceName_AnalysisExecutionEngine)); } }

        public string DebuggingEnabled_AttributeName { get { return GetString(nameof(DebuggingEnabled_AttributeName)); } }

        /// <summary>
        /// Milliseconds the service waits between stop and start on a restart.
        /// </summary>
        public int ServiceRestartDelay { get { return (int)GetNumber(nameof(ServiceRestartDelay)); } }

        /// <summary>
        /// Full path of the analysis program the launcher starts.
        /// </summary>
        public string AnalysisEngineBinary
        {
            get { return ResolvePath(GetString(nameof(AnalysisEngineBinary))); }
            set { SetValue(nameof(AnalysisEngineBinary), value); }
        }

        /// <summary>
        /// The user's limit of analyses run at once.
        /// </summary>
        public uint MaxProcessesLimit
        {
            get { return (uint)GetNumber(nameof(MaxProcessesLimit)); }
            set { SetValue(nameof(MaxProcessesLimit), value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        /// Bytes that must stay free on a drive before another analysis starts there.
        /// </summary>
        public uint MinFreeDiskSpace { get { return (uint)GetNumber(nameof(MinFreeDiskSpace)); } }

        /// <summary>
        /// Folder for the data the programs share (service registry, logs, reports).
        /// </summary>
        public string DataDir
        {
            get
            {
                string dir = GetString(nameof(DataDir));
                if (string.IsNullOrWhiteSpace(dir))
                    return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Cyrarex");
                return ResolvePath(dir);
            }
        }

        /// <summary>
        /// Folder of the execution engine's database ("DatabaseDir", written by the installer).
        /// </summary>
        public string ServiceDatabaseRootDir
        {
            get
            {
                string dir = GetString("DatabaseDir");
                return string.IsNullOrWhiteSpace(dir) ? Path.Combine(DataDir, "Database") : ResolvePath(dir);
            }
        }

        /// <summary>
        /// Root folder of the example projects ("ExamplesDir", written by the installer).
        /// </summary>
        public string StandardExamplesRootDir
        {
            get
            {
                string dir = GetString("ExamplesDir");
                return string.IsNullOrWhiteSpace(dir) ? Path.Combine(DataDir, "Examples") : ResolvePath(dir);
            }
        }

        public bool IsEnabledLicenceClientLogging { get { return GetBool(nameof(IsEnabledLicenceClientLogging)); } }

        public string LicenceClientLoggingFolder { get { return ResolvePath(GetString(nameof(LicenceClientLoggingFolder))); } }

        internal bool DebugReportingEnabled
        {
            get { return GetBool(nameof(DebugReportingEnabled)); }
            set { SetValue(nameof(DebugReportingEnabled), value ? BooleanString_True : BooleanString_False); }
        }

        internal string DebugLogDirectory
        {
            get
            {
                string dir = GetString(nameof(DebugLogDirectory));
                return string.IsNullOrWhiteSpace(dir) ? Path.Combine(DataDir, "Logs") : ResolvePath(dir);
            }
            set { SetValue(nameof(DebugLogDirectory), value); }
        }

        internal bool RuntimePerformanceReportingEnabled { get { return GetBool(nameof(RuntimePerformanceReportingEnabled)); } }

        #endregion

        #region Communications

        public Binding GetCommunicationBinding()
        {
            return new NetTcpBinding(SecurityMode.None);
        }

        /// <summary>
        /// The well-known base address, net.tcp://&lt;CommunicationsHost&gt;:&lt;CommunicationsPort&gt;/.
        /// </summary>
        public string GetCommunicationsBaseAddress()
        {
            return string.Format(CultureInfo.InvariantCulture, "net.tcp://{0}:{1}/", GetString("CommunicationsHost"), GetNumber("CommunicationsPort"));
        }

        /// <summary>
        /// The base address a program hosts its own services at: the given host (else
        /// CommunicationsHost) and ProgramCommunicationsPort. A port of 0 takes a free port on each
        /// call, because under Mono a port serves one ServiceHost only. The program's path does not
        /// change the address.
        /// </summary>
        public string GetCommunicationsBaseAddress(string hostName, string applicationPath)
        {
            string host = string.IsNullOrWhiteSpace(hostName) ? GetString("CommunicationsHost") : hostName;
            long port = GetNumber("ProgramCommunicationsPort");
            if (port == 0)
            {
                TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
            }

            return string.Format(CultureInfo.InvariantCulture, "net.tcp://{0}:{1}/", host, port);
        }

        #endregion

        #region File

        private string GetString(string key)
        {
            lock (_lock)
            {
                string value;
                return _values.TryGetValue(key, out value) ? value : string.Empty;
            }
        }

        private bool GetBool(string key)
        {
            return string.Equals(GetString(key), BooleanString_True, StringComparison.OrdinalIgnoreCase);
        }

        private long GetNumber(string key)
        {
            long value;
            return long.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        private string ResolvePath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return path;
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(_path), path));
        }

        private void SetValue(string key, string value)
        {
            lock (_lock)
            {
                if (GetString(key) == (value ?? string.Empty))
                    return;
                _values[key] = value ?? string.Empty;
                Save();
            }
            SettingChanged?.Invoke(this, new PropertyChangedEventArgs(key));
        }

        private Dictionary<string, string> Load()
        {
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!File.Exists(_path))
                return values;

            XDocument doc = XDocument.Load(_path);
            foreach (XElement add in doc.Descendants("appSettings").Elements("add"))
                values[(string)add.Attribute("key")] = (string)add.Attribute("value") ?? string.Empty;
            return values;
        }

        private void Save()
        {
            XDocument doc = File.Exists(_path) ? XDocument.Load(_path) : new XDocument(new XElement("configuration"));
            XElement settings = doc.Root.Element("appSettings");
            if (settings == null)
                doc.Root.Add(settings = new XElement("appSettings"));
            settings.RemoveNodes();
            foreach (KeyValuePair<string, string> pair in _values)
                settings.Add(new XElement("add", new XAttribute("key", pair.Key), new XAttribute("value", pair.Value)));
            doc.Save(_path);
        }

        private void Reload()
        {
            List<string> changed;
            try
            {
                lock (_lock)
                {
                    Dictionary<string, string> values = Load();
                    changed = values.Keys.Union(_values.Keys, StringComparer.OrdinalIgnoreCase)
                        .Where(k => GetString(k) != (values.ContainsKey(k) ? values[k] : string.Empty)).ToList();
                    _values = values;
                }
            }
            catch (IOException)
            {
                // The file is still being written; the next change event reads it.
                return;
            }
            catch (System.Xml.XmlException)
            {
                return;
            }

            if (changed.Count == 0)
                return;
            foreach (string key in changed)
                SettingChanged?.Invoke(this, new PropertyChangedEventArgs(key));
            Updated?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
