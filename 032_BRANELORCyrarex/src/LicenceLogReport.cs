/*
 * Builds a per-machine summary of licences currently in use by replaying a licence client log
 * file. A single lazily created instance fixes its log path from the global config at
 * construction. StartProcessing queues ParseLicenceLogFile, which reads the file line by line,
 * keeps the latest state per machine, product and module through RecordEntry, and formats the
 * in-use entries with GenerateReportText. Results reach ReportText and State through the object's
 * dispatcher, so bound views can show them.
 */
using BRANELOR.Cyrarex.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;

namespace BRANELOR.Cyrarex
{
    public class LicenceLogReport : DependencyObject
    {
        #region Dependency Properties

        /// <summary>
        /// ReportText dependency property
        /// </summary>
        public static readonly DependencyProperty ReportTextProperty =
            DependencyProperty.Register(
                "ReportText",
                typeof(string),
                typeof(LicenceLogReport),
                new PropertyMetadata(null));
        public string ReportText
        {
            get { return (string)GetValue(ReportTextProperty); }
            set { SetValue(ReportTextProperty, value); }
        }
        #endregion

        /// <summary>
        /// Represents one product and module pair on one machine; InUse holds the outcome of the
        /// latest log line for that pair.
        /// </summary>
        internal class LicenceState
        {
            public string Product;
            public string Module;
            public bool InUse;
        }

        #region ReportState enum 
        public enum ReportState
        {
            initialized,
            processing,
            complete,
            /// <summary>
            /// Used when no log path is configured, or when reading or parsing the file throws.
            /// </summary>
            completeWithErrors
        }
        #endregion

        #region Constants
        const string LICENCE_FILE_NAME = "licencing.fclog";
        #endregion

        public static LicenceLogReport _instance;
        /// <summary>
        /// Created on first access; because the constructor is private, this getter is the only
        /// place a report is created.
        /// </summary>
        public static LicenceLogReport Instance
        {
            get
            {
                if (_instance == null)
                    _instance = new LicenceLogReport();

                return _instance;
            }
        }

        private string _logFilePath;
        /// <summary>
        /// Raised only after a successful parse, on the thread that ran it, before ReportText and
        /// State receive the results.
        /// </summary>
        private EventHandler _processingCompleteEvent;
        public ReportState State { get; set; }

        public event EventHandler ProcessingCompleted
        {
            add
            {
                _processingCompleteEvent += value;
            }
            remove
            {
                _processingCompleteEvent -= value;
            }
        }

        #region Life cycle
        private LicenceLogReport()
        {
            State = ReportState.initialized;
            ReportText = "Initialized";

            // The path is computed once here, so config changes made after the singleton exists do
            // not affect later runs.
            DetermineLogFilePath();
        }
        #endregion

        #region Methods
        public void StartProcessing()
        {
            // A call during a run is ignored; from any other state, including complete, the log is
            // parsed again.
            if (State != ReportState.processing)
            {
                State = ReportState.processing;
                ReportText = "Processing";
                ThreadingUtil.QueueWorkItem(ParseLicenceLogFile);
            }
        }

        private void ParseLicenceLogFile()
        {
            string reportText;
            ReportState state;
            Dictionary<string, List<LicenceState>> licenceStatesByMachine = new Dictionary<string, List<LicenceState>>();

            // Without a path the file is never opened, and the report ends as completeWithErrors.
            if (_logFilePath == null)
            {
                reportText = "Either licence client logging is disabled, or no directory was specified for writing log files to";
                state = ReportState.completeWithErrors;
            }
            else
            {
                bool firstPassFlag = true;

                try
                {

                    string line;
                    using (FileStream fs = File.OpenRead(_logFilePath))
                    using (TextReader textReader = new StreamReader(fs))
                    {

                        while ((line = textReader.ReadLine()) != null)
                        {
                            // The first line is a header and is not recorded.
                            if (firstPassFlag)
                            {
                                firstPassFlag = false;
                                continue;
                            }

                            var split = line.Split(new string[] { ", " }, StringSplitOptions.None);

                            // Fields are split on a comma followed by a space: index 1 is the
                            // machine, 3 the product, 4 the module, and 5 equal to "Get" means in
                            // use, with anything else meaning released. Example: "a, M1, b, P,
                            // Mod, Get" marks P/Mod on M1 as in use. A line with fewer than six
                            // fields throws and sends the whole run to the error branch.
                            RecordEntry(licenceStatesByMachine, split[1], split[3], split[4], split[5] == "Get");
                        }
                    }

                    reportText = GenerateReportText(licenceStatesByMachine);

                    if (_processingCompleteEvent != null)
                        _processingCompleteEvent(this, null);

                    state = ReportState.complete;
                }
                catch (Exception)
                {
                    reportText = "There was an error when reading the log file \"" + _logFilePath + "\"";
                    state = ReportState.completeWithErrors;
                }
            }

            // Dependency properties may only be set on the dispatcher's thread, so both results
            // are posted through it, after any completion event has fired.
            ThreadingUtil.DelayRun(Dispatcher, () =>
            {
                ReportText = reportText;
                State = state;
            });
        }

        private string GenerateReportText(Dictionary<string, List<LicenceState>> licenceStatesByMachine)
        {
            StringBuilder sb = new StringBuilder();
            bool anyInUse = false;
            sb.Append("According to information in the log, as of ");
            sb.Append(DateTime.Now.ToString("f"));
            sb.Append(", the following licences are currently in use: \n\n");

            foreach (var machineName in licenceStatesByMachine.Keys)
            {
                // Machines whose entries are all released are left out of the report.
                if (licenceStatesByMachine[machineName].Count(p => p.InUse) < 1)
                    continue;

                anyInUse = true;
                sb.Append("Machine: ");
                sb.Append(machineName);
                sb.Append("\n");
                foreach (var entry in licenceStatesByMachine[machineName].Where(p => p.InUse))
                {
                    var s = string.Format("  {0} - {1}\n", entry.Product, entry.Module);
                    sb.Append(s);
                }

                sb.Append("\n");
            }

            if (!anyInUse)
                sb.Append(" No licences were currenly found to be in use\n");

            return sb.ToString();
        }

        private void RecordEntry(Dictionary<string, List<LicenceState>> licenceStatesByMachine, string machineName, string product, string module, bool inUse)
        {
            List<LicenceState> l = null;
            if (licenceStatesByMachine.ContainsKey(machineName))
            {
                l = licenceStatesByMachine[machineName];
            }
            else
            {
                l = new List<LicenceState>();
                licenceStatesByMachine[machineName] = l;
            }

            // A repeat of the same pair overwrites the earlier state, so the last line wins: "Get"
            // followed by any other action leaves the pair not in use.
            var e = l.FirstOrDefault(p => p.Product == product && p.Module == module);
            if (e == null)
            {
                e = new LicenceState() { Product = product, Module = module, InUse = inUse };
                l.Add(e);
            }
            else
            {
                e.InUse = inUse;
            }
        }

        private void DetermineLogFilePath()
        {
            var folder = CyrarexGlobalConfig.Default.LicenceClientLoggingFolder;

            // Logging must be enabled and a non-blank folder set; otherwise the null path tells
            // the parser that logging is unavailable.
            if (!CyrarexGlobalConfig.Default.IsEnabledLicenceClientLogging || string.IsNullOrWhiteSpace(folder))
            {
                _logFilePath = null;
            }
            else
            {
                _logFilePath = Path.Combine(folder, LICENCE_FILE_NAME);
            }
        }
        #endregion
    }
}
