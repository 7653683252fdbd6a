using System.IO.Ports;
using NLog;
using PumpControl.Comm.GoesModbus;
using PumpControl.Models;
using static PumpControl.Commands.DeviceCommands;

namespace PumpControl.Comm.SAndS
{
    using Commands = PumpControl.Commands.DeviceCommands.Commands;

    /// <summary>
    /// Link to an S&amp;S pump controller over RS-232. Frames are ASCII lines ending in CR LF:
    /// "R" + block id (2 hex digits) asks for a block, the controller answers "D" + id + the block
    /// as hex; "W" + id + hex writes a block, answered "A" + id; "K" + key (2 hex digits) presses a
    /// control key. Block 00 holds the live data, blocks 01 to 0D the configuration of
    /// SAndSConfigs. The metric type shows pressures in bar and temperatures in °C.
    /// </summary>
    public class SAndSSerial : DeviceComm
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private const int POLL_PERIOD = 300;
        private const int DATA_TIMEOUT = 3000;

        public const byte BLOCK_LIVE_DATA = 0x00;
        public const byte BLOCK_MAIN_CONFIG = 0x01;
        public const byte BLOCK_TRIP_CONDITIONS = 0x0D;

        /// <summary>
        /// Keys of the controller's panel.
        /// </summary>
        public enum Keys : byte
        {
            Start = 0x01,
            Stop = 0x02,
            ThrottleUp = 0x03,
            ThrottleDown = 0x04,
            GearUp = 0x05,
            GearDown = 0x06,
            Neutral = 0x07,
            EStop = 0x08,
            ResetTotal = 0x09,
            ResetTrip = 0x0A
        }

        /// <summary>
        /// Layout of the live data block: little-endian floats from offset 0, then the gear
        /// (int16), the lockup state and a status byte.
        /// </summary>
        public const int LIVE_DATA_LENGTH = 60;
        public const int STATUS_ESTOP_BIT = 0;
        public const int STATUS_OVERPRESSURE_BIT = 1;
        public const int STATUS_TRIP_BIT = 2;

        private readonly Device device;
        private readonly LicenseData license;
        private readonly SAndSConfigs configs;
        private SerialPort serialPort;
        private CancellationTokenSource cancelTokenSource;
        private DateTime lastDataTime;
        private bool settingsLoaded = false;

        private GoesMessUnits measurementUnits = new GoesMessUnits();

        public SAndSSerial(Device device, LicenseData license) : base(device)
        {
            this.device = device;
            this.license = license;
            configs = new SAndSConfigs(device.DeviceSettings.CommType);
            device.DeviceData.SAndSConfigs = configs;
        }

        private bool Metric => device.DeviceSettings.CommType == DeviceSettings.CommTypes.SAndSSerialMetric;

        public override void Start()
        {
            logger.Info(device.LogPrefix + "Start.");
            device.DeviceData.Connected = false;
            device.DeviceData.ReadOrWriteData = false;
            device.DeviceData.ConnectingFailed = false;

            try
            {
                device.DeviceData.ErrorMessage = device.LogPrefix + "Opening port...";
                serialPort = new SerialPort(device.DeviceSettings.PortName, device.DeviceSettings.Baudrate, device.DeviceSettings.Parity, device.DeviceSettings.DataBits, device.DeviceSettings.StopBits)
                {
                    NewLine = "\r\n",
                    ReadTimeout = DATA_TIMEOUT
                };
                serialPort.Open();
                serialPort.DiscardInBuffer();
                device.DeviceData.Connected = true;
                device.DeviceData.ErrorMessage = device.LogPrefix + "Waiting for data...";
            }
            catch (Exception e)
            {
                logger.Error(e, device.LogPrefix + "Opening port error.");
                device.DeviceData.ErrorMessage = device.LogPrefix + "Opening port error. " + Environment.NewLine + e.Message;
                device.DeviceData.ConnectingFailed = true;
                Stop();
                return;
            }

            cancelTokenSource = new CancellationTokenSource();
            var token = cancelTokenSource.Token;
            Task.Run(() => ReadLoop(token));
            Task.Run(() => PollLoop(token));
        }

        public override void Stop()
        {
            cancelTokenSource?.Cancel();
            serialPort?.Dispose();
            device.DeviceData.Connected = false;
        }

        public override void DeviceConnectedOrSettingsLoaded()
        {
            OnDeviceCommSettingsLoaded();
            device.DeviceData.IsActive = true;
        }

        /// <summary>
        /// Asks for the whole configuration; the answers fill SAndSConfigs.
        /// </summary>
        public override void InitializeData()
        {
            for (byte block = BLOCK_MAIN_CONFIG; block <= BLOCK_TRIP_CONDITIONS; block++)
                Send("R" + block.ToString("X2"));
        }

        public override void GetUnitUniqueID()
        {
            if (Helper.GetUID(license.CloudLicenseID, device.DeviceData.UnitName, out string uid))
                device.DeviceData.UnitUID = uid;
        }

        public override void SetOverpressureSetpoint(CommandModel commandModel)
        {
            configs.MainConfig.OverpressureSetpoint = (ushort)(float)commandModel.Value;
            WriteBlock(BLOCK_MAIN_CONFIG, configs.MainConfig.configArray);
            Send("R" + BLOCK_MAIN_CONFIG.ToString("X2"));
        }

        public override void InitChannelSettings()
        {
            var pressure = Metric ? "bar" : "psi";
            var temperature = Metric ? "°C" : "°F";
            device.DeviceData.EngineSpeedControl.SetUnitAndTimeout("%", GetUnitTranslation("%"));
            device.DeviceData.OverpressureSetPoint.SetUnit(pressure, GetUnitTranslation(pressure));
            device.DeviceData.EngineSpeed.SetUnitAndTimeout("rpm", GetUnitTranslation("rpm"));
            device.DeviceData.EngineOilPressure.SetUnitAndTimeout(pressure, GetUnitTranslation(pressure));
            device.DeviceData.EngineCoolantTemperature.SetUnitAndTimeout(temperature, GetUnitTranslation(temperature));
            device.DeviceData.EngineBatteryVoltage.SetUnitAndTimeout("V", GetUnitTranslation("V"));
            device.DeviceData.TransmissionOilPressure.SetUnitAndTimeout(pressure, GetUnitTranslation(pressure));
            device.DeviceData.TransmissionOilTemperature.SetUnitAndTimeout(temperature, GetUnitTranslation(temperature));
            device.DeviceData.PumpPELubeOilPressure.SetUnitAndTimeout(pressure, GetUnitTranslation(pressure));
            device.DeviceData.PumpPELubeOilTemperature.SetUnitAndTimeout(temperature, GetUnitTranslation(temperature));
            device.DeviceData.PumpSuctionPressure.SetUnitAndTimeout(pressure, GetUnitTranslation(pressure));
            device.DeviceData.PumpDischargePressure.SetUnitAndTimeout(pressure, GetUnitTranslation(pressure));
            device.DeviceData.PumpDischargePressurePrimary.SetUnitAndTimeout(pressure, GetUnitTranslation(pressure));
            device.DeviceData.PumpRate.SetUnitAndTimeout(Metric ? "m³/min" : "bbl/min", GetUnitTranslation(Metric ? "m³/min" : "bbl/min"));
            device.DeviceData.PumpTotal.SetUnitAndTimeout(Metric ? "m³" : "bbl", GetUnitTranslation(Metric ? "m³" : "bbl"));
            device.DeviceData.PumpHydraulicHorsePower.SetUnitAndTimeout("hhp", GetUnitTranslation("hhp"));
            device.DeviceData.PumpOverpressureSetpoint.SetUnit(pressure, GetUnitTranslation(pressure));
        }

        private string GetUnitTranslation(string unitOrigin)
        {
            return measurementUnits.GetUnitTranslation(unitOrigin, device.DeviceSettings.Language);
        }

        private async Task PollLoop(CancellationToken token)
        {
            lastDataTime = DateTime.Now;
            while (!token.IsCancellationRequested)
            {
                while (device.DeviceCommands.GetCommandToWrite(out CommandModel command))
                    WriteCommand(command);

                Send("R" + BLOCK_LIVE_DATA.ToString("X2"));
                if ((DateTime.Now - lastDataTime).TotalMilliseconds > DATA_TIMEOUT)
                    device.DeviceData.ReadOrWriteData = false;
                await Helper.Delay(TimeSpan.FromMilliseconds(POLL_PERIOD), token);
            }
        }

        private void ReadLoop(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    var line = serialPort.ReadLine().Trim();
                    if (line.Length >= 3 && line[0] == 'D')
                        ParseBlock(Convert.ToByte(line.Substring(1, 2), 16), Helper.StringToByteArray(line.Substring(3)));
                }
                catch (TimeoutException)
                {
                }
                catch (Exception e)
                {
                    if (!token.IsCancellationRequested)
                        logger.Error(e, device.LogPrefix + "Reading error.");
                    return;
                }
            }
        }

        private void ParseBlock(byte block, byte[] data)
        {
            lastDataTime = DateTime.Now;
            device.DeviceData.ReadOrWriteData = true;

            if (block == BLOCK_LIVE_DATA && data.Length >= LIVE_DATA_LENGTH)
            {
                var d = device.DeviceData;
                d.EngineSpeed.Value = Helper.ParseValue(data, Helper.DataTypes.t_float, 0);
                d.EngineOilPressure.Value = Pressure(Helper.ParseValue(data, Helper.DataTypes.t_float, 4));
                d.EngineCoolantTemperature.Value = Temperature(Helper.ParseValue(data, Helper.DataTypes.t_float, 8));
                d.TransmissionOilPressure.Value = Pressure(Helper.ParseValue(data, Helper.DataTypes.t_float, 12));
                d.TransmissionOilTemperature.Value = Temperature(Helper.ParseValue(data, Helper.DataTypes.t_float, 16));
                d.PumpPELubeOilPressure.Value = Pressure(Helper.ParseValue(data, Helper.DataTypes.t_float, 20));
                d.PumpPELubeOilTemperature.Value = Temperature(Helper.ParseValue(data, Helper.DataTypes.t_float, 24));
                d.PumpSuctionPressure.Value = Pressure(Helper.ParseValue(data, Helper.DataTypes.t_float, 28));
                d.PumpDischargePressure.Value = Pressure(Helper.ParseValue(data, Helper.DataTypes.t_float, 32));
                d.PumpDischargePressurePrimary.Value = d.PumpDischargePressure.Value;
                d.PumpRateInt = Metric ? Helper.BblToCubic(Helper.ParseValue(data, Helper.DataTypes.t_float, 36)) : Helper.ParseValue(data, Helper.DataTypes.t_float, 36);
                d.PumpTotalInt = Metric ? Helper.BblToCubic(Helper.ParseValue(data, Helper.DataTypes.t_float, 40)) : Helper.ParseValue(data, Helper.DataTypes.t_float, 40);
                d.PumpHydraulicHorsePower.Value = Helper.ParseValue(data, Helper.DataTypes.t_float, 44);
                d.EngineBatteryVoltage.Value = Helper.ParseValue(data, Helper.DataTypes.t_float, 48);
                d.EngineSpeedControl.Value = Helper.ParseValue(data, Helper.DataTypes.t_float, 52);
                d.GearControl = (short)Helper.ParseValue(data, Helper.DataTypes.int16, 56);
                d.TransmissionCurrentGearFeedback = d.GearControl;
                d.TransmissionCurrentGearFeedbackActual = d.GearControl;
                d.TransmissionIsGearNeutral = d.GearControl == 0;
                d.TransmissionLockup = (short)Helper.ParseValue(data, Helper.DataTypes.t_byte, 58);
                d.EStop = Helper.ParseValue(data, Helper.DataTypes.bit, 59, STATUS_ESTOP_BIT) == 1;
                d.OverpressureActive = Helper.ParseValue(data, Helper.DataTypes.bit, 59, STATUS_OVERPRESSURE_BIT) == 1;
                d.PumpError = Helper.ParseValue(data, Helper.DataTypes.bit, 59, STATUS_TRIP_BIT) == 1;
                d.EngineIsRunning = d.EngineSpeed.Value > 400;
                if (!d.StartEngineIsPressed && !d.StopEngineIsPressed)
                    d.EngineIsEnabled = d.EngineIsRunning;

                if (!settingsLoaded)
                {
                    settingsLoaded = true;
                    d.UnitName = device.DeviceSettings.PortName;
                    GetUnitUniqueID();
                    DeviceConnectedOrSettingsLoaded();
                }
            }
            else if (block == BLOCK_MAIN_CONFIG)
            {
                Fill(configs.MainConfig.configArray, data);
                configs.MainConfig.IsInitialized = true;
                device.DeviceData.GearControlMax = (short)configs.MainConfig.NumberOfGears;
                device.DeviceData.OverpressureSetPoint.Value = configs.MainConfig.OverpressureSetpoint;
                device.DeviceData.PumpOverpressureSetpoint.Value = configs.MainConfig.OverpressureSetpoint;
            }
            else if (block == BLOCK_TRIP_CONDITIONS)
            {
                Fill(configs.TripConditions.configArray, data);
                configs.TripConditions.IsInitialized = true;
            }
        }

        private float Pressure(float psi) => Metric ? Helper.PsiToBar(psi) : psi;

        private float Temperature(float fahrenheit) => Metric ? Helper.FahrenheitToCelsius(fahrenheit) : fahrenheit;

        private static void Fill(byte[] target, byte[] data)
        {
            Array.Copy(data, target, Math.Min(target.Length, data.Length));
        }

        private void WriteCommand(CommandModel command)
        {
            var set = command.Mode == CommandModes.Set;
            switch (command.Command)
            {
                case Commands.TakeControl:
                    device.DeviceData.IsActive = true;
                    break;
                case Commands.StartEngine:
                    device.DeviceData.StartEngineIsPressed = set;
                    if (set) SendKey(Keys.Start);
                    break;
                case Commands.StopEngine:
                    device.DeviceData.StopEngineIsPressed = set;
                    if (set) SendKey(Keys.Stop);
                    break;
                case Commands.EStop:
                    if (set || command.Mode == CommandModes.Toggle) SendKey(Keys.EStop);
                    break;
                case Commands.EngineSpeedUp:
                    SendKey(Keys.ThrottleUp);
                    break;
                case Commands.EngineSpeedDown:
                    SendKey(Keys.ThrottleDown);
                    break;
                case Commands.GearUp:
                    SendKey(Keys.GearUp);
                    break;
                case Commands.GearDown:
                    SendKey(Keys.GearDown);
                    break;
                case Commands.IstandNeutral:
                    if (set) SendKey(Keys.Neutral);
                    break;
                case Commands.ResetTotalizer:
                    if (set) SendKey(Keys.ResetTotal);
                    break;
                case Commands.TransmissionResetShutdown:
                    if (set) SendKey(Keys.ResetTrip);
                    break;
                case Commands.OverpressureSetPoint:
                    SetOverpressureSetpoint(command);
                    break;
                case Commands.SAndSShowSettings:
                    Send("R" + BLOCK_TRIP_CONDITIONS.ToString("X2"));
                    device.DeviceData.ShowSAndSSettings = true;
                    break;
                case Commands.SAndSHideSettings:
                    device.DeviceData.ShowSAndSSettings = false;
                    break;
                case Commands.SAndSSaveTransOilOvertemperatureTrip:
                case Commands.SAndSSaveTransOilUnderspressureTrip:
                case Commands.SAndSSaveLubeOilUnderpressureTrip:
                case Commands.SAndSSaveSuctionUnderpressureTrip:
                    // The edited set points live in SAndSConfigs.TripConditions; the block is written
                    // whole.
                    WriteBlock(BLOCK_TRIP_CONDITIONS, configs.TripConditions.configArray);
                    break;
                case Commands.ConfirmDiagnosticMessages:
                    ConfirmDiagnosticMessages();
                    break;
                case Commands.ConfirmDM1Messages:
                    ConfirmDM1Messages();
                    break;
            }
        }

        private void SendKey(Keys key)
        {
            Send("K" + ((byte)key).ToString("X2"));
        }

        private void WriteBlock(byte block, byte[] data)
        {
            Send("W" + block.ToString("X2") + Helper.ByteArrayToString(data));
        }

        private void Send(string frame)
        {
            try
            {
                lock (serialPort)
                    serialPort.WriteLine(frame);
            }
            catch (Exception e)
            {
                logger.Error(e, device.LogPrefix + "Send error.");
            }
        }
    }
}
