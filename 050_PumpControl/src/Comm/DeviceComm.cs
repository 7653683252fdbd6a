using PumpControl.Models;
using static PumpControl.Commands.DeviceCommands;

namespace PumpControl.Comm
{
    /// <summary>
    /// Base of the links to a pump controller (Modbus TCP, serial, CAN). A link reports through
    /// DeviceConnectedOrSettingsLoaded once it has read the unit's settings.
    /// </summary>
    public abstract class DeviceComm
    {
        public delegate void DeviceCommSettingsLoadedEvent(object sender);
        public event DeviceCommSettingsLoadedEvent DeviceCommSettingsLoaded;

        private readonly Device device;

        protected DeviceComm(Device device)
        {
            this.device = device;
        }

        public abstract void Start();
        public abstract void Stop();
        public abstract void DeviceConnectedOrSettingsLoaded();
        public abstract void GetUnitUniqueID();
        public abstract void InitChannelSettings();
        public abstract void InitializeData();
        public abstract void SetOverpressureSetpoint(CommandModel commandModel);

        /// <summary>
        /// Sets the channel units, reads what the unit needs at start, then tells the device.
        /// </summary>
        protected void OnDeviceCommSettingsLoaded()
        {
            InitChannelSettings();
            InitializeData();
            DeviceCommSettingsLoaded?.Invoke(this);
        }

        /// <summary>
        /// Acknowledges the diagnostic messages: the new-message flags are cleared, the messages
        /// stay while the unit reports them.
        /// </summary>
        protected void ConfirmDiagnosticMessages()
        {
            device.DeviceData.EngineDiagMessagesNewMessage = false;
            device.DeviceData.TransmissionDiagMessagesNewMessage = false;
            device.DeviceData.PumpDiagMessagesNewMessage = false;
            device.DeviceData.HydraulicDiagMessagesNewMessage = false;
            device.DeviceData.InterfaceDiagMessagesNewMessage = false;
            device.DeviceData.SystemDiagMessagesNewMessage = false;
            device.DeviceData.MPCDiagMessagesNewMessage = false;
        }

        protected void ConfirmDM1Messages()
        {
            device.DeviceData.EngineDM1MessagesNewOrChanged = false;
            device.DeviceData.TransmissionDM1MessagesNewOrChanged = false;
            device.DeviceData.PumpDM1MessagesNewOrChanged = false;
            device.DeviceData.HydraulicDM1MessagesNewOrChanged = false;
        }
    }
}
