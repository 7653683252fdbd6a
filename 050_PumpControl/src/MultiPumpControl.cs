using System.IO;
using System.Text.Json;
using DMSL;
using NLog;
using PumpControl.Models;
using norlenia;

namespace PumpControl
{
    /// <summary>
    /// The multi-pump control: owns the settings, the licence, every pump unit (Device), the
    /// combined data of all units and groups A to D, the CSV data logger and the database logger
    /// with cloud export. Settings are kept in the data folder (ApplicationSettings.DataFolder).
    /// </summary>
    public class MultiPumpControl
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private const string SETTINGS_FILENAME = "Settings.json";
        private const string LICENSE_FILENAME = "License.json";
        private const int UPDATE_PERIOD = 500;

        public delegate void FirstDeviceSettingsLoadedEvent(object sender);
        /// <summary>
        /// Raised once, when the first unit has reported its settings.
        /// </summary>
        public event FirstDeviceSettingsLoadedEvent FirstDeviceSettingsLoaded;

        public string MPCDataFolder { get; }
        public AppSettings AppSettings { get; }
        public MultiPumpSettings Settings { get; }
        public LicenseData License { get; } = new LicenseData();
        public MPCDiagnosticMessages MPCDiagnosticMessages { get; }
        public MultiPumpData MultiPumpData { get; } = new MultiPumpData();
        public Device[] Devices { get; }
        public DataLogger DataLogger { get; }
        public DbLoggerAndCloud DbLoggerAndCloud { get; }

        /// <summary>
        /// The enabled units.
        /// </summary>
        public Device[] ActiveDevices => Devices.Where(x => x.DeviceSettings.Enabled).ToArray();

        /// <summary>
        /// CAN channels shared by the CAN units.
        /// </summary>
        private readonly List<HandleCAN> handleCANs = new List<HandleCAN>();
        private List<LicenseLibrary.LicenseProperties> checkedLicenses = new List<LicenseLibrary.LicenseProperties>();
        private System.Timers.Timer updateTimer;

        public MultiPumpControl()
        {
            MPCDataFolder = ApplicationSettings.DataFolder;
            Directory.CreateDirectory(MPCDataFolder);

            AppSettings = ApplicationSettings.Read() ?? new AppSettings();
            Settings = ReadSettings();
            Settings.Language = AppSettings.Language;
            Settings.LicenseID = AppSettings.LicenseID;

            CheckLicense();
            ExecuteLicense();

            MPCDiagnosticMessages = new MPCDiagnosticMessages(Settings);
            MPCDiagnosticMessages.DiagnosticMessagesChanged += MPCDiagnosticMessages_DiagnosticMessagesChanged;

            Devices = Settings.DeviceSettings.Select(x => new Device(x, Settings, License, handleCANs)).ToArray();
            foreach (var device in Devices)
                device.DeviceSettingsLoaded += Device_DeviceSettingsLoaded;

            DataLogger = new DataLogger(this);
            DbLoggerAndCloud = new DbLoggerAndCloud(this);
        }

        /// <summary>
        /// Default settings of all units: none enabled, all in group A.
        /// </summary>
        public static DeviceSettings[] GetDefaultDeviceSettings()
        {
            var settings = new DeviceSettings[MultiPumpSettings.NUMBER_OF_PUMPS];
            for (int i = 0; i < settings.Length; i++)
                settings[i] = new DeviceSettings();
            return settings;
        }

        /// <summary>
        /// Starts the enabled units and the combined data.
        /// </summary>
        public void Start()
        {
            foreach (var device in ActiveDevices)
                device.Start();

            updateTimer = new System.Timers.Timer(UPDATE_PERIOD);
            updateTimer.Elapsed += (s, e) => UpdateMultiPumpData();
            updateTimer.Start();
        }

        public void Stop()
        {
            updateTimer?.Stop();
            DataLogger.Stop();
            DbLoggerAndCloud.Stop();
            foreach (var device in ActiveDevices)
                device.Stop();
        }

        public bool SaveSettings()
        {
            try
            {
                File.WriteAllText(Path.Combine(MPCDataFolder, SETTINGS_FILENAME), JsonSerializer.Serialize(Settings));
                return true;
            }
            catch (Exception e)
            {
                logger.Error(e, "Save settings error. ");
                return false;
            }
        }

        private MultiPumpSettings ReadSettings()
        {
            try
            {
                var path = Path.Combine(MPCDataFolder, SETTINGS_FILENAME);
                if (File.Exists(path))
                    return JsonSerializer.Deserialize<MultiPumpSettings>(File.ReadAllText(path)) ?? new MultiPumpSettings();
            }
            catch (Exception e)
            {
                logger.Error(e, "Read settings error. ");
            }
            return new MultiPumpSettings();
        }

        #region License
        public string GetHardwareCode()
        {
            string hardwareCode = "";
            var status = LicenseLibrary.Statuses.OK;
            LicenseLibrary.GenerateHardwareCode(ref hardwareCode, ref status);
            return hardwareCode;
        }

        /// <summary>
        /// Validates the licence file of the data folder for this machine and the licence ID of
        /// the settings. ExecuteLicense applies the result.
        /// </summary>
        public void CheckLicense()
        {
            var status = LicenseLibrary.Statuses.OK;
            var library = new LicenseLibrary(AppSettings.LicenseID, GetHardwareCode(), Path.Combine(MPCDataFolder, LICENSE_FILENAME));
            if (library.ParseAndValidateLicenseFile(License.ReleaseDate, ref status, true))
                checkedLicenses = library.ValidatedLicenseFile.Licenses;
            else
                checkedLicenses = new List<LicenseLibrary.LicenseProperties>();
            logger.Info($"License check: {status}");
        }

        public void ExecuteLicense()
        {
            var licenses = checkedLicenses.Where(x => x.LicenseId == AppSettings.LicenseID).ToList();
            License.IsLoaded = licenses.Count > 0;
            License.CloudExportIsValid = licenses.Any(x => x.Module == LicenseData.CLOUD_EXPORT_MODULE);
            License.CloudLicenseID = License.IsLoaded ? AppSettings.LicenseID : "";
        }
        #endregion

        private void MPCDiagnosticMessages_DiagnosticMessagesChanged(object sender)
        {
            MultiPumpData.MPCDiagnosticMessages = MPCDiagnosticMessages.GetMessages(Settings.Language);
        }

        private void Device_DeviceSettingsLoaded(object sender)
        {
            var deviceData = ((Device)sender).DeviceData;
            lock (MultiPumpData)
            {
                if (MultiPumpData.FirstDeviceSettingsLoaded)
                    return;

                // The combined channels take their units from the first unit that reports.
                MultiPumpData.FirstLoadedSettingsDeviceData = deviceData;
                foreach (var group in GetGroupChannels())
                {
                    group.PressureMax.SetUnit(deviceData.PumpDischargePressure);
                    group.PressureAverage.SetUnit(deviceData.PumpDischargePressure);
                    group.Rate.SetUnit(deviceData.PumpRate);
                    group.Total.SetUnit(deviceData.PumpTotal);
                    group.EngineLoad.SetUnit(deviceData.EngineLoad);
                    group.HorsePower.SetUnit(deviceData.PumpHydraulicHorsePower);
                }
                MultiPumpData.FirstDeviceSettingsLoaded = true;
            }
            FirstDeviceSettingsLoaded?.Invoke(this);
        }

        private class GroupChannels
        {
            public string Group;
            public ChannelModel PressureMax, PressureAverage, Rate, Total, EngineLoad, HorsePower;
        }

        private GroupChannels[] GetGroupChannels()
        {
            var d = MultiPumpData;
            return new[]
            {
                new GroupChannels { Group = null, PressureMax = d.PressureMax, PressureAverage = d.PressureAverage, Rate = d.CombinedPumpRate, Total = d.CombinedPumpTotal, EngineLoad = d.EngineLoadAverage, HorsePower = d.PumpHydraulicHorsePower },
                new GroupChannels { Group = "A", PressureMax = d.PressureMaxA, PressureAverage = d.PressureAverageA, Rate = d.CombinedPumpRateA, Total = d.CombinedPumpTotalA, EngineLoad = d.EngineLoadAverageA, HorsePower = d.PumpHydraulicHorsePowerA },
                new GroupChannels { Group = "B", PressureMax = d.PressureMaxB, PressureAverage = d.PressureAverageB, Rate = d.CombinedPumpRateB, Total = d.CombinedPumpTotalB, EngineLoad = d.EngineLoadAverageB, HorsePower = d.PumpHydraulicHorsePowerB },
                new GroupChannels { Group = "C", PressureMax = d.PressureMaxC, PressureAverage = d.PressureAverageC, Rate = d.CombinedPumpRateC, Total = d.CombinedPumpTotalC, EngineLoad = d.EngineLoadAverageC, HorsePower = d.PumpHydraulicHorsePowerC },
                new GroupChannels { Group = "D", PressureMax = d.PressureMaxD, PressureAverage = d.PressureAverageD, Rate = d.CombinedPumpRateD, Total = d.CombinedPumpTotalD, EngineLoad = d.EngineLoadAverageD, HorsePower = d.PumpHydraulicHorsePowerD },
            };
        }

        /// <summary>
        /// Combines the connected enabled units, all of them and per group: maximum and average
        /// discharge pressure, summed rate, total and hydraulic horse power, average engine load.
        /// Collects the units' diagnostic and DM1 messages.
        /// </summary>
        public void UpdateMultiPumpData()
        {
            var connected = ActiveDevices.Where(x => x.DeviceData.Connected).ToList();
            foreach (var group in GetGroupChannels())
            {
                var data = connected.Where(x => group.Group == null || x.DeviceSettings.Group == group.Group).Select(x => x.DeviceData).ToList();
                var any = data.Count > 0;
                group.PressureMax.Value = any ? data.Max(x => x.PumpDischargePressure.Value) : 0;
                group.PressureAverage.Value = any ? data.Average(x => x.PumpDischargePressure.Value) : 0;
                group.Rate.Value = data.Sum(x => x.PumpRate.Value);
                group.Total.Value = data.Sum(x => x.PumpTotal.Value);
                group.EngineLoad.Value = any ? data.Average(x => x.EngineLoad.Value) : 0;
                group.HorsePower.Value = data.Sum(x => x.PumpHydraulicHorsePower.Value);
            }

            var devicesData = ActiveDevices.Select(x => x.DeviceData).ToList();
            var diagMessages = devicesData.SelectMany(x => x.EngineDiagMessages.Concat(x.TransmissionDiagMessages).Concat(x.PumpDiagMessages)
                .Concat(x.HydraulicDiagMessages).Concat(x.InterfaceDiagMessages).Concat(x.SystemDiagMessages).Concat(x.MPCDiagMessages)).ToList();
            if (!diagMessages.SequenceEqual(MultiPumpData.DevicesDiagnosticMessages))
                MultiPumpData.DevicesDiagnosticMessages = diagMessages;
            var dm1Messages = devicesData.SelectMany(x => x.EngineDM1Messages.Concat(x.TransmissionDM1Messages).Concat(x.PumpDM1Messages).Concat(x.HydraulicDM1Messages)).ToList();
            if (!dm1Messages.SequenceEqual(MultiPumpData.DevicesDM1Messages))
                MultiPumpData.DevicesDM1Messages = dm1Messages;

            MultiPumpData.DevicesDiagnosticMessagesNewMessage = devicesData.Any(x => x.EngineDiagMessagesNewMessage || x.TransmissionDiagMessagesNewMessage || x.PumpDiagMessagesNewMessage
                || x.HydraulicDiagMessagesNewMessage || x.InterfaceDiagMessagesNewMessage || x.SystemDiagMessagesNewMessage || x.MPCDiagMessagesNewMessage);
            MultiPumpData.DevicesDM1MessagesNewOrChanged = devicesData.Any(x => x.EngineDM1MessagesNewOrChanged || x.TransmissionDM1MessagesNewOrChanged
                || x.PumpDM1MessagesNewOrChanged || x.HydraulicDM1MessagesNewOrChanged);
        }

        /// <summary>
        /// Stores the group chosen in a control bar (1 or 2) of a window; Device.CanControlFromMPC reads it
        /// back, and the bar restores it when it is loaded. Other bar IDs are ignored.
        /// </summary>
        public void SelectedGroupChanged(int controlBarID, int windowIndex, string group)
        {
            WindowSettings windowSettings = Settings.GetWindowSettings(windowIndex);
            if (controlBarID == 1)
                windowSettings.SelectedGroup1 = group;
            else if (controlBarID == 2)
                windowSettings.SelectedGroup2 = group;
        }
    }
}
