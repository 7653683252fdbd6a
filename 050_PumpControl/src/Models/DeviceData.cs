using System.ComponentModel;

namespace PumpControl.Models
{
    /// <summary>
    /// Live data of one pump unit as its link reads it: channels (value with unit), states, display
    /// lines, raw register blocks and diagnostic messages. States notify on change only.
    /// </summary>
    public class DeviceData : INotifyPropertyChanged
    {
        private readonly string defaultName;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Until the unit reports its name, it is named after its address: the port (serial) or
        /// pump ID (CAN), else IP:port.
        /// </summary>
        public DeviceData(DeviceSettings deviceSettings)
        {
            switch (deviceSettings.CommType)
            {
                case DeviceSettings.CommTypes.BJSerial:
                case DeviceSettings.CommTypes.BJSerialMetric:
                case DeviceSettings.CommTypes.SAndSSerial:
                case DeviceSettings.CommTypes.SAndSSerialMetric:
                case DeviceSettings.CommTypes.CaltatraCAN:
                    defaultName = deviceSettings.PortName;
                    break;
                default:
                    defaultName = $"{deviceSettings.IP}:{deviceSettings.Port}";
                    break;
            }
        }

        #region Connection and control
        /// <summary>
        /// Commands other than TakeControl are accepted only while the unit is connected and has
        /// given control to this program (IsActive).
        /// </summary>
        public bool CanControl => Connected && IsActive;

        public string UnitName
        {
            get => _unitName;
            set { if (Set(ref _unitName, value)) OnPropertyChanged(nameof(UnitNameOrDefault)); }
        }
        private string _unitName = "";

        public string UnitNameOrDefault => string.IsNullOrWhiteSpace(UnitName) ? defaultName : UnitName;

        /// <summary>
        /// A change from stopped to running stamps EngineStartedTimeStamp; alarms gated by the
        /// running engine wait their on-delay from it.
        /// </summary>
        public bool EngineIsRunning
        {
            get => _engineIsRunning;
            set
            {
                if (value && !_engineIsRunning)
                    EngineStartedTimeStamp = DateTime.Now;
                Set(ref _engineIsRunning, value);
            }
        }
        private bool _engineIsRunning;

        public DateTime EngineStartedTimeStamp { get; set; }

        /// <summary>
        /// Configuration of an S&amp;S controller, read from it and edited before it is written back.
        /// </summary>
        public SAndSConfigs SAndSConfigs { get; set; }

        /// <summary>
        /// Rate and total as read from the unit; they feed the PumpRate and PumpTotal channels.
        /// </summary>
        public float PumpRateInt
        {
            get => PumpRate.Value;
            set => PumpRate.Value = value;
        }

        public float PumpTotalInt
        {
            get => PumpTotal.Value;
            set => PumpTotal.Value = value;
        }
        #endregion

        #region States
        public bool Connected { get => _connected; set => Set(ref _connected, value); }
        private bool _connected;
        public bool ReadOrWriteData { get => _readOrWriteData; set => Set(ref _readOrWriteData, value); }
        private bool _readOrWriteData;
        public bool ConnectingFailed { get => _connectingFailed; set => Set(ref _connectingFailed, value); }
        private bool _connectingFailed;
        public bool IsActive { get => _isActive; set => Set(ref _isActive, value); }
        private bool _isActive;
        public bool DeviceSettingsLoaded { get => _deviceSettingsLoaded; set => Set(ref _deviceSettingsLoaded, value); }
        private bool _deviceSettingsLoaded;
        public bool StartEngine { get => _startEngine; set => Set(ref _startEngine, value); }
        private bool _startEngine;
        public bool StopEngine { get => _stopEngine; set => Set(ref _stopEngine, value); }
        private bool _stopEngine;
        public bool InstandNeutral { get => _instandNeutral; set => Set(ref _instandNeutral, value); }
        private bool _instandNeutral;
        public bool LockupInhibit { get => _lockupInhibit; set => Set(ref _lockupInhibit, value); }
        private bool _lockupInhibit;
        public bool CalHighPressure { get => _calHighPressure; set => Set(ref _calHighPressure, value); }
        private bool _calHighPressure;
        public bool ResetTotalizer { get => _resetTotalizer; set => Set(ref _resetTotalizer, value); }
        private bool _resetTotalizer;
        public bool ITRToggle { get => _iTRToggle; set => Set(ref _iTRToggle, value); }
        private bool _iTRToggle;
        public bool EStop { get => _eStop; set => Set(ref _eStop, value); }
        private bool _eStop;
        public bool OverpressureActive { get => _overpressureActive; set => Set(ref _overpressureActive, value); }
        private bool _overpressureActive;
        public bool CPumpAvailable { get => _cPumpAvailable; set => Set(ref _cPumpAvailable, value); }
        private bool _cPumpAvailable;
        public bool ITRInstalled { get => _iTRInstalled; set => Set(ref _iTRInstalled, value); }
        private bool _iTRInstalled;
        public bool ITREnabled { get => _iTREnabled; set => Set(ref _iTREnabled, value); }
        private bool _iTREnabled;
        public bool EngineError { get => _engineError; set => Set(ref _engineError, value); }
        private bool _engineError;
        public bool EngineIsEnabled { get => _engineIsEnabled; set => Set(ref _engineIsEnabled, value); }
        private bool _engineIsEnabled;
        public bool StartEngineIsPressed { get => _startEngineIsPressed; set => Set(ref _startEngineIsPressed, value); }
        private bool _startEngineIsPressed;
        public bool StopEngineIsPressed { get => _stopEngineIsPressed; set => Set(ref _stopEngineIsPressed, value); }
        private bool _stopEngineIsPressed;
        public bool TransmissionError { get => _transmissionError; set => Set(ref _transmissionError, value); }
        private bool _transmissionError;
        public bool TransmissionIsGearNeutral { get => _transmissionIsGearNeutral; set => Set(ref _transmissionIsGearNeutral, value); }
        private bool _transmissionIsGearNeutral;
        public bool TransmissionLockupHighlight { get => _transmissionLockupHighlight; set => Set(ref _transmissionLockupHighlight, value); }
        private bool _transmissionLockupHighlight;
        public bool TransmissionLockupInhibitHighlight { get => _transmissionLockupInhibitHighlight; set => Set(ref _transmissionLockupInhibitHighlight, value); }
        private bool _transmissionLockupInhibitHighlight;
        public bool PumpError { get => _pumpError; set => Set(ref _pumpError, value); }
        private bool _pumpError;
        public bool HydraulicError { get => _hydraulicError; set => Set(ref _hydraulicError, value); }
        private bool _hydraulicError;
        public bool EngineDiagMessagesNewMessage { get => _engineDiagMessagesNewMessage; set => Set(ref _engineDiagMessagesNewMessage, value); }
        private bool _engineDiagMessagesNewMessage;
        public bool TransmissionDiagMessagesNewMessage { get => _transmissionDiagMessagesNewMessage; set => Set(ref _transmissionDiagMessagesNewMessage, value); }
        private bool _transmissionDiagMessagesNewMessage;
        public bool PumpDiagMessagesNewMessage { get => _pumpDiagMessagesNewMessage; set => Set(ref _pumpDiagMessagesNewMessage, value); }
        private bool _pumpDiagMessagesNewMessage;
        public bool HydraulicDiagMessagesNewMessage { get => _hydraulicDiagMessagesNewMessage; set => Set(ref _hydraulicDiagMessagesNewMessage, value); }
        private bool _hydraulicDiagMessagesNewMessage;
        public bool InterfaceDiagMessagesNewMessage { get => _interfaceDiagMessagesNewMessage; set => Set(ref _interfaceDiagMessagesNewMessage, value); }
        private bool _interfaceDiagMessagesNewMessage;
        public bool SystemDiagMessagesNewMessage { get => _systemDiagMessagesNewMessage; set => Set(ref _systemDiagMessagesNewMessage, value); }
        private bool _systemDiagMessagesNewMessage;
        public bool MPCDiagMessagesNewMessage { get => _mPCDiagMessagesNewMessage; set => Set(ref _mPCDiagMessagesNewMessage, value); }
        private bool _mPCDiagMessagesNewMessage;
        public bool EngineDM1MessagesNewOrChanged { get => _engineDM1MessagesNewOrChanged; set => Set(ref _engineDM1MessagesNewOrChanged, value); }
        private bool _engineDM1MessagesNewOrChanged;
        public bool TransmissionDM1MessagesNewOrChanged { get => _transmissionDM1MessagesNewOrChanged; set => Set(ref _transmissionDM1MessagesNewOrChanged, value); }
        private bool _transmissionDM1MessagesNewOrChanged;
        public bool PumpDM1MessagesNewOrChanged { get => _pumpDM1MessagesNewOrChanged; set => Set(ref _pumpDM1MessagesNewOrChanged, value); }
        private bool _pumpDM1MessagesNewOrChanged;
        public bool HydraulicDM1MessagesNewOrChanged { get => _hydraulicDM1MessagesNewOrChanged; set => Set(ref _hydraulicDM1MessagesNewOrChanged, value); }
        private bool _hydraulicDM1MessagesNewOrChanged;
        public bool ShowBJRemote { get => _showBJRemote; set => Set(ref _showBJRemote, value); }
        private bool _showBJRemote;
        public bool SetOrReadOverpressureInProgress { get => _setOrReadOverpressureInProgress; set => Set(ref _setOrReadOverpressureInProgress, value); }
        private bool _setOrReadOverpressureInProgress;
        public bool ShowSAndSSettings { get => _showSAndSSettings; set => Set(ref _showSAndSSettings, value); }
        private bool _showSAndSSettings;
        public bool WarmUpInd { get => _warmUpInd; set => Set(ref _warmUpInd, value); }
        private bool _warmUpInd;
        public bool ExportingToCloud { get => _exportingToCloud; set => Set(ref _exportingToCloud, value); }
        private bool _exportingToCloud;
        public string ErrorMessage { get => _errorMessage; set => Set(ref _errorMessage, value); }
        private string _errorMessage = "";
        public string UnitUID { get => _unitUID; set => Set(ref _unitUID, value); }
        private string _unitUID = "";
        public string ProductionNumber { get => _productionNumber; set => Set(ref _productionNumber, value); }
        private string _productionNumber = "";
        public string EngineModel { get => _engineModel; set => Set(ref _engineModel, value); }
        private string _engineModel = "";
        public string EngineSerialNumber { get => _engineSerialNumber; set => Set(ref _engineSerialNumber, value); }
        private string _engineSerialNumber = "";
        public string TransmissionModel { get => _transmissionModel; set => Set(ref _transmissionModel, value); }
        private string _transmissionModel = "";
        public string TransmissionSerialNumber { get => _transmissionSerialNumber; set => Set(ref _transmissionSerialNumber, value); }
        private string _transmissionSerialNumber = "";
        public string PumpModel { get => _pumpModel; set => Set(ref _pumpModel, value); }
        private string _pumpModel = "";
        public string PumpSerialNumber { get => _pumpSerialNumber; set => Set(ref _pumpSerialNumber, value); }
        private string _pumpSerialNumber = "";
        public string HydraulicModel { get => _hydraulicModel; set => Set(ref _hydraulicModel, value); }
        private string _hydraulicModel = "";
        public string HydraulicSerialNumber { get => _hydraulicSerialNumber; set => Set(ref _hydraulicSerialNumber, value); }
        private string _hydraulicSerialNumber = "";
        public string DisplayLine1 { get => _displayLine1; set => Set(ref _displayLine1, value); }
        private string _displayLine1 = "";
        public string DisplayLine2 { get => _displayLine2; set => Set(ref _displayLine2, value); }
        private string _displayLine2 = "";
        public string DisplayLine3 { get => _displayLine3; set => Set(ref _displayLine3, value); }
        private string _displayLine3 = "";
        public string DisplayLine4 { get => _displayLine4; set => Set(ref _displayLine4, value); }
        private string _displayLine4 = "";
        public ushort ProtocolNumber { get => _protocolNumber; set => Set(ref _protocolNumber, value); }
        private ushort _protocolNumber;
        public short GearControl { get => _gearControl; set => Set(ref _gearControl, value); }
        private short _gearControl;
        public short GearControlMax { get => _gearControlMax; set => Set(ref _gearControlMax, value); }
        private short _gearControlMax;
        public short TransmissionRequestedGear { get => _transmissionRequestedGear; set => Set(ref _transmissionRequestedGear, value); }
        private short _transmissionRequestedGear;
        public short TransmissionCurrentGearFeedback { get => _transmissionCurrentGearFeedback; set => Set(ref _transmissionCurrentGearFeedback, value); }
        private short _transmissionCurrentGearFeedback;
        public short TransmissionCurrentGearFeedbackSet { get => _transmissionCurrentGearFeedbackSet; set => Set(ref _transmissionCurrentGearFeedbackSet, value); }
        private short _transmissionCurrentGearFeedbackSet;
        public short TransmissionCurrentGearFeedbackActual { get => _transmissionCurrentGearFeedbackActual; set => Set(ref _transmissionCurrentGearFeedbackActual, value); }
        private short _transmissionCurrentGearFeedbackActual;
        public short TransmissionRequestedGearOutput { get => _transmissionRequestedGearOutput; set => Set(ref _transmissionRequestedGearOutput, value); }
        private short _transmissionRequestedGearOutput;
        public short TransmissionLockup { get => _transmissionLockup; set => Set(ref _transmissionLockup, value); }
        private short _transmissionLockup;
        public short HydraulicFANMode { get => _hydraulicFANMode; set => Set(ref _hydraulicFANMode, value); }
        private short _hydraulicFANMode;
        public short HydraulicAdditionalFAN1Mode { get => _hydraulicAdditionalFAN1Mode; set => Set(ref _hydraulicAdditionalFAN1Mode, value); }
        private short _hydraulicAdditionalFAN1Mode;
        public short HydraulicAdditionalFAN2Mode { get => _hydraulicAdditionalFAN2Mode; set => Set(ref _hydraulicAdditionalFAN2Mode, value); }
        private short _hydraulicAdditionalFAN2Mode;
        public short HydraulicCPumpMode { get => _hydraulicCPumpMode; set => Set(ref _hydraulicCPumpMode, value); }
        private short _hydraulicCPumpMode;
        public short NumberOfBJDiagMessages { get => _numberOfBJDiagMessages; set => Set(ref _numberOfBJDiagMessages, value); }
        private short _numberOfBJDiagMessages;
        public int ITRMode { get => _iTRMode; set => Set(ref _iTRMode, value); }
        private int _iTRMode;
        public int ITRCountdownToStartStop { get => _iTRCountdownToStartStop; set => Set(ref _iTRCountdownToStartStop, value); }
        private int _iTRCountdownToStartStop;
        public int SetOrReadOverpressureProgress { get => _setOrReadOverpressureProgress; set => Set(ref _setOrReadOverpressureProgress, value); }
        private int _setOrReadOverpressureProgress;
        public byte EngineCondition { get => _engineCondition; set => Set(ref _engineCondition, value); }
        private byte _engineCondition;
        public byte TransmissionCondition { get => _transmissionCondition; set => Set(ref _transmissionCondition, value); }
        private byte _transmissionCondition;
        public byte PumpCondition { get => _pumpCondition; set => Set(ref _pumpCondition, value); }
        private byte _pumpCondition;
        public byte HydraulicCondition { get => _hydraulicCondition; set => Set(ref _hydraulicCondition, value); }
        private byte _hydraulicCondition;
        #endregion

        #region Diagnostic messages
        public List<DiagMessageModel> EngineDiagMessages { get => _engineDiagMessages; set => Set(ref _engineDiagMessages, value); }
        private List<DiagMessageModel> _engineDiagMessages = new List<DiagMessageModel>();
        public List<DiagMessageModel> TransmissionDiagMessages { get => _transmissionDiagMessages; set => Set(ref _transmissionDiagMessages, value); }
        private List<DiagMessageModel> _transmissionDiagMessages = new List<DiagMessageModel>();
        public List<DiagMessageModel> PumpDiagMessages { get => _pumpDiagMessages; set => Set(ref _pumpDiagMessages, value); }
        private List<DiagMessageModel> _pumpDiagMessages = new List<DiagMessageModel>();
        public List<DiagMessageModel> HydraulicDiagMessages { get => _hydraulicDiagMessages; set => Set(ref _hydraulicDiagMessages, value); }
        private List<DiagMessageModel> _hydraulicDiagMessages = new List<DiagMessageModel>();
        public List<DiagMessageModel> InterfaceDiagMessages { get => _interfaceDiagMessages; set => Set(ref _interfaceDiagMessages, value); }
        private List<DiagMessageModel> _interfaceDiagMessages = new List<DiagMessageModel>();
        public List<DiagMessageModel> SystemDiagMessages { get => _systemDiagMessages; set => Set(ref _systemDiagMessages, value); }
        private List<DiagMessageModel> _systemDiagMessages = new List<DiagMessageModel>();
        public List<DiagMessageModel> MPCDiagMessages { get => _mPCDiagMessages; set => Set(ref _mPCDiagMessages, value); }
        private List<DiagMessageModel> _mPCDiagMessages = new List<DiagMessageModel>();
        public List<DiagMessageModel> EngineDM1Messages { get => _engineDM1Messages; set => Set(ref _engineDM1Messages, value); }
        private List<DiagMessageModel> _engineDM1Messages = new List<DiagMessageModel>();
        public List<DiagMessageModel> TransmissionDM1Messages { get => _transmissionDM1Messages; set => Set(ref _transmissionDM1Messages, value); }
        private List<DiagMessageModel> _transmissionDM1Messages = new List<DiagMessageModel>();
        public List<DiagMessageModel> PumpDM1Messages { get => _pumpDM1Messages; set => Set(ref _pumpDM1Messages, value); }
        private List<DiagMessageModel> _pumpDM1Messages = new List<DiagMessageModel>();
        public List<DiagMessageModel> HydraulicDM1Messages { get => _hydraulicDM1Messages; set => Set(ref _hydraulicDM1Messages, value); }
        private List<DiagMessageModel> _hydraulicDM1Messages = new List<DiagMessageModel>();

        /// <summary>
        /// Diagnostic registers last read, compared with the next read to find new messages.
        /// </summary>
        public ushort[] EngineMessagesArray { get; set; }
        public ushort[] TransmissionMessagesArray { get; set; }
        public ushort[] PumpMessagesArray { get; set; }
        public ushort[] HydraulicMessagesArray { get; set; }
        public ushort[] InterfaceMessagesArray { get; set; }
        public ushort[] SystemMessagesArray { get; set; }
        #endregion

        #region Raw data
        public Memory<ushort> ControlRawDataArray { get; set; }
        public Memory<ushort> EngineRawDataArray { get; set; }
        public Memory<ushort> TransmissionRawDataArray { get; set; }
        public Memory<ushort> PumpRawDataArray { get; set; }
        public Memory<ushort> HydraulicRawDataArray { get; set; }
        public Memory<ushort> UnitsRawDataArray { get; set; }
        public Memory<ushort> DiagRawDataArray1 { get; set; }
        public Memory<ushort> DiagRawDataArray2 { get; set; }
        public Memory<ushort> InfoRawDataArray1 { get; set; }
        public Memory<ushort> InfoRawDataArray2 { get; set; }
        public Memory<ushort> InfoRawDataArray3 { get; set; }
        public Memory<ushort> InfoRawDataArray4 { get; set; }
        public Memory<ushort> InfoRawDataArray5 { get; set; }
        public Memory<ushort> RawDataArray0 { get; set; }
        public Memory<ushort> RawDataArray1 { get; set; }
        public Memory<ushort> RawDataArray2 { get; set; }
        public Memory<byte> RawDataArray3 { get; set; }
        public Memory<byte> RawDataArray4 { get; set; }
        #endregion

        #region Channels
        public ChannelModel CPumpSpeedControl { get; } = new ChannelModel();
        public ChannelModel EngineSpeedControl { get; } = new ChannelModel();
        public ChannelModel OverpressureSetPoint { get; } = new ChannelModel();
        public ChannelModel ITRBatteryVoltageSystem { get; } = new ChannelModel();
        public ChannelModel ITRBatteryVoltageStarter { get; } = new ChannelModel();
        public ChannelModel ExternalSensor1 { get; } = new ChannelModel();
        public ChannelModel ExternalSensor2 { get; } = new ChannelModel();
        public ChannelModel ExternalSensor3 { get; } = new ChannelModel();
        public ChannelModel ExternalSensor4 { get; } = new ChannelModel();
        public ChannelModel WorkhoursIgnition { get; } = new ChannelModel();
        public ChannelModel WorkhoursEngineRunning { get; } = new ChannelModel();
        public ChannelModel WorkhoursEngineIdle { get; } = new ChannelModel();
        public ChannelModel WorkhoursEngineITR { get; } = new ChannelModel();
        public ChannelModel WorkhoursTransmissionRunning { get; } = new ChannelModel();
        public ChannelModel WorkhoursTransmissionInGear { get; } = new ChannelModel();
        public ChannelModel WorkhoursPumpRunning { get; } = new ChannelModel();
        public ChannelModel WorkhoursPumpPERunning { get; } = new ChannelModel();
        public ChannelModel WorkhoursPumpFERunning { get; } = new ChannelModel();
        public ChannelModel WorkhoursReserve { get; } = new ChannelModel();
        public ChannelModel EngineSpeed { get; } = new ChannelModel();
        public ChannelModel EngineSpeedSetpoint { get; } = new ChannelModel();
        public ChannelModel EngineSpeedSetpointRpm { get; } = new ChannelModel();
        public ChannelModel EngineSpeedSetpointOutput { get; } = new ChannelModel();
        public ChannelModel EngineTorque { get; } = new ChannelModel();
        public ChannelModel EngineLoad { get; } = new ChannelModel();
        public ChannelModel EngineOilPressure { get; } = new ChannelModel();
        public ChannelModel EngineOilTemperature { get; } = new ChannelModel();
        public ChannelModel EngineOilQuality { get; } = new ChannelModel();
        public ChannelModel EngineCrankasePressure { get; } = new ChannelModel();
        public ChannelModel EngineCoolantPressure { get; } = new ChannelModel();
        public ChannelModel EngineCoolantTemperature { get; } = new ChannelModel();
        public ChannelModel EngineIntercoolerPressure { get; } = new ChannelModel();
        public ChannelModel EngineIntercoolerTemperature { get; } = new ChannelModel();
        public ChannelModel EngineChargeAirPressure { get; } = new ChannelModel();
        public ChannelModel EngineChargeAirTemperature { get; } = new ChannelModel();
        public ChannelModel EngineFuelPressure { get; } = new ChannelModel();
        public ChannelModel EngineFuelTemperature { get; } = new ChannelModel();
        public ChannelModel EngineFuelLevel { get; } = new ChannelModel();
        public ChannelModel EngineFuelRate { get; } = new ChannelModel();
        public ChannelModel EngineTotalFuelUsed { get; } = new ChannelModel();
        public ChannelModel EngineBatteryVoltage { get; } = new ChannelModel();
        public ChannelModel EngineTotalHoursOfOperation { get; } = new ChannelModel();
        public ChannelModel TransmissionOilPressure { get; } = new ChannelModel();
        public ChannelModel TransmissionOilTemperature { get; } = new ChannelModel();
        public ChannelModel TransmissionOilTemperatureTorqueConverter { get; } = new ChannelModel();
        public ChannelModel TransmissionOilQuality { get; } = new ChannelModel();
        public ChannelModel TransmissionInputSpeed { get; } = new ChannelModel();
        public ChannelModel TransmissionOutputSpeed { get; } = new ChannelModel();
        public ChannelModel TransmissionRatio { get; } = new ChannelModel();
        public ChannelModel TransmissionTotalHoursOfOperation { get; } = new ChannelModel();
        public ChannelModel PumpPELubeOilPressure { get; } = new ChannelModel();
        public ChannelModel PumpPELubeOilTemperature { get; } = new ChannelModel();
        public ChannelModel PumpPELubeOilQuality { get; } = new ChannelModel();
        public ChannelModel PumpFEOilPressure { get; } = new ChannelModel();
        public ChannelModel PumpFEOilTemperature { get; } = new ChannelModel();
        public ChannelModel PumpSuctionPressure { get; } = new ChannelModel();
        public ChannelModel PumpSpeed { get; } = new ChannelModel();
        public ChannelModel PumpRate { get; } = new ChannelModel();
        public ChannelModel PumpTotal { get; } = new ChannelModel();
        public ChannelModel PumpDischargePressure { get; } = new ChannelModel();
        public ChannelModel PumpDischargePressurePrimary { get; } = new ChannelModel();
        public ChannelModel PumpDischargePressureBackup { get; } = new ChannelModel();
        public ChannelModel PumpHydraulicHorsePower { get; } = new ChannelModel();
        public ChannelModel PumpOverpressureSetpoint { get; } = new ChannelModel();
        public ChannelModel PumpTotalHoursOfOperation { get; } = new ChannelModel();
        public ChannelModel PumpRodLoad { get; } = new ChannelModel();
        public ChannelModel PumpRodLoadPercent { get; } = new ChannelModel();
        public ChannelModel PumpPEGearboxPressure { get; } = new ChannelModel();
        public ChannelModel HydraulicFANSpeed { get; } = new ChannelModel();
        public ChannelModel HydraulicFANChargePressure { get; } = new ChannelModel();
        public ChannelModel HydraulicFANWorkPressure { get; } = new ChannelModel();
        public ChannelModel HydraulicFANSpeedSetpoint { get; } = new ChannelModel();
        public ChannelModel HydraulicFANSpeedSetpoinOutput { get; } = new ChannelModel();
        public ChannelModel HydraulicCPumpSpeed { get; } = new ChannelModel();
        public ChannelModel HydraulicCPumpChargePressure { get; } = new ChannelModel();
        public ChannelModel HydraulicCPumpWorkPressure { get; } = new ChannelModel();
        public ChannelModel HydraulicCPumpSpeedSetpoint { get; } = new ChannelModel();
        public ChannelModel HydraulicCPumpSpeedSetpointOutput { get; } = new ChannelModel();
        public ChannelModel HydraulicValveBlockWorkPressure { get; } = new ChannelModel();
        public ChannelModel HydraulicOilTemperature { get; } = new ChannelModel();
        public ChannelModel HydraulicOilQuality { get; } = new ChannelModel();
        public ChannelModel HydraulicTotalHoursOfOperation { get; } = new ChannelModel();
        #endregion

        private bool Set<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            OnPropertyChanged(propertyName);
            if (propertyName == nameof(Connected) || propertyName == nameof(IsActive))
                OnPropertyChanged(nameof(CanControl));
            return true;
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
