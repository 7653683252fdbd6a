/*
 * Holds the adjustable multi-pump settings, with some members marked to be skipped by
 * System.Text.Json. These cover GUI layout flags, the overpressure setpoint limit, window geometry
 * lists, per-device settings and nested data-stream, logger, cloud and alarm settings. The GUI
 * setters raise PropertyChanged without comparing old and new values, and the two control-bar
 * setters also raise the derived MultiControlBarVisible. Window geometry is looked up by index:
 * GetWindowSettings grows WindowsSettings on demand, while GetWindowSizeAndPosition only reads it
 * and reports whether the stored geometry is usable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.Json.Serialization;

namespace PumpControl.Models
{
    public class MultiPumpSettings : INotifyPropertyChanged
    {
        /// <summary>
        /// This is a static, writable field, so one value is shared by every instance.
        /// </summary>
        public static int NUMBER_OF_PUMPS = 32;
        private float _overpressureSetpointLimit = 500;

        /// <summary>
        /// Language and LicenseID are skipped by JSON, so after deserialization they keep their
        /// initializer values.
        /// </summary>
        [JsonIgnore]
        public string Language { get; set; } = "en-US";
        [JsonIgnore]
        public string LicenseID { get; set; } = "--";

        #region GUI
        private int _deviceBoxStyle = 1;
        private bool _headerVisible = true;
        private bool _topPanelVisible = true;
        private bool _multiControlBar1Visible = true;
        private bool _multiControlBar2Visible = false;
        private bool _detailsBoxVisible = true;
        private bool _diagnosticBoxVisible = true;
        private double _itemsSize = 1;

        /// <summary>
        /// A stored value below 1 is raised to 1 on read through the setter, which also raises
        /// PropertyChanged. For example, 0.5 is read as 1 and stored back as 1.
        /// </summary>
        public double ItemsSize { get => _itemsSize < 1 ? ItemsSize = 1 : _itemsSize; set { _itemsSize = value; OnPropertyChanged("ItemsSize"); } }
        public int DeviceBoxStyle { get => _deviceBoxStyle; set { _deviceBoxStyle = value; OnPropertyChanged("DeviceBoxStyle"); } }
        public bool HeaderVisible { get => _headerVisible; set { _headerVisible = value; OnPropertyChanged("HeaderVisible"); } }
        public bool TopPanelVisible { get => _topPanelVisible; set { _topPanelVisible = value; OnPropertyChanged("TopPanelVisible"); } }
        public bool MultiControlBar1Visible { get => _multiControlBar1Visible; set { _multiControlBar1Visible = value; OnPropertyChanged("MultiControlBar1Visible"); OnPropertyChanged("MultiControlBarVisible"); } }
        public bool MultiControlBar2Visible { get => _multiControlBar2Visible; set { _multiControlBar2Visible = value; OnPropertyChanged("MultiControlBar2Visible"); OnPropertyChanged("MultiControlBarVisible"); } }
        /// <summary>
        /// This is derived and not stored, so it is left out of JSON and refreshed by both
        /// control-bar setters.
        /// </summary>
        [JsonIgnore]
        public bool MultiControlBarVisible { get => MultiControlBar1Visible || MultiControlBar2Visible; }
        public bool DetailsBoxVisible { get => _detailsBoxVisible; set { _detailsBoxVisible = value; OnPropertyChanged("DetailsBoxVisible"); } }
        public bool DiagnosticBoxVisible { get => _diagnosticBoxVisible; set { _diagnosticBoxVisible = value; OnPropertyChanged("DiagnosticBoxVisible"); } }

        public float OverpressureSetpointLimit { get => _overpressureSetpointLimit; set { _overpressureSetpointLimit = value; OnPropertyChanged("OverpressureSetpointLimit"); } }

        public List<WindowSettings> WindowsSettings { get; set; } = new List<WindowSettings>();

        public List<WindowSettings> SinglePumpWindows { get; set; } = new List<WindowSettings>();

        public List<WindowSettings> DiagnosticWindows { get; set; } = new List<WindowSettings>();

        #endregion

        #region Window Traits
        /// <summary>
        /// Each new instance takes its array from MultiPumpControl.GetDefaultDeviceSettings(); a
        /// deserialized value replaces it.
        /// </summary>
        public DeviceSettings[] DeviceSettings { get; set; } = MultiPumpControl.GetDefaultDeviceSettings();

        public WindowSettings GetWindowSettings(int windowIndex)
        {
            // The list is padded with default entries until the index exists. For example, a count
            // of 1 and an index of 3 adds three entries and returns the last one.
            while (!(windowIndex < WindowsSettings.Count))
                WindowsSettings.Add(new WindowSettings());
            return WindowsSettings[windowIndex];
        }

        public bool GetWindowSizeAndPosition(int windowIndex, out WindowSettings windowSettings)
        {
            windowSettings = null;

            // A null list, for example from deserialized data, is replaced with an empty one
            // before it is read.
            if (WindowsSettings == null)
                WindowsSettings = new List<WindowSettings>();
            // This method never grows the list; an index past the end returns false with a null
            // out value.
            if (!(windowIndex < WindowsSettings.Count)) return false;

            windowSettings = WindowsSettings[windowIndex];

            // Returns true only if all four values are non-NaN and the height and width are
            // positive; otherwise the caller should fall back to its own placement.
            return !double.IsNaN(windowSettings.WindowTop) && !double.IsNaN(windowSettings.WindowLeft) 
                && !double.IsNaN(windowSettings.WindowHeight) && !double.IsNaN(windowSettings.WindowWidth) 
                && windowSettings.WindowHeight > 0 && windowSettings.WindowWidth > 0;
        }
        #endregion

        #region data settings

        public DataStreamSettings DataStreamSettings { get; set; } = new DataStreamSettings();

        public DataLoggerSettings DataLoggerSettings { get; set; } = new DataLoggerSettings();

        public DbLoggerAndCloudSettings DBLoggerAndCloudSettings { get; set; } = new DbLoggerAndCloudSettings();

        public AlarmsSettings AlarmsSettings { get; set; } = new AlarmsSettings();

        #endregion

        #region events
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local keeps an unsubscribe between the check and the call
            // from causing a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion


    }
}
