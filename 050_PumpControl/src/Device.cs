/*
 * Represents one pump. The constructor copies the shared language into the pump's settings, builds
 * the command and data objects, and picks one DeviceComm transport from CommType. That transport
 * raises DeviceCommSettingsLoaded. On the first such event the device marks its data as loaded,
 * raises its own DeviceSettingsLoaded, and only then creates the MPC diagnostic messages and
 * Alarms that depend on the loaded unit name. Start and Stop pass through to the transport.
 * CanControlFromMPC decides whether a multi-pump control bar in a given window may drive this
 * pump.
 */
using PumpControl.Comm;
using PumpControl.Comm.BJ;
using PumpControl.Comm.Dragon;
using PumpControl.Comm.GoesModbus;
using PumpControl.Comm.Caltatra;
using PumpControl.Comm.SAndS;
using PumpControl.Commands;
using PumpControl.Models;
using norlenia;

namespace PumpControl
{
    public class Device
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Built from the settings in the constructor. The settings-loaded handler reads and sets
        /// its DeviceSettingsLoaded flag and unit name, and the diagnostic handlers write its MPC
        /// message fields.
        /// </summary>
        public DeviceData DeviceData { get; private set; }
        internal Alarms Alarms { get; set; }
        public HandleCAN HandleCAN { get; set; }
        public event DeviceSettingsLoadedEvent DeviceSettingsLoaded;

        /// <summary>
        /// Holds the unit name from construction time so the settings-loaded handler can tell
        /// whether loading renamed the unit.
        /// </summary>
        private string previousUnitNameOrDefault = "";

        public string LogPrefix { get; set; } = "unknown";

        /// <summary>
        /// Communication to pump: Modbus, serial, CAN...
        /// </summary>
        private DeviceComm deviceComm = null;

        public DeviceSettings DeviceSettings { get; private set; } = null;

        /// <summary>
        /// Commands sent to the pump
        /// </summary>
        public DeviceCommands DeviceCommands { get; private set; } = null;

        public MultiPumpSettings MultiPumpSettings { get; private set; } = null;
        internal MPCDiagnosticMessages MPCDiagnosticMessages { get; set; } = null; // mpcDM

        /// <summary>
        /// The language in deviceSettings is overwritten from multiPumpSettings before anything
        /// else reads it. If CommType matches none of the branches, deviceComm stays null and no
        /// settings-loaded handler is attached, so DeviceSettingsLoaded never fires and Alarms
        /// stays null.
        /// </summary>
        public Device(DeviceSettings deviceSettings, MultiPumpSettings multiPumpSettings, LicenseData license, List<HandleCAN> handleCANs = null)
        {
            this.DeviceSettings = deviceSettings;
            this.DeviceSettings.Language = multiPumpSettings.Language;
            this.MultiPumpSettings = multiPumpSettings;

            this.DeviceCommands = new DeviceCommands(this);

            DeviceData = new DeviceData(deviceSettings);

            // The simulator and the GOES pump share one Modbus TCP class, and each serial family
            // uses the same class for its metric and non-metric variant.
            if (this.DeviceSettings.CommType == DeviceSettings.CommTypes.ModbusTCPSimulator || this.DeviceSettings.CommType == DeviceSettings.CommTypes.GOESModbusTCP)
            {
                deviceComm = new PumpControl.Comm.GoesModbus.GoesModbusTCP(this, license);
            }
            else if (this.DeviceSettings.CommType == DeviceSettings.CommTypes.BJSerial || this.DeviceSettings.CommType == DeviceSettings.CommTypes.BJSerialMetric)
            {
                deviceComm = new PumpControl.Comm.BJ.BJSerial(this);
            }
            else if (this.DeviceSettings.CommType == DeviceSettings.CommTypes.SAndSSerial || this.DeviceSettings.CommType == DeviceSettings.CommTypes.SAndSSerialMetric)
            {
                deviceComm = new PumpControl.Comm.SAndS.SAndSSerial(this, license);
            }
            else if (this.DeviceSettings.CommType == DeviceSettings.CommTypes.CaltatraCAN)
            {
                // Only the CAN transport receives the shared handleCANs list, which may be null
                // when the caller passes none.
                deviceComm = new PumpControl.Comm.Caltatra.CaltatraCAN(this, license, handleCANs);
            }
            else if (this.DeviceSettings.CommType == DeviceSettings.CommTypes.DragonModbusTCP)
            {
                deviceComm = new PumpControl.Comm.Dragon.DragonModbusTCP(this);
            }

            if (deviceComm != null)
                deviceComm.DeviceCommSettingsLoaded += DeviceComm_DeviceCommSettingsLoaded;

            // Built from the name known before the pump's own settings are read. Example: the name
            // is "A" here and "B" after loading, so the prefix becomes "#A B: " in the handler
            // below.
            this.LogPrefix = "#" + DeviceData.UnitNameOrDefault + ": ";
            this.previousUnitNameOrDefault = DeviceData.UnitNameOrDefault;
        }

        /// <summary>
        /// Subscribed only once the settings are loaded. It rebuilds the displayed list from the
        /// active messages, using "en-US" when no multi-pump settings exist.
        /// </summary>
        private void MPCDiagnosticMessages_DiagnosticMessagesChanged(object sender) // mpcDM
        {

            var language = this.MultiPumpSettings != null ? this.MultiPumpSettings.Language : "en-US";
            this.DeviceData.MPCDiagMessages = this.MPCDiagnosticMessages.GetMessages(language);
        }
        private void MPCDiagnosticMessages_DiagnosticMessagesNewOrChanged(object sender) // mpcDM
        {
            // Set on every new or changed active message; nothing in this class clears it.
            this.DeviceData.MPCDiagMessagesNewMessage = true;
        }

        public void Start()
        {
            deviceComm.Start();
        }

        /// <summary>
        /// The DeviceSettingsLoaded flag makes the body run only once, even if the transport raises
        /// the event again.
        /// </summary>
        private void DeviceComm_DeviceCommSettingsLoaded(object sender)
        {
            if (!this.DeviceData.DeviceSettingsLoaded)
            {
                if (this.previousUnitNameOrDefault != this.DeviceData.UnitNameOrDefault)
                    this.LogPrefix = $"#{this.previousUnitNameOrDefault} {this.DeviceData.UnitNameOrDefault}: ";

                DeviceData.DeviceSettingsLoaded = true;
                // Subscribers run before MPCDiagnosticMessages and Alarms are created below, so
                // during the first load they still find both null.
                DeviceSettingsLoaded?.Invoke(this);



                // The unit name after loading becomes the source name of every MPC message.
                this.MPCDiagnosticMessages = new MPCDiagnosticMessages(this.MultiPumpSettings, this.DeviceData.UnitNameOrDefault); // mpcDM
                MPCDiagnosticMessages.DiagnosticMessagesChanged += MPCDiagnosticMessages_DiagnosticMessagesChanged; // mpcDM
                MPCDiagnosticMessages.DiagnosticMessagesNewOrChanged += MPCDiagnosticMessages_DiagnosticMessagesNewOrChanged; // mpcDM




                // Alarms is given the diagnostic messages so it can activate and clear the alarm
                // codes that the diagnostic messages added from the same AlarmsSettings.
                this.Alarms = new Alarms(this.MultiPumpSettings.AlarmsSettings, this, this.MPCDiagnosticMessages);
            }
        }

        public delegate void DeviceSettingsLoadedEvent(object sender);

        public void Stop()
        {
            // Stop does nothing when no transport was chosen.
            if (deviceComm != null)
            {
                deviceComm.Stop();
            }
        }

        /// <summary>
        /// Returns true only when the pump has a group other than "-", that group is among the
        /// selected groups of the requested bar in that window, and that bar is visible. Any bar ID
        /// other than 1 or 2 gives false.
        /// </summary>
        public bool CanControlFromMPC(int mpcControlBarID, int windowIndex)
        {
            if (this.DeviceSettings.Group == null)
                return false;

            if (mpcControlBarID == 1)
            {
                if (this.MultiPumpSettings.GetWindowSettings(windowIndex).SelectedGroup1.Contains(this.DeviceSettings.Group) && this.DeviceSettings.Group != "-" && this.MultiPumpSettings.MultiControlBar1Visible)
                    return true;
            }

            if (mpcControlBarID == 2)
            {
                if (this.MultiPumpSettings.GetWindowSettings(windowIndex).SelectedGroup2.Contains(this.DeviceSettings.Group) && this.DeviceSettings.Group != "-" && this.MultiPumpSettings.MultiControlBar2Visible)
                    return true;
            }

            return false;
        }
    }
}
