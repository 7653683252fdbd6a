using System.Diagnostics;
using NLog;
using PumpControl.Comm.GoesModbus;
using PumpControl.Models;
using norlenia;
using static PumpControl.Commands.DeviceCommands;

namespace PumpControl.Comm.Caltatra
{
    using Commands = PumpControl.Commands.DeviceCommands.Commands;

    /// <summary>
    /// Link to a Caltatra pump on the CAN bus (033 norlenia over a PCAN channel). The pump is
    /// named by its 5-character ID in DeviceSettings.PortName. Units share one CAN channel, the
    /// first of the list given by the multi-pump control.
    /// </summary>
    public class CaltatraCAN : DeviceComm
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private const int CONNECT_TIMEOUT = 15000;
        private const int EXCHANGE_PERIOD = 100;
        private const int MAX_CONNECTION_PROBES = 5;
        private const short GEAR_CONTROL_MAX = 9;

        private readonly Device device;
        private readonly LicenseData license;
        private readonly HandleCAN handleCAN;
        private CaltatraPump pump;
        private CancellationTokenSource cancelTokenSource;
        private bool isCancelledByUser = false;
        private int connectingFailedCnt = 0;
        private bool dataTimeout = false;

        private GoesModbusDM1Mess dM1Messages = new GoesModbusDM1Mess();
        private GoesMessUnits measurementUnits = new GoesMessUnits();

        public CaltatraCAN(Device device, LicenseData license, List<HandleCAN> handleCANs) : base(device)
        {
            this.device = device;
            this.license = license;

            handleCANs ??= new List<HandleCAN>();
            lock (handleCANs)
            {
                if (handleCANs.Count == 0)
                    handleCANs.Add(new HandleCAN());
                handleCAN = handleCANs[0];
            }
            device.HandleCAN = handleCAN;
            device.DeviceData.GearControlMax = GEAR_CONTROL_MAX;
        }

        public override void Start()
        {
            logger.Info(device.LogPrefix + "Start.");
            cancelTokenSource = new CancellationTokenSource();
            isCancelledByUser = false;
            Task.Run(() => StartAsync());
        }

        public override void Stop()
        {
            isCancelledByUser = true;
            cancelTokenSource?.Cancel();
            pump?.Stop();
        }

        public override void DeviceConnectedOrSettingsLoaded()
        {
            OnDeviceCommSettingsLoaded();
        }

        public override void InitializeData()
        {
        }

        /// <summary>
        /// The pump has no network address of its own, so its UID is made from the licence ID and
        /// the pump ID.
        /// </summary>
        public override void GetUnitUniqueID()
        {
            if (Helper.GetUID(license.CloudLicenseID, device.DeviceData.UnitName, out string uid))
                device.DeviceData.UnitUID = uid;
        }

        public override void SetOverpressureSetpoint(CommandModel commandModel)
        {
            if (pump == null) return;
            pump.CaltatraData.OverpressureSetpoint = (int)(float)commandModel.Value;
            pump.Send(0x17);
        }

        public override void InitChannelSettings()
        {
            device.DeviceData.EngineSpeedControl.SetUnit("%", GetUnitTranslation("%"));
            device.DeviceData.OverpressureSetPoint.SetUnit("psi", GetUnitTranslation("psi"));
            device.DeviceData.EngineSpeed.SetUnit("rpm", GetUnitTranslation("rpm"));
            device.DeviceData.EngineOilPressure.SetUnit("psi", GetUnitTranslation("psi"));
            device.DeviceData.EngineOilTemperature.SetUnit("°F", GetUnitTranslation("°F"));
            device.DeviceData.EngineCoolantTemperature.SetUnit("°F", GetUnitTranslation("°F"));
            device.DeviceData.EngineBatteryVoltage.SetUnit("V", GetUnitTranslation("V"));
            device.DeviceData.EngineFuelLevel.SetUnit("%", GetUnitTranslation("%"));
            device.DeviceData.TransmissionOilPressure.SetUnit("psi", GetUnitTranslation("psi"));
            device.DeviceData.TransmissionOilTemperature.SetUnit("°F", GetUnitTranslation("°F"));
            device.DeviceData.PumpPELubeOilPressure.SetUnit("psi", GetUnitTranslation("psi"));
            device.DeviceData.PumpPELubeOilTemperature.SetUnit("°F", GetUnitTranslation("°F"));
            device.DeviceData.PumpSuctionPressure.SetUnit("psi", GetUnitTranslation("psi"));
            device.DeviceData.PumpRate.SetUnit("bbl/min", GetUnitTranslation("bbl/min"));
            device.DeviceData.PumpTotal.SetUnit("bbl", GetUnitTranslation("bbl"));
            device.DeviceData.PumpDischargePressure.SetUnit("psi", GetUnitTranslation("psi"));
            device.DeviceData.PumpDischargePressurePrimary.SetUnit("psi", GetUnitTranslation("psi"));
            device.DeviceData.PumpDischargePressureBackup.SetUnit("psi", GetUnitTranslation("psi"));
            device.DeviceData.PumpHydraulicHorsePower.SetUnit("hhp", GetUnitTranslation("hhp"));
            device.DeviceData.PumpOverpressureSetpoint.SetUnit("psi", GetUnitTranslation("psi"));
            device.DeviceData.HydraulicFANSpeed.SetUnit("%", GetUnitTranslation("%"));
            device.DeviceData.WorkhoursEngineRunning.SetUnit("h", GetUnitTranslation("h"));
            device.DeviceData.WorkhoursTransmissionRunning.SetUnit("h", GetUnitTranslation("h"));
            device.DeviceData.WorkhoursPumpPERunning.SetUnit("h", GetUnitTranslation("h"));
            device.DeviceData.WorkhoursPumpFERunning.SetUnit("h", GetUnitTranslation("h"));
        }

        private string GetUnitTranslation(string unitOrigin)
        {
            return measurementUnits.GetUnitTranslation(unitOrigin, device.DeviceSettings.Language);
        }

        /// <summary>
        /// One session: take control of the pump, then exchange data until the pump goes silent
        /// or Stop is called. Like the TCP links, five failed sessions in a row end the retries.
        /// </summary>
        private async Task StartAsync()
        {
            var token = cancelTokenSource.Token;
            try
            {
                device.DeviceData.ErrorMessage = device.LogPrefix + "Connecting...";
                handleCAN.Start();

                dataTimeout = false;
                pump = new CaltatraPump(handleCAN, device.DeviceSettings.PortName);
                pump.DataTimeout += () => dataTimeout = true;

                using (var connectTimeout = CancellationTokenSource.CreateLinkedTokenSource(token))
                {
                    connectTimeout.CancelAfter(CONNECT_TIMEOUT);
                    if (!await pump.Connect(connectTimeout.Token))
                        throw new TimeoutException($"Pump '{device.DeviceSettings.PortName}' did not give control.");
                }

                connectingFailedCnt = 0;
                device.DeviceData.ConnectingFailed = false;
                device.DeviceData.UnitName = pump.CaltatraData.PumpId;
                device.DeviceData.Connected = true;
                device.DeviceData.IsActive = true;
                logger.Info(device.LogPrefix + "Connected.");
                GetUnitUniqueID();
                DeviceConnectedOrSettingsLoaded();

                while (!token.IsCancellationRequested && pump.Connected && !dataTimeout)
                {
                    while (device.DeviceCommands.GetCommandToWrite(out CommandModel command))
                        WriteCommand(command);

                    ParseData();
                    device.DeviceData.ReadOrWriteData = true;
                    await Helper.Delay(TimeSpan.FromMilliseconds(EXCHANGE_PERIOD), token);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, device.LogPrefix + "Connecting/reading error.");
                device.DeviceData.ErrorMessage = device.LogPrefix + "Connecting/reading error. " + Environment.NewLine + ex.Message;
            }
            finally
            {
                pump?.Stop();
                device.DeviceData.Connected = false;
                device.DeviceData.ReadOrWriteData = false;

                if (!isCancelledByUser)
                {
                    connectingFailedCnt++;
                    logger.Info($"{device.LogPrefix}Connecting fails: {connectingFailedCnt}.");
                    if (connectingFailedCnt >= MAX_CONNECTION_PROBES)
                    {
                        device.DeviceData.ConnectingFailed = true;
                        logger.Error(device.LogPrefix + "Reading proccess exited. Cannot connect to device.");
                    }
                    else
                    {
                        logger.Error(device.LogPrefix + "Reading proccess exited. Reconnecting.");
                        await Task.Delay(1000);
                        if (!isCancelledByUser)
                            Start();
                    }
                }
                else
                {
                    Debug.WriteLine(device.LogPrefix + "Reading proccess exited. Cancelled by user.");
                }
            }
        }

        /// <summary>
        /// Commands set the fields of the control frame 0x80, which is sent after each one; the
        /// overpressure set point goes in its own frame 0x17.
        /// </summary>
        private void WriteCommand(CommandModel command)
        {
            var data = pump.CaltatraData;
            var set = command.Mode == CommandModes.Set;
            switch (command.Command)
            {
                case Commands.StartEngine:
                    device.DeviceData.StartEngineIsPressed = set;
                    data.EngineStart = set;
                    data.RunControl = data.RunControl || set;
                    break;
                case Commands.StopEngine:
                    device.DeviceData.StopEngineIsPressed = set;
                    data.EngineStop = set;
                    if (set) data.RunControl = false;
                    break;
                case Commands.EStop:
                    data.EStop = command.Mode == CommandModes.Toggle ? !data.EStop : set;
                    break;
                case Commands.IstandNeutral:
                    data.InstantNeutralControl = set;
                    break;
                case Commands.LockupInhibit:
                    data.LockupInhibitControl = command.Mode == CommandModes.Toggle ? !data.LockupInhibitControl : set;
                    break;
                case Commands.ResetTotalizer:
                    data.ResetTotal = set;
                    break;
                case Commands.BrakeControl:
                    data.BrakeControl = command.Mode == CommandModes.Toggle ? !data.BrakeControl : set;
                    break;
                case Commands.NeutralControl:
                    data.NeutralControl = command.Mode == CommandModes.Toggle ? !data.NeutralControl : set;
                    break;
                case Commands.TransmissionResetShutdown:
                    data.ResetShutdown = set;
                    break;
                case Commands.EngineSpeed:
                case Commands.EngineSpeedUp:
                case Commands.EngineSpeedDown:
                    var speed = command.Command switch
                    {
                        Commands.EngineSpeedUp => data.ThrottleControl + (float)command.Value,
                        Commands.EngineSpeedDown => data.ThrottleControl - (float)command.Value,
                        _ => (float)command.Value,
                    };
                    data.ThrottleControl = (byte)Math.Round(Math.Min(100, Math.Max(0, speed)));
                    break;
                case Commands.GearUp:
                    if (data.GearControl < GEAR_CONTROL_MAX) data.GearControl++;
                    break;
                case Commands.GearDown:
                    if (data.GearControl > 0) data.GearControl--;
                    break;
                case Commands.SetGear:
                    data.GearControl = (byte)Math.Min(GEAR_CONTROL_MAX, Math.Max(0, Convert.ToInt32(command.Value)));
                    break;
                case Commands.OverpressureSetPoint:
                    SetOverpressureSetpoint(command);
                    return;
                case Commands.ConfirmDiagnosticMessages:
                    ConfirmDiagnosticMessages();
                    return;
                case Commands.ConfirmDM1Messages:
                    ConfirmDM1Messages();
                    data.AcknowledgeAlarm = true;
                    pump.Send(0x80);
                    data.AcknowledgeAlarm = false;
                    break;
                default:
                    // Taking control is done by the handshake; the other commands have nothing on
                    // this pump.
                    return;
            }
            pump.Send(0x80);
        }

        private void ParseData()
        {
            var data = pump.CaltatraData;
            var deviceData = device.DeviceData;

            deviceData.EngineSpeed.Value = data.EngineRPM;
            deviceData.EngineIsRunning = data.EngineRPM > 400;
            if (!deviceData.StartEngineIsPressed && !deviceData.StopEngineIsPressed)
                deviceData.EngineIsEnabled = deviceData.EngineIsRunning;
            deviceData.EngineSpeedControl.Value = data.ThrottleControl;
            deviceData.EngineOilPressure.Value = data.EngineOilPressure;
            deviceData.EngineOilTemperature.Value = data.EngineOilTemperature;
            deviceData.EngineCoolantTemperature.Value = data.EngineTemperature;
            deviceData.EngineBatteryVoltage.Value = data.BatteryVoltage;
            deviceData.EngineFuelLevel.Value = data.FuelLevel;
            deviceData.EngineError = data.EngineAlarmShutdown;

            deviceData.GearControl = data.GearControl;
            deviceData.TransmissionCurrentGearFeedback = (short)data.TransmissionGearFeedback;
            deviceData.TransmissionCurrentGearFeedbackActual = (short)data.TransmissionGearFeedback;
            deviceData.TransmissionIsGearNeutral = data.TransmissionGearFeedback == 0;
            deviceData.TransmissionOilPressure.Value = data.TransmissionOilPressure;
            deviceData.TransmissionOilTemperature.Value = data.TransmissionTemperature;
            deviceData.TransmissionLockup = data.TransmissionLockup ? (short)4 : (short)2;
            deviceData.LockupInhibit = data.LockupInhibitControl;
            deviceData.TransmissionLockupInhibitHighlight = data.LockupInhibitControl;
            deviceData.TransmissionError = data.TransmissionAlarmShutdown;

            deviceData.PumpDischargePressure.Value = data.DischargePressure;
            deviceData.PumpDischargePressurePrimary.Value = data.DischargePressure;
            deviceData.PumpDischargePressureBackup.Value = data.DischargePressure2;
            deviceData.PumpRateInt = data.DischargeRate;
            deviceData.PumpTotalInt = data.DischargeTotal;
            deviceData.PumpSuctionPressure.Value = data.SuctionPressure;
            deviceData.PumpPELubeOilPressure.Value = data.PumpOilPressure;
            deviceData.PumpPELubeOilTemperature.Value = data.PumpTemperature;
            deviceData.PumpHydraulicHorsePower.Value = data.Power;
            deviceData.PumpOverpressureSetpoint.Value = data.OverpressureSetpoint;
            deviceData.OverpressureSetPoint.Value = data.OverpressureSetpoint;
            deviceData.PumpError = data.PumpAlarmShutdown;
            deviceData.HydraulicFANSpeed.Value = data.FanSpeed;

            deviceData.OverpressureActive = data.OverpressureActive;
            deviceData.EStop = data.EStopFeedback;
            deviceData.InstandNeutral = data.InstantNeutralFeedback;

            deviceData.WorkhoursEngineRunning.Value = data.EngineWorkhours;
            deviceData.WorkhoursTransmissionRunning.Value = data.TransmissionWorkhours;
            deviceData.WorkhoursPumpPERunning.Value = data.PumpPEWorkhours;
            deviceData.WorkhoursPumpFERunning.Value = data.PumpFEWorkhours;

            SetDM1Messages(data.EngineSPN, data.EngineFMI, DiagMessageModel.MessageSources.Engine);
            SetDM1Messages(data.TransmissionSPN, data.TransmissionFMI, DiagMessageModel.MessageSources.Transmission);
        }

        /// <summary>
        /// Slots with SPN 0 are empty. A fault already listed keeps its object and timestamp.
        /// </summary>
        private void SetDM1Messages(int[] spns, int[] fmis, DiagMessageModel.MessageSources source)
        {
            var engine = source == DiagMessageModel.MessageSources.Engine;
            var previous = engine ? device.DeviceData.EngineDM1Messages : device.DeviceData.TransmissionDM1Messages;
            var messages = new List<DiagMessageModel>();
            for (int i = 0; i < spns.Length; i++)
            {
                var spn = (uint)spns[i];
                var fmi = (byte)fmis[i];
                if (spn == 0) continue;
                var index = previous.FindIndex(x => DiagMessageModel.DM1MessagesAreEqual(x, spn, fmi, 0));
                if (index != -1)
                    messages.Add(previous[index]);
                else
                    messages.Add(new DiagMessageModel(device, DateTime.Now, spn, fmi, 0, dM1Messages.GetMessage(spn.ToString(), fmi.ToString(), device.DeviceSettings.Language), source, DiagMessageModel.MessageType.DM1));
            }

            if (!Helper.CompareDm1Messages(previous, messages, out bool newOrChanged))
            {
                if (engine)
                {
                    device.DeviceData.EngineDM1Messages = messages;
                    if (newOrChanged) device.DeviceData.EngineDM1MessagesNewOrChanged = true;
                }
                else
                {
                    device.DeviceData.TransmissionDM1Messages = messages;
                    if (newOrChanged) device.DeviceData.TransmissionDM1MessagesNewOrChanged = true;
                }
            }
        }
    }
}
