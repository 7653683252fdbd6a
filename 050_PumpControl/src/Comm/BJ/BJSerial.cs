/*
 * Drives a pump unit over a serial line by mirroring its four-line text display and emulating its
 * keypad. Incoming characters are split on escape characters, and each message tagged 100 to 400
 * is stored as one display line. The fourth line triggers screen recognition, parsing of values
 * into device readings, and signalling of the display events. Outgoing actions are single key
 * bytes: queued commands map to keys, and the overpressure setpoint is read or written by a
 * background key sequence that waits on those display events between presses. A 100 ms timer
 * raises diagnostic errors when data, or a recognised main screen, stops arriving.
 */
using NLog;
using PumpControl.Comm.GoesModbus;
using static PumpControl.Commands.DeviceCommands;
using PumpControl.Models;
using System;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace PumpControl.Comm.BJ
{
    using Commands = PumpControl.Commands.DeviceCommands.Commands;

    /// <summary>
    /// Implements DeviceComm for the serial display unit; one instance owns one port and all of its
    /// parsing and key-sequence state.
    /// </summary>
    public class BJSerial : DeviceComm
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Milliseconds each key-sequence step waits for an expected display event before the whole
        /// sequence gives up and returns false.
        /// </summary>
        private const int WAIT_FOR_DISPLAY_TIMEOUT = 3000;
        /// <summary>
        /// Milliseconds without a parsed message before the timer raises the receive timeout; the
        /// timer counts in 100 ms steps, so that is 30 ticks.
        /// </summary>
        private const int WAIT_FOR_DATA_TIMEOUT = 3000;
        /// <summary>
        /// Milliseconds without a recognised first or second screen before the main screen timeout
        /// is raised, which is 20 timer ticks.
        /// </summary>
        private const int WAIT_FOR_MAINSCREEN_TIMEOUT = 2000;

        private readonly Device device;
        private SerialPort serialPort;
        /// <summary>
        /// Characters received since the last escape; ParseData clears it after every escape,
        /// whether or not the text was recognised.
        /// </summary>
        private string dataLine = "";
        /// <summary>
        /// Escape character, code 27, that starts each incoming message; receiving it closes and
        /// parses the previous message.
        /// </summary>
        private static char escape = (char)27;

        /// <summary>
        /// Created in the constructor but only started by Start once the port is open.
        /// </summary>
        private System.Timers.Timer timer;

        private const int GEAR_CONTROL_MAX = 8;
        /// <summary>
        /// Engine speeds that bound the 0–100 % speed control value derived in AssignValue.
        /// </summary>
        private const float THROTTLE_IDLE = 600;
        private const float THROTTLE_MAX = 2100;

        /// <summary>
        /// Display texts that SetEvents looks for to signal the matching events; the key sequences
        /// wait on those events.
        /// </summary>
        private const string DISPLAY_MAIN_MENU = "MAIN MENU";
        private const string DISPLAY_MANUAL_SET = "1> MANUAL SET";
        private const string DISPLAY_WORKING_PRESSURE = "1> WORKING PRESSURE";
        private const string DISPLAY_SET_WORKING_PRESSURE_LIMIT = "SET WORKING PRESSURE LIMIT";
        private const string DISPLAY_PUSH_PGM_OR_EXIT_TO_RETURN = "PUSH PGM OR EXIT KEY TO RETURN TO MAIN";

        private const string ENGINE_RPM = "ENG";
        private const string GEAR = "GEAR";
        private const string PRESSURE = "PRESS";
        private const string RATE = "RATE";
        private const string LOCKUP = "LOCKUP";
        private const string NOLOCKUP = "NO-LOCK";

        private const string MESSAGES = "MESSAGES";
        private const string OK = "OK";

        /// <summary>
        /// Keys passed straight to AssignValue. They are mixed case, so the case-sensitive checks
        /// for the upper-case labels earlier in AssignValue do not catch them, e.g. "Engine Oil"
        /// does not contain "ENG".
        /// </summary>
        private const string ENGINE_OIL_PRESS = "Engine Oil";
        private const string ENGINE_COOLANT_TEMP = "Engine Coolant";
        private const string TRANSMISSION_TEMP = "Transmission Temp";
        private const string HYDRAULIK_HP = "Hydraulic";
        private const string SYSTEM_VOLTAGE = "System Voltage";
        private const string PUMP_LUBE_PRESS = "Pump Lube Press";
        private const string PUMP_LUBE_TEMP = "Pump Lube Temp";
        private const string SUCTION_PRESSURE = "SuperChrg Pres";


        #region NEW KEYS
        /// <summary>
        /// Key codes that SendKey writes as single bytes; the digit codes match the characters
        /// GetChar produces for ConvertNumberToKeyCode.
        /// </summary>
        public enum Keys
        {
            PRG = 0x30,
            EXT = 0x31,
            CLR = 0x32,
            ENT = 0x33,
            STP = 0x34,
            INS_NEU = 0x35,
            THR_DN = 0x36,
            DN_SFT = 0x37,
            RUN = 0x38,
            CNK = 0x39,
            THR_UP = 0x3A,
            UP_SFT = 0x3B,
            //NUMBERS ARE INVERTED
            Num_1 = 0x44,
            Num_2 = 0x45,
            Num_3 = 0x46,
            Num_4 = 0x40,
            Num_5 = 0x41,
            Num_6 = 0x42,
            Num_7 = 0x3C,
            Num_8 = 0x3D,
            Num_9 = 0x3E,
            Num_0 = 0x3F,
            Dot = 0x43,
            Plus = 0x47,
            THR_S_UP = 0x48,
            THR_S_DN = 0x49
        }
        #endregion

        /// <summary>
        /// Setpoint last read from a display line containing Working Pressure;
        /// CheckOverpressureAsync compares it with the configured limit, and an EXT on that screen
        /// restores it.
        /// </summary>
        private float previousOverpressureSetpoint = 0f;
        /// <summary>
        /// Millisecond counters advanced by the timer and reset by received data or by a recognised
        /// main screen; once they reach their timeout they stop counting until reset.
        /// </summary>
        private int waitForDataTime = 0;
        private int waitForMainScreenTime = 0;
        /// <summary>
        /// Ensures DeviceConnectedOrSettingsLoaded runs only once per instance, on the first
        /// fourth-line packet.
        /// </summary>
        private bool firstPacketReceived = false;

        /// <summary>
        /// Source of the unit text translations used by InitChannelSettings.
        /// </summary>
        private GoesMessUnits measurementUnits = new GoesMessUnits();
        #region Display events
        /// <summary>
        /// Manual-reset events set by SetEvents from the display and reset by the key sequences
        /// around each press before they wait for the next expected screen.
        /// </summary>
        public ManualResetEventSlim DisplayChangedNotEmpty = new ManualResetEventSlim(false);
        public ManualResetEventSlim Display1rstLineMainMenu = new ManualResetEventSlim(false);
        public ManualResetEventSlim Display2ndLineManualSet = new ManualResetEventSlim(false);
        public ManualResetEventSlim Display2ndLineWorkingPressure = new ManualResetEventSlim(false);
        public ManualResetEventSlim Display1rstLineSetWorkingPressureLimit = new ManualResetEventSlim(false);
        public ManualResetEventSlim Display4thLinePGMorExitToReturn = new ManualResetEventSlim(false);
        /// <summary>
        /// Snapshot of the display lines at the last non-blank update; SetEvents compares against
        /// it to detect a change.
        /// </summary>
        private string previousDisplayLine1 = "";
        private string previousDisplayLine2 = "";
        private string previousDisplayLine3 = "";
        private string previousDisplayLine4 = "";
        #endregion
        /// <summary>
        /// Setpoint taken from the New Setting line, or from the working value when no new setting
        /// is shown; it is applied on ENT and after the limit has been typed.
        /// </summary>
        private float overpressureSetpoint = 0f;
        /// <summary>
        /// Time of the last parsed rate. The default value means no sample yet, so the first rate
        /// only starts the totalizer integration.
        /// </summary>
        DateTime previousTimeStamp = new DateTime();


        public BJSerial(Device device) : base(device)
        {
            this.device = device;

            LoadConfig();

            // Each 100 ms tick advances both timeout counters by 100.
            timer = new System.Timers.Timer(100);
            timer.Elapsed += Timer_Elapsed;
        }

        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Counters run only while connected. The main screen counter pauses while the remote
            // keypad is shown or an overpressure sequence is walking the menus, since other
            // screens are expected then.
            if (device.DeviceData.Connected)
            {
                if (waitForMainScreenTime < WAIT_FOR_MAINSCREEN_TIMEOUT)
                {
                    if (!device.DeviceData.ShowBJRemote
                        &&
                        !device.DeviceData.SetOrReadOverpressureInProgress)
                    {
                        waitForMainScreenTime += 100;
                        // The error is raised once, when the limit is crossed; the counter then
                        // stays at or above the limit, so no further updates happen until
                        // ParseData resets it.
                        if (waitForMainScreenTime >= WAIT_FOR_MAINSCREEN_TIMEOUT)
                        {
                            device.MPCDiagnosticMessages?.Update("BJMainScreenTimeout", DiagMessageModel.MessageSources.BJSerial, DiagMessageModel.MessageType.Error, true);
                        }
                    }
                }

                // Reset by SerialPort_DataReceived whenever a tagged message is parsed.
                if (waitForDataTime < WAIT_FOR_DATA_TIMEOUT)
                {
                    waitForDataTime += 100;
                    if (waitForDataTime >= WAIT_FOR_DATA_TIMEOUT)
                    {
                        device.MPCDiagnosticMessages?.Update("BJReceiveDataTimeout", DiagMessageModel.MessageSources.BJSerial, DiagMessageModel.MessageType.Error, true);
                    }
                }
            }
        }

        /// <summary>
        /// Called from ParseData on the first fourth-line packet, which marks the unit as active.
        /// </summary>
        public override void DeviceConnectedOrSettingsLoaded()
        {
            OnDeviceCommSettingsLoaded();
            device.DeviceData.IsActive = true;
        }

        public override void SetOverpressureSetpoint(CommandModel commandModel)
        {
            // Runs on a worker thread because the key sequence blocks on display events for up to
            // several seconds per step.
            Task.Run(() =>
            {
                // While this flag is set, DeviceCommands_NewCommand discards new commands and the
                // main screen counter does not count.
                device.DeviceData.SetOrReadOverpressureInProgress = true;
                var valSent = SendOverpressureAsync((float)commandModel.Value).Result;
                if (!valSent)
                {
                    logger.Error($"{device.LogPrefix}SendOverpressureAsync error. Value: {commandModel.Value}");
                    device.MPCDiagnosticMessages.Update("BJSetOverpressureError", DiagMessageModel.MessageSources.BJSerial, DiagMessageModel.MessageType.Error, true);
                }
                device.DeviceData.SetOrReadOverpressureInProgress = false;
                // On success nothing more is done. On failure the error stays active for five
                // seconds and is then cleared, unless another sequence has started meanwhile.
                if (valSent) return;
                
                Task.Delay(5000).Wait();
                if (!device.DeviceData.SetOrReadOverpressureInProgress)
                    device.MPCDiagnosticMessages.Update("BJSetOverpressureError", DiagMessageModel.MessageSources.BJSerial, DiagMessageModel.MessageType.Error, false);
            });
        }

        public override void InitializeData()
        {
            // Runs the read-and-limit sequence once in the background, under the same in-progress
            // flag as a set.
            Task.Run(() =>
            {
                device.DeviceData.SetOrReadOverpressureInProgress = true;
                var valPresent = CheckOverpressureAsync().Result;
                device.DeviceData.SetOrReadOverpressureInProgress = false;
            });
        }

        public override void GetUnitUniqueID()
        { }

        /// <summary>
        /// Resets the connection flags and opens the port. Commands are subscribed and the timer
        /// started only if the port opened, so a failed open leaves nothing running.
        /// </summary>
        public override void Start()
        {
            logger.Info(device.LogPrefix + "Start.");

            //update parameters
            device.DeviceData.Connected = false;
            device.DeviceData.ReadOrWriteData = false;
            device.DeviceData.ConnectingFailed = false;

            Connect();
            if (device.DeviceData.Connected)
            {
                device.DeviceCommands.NewCommand += DeviceCommands_NewCommand;
                timer.Start();
            }
        }

        /// <summary>
        /// Also called from Connect on failure, when the port may be only half set up; the timer is
        /// stopped only if it is running.
        /// </summary>
        public override void Stop()
        {
            serialPort?.Dispose();
            if (timer.Enabled) timer.Stop();
        }

        public void Connect()
        {
            try
            {
                logger.Info(device.LogPrefix + "Opening port...");

                device.DeviceData.ErrorMessage = device.LogPrefix + "Opening port...";
                // All port parameters come from the device settings.
                serialPort = new SerialPort(device.DeviceSettings.PortName, device.DeviceSettings.Baudrate, device.DeviceSettings.Parity, device.DeviceSettings.DataBits, device.DeviceSettings.StopBits);
                serialPort.Open();
                // Bytes buffered before the handler is attached are dropped. A partial first
                // message can still reach dataLine, and ParseData discards it unless it starts
                // with a line tag.
                serialPort.DiscardInBuffer();
                serialPort.DataReceived += SerialPort_DataReceived;
                device.DeviceData.Connected = true;

                logger.Info(device.LogPrefix + "Port opened.");
                device.DeviceData.ErrorMessage = device.LogPrefix + "Waiting for data...";

            }
            catch (Exception e1)
            {
                logger.Error(e1, device.LogPrefix + "Opening port error.");
                device.DeviceData.ErrorMessage = device.LogPrefix + "Opening port error. " + Environment.NewLine + e1.Message;
                device.DeviceData.Connected = false;

                device.DeviceData.ReadOrWriteData = false;
                device.DeviceData.ConnectingFailed = true;

                // Stop disposes the port and stops the timer.
                Stop();
            }
        }

        /// <summary>
        /// Runs on the serial port's event thread and reads only the byte count present on entry;
        /// later bytes raise another event. Each escape hands the text collected so far to
        /// ParseData, so a message is processed only when the next one begins. Example: ESC
        /// "100MAIN MENU" ESC parses "100MAIN MENU" at the second escape.
        /// </summary>
        private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            device.DeviceData.ReadOrWriteData = true;

            // Read once, so characters that arrive during the loop stay buffered for the next
            // event.
            int bytesToRead = serialPort.BytesToRead;
            try
            {
                for (int x = 0; x < bytesToRead; x++)  // Loop for the number of characters in the message
                {
                    char c = (char)serialPort.ReadChar();
                    if (c == escape) // Escape denotes first char of message
                    {
                        // Only a message with a recognised line tag resets the receive timeout
                        // counter.
                        if (ParseData())
                        { 
                            waitForDataTime = 0;
                        }
                    }
                    else //not an escape, add to message
                        dataLine += c.ToString();
                }
            }
            catch 
            {
                
            }
        }

        /// <summary>
        /// Checks command queue and sends packet
        /// </summary>
        private void CheckAndSendCommand()
        {
            // Takes at most one command per call; DeviceCommands_NewCommand calls this once per
            // NewCommand event.
            if (device.DeviceCommands.GetCommandToWrite(out var cmd))
            {
                switch (cmd.Command)
                {
                    // Marks the unit active; no key is sent.
                    case Commands.TakeControl:
                        device.DeviceData.IsActive = true;
                        break;

                    case Commands.StopEngine:
                    case Commands.EStop:
                        // Both stop commands press the same STP key.
                        SendKey((byte)Keys.STP);
                        break;

                    case Commands.ResetTotalizer:
                        // Only the local totalizer that AssignValue integrates is zeroed; nothing
                        // is sent to the unit.
                        if (cmd.Mode == CommandModes.Set)
                            device.DeviceData.PumpTotal.Value = 0;
                        break;

                    case Commands.EngineSpeedUp:
                        SendKey((byte)Keys.THR_S_UP);
                        break;

                    case Commands.EngineSpeedDown:
                        SendKey((byte)Keys.THR_S_DN);
                        break;

                    case Commands.GearUp:
                        SendKey((byte)Keys.UP_SFT);
                        break;

                    case Commands.GearDown:
                        SendKey((byte)Keys.DN_SFT);
                        break;

                    case Commands.OverpressureSetPoint:
                        // Starts the background keypad sequence and returns at once.
                        SetOverpressureSetpoint(cmd);
                        break;

                    case Commands.ConfirmDiagnosticMessages:
                        ConfirmDiagnosticMessages();
                        break;

                    case Commands.ConfirmDM1Messages:
                        ConfirmDM1Messages();
                        break;

                    case Commands.BJShowRemote:
                        // While the remote is shown, the timer does not count toward the main
                        // screen timeout.
                        device.DeviceData.ShowBJRemote = true;
                        break;

                    case Commands.BJHideRemote:
                        device.DeviceData.ShowBJRemote = false;
                        break;

                    case Commands.BJSendKey:
                        // Raw key from the remote keypad view. The value is cast to a byte, and
                        // CheckKey still updates the setpoint when it is EXT or ENT on the working
                        // pressure screen.
                        SendKey((byte)cmd.Value);
                        break;

                    case Commands.IstandNeutral:
                        // Only Set mode presses INS_NEU.
                        if (cmd.Mode == CommandModes.Set)
                            SendKey((byte)Keys.INS_NEU);
                        break;

                    // These commands are accepted and dropped; no key press is sent for them.
                    case Commands.StartEngine:
                    case Commands.LockupInhibit:
                    case Commands.CalHighPressure:
                    case Commands.ITRToggle:
                    case Commands.EngineSpeed:
                    case Commands.SetGear:
                    case Commands.CPumpSpeed:
                    case Commands.CPumpSpeedUp:
                    case Commands.CPumpSpeedDown:
                        break;

                    default:
                        // Any other command throws out of the NewCommand handler to its caller.
                        throw new NotImplementedException();
                }
            }
        }

        private void DeviceCommands_NewCommand()
        {
            // While a setpoint sequence is walking the menus, queued commands are cleared instead
            // of sent, so that no extra key press can move the display away from the screen the
            // sequence expects.
            if (!device.DeviceData.SetOrReadOverpressureInProgress)
            {
                CheckAndSendCommand();
            }
            else
            {
                device.DeviceCommands.ClearCommandsQueue();
            }
        }

        public Task<bool> CheckOverpressureAsync()
        {
            // Walks PRG, 1, 1 to the limit screen, where ParseData stores the shown value in
            // previousOverpressureSetpoint. If that value is at or under the configured limit, the
            // menus are left with three EXT presses; otherwise the configured limit is typed and
            // confirmed. Returns false as soon as an awaited screen does not appear within the
            // timeout, leaving the display wherever it stopped.
            return Task.Run(() =>
            {
                // Progress counter for the caller's display, bumped once per step.
                device.DeviceData.SetOrReadOverpressureProgress++;
                SendKey((byte)Keys.PRG);
                Display1rstLineMainMenu.Reset();
                Display2ndLineManualSet.Reset();
                if (!Display1rstLineMainMenu.Wait(WAIT_FOR_DISPLAY_TIMEOUT)) return false;
                if (!Display2ndLineManualSet.Wait(WAIT_FOR_DISPLAY_TIMEOUT)) return false;

                device.DeviceData.SetOrReadOverpressureProgress++;
                SendKey((byte)Keys.Num_1);
                Display1rstLineMainMenu.Reset();
                Display2ndLineWorkingPressure.Reset();
                if (!Display1rstLineMainMenu.Wait(WAIT_FOR_DISPLAY_TIMEOUT)) return false;
                if (!Display2ndLineWorkingPressure.Wait(WAIT_FOR_DISPLAY_TIMEOUT)) return false;

                device.DeviceData.SetOrReadOverpressureProgress++;
                SendKey((byte)Keys.Num_1);
                Display1rstLineSetWorkingPressureLimit.Reset();
                if (!Display1rstLineSetWorkingPressureLimit.Wait(WAIT_FOR_DISPLAY_TIMEOUT)) return false;
                logger.Info($"Overpressure setpoint: {previousOverpressureSetpoint} / overpressure setpoint limit: {device.MultiPumpSettings.OverpressureSetpointLimit}");
                // Example: with a limit of 9000, a shown 8500 keeps the device value, while 9500
                // makes the sequence type 9000.
                if (previousOverpressureSetpoint <= device.MultiPumpSettings.OverpressureSetpointLimit)
                {
                    device.DeviceData.SetOrReadOverpressureProgress++;
                    SendKey((byte)Keys.EXT);
                    // EXT was pressed once above; each pass waits for the display to change and
                    // presses EXT again, three presses in all.
                    for (int x = 0; x < 2; x++)
                    {
                        device.DeviceData.SetOrReadOverpressureProgress++;
                        DisplayChangedNotEmpty.Reset();
                        if (!DisplayChangedNotEmpty.Wait(WAIT_FOR_DISPLAY_TIMEOUT)) return false;
                        SendKey((byte)Keys.EXT);
                    }
                    return true;
                }
                else
                {
                    // If the limit cannot be turned into key codes, the sequence stops on the
                    // limit screen and returns false.
                    if (ConvertNumberToKeyCode(device.MultiPumpSettings.OverpressureSetpointLimit, out var s))
                    {
                        logger.Info($"Set overpressure setpoint: {device.MultiPumpSettings.OverpressureSetpointLimit}");
                        foreach (var c in s)
                        {
                            device.DeviceData.SetOrReadOverpressureProgress++;
                            SendKey((byte)c);
                            DisplayChangedNotEmpty.Reset();
                            if (!DisplayChangedNotEmpty.Wait(WAIT_FOR_DISPLAY_TIMEOUT)) return false;
                        }
                        device.DeviceData.SetOrReadOverpressureProgress++;
                        SendKey((byte)Keys.ENT);
                        // After ENT, three display changes are awaited, each followed by EXT, to
                        // get back out of the menus.
                        for (var i = 0; i < 3; i++)
                        {
                            device.DeviceData.SetOrReadOverpressureProgress++;
                            DisplayChangedNotEmpty.Reset();
                            if (!DisplayChangedNotEmpty.Wait(WAIT_FOR_DISPLAY_TIMEOUT)) return false;
                            SendKey((byte)Keys.EXT);
                        }
                        // overpressureSetpoint was last set by ParseData, from the New Setting
                        // line or the working pressure line.
                        device.DeviceData.OverpressureSetPoint.Value = overpressureSetpoint;
                        device.DeviceData.PumpOverpressureSetpoint.Value = device.DeviceData.OverpressureSetPoint.Value;
                        return true;
                    }
                    return false;
                }
            });
        }
        public Task<bool> SendOverpressureAsync(float setPoint)
        {
            // Writes a setpoint along the same PRG, 1, 1 path, typing its digits one key at a
            // time, each followed by a wait for a display change, then ENT and three EXT presses.
            // The number is converted first, so an unconvertible value returns false before any
            // key is sent.
            return Task.Run(() =>
            {
                if (ConvertNumberToKeyCode(setPoint, out var s))
                {
                    device.DeviceData.SetOrReadOverpressureProgress++;
                    SendKey((byte)Keys.PRG);
                    Display1rstLineMainMenu.Reset();
                    Display2ndLineManualSet.Reset();
                    if (!Display1rstLineMainMenu.Wait(WAIT_FOR_DISPLAY_TIMEOUT)) return false;
                    if (!Display2ndLineManualSet.Wait(WAIT_FOR_DISPLAY_TIMEOUT)) return false;

                    device.DeviceData.SetOrReadOverpressureProgress++;
                    SendKey((byte)Keys.Num_1);
                    Display1rstLineMainMenu.Reset();
                    Display2ndLineWorkingPressure.Reset();
                    if (!Display1rstLineMainMenu.Wait(WAIT_FOR_DISPLAY_TIMEOUT)) return false;
                    if (!Display2ndLineWorkingPressure.Wait(WAIT_FOR_DISPLAY_TIMEOUT)) return false;

                    device.DeviceData.SetOrReadOverpressureProgress++;
                    SendKey((byte)Keys.Num_1);
                    Display1rstLineSetWorkingPressureLimit.Reset();
                    if (!Display1rstLineSetWorkingPressureLimit.Wait(WAIT_FOR_DISPLAY_TIMEOUT)) return false;

                    // Example: 9500 becomes four digit codes; each is pressed and confirmed by a
                    // display change before the next.
                    foreach (var c in s)
                    {
                        device.DeviceData.SetOrReadOverpressureProgress++;
                        SendKey((byte)c);
                        DisplayChangedNotEmpty.Reset();
                        if (!DisplayChangedNotEmpty.Wait(WAIT_FOR_DISPLAY_TIMEOUT)) return false;
                    }

                    device.DeviceData.SetOrReadOverpressureProgress++;
                    SendKey((byte)Keys.ENT);
                    for (var i = 0; i < 3; i++)
                    {
                        device.DeviceData.SetOrReadOverpressureProgress++;
                        DisplayChangedNotEmpty.Reset();
                        if (!DisplayChangedNotEmpty.Wait(WAIT_FOR_DISPLAY_TIMEOUT)) return false;
                        SendKey((byte)Keys.EXT);
                    }
                    return true;
                }
                return false;
            });
        }

        /// <summary>
        /// Converts a number to the key codes of the remote keypad
        /// </summary>
        /// <param name="number">Number to convert</param>
        public static bool ConvertNumberToKeyCode(float number, out string keyCode)
        {
            // Formats with the current culture, so both '.' and ',' map to the Dot code 'C'.
            // Example: 12.5 gives "12.5" and then 'D', 'E', 'C', 'A'. A minus sign, exponent
            // notation or any other non-digit makes byte.Parse throw, and the method returns false
            // with a partial keyCode.
            var number2 = number.ToString();
            keyCode = "";

            try
            {
                foreach (var c in number2)
                {
                    if (c == '.' || c == ',')
                        //add dot
                        keyCode += "C";
                    else
                        keyCode += GetChar(byte.Parse(c.ToString()));
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Maps a digit 0–9 to the character whose code equals the matching Keys digit value, so
        /// SendKey's byte cast presses that digit; any other byte gives a space.
        /// </summary>
        private static char GetChar(byte number)
        {
            return number switch
            {
                0 => '?' ,//Num_0
                1 => 'D' ,//Num_1
                2 => 'E' ,//Num_2
                3 => 'F',//Num_3
                4 => '@' ,//Num_4
                5 => 'A',//Num_5
                6 => 'B' ,//Num_6
                7 => '<' ,//Num_7
                8 => '=' ,//Num_8
                9 => '>' ,//Num_9
                _ => ' ',
            };
        }

        /// <summary>
        /// Updates the overpressure setpoint when the working pressure screen is left
        /// </summary>
        public void CheckKey(byte key)
        {
            if (key == (byte)Keys.EXT)
            {
                if (device.DeviceData.DisplayLine2.Contains(OVERPRESSURE_WORKING_PRESSURE))
                {
                    // Done on a worker thread so SendKey returns without waiting for the display.
                    Task.Run(() =>
                    {
                        DisplayChangedNotEmpty.Reset();
                        DisplayChangedNotEmpty.Wait(WAIT_FOR_DISPLAY_TIMEOUT);

                        device.DeviceData.OverpressureSetPoint.Value = previousOverpressureSetpoint;
                        device.DeviceData.PumpOverpressureSetpoint.Value = device.DeviceData.OverpressureSetPoint.Value;
                    });
                }
            }
            else if (key == (byte)Keys.ENT)
            {
                if (device.DeviceData.DisplayLine2.Contains(OVERPRESSURE_WORKING_PRESSURE))
                {
                    Task.Run(() =>
                    {
                        DisplayChangedNotEmpty.Reset();
                        DisplayChangedNotEmpty.Wait(WAIT_FOR_DISPLAY_TIMEOUT);

                        device.DeviceData.OverpressureSetPoint.Value = overpressureSetpoint;
                        device.DeviceData.PumpOverpressureSetpoint.Value = device.DeviceData.OverpressureSetPoint.Value;
                    });
                }
            }
        }

        /// <summary>
        /// Sends data packet to displ
        /// </summary>
        public void SendKey(byte key)
        {
            // Any exception from CheckKey or from the write is logged and not rethrown; with no
            // port the write is skipped.
            try
            {
                CheckKey(key);
                serialPort?.Write(new byte[] { key }, 0, 1);
            }
            catch (Exception e1)
            {
                logger.Error(e1, device.LogPrefix + "SendKey");
            }
        }

        public override void InitChannelSettings()
        {
            // Picks imperial or metric units by communication type; any other type leaves the
            // units unchanged. The two setpoint channels use SetUnit rather than
            // SetUnitAndTimeout.
            if (device.DeviceSettings.CommType == DeviceSettings.CommTypes.BJSerial)
            {
                device.DeviceData.EngineSpeedControl.SetUnitAndTimeout("%", GetUnitTranslation($"%"));
                device.DeviceData.OverpressureSetPoint.SetUnit("psi", GetUnitTranslation($"psi"));
                device.DeviceData.EngineSpeed.SetUnitAndTimeout("rpm", GetUnitTranslation($"rpm"));
                device.DeviceData.EngineSpeedSetpoint.SetUnitAndTimeout("%", GetUnitTranslation($"%"));
                device.DeviceData.EngineOilPressure.SetUnitAndTimeout("psi", GetUnitTranslation($"psi"));
                device.DeviceData.EngineCoolantTemperature.SetUnitAndTimeout("°F", GetUnitTranslation($"°F"));
                device.DeviceData.EngineBatteryVoltage.SetUnitAndTimeout("V", GetUnitTranslation($"V"));
                device.DeviceData.TransmissionOilTemperature.SetUnitAndTimeout("°F", GetUnitTranslation($"°F"));
                device.DeviceData.PumpPELubeOilPressure.SetUnitAndTimeout("psi", GetUnitTranslation($"psi"));
                device.DeviceData.PumpPELubeOilTemperature.SetUnitAndTimeout("°F", GetUnitTranslation($"°F"));
                device.DeviceData.PumpSuctionPressure.SetUnitAndTimeout("psi", GetUnitTranslation($"psi"));
                device.DeviceData.PumpRate.SetUnitAndTimeout("bbl/min", GetUnitTranslation($"bbl/min"));
                device.DeviceData.PumpTotal.SetUnitAndTimeout("bbl", GetUnitTranslation($"bbl"));
                device.DeviceData.PumpDischargePressure.SetUnitAndTimeout("psi", GetUnitTranslation($"psi"));
                device.DeviceData.PumpDischargePressurePrimary.SetUnitAndTimeout("psi", GetUnitTranslation($"psi"));
                device.DeviceData.PumpHydraulicHorsePower.SetUnitAndTimeout("hhp", GetUnitTranslation($"hhp"));
                device.DeviceData.PumpOverpressureSetpoint.SetUnit("psi", GetUnitTranslation($"psi"));
            }
            else if (device.DeviceSettings.CommType == DeviceSettings.CommTypes.BJSerialMetric)
            {
                device.DeviceData.EngineSpeedControl.SetUnitAndTimeout("%", GetUnitTranslation($"%"));
                device.DeviceData.OverpressureSetPoint.SetUnit("kPa", GetUnitTranslation($"kPa"));
                device.DeviceData.EngineSpeed.SetUnitAndTimeout("rpm", GetUnitTranslation($"rpm"));
                device.DeviceData.EngineSpeedSetpoint.SetUnitAndTimeout("%", GetUnitTranslation($"%"));
                device.DeviceData.EngineOilPressure.SetUnitAndTimeout("kPa", GetUnitTranslation($"kPa"));
                device.DeviceData.EngineCoolantTemperature.SetUnitAndTimeout("°C", GetUnitTranslation($"°C"));
                device.DeviceData.EngineBatteryVoltage.SetUnitAndTimeout("V", GetUnitTranslation($"V"));
                device.DeviceData.TransmissionOilTemperature.SetUnitAndTimeout("°C", GetUnitTranslation($"°C"));
                device.DeviceData.PumpPELubeOilPressure.SetUnitAndTimeout("kPa", GetUnitTranslation($"kPa"));
                device.DeviceData.PumpPELubeOilTemperature.SetUnitAndTimeout("°C", GetUnitTranslation($"°C"));
                device.DeviceData.PumpSuctionPressure.SetUnitAndTimeout("kPa", GetUnitTranslation($"kPa"));
                device.DeviceData.PumpRate.SetUnitAndTimeout("m³/min", GetUnitTranslation($"m³/min"));
                device.DeviceData.PumpTotal.SetUnitAndTimeout("m³", GetUnitTranslation($"m³"));
                device.DeviceData.PumpDischargePressure.SetUnitAndTimeout("kPa", GetUnitTranslation($"kPa"));
                device.DeviceData.PumpDischargePressurePrimary.SetUnitAndTimeout("kPa", GetUnitTranslation($"kPa"));
                device.DeviceData.PumpHydraulicHorsePower.SetUnitAndTimeout("hhp", GetUnitTranslation($"hhp"));
                device.DeviceData.PumpOverpressureSetpoint.SetUnit("kPa", GetUnitTranslation($"kPa"));
            }
        }

        private string GetUnitTranslation(string unitOrigin)
        {
            // Translation follows the device's configured language.
            return measurementUnits.GetUnitTranslation(unitOrigin, device.DeviceSettings.Language);
        }

        private void LoadConfig()
        {
            // Publishes the gear limit to the device data.
            device.DeviceData.GearControlMax = GEAR_CONTROL_MAX;
        }

        /// <summary>
        /// Parse received data
        /// </summary>
        private bool ParseData()
        {
            var retVal = false;
            if (dataLine.StartsWith("100"))
            {
                device.DeviceData.DisplayLine1 = dataLine.Remove(0, 3);
                retVal = true;
            }
            else if (dataLine.StartsWith("200"))
            {
                device.DeviceData.DisplayLine2 = dataLine.Remove(0, 3);
                retVal = true;

            }
            else if (dataLine.StartsWith("300"))
            {
                device.DeviceData.DisplayLine3 = dataLine.Remove(0, 3);
                retVal = true;

            }
            else if (dataLine.StartsWith("400"))
            {
                if (!firstPacketReceived)
                {
                    // The first fourth line runs the connected handling once.
                    firstPacketReceived = true;
                    DeviceConnectedOrSettingsLoaded();
                }

                device.DeviceData.DisplayLine4 = dataLine.Remove(0, 3);
                // A recognised main screen resets the main screen counter and clears its error;
                // any other screen is instead checked for overpressure values.
                if (DisplayShowsFirstScreen())
                {
                    ParseFirstScreen();
                    waitForMainScreenTime = 0;
                    device.MPCDiagnosticMessages.Update("BJMainScreenTimeout", DiagMessageModel.MessageSources.BJSerial, DiagMessageModel.MessageType.Error, false);

                }
                else if (DisplayShowsSecondScreen())
                {
                    ParseSecondScreen();
                    waitForMainScreenTime = 0;
                    device.MPCDiagnosticMessages.Update("BJMainScreenTimeout", DiagMessageModel.MessageSources.BJSerial, DiagMessageModel.MessageType.Error, false);
                }
                else
                {
                    ParseOverpressureSetpoint();
                }
                // Events are signalled after parsing, so waiting sequences see the updated
                // setpoint fields.
                SetEvents();
                retVal = true;
                device.MPCDiagnosticMessages.Update("BJReceiveDataTimeout", DiagMessageModel.MessageSources.BJSerial, DiagMessageModel.MessageType.Error, false);
            }
            // Cleared for every message, including untagged ones.
            dataLine = "";
            return retVal;
        }

        private bool DisplayShowsFirstScreen()
        {
            return device.DeviceData.DisplayLine1.Contains(ENGINE_RPM) && device.DeviceData.DisplayLine1.Contains(GEAR) && device.DeviceData.DisplayLine1.Contains(PRESSURE) && device.DeviceData.DisplayLine1.Contains(RATE);
        }

        private void ParseFirstScreen()
        {
            var part1Of3 = device.DeviceData.DisplayLine1.Length >= 10 ? device.DeviceData.DisplayLine1.Substring(0, 10) : "-";
            var value1Of3 = device.DeviceData.DisplayLine2.Length >= 10 ? device.DeviceData.DisplayLine2.Substring(0, 10) : "0";
            AssignValue(part1Of3, value1Of3);

            var part2Of3 = device.DeviceData.DisplayLine1.Length >= 20 ? device.DeviceData.DisplayLine1.Substring(10, 10) : "-";
            var value2Of3 = device.DeviceData.DisplayLine2.Length >= 20 ? device.DeviceData.DisplayLine2.Substring(10, 10) : "0";
            AssignValue(part2Of3, value2Of3);

            var part3Of3 = device.DeviceData.DisplayLine1.Length >= 30 ? device.DeviceData.DisplayLine1.Substring(20, 10) : "-";
            var value3Of3 = device.DeviceData.DisplayLine2.Length >= 30 ? device.DeviceData.DisplayLine2.Substring(20, 10) : "0";
            AssignValue(part3Of3, value3Of3);

            var part4Of4 = device.DeviceData.DisplayLine1.Length >= 31 ? device.DeviceData.DisplayLine1.Substring(30) : "-";
            var part4Of4_Value = device.DeviceData.DisplayLine2.Length >= 31 ? device.DeviceData.DisplayLine2.Substring(30) : "0";
            AssignValue(part4Of4, part4Of4_Value);

            //messages are in line3 of first screen e.g. (M1) OK
            if (device.DeviceData.DisplayLine3.Length >= 5)
            {
                // Example: "(M3) ..." gives "3" as the message count. The ")" may sit at position
                // 3 or 4, so a one- or two-character count is read.
                var closingIndex = device.DeviceData.DisplayLine3.IndexOf(')');
                // Substring(0, 2) cannot throw here because the length is at least 5.
                if (device.DeviceData.DisplayLine3.Substring(0, 2) == "(M" &&
                    (closingIndex == 3 || closingIndex == 4))
                {
                    var key = MESSAGES;
                    var val = device.DeviceData.DisplayLine3.Substring(2, closingIndex - 2);
                    AssignValue(key, val);
                }
            }

            var dl41 = device.DeviceData.DisplayLine4.Length >= 10 ? device.DeviceData.DisplayLine4.Substring(0, 10) : "-";
            AssignValue(dl41, "");
            var dl42 = device.DeviceData.DisplayLine4.Length >= 30 ? device.DeviceData.DisplayLine4.Substring(10, 20) : "-";
            var dl43 = device.DeviceData.DisplayLine4.Length >= 31 ? device.DeviceData.DisplayLine4.Substring(30) : "0";
            AssignValue(dl42, dl43);
        }

        private bool DisplayShowsSecondScreen()
        {


            if (device.DeviceSettings.CommType == DeviceSettings.CommTypes.BJSerial)
            {
                if (device.DeviceData.DisplayLine1.Length < 40) return false;
                if (device.DeviceData.DisplayLine2.Length < 40) return false;
                if (device.DeviceData.DisplayLine3.Length < 40) return false;
                if (device.DeviceData.DisplayLine4.Length < 40) return false;
                var sLine1 = device.DeviceData.DisplayLine1.Substring(0, 3) == ENGINE_RPM && device.DeviceData.DisplayLine1.Substring(10, 3) == "RPM" && device.DeviceData.DisplayLine1.Substring(20, 3) == "PSI";
                var sLine2 = device.DeviceData.DisplayLine2.Substring(0, 4) == "TRAN" && device.DeviceData.DisplayLine2.Substring(32, 4) == GEAR;
                var sLine3 = device.DeviceData.DisplayLine3.Substring(0, 4) == "LUBE" && device.DeviceData.DisplayLine3.Substring(10, 3) == "PSI";
                var sLine4 = device.DeviceData.DisplayLine4.Substring(0, 4) == "DISC" && device.DeviceData.DisplayLine4.Substring(10, 3) == "BPM" && device.DeviceData.DisplayLine4.Substring(20, 3) == "PSI" && device.DeviceData.DisplayLine4.Substring(31, 3) == "HHP" && device.DeviceData.DisplayLine4.Substring(39, 1) == "V";
                return sLine1 && sLine2 && sLine3 && sLine4;
            }
            else if (device.DeviceSettings.CommType == DeviceSettings.CommTypes.BJSerialMetric)
            {
                if (device.DeviceData.DisplayLine1.Length < 40) return false;
                if (device.DeviceData.DisplayLine2.Length < 40) return false;
                if (device.DeviceData.DisplayLine3.Length < 40) return false;
                if (device.DeviceData.DisplayLine4.Length < 39) return false;
                var item = device.DeviceData.DisplayLine1.Substring(0, 3) == ENGINE_RPM && device.DeviceData.DisplayLine1.Substring(10, 3) == "RPM" && device.DeviceData.DisplayLine1.Substring(20, 3) == "KPA";
                var sLine2 = device.DeviceData.DisplayLine2.Substring(0, 4) == "TRAN" && device.DeviceData.DisplayLine2.Substring(32, 4) == GEAR;
                var sLine3 = device.DeviceData.DisplayLine3.Substring(0, 4) == "LUBE" && device.DeviceData.DisplayLine3.Substring(10, 3) == "KPA";
                var sLine4 = device.DeviceData.DisplayLine4.Substring(0, 4) == "DISC" && device.DeviceData.DisplayLine4.Substring(10, 3) == "M3M" && device.DeviceData.DisplayLine4.Substring(20, 3) == "KPA";
                return item && sLine2 && sLine3 && sLine4;
            }
            return false;
        }

        private void ParseSecondScreen()
        {
            AssignValue(ENGINE_RPM, device.DeviceData.DisplayLine1.Substring(5, 4));
            AssignValue(ENGINE_OIL_PRESS, device.DeviceData.DisplayLine1.Substring(14, 5));
            AssignValue(ENGINE_COOLANT_TEMP, device.DeviceData.DisplayLine1.Substring(24, 3));
            AssignValue(device.DeviceData.DisplayLine2.Substring(5, 8), "");
            AssignValue(TRANSMISSION_TEMP, device.DeviceData.DisplayLine2.Substring(24, 3));
            AssignValue(GEAR, device.DeviceData.DisplayLine2.Substring(37, 3));
            AssignValue(PUMP_LUBE_PRESS, device.DeviceData.DisplayLine3.Substring(5, 4));
            AssignValue(PUMP_LUBE_TEMP, device.DeviceData.DisplayLine3.Substring(14, 5));

            // A MESSAGES text reads a count from columns 26–29. If OK appears in columns 26–35,
            // the count is then set to 0, overriding it.
            if (device.DeviceData.DisplayLine3.Contains(MESSAGES))
            {
                AssignValue(MESSAGES, device.DeviceData.DisplayLine3.Substring(26, 4));
            }
            if (device.DeviceData.DisplayLine3.Substring(26, 10).Contains(OK))
            {
                AssignValue(MESSAGES, "0");
            }

            AssignValue(RATE, device.DeviceData.DisplayLine4.Substring(5, 4));
            AssignValue(PRESSURE, device.DeviceData.DisplayLine4.Substring(14, 5));
            if (device.DeviceData.DisplayLine4.Length == 40)//BJSerial
            {
                AssignValue(HYDRAULIK_HP, device.DeviceData.DisplayLine4.Substring(24, 6));
                AssignValue(SYSTEM_VOLTAGE, device.DeviceData.DisplayLine4.Substring(35, 4));
            }
            else//BJSerialMetric
            {
                AssignValue(HYDRAULIK_HP, device.DeviceData.DisplayLine4.Substring(23, 6));
                AssignValue(SYSTEM_VOLTAGE, device.DeviceData.DisplayLine4.Substring(34, 4));
            }
        }

        /// <summary>
        /// Texts of the working pressure limit screen, parsed in ParseOverpressureSetpoint and
        /// matched in CheckKey.
        /// </summary>
        private const string OVERPRESSURE_WORKING_PRESSURE = "Working Pressure";
        private const string OVERPRESSURE_NEW_SETTING = "New Setting -";

        private void ParseOverpressureSetpoint()
        {
            if (device.DeviceData.DisplayLine2.Contains(OVERPRESSURE_WORKING_PRESSURE))
            {
                var setpoint = device.DeviceData.DisplayLine2.Replace(OVERPRESSURE_WORKING_PRESSURE, "").Trim();
                if (Helper.TryConvertToDouble(setpoint, out var del))
                {
                    previousOverpressureSetpoint = (float)del;
                    overpressureSetpoint = (float)del;
                }
                if (device.DeviceData.DisplayLine3.Contains(OVERPRESSURE_NEW_SETTING))
                {
                    setpoint = device.DeviceData.DisplayLine3.Replace(OVERPRESSURE_NEW_SETTING, "").Trim();
                    if (Helper.TryConvertToDouble(setpoint, out del))
                    {
                        overpressureSetpoint = (float)del;
                    }
                }
            }
        }

        private void AssignValue(string key, string valStr)
        {
            // Chooses the reading by the first constant contained in the key, tested in the order
            // below, using case-sensitive ordinal Contains. The trimmed value is parsed with
            // Helper.TryConvertToDouble, and a failed parse stores -99 for most readings.
            var valStr2 = valStr.Trim();
            if (key.Contains(ENGINE_RPM))
            {
                if (Helper.TryConvertToDouble(valStr2, out double val))
                {
                    device.DeviceData.EngineSpeed.Value = (float)val;

                    // Example: 1350 rpm gives (1350 − 600) / (2100 − 600) × 100 = 50 %; below 600
                    // gives 0 and above 2100 gives 100.
                    if (device.DeviceData.EngineSpeed.Value < THROTTLE_IDLE)
                        device.DeviceData.EngineSpeedControl.Value = 0;
                    else if (device.DeviceData.EngineSpeed.Value > THROTTLE_MAX)
                        device.DeviceData.EngineSpeedControl.Value = 100;
                    else
                        device.DeviceData.EngineSpeedControl.Value = (device.DeviceData.EngineSpeed.Value - THROTTLE_IDLE) / (THROTTLE_MAX - THROTTLE_IDLE) * 100;
                }
                else
                {
                    device.DeviceData.EngineSpeed.Value = -99f;
                    device.DeviceData.EngineSpeedControl.Value = -99f;
                }

                // Above 400 rpm counts as running, so the -99 fallback counts as stopped.
                device.DeviceData.EngineIsRunning = device.DeviceData.EngineSpeed.Value > 400;
                device.DeviceData.EngineIsEnabled = device.DeviceData.EngineIsRunning;
            }

            else if (key.Contains(GEAR))
            {
                // Only the text after a closing bracket is the gear, e.g. "(X) 5" gives "5".
                var closingBracketIndex = valStr2.IndexOf(")");
                if (closingBracketIndex != -1)
                    valStr2 = valStr2.Substring(closingBracketIndex + 1).Trim();

                // "BK" gives -2, "N" gives 0 and a plain number its value. Otherwise one leading
                // character is dropped and a number from 0 to 19 is kept, e.g. "F3" gives 3;
                // anything else stays -99.
                short currentGear = -99;
                if (valStr2 == "BK")
                    currentGear = -2;
                else if (valStr2 == "N")
                    currentGear = 0;
                else
                {
                    if (short.TryParse(valStr2, out var currentGearTry))
                        currentGear = currentGearTry;
                    else if (valStr2.Length > 0)
                    {
                        valStr2 = valStr2.Remove(0, 1);
                        if (short.TryParse(valStr2, out var currentGearTry2))
                        {
                            if (currentGearTry2 >= 0 && currentGearTry2 < 20)
                                currentGear = currentGearTry2;
                        }
                    }
                }

                // All gear fields receive the same value.
                device.DeviceData.GearControl = currentGear;
                device.DeviceData.TransmissionCurrentGearFeedbackActual = device.DeviceData.GearControl;
                device.DeviceData.TransmissionRequestedGearOutput = device.DeviceData.GearControl;
                device.DeviceData.TransmissionCurrentGearFeedback = device.DeviceData.GearControl;
            }

            else if (key.Contains(PRESSURE))
            {
                if (Helper.TryConvertToDouble(valStr2, out double val))
                {
                    device.DeviceData.PumpDischargePressure.Value = (float)val;
                    device.DeviceData.PumpDischargePressurePrimary.Value = (float)val;
                }
                else
                {
                    device.DeviceData.PumpDischargePressure.Value = -99f;
                    device.DeviceData.PumpDischargePressurePrimary.Value = -99f;
                }
            }

            else if (key.Contains(RATE))
            {
                if (Helper.TryConvertToDouble(valStr2, out var val))
                {
                    device.DeviceData.PumpRate.Value = (float)val;
                    // Integrates rate over time into the totalizer as per-minute rate / 60 ×
                    // elapsed seconds. Example: 12 per minute over 0.5 s adds 0.1. A failed parse
                    // leaves the timestamp, so the next good sample spans the whole gap.
                    if (previousTimeStamp != new DateTime())
                    {
                        var seconds = (float)(DateTime.UtcNow - previousTimeStamp).TotalSeconds;
                        if (seconds > 0)
                            device.DeviceData.PumpTotal.Value += device.DeviceData.PumpRate.Value / 60.0f * seconds;
                    }
                    previousTimeStamp = DateTime.UtcNow;
                }
                else
                    device.DeviceData.PumpRate.Value = -99f;
            }

            else if (key.Contains(ENGINE_OIL_PRESS))
            {
                if (Helper.TryConvertToDouble(valStr2, out var val))
                    device.DeviceData.EngineOilPressure.Value = (float)val;
                else
                    device.DeviceData.EngineOilPressure.Value = -99f;
            }

            else if (key.Contains(ENGINE_COOLANT_TEMP))
            {
                if (Helper.TryConvertToDouble(valStr2, out var val))
                    device.DeviceData.EngineCoolantTemperature.Value = (float)val;
                else
                    device.DeviceData.EngineCoolantTemperature.Value = -99f;
            }

            else if (key.Contains(TRANSMISSION_TEMP))
            {
                if (Helper.TryConvertToDouble(valStr2, out var val))
                    device.DeviceData.TransmissionOilTemperature.Value = (float)val;
                else
                    device.DeviceData.TransmissionOilTemperature.Value = -99f;
            }

            else if (key.Contains(HYDRAULIK_HP))
            {
                if (Helper.TryConvertToDouble(valStr2, out var val))
                    device.DeviceData.PumpHydraulicHorsePower.Value = (float)val;
                else
                    device.DeviceData.PumpHydraulicHorsePower.Value = -99f;
            }

            else if (key.Contains(SYSTEM_VOLTAGE))
            {
                if (Helper.TryConvertToDouble(valStr2, out var val))
                    device.DeviceData.EngineBatteryVoltage.Value = (float)val;
                else
                    device.DeviceData.EngineBatteryVoltage.Value = -99f;
            }

            else if (key.Contains(PUMP_LUBE_PRESS))
            {
                if (Helper.TryConvertToDouble(valStr2, out var val))
                    device.DeviceData.PumpPELubeOilPressure.Value = (float)val;
                else
                    device.DeviceData.PumpPELubeOilPressure.Value = -99f;
            }

            else if (key.Contains(PUMP_LUBE_TEMP))
            {
                if (Helper.TryConvertToDouble(valStr2, out var val))
                    device.DeviceData.PumpPELubeOilTemperature.Value = (float)val;
                else
                    device.DeviceData.PumpPELubeOilTemperature.Value = -99f;
            }

            else if (key.Contains(SUCTION_PRESSURE))
            {
                if (Helper.TryConvertToDouble(valStr2, out var val))
                    device.DeviceData.PumpSuctionPressure.Value = (float)val;
                else
                    device.DeviceData.PumpSuctionPressure.Value = -99f;
            }

            else if (key.Contains(LOCKUP))
            {
                // The stored code depends only on which label appears; no value is parsed.
                device.DeviceData.TransmissionLockup = 4;
            }

            else if (key.Contains(NOLOCKUP))
            {
                device.DeviceData.TransmissionLockup = 2;
            }

            else if (key.Contains(MESSAGES))
            {
                // An unparseable count stores 0 rather than -99.
                if (short.TryParse(valStr2, out var val))
                    device.DeviceData.NumberOfBJDiagMessages = val;
                else
                    device.DeviceData.NumberOfBJDiagMessages = 0;
            }
        }

        #region Display Events
        /// <summary>
        /// Check the availability of variables from the displayed message to singal ManualResetEvents
        /// </summary>
        public void SetEvents()
        {
            //1RST Line
            if (device.DeviceData.DisplayLine1.Contains(DISPLAY_MAIN_MENU))
                Display1rstLineMainMenu.Set();
            else if (device.DeviceData.DisplayLine1.Contains(DISPLAY_SET_WORKING_PRESSURE_LIMIT))
                Display1rstLineSetWorkingPressureLimit.Set();

            //2ND Line
            if (device.DeviceData.DisplayLine2.StartsWith(DISPLAY_MANUAL_SET))
                Display2ndLineManualSet.Set();
            else if (device.DeviceData.DisplayLine2.StartsWith(DISPLAY_WORKING_PRESSURE))
                Display2ndLineWorkingPressure.Set();

            //4th Line
            if (device.DeviceData.DisplayLine4.Contains(DISPLAY_PUSH_PGM_OR_EXIT_TO_RETURN))
                Display4thLinePGMorExitToReturn.Set();

            //On new value of any lines greater than empty
            if (!(string.IsNullOrWhiteSpace(device.DeviceData.DisplayLine1) && string.IsNullOrWhiteSpace(device.DeviceData.DisplayLine2) && string.IsNullOrWhiteSpace(device.DeviceData.DisplayLine3)) || !string.IsNullOrWhiteSpace(device.DeviceData.DisplayLine4))
            {
                // Reached when any of the four lines is non-blank. DisplayChangedNotEmpty is set
                // only if some line differs from the snapshot. The screen events above are set
                // from the text and never reset here, so waiters reset them around each press.
                if ((device.DeviceData.DisplayLine1 != previousDisplayLine1) || (device.DeviceData.DisplayLine2 != previousDisplayLine2) || (device.DeviceData.DisplayLine3 != previousDisplayLine3) || device.DeviceData.DisplayLine4 != previousDisplayLine4)
                {
                    DisplayChangedNotEmpty.Set();
                }

                // The snapshot is updated only for non-blank displays, so a blank frame followed
                // by the same text does not count as a change.
                previousDisplayLine1 = device.DeviceData.DisplayLine1;
                previousDisplayLine2 = device.DeviceData.DisplayLine2;
                previousDisplayLine3 = device.DeviceData.DisplayLine3;
                previousDisplayLine4 = device.DeviceData.DisplayLine4;
            }
        }
        #endregion
    }
}
