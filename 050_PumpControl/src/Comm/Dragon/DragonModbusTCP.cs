/*
 * Drives one pump controller over Modbus TCP. Start launches a session task that connects and
 * reads every register block once. It then loops: each pass writes at most one queued command and
 * re-reads the blocks that command affects, all blocks are polled about every 500 ms, and a
 * heartbeat coil toggles every 3 s. The raw blocks are stored on device.DeviceData and parsed into
 * its channels, flags, gear numbers and engine diagnostic list. A CancellationTokenSource,
 * re-armed with CancelAfter before each pass and each read, acts as a watchdog, and a second task
 * marks the device offline when it fires without a user Stop. A session that ends without Stop
 * restarts itself after one second until a failure counter, which a successful connect resets,
 * reaches five.
 */
using PumpControl.Models;
using System;
using static PumpControl.Comm.DeviceComm;
using FluentModbus;
using System.Threading.Tasks;
using System.Threading;
using static PumpControl.Commands.DeviceCommands;
using System.Net.Sockets;
using System.Net;
using System.Runtime.InteropServices;
using System.Diagnostics;
using PumpControl.Comm.GoesModbus;
using System.Collections.Generic;
using System.Linq;
using NLog;

namespace PumpControl.Comm.Dragon
{
    using Commands = PumpControl.Commands.DeviceCommands.Commands;

    /// <summary>
    /// Each instance owns one ModbusTcpClient and one token source that Start replaces on every
    /// start and restart. Commands reach the device through the command queue drained by the
    /// exchange loop, so requests on the one connection go out one after another.
    /// </summary>
    public class DragonModbusTCP : DeviceComm
    {
        /// <summary>
        /// Watchdog window in milliseconds. The session token is cancelled if no CancelAfter re-arm
        /// happens within this time, which ends the session and leads to a reconnect. It also sets
        /// the heartbeat period in ExchangeDataAsync.
        /// </summary>
        private const ushort COMMUNICATION_TIMEOUT = 3000;
        /// <summary>
        /// Connect timeout in milliseconds. Connect runs synchronously before the watchdog is first
        /// armed, so only this timeout bounds it.
        /// </summary>
        private const ushort MODBUS_CONNECT_TIMEOUT = 3000;
        /// <summary>
        /// Per-request read and write timeouts of the client, shorter than the 3000 ms watchdog, so
        /// a stalled request can time out on its own inside the watchdog window.
        /// </summary>
        private const ushort MODBUS_READWRITE_TIMEOUT = 1000;

        /// <summary>
        /// Limit for connectingFailedCnt. Reaching it sets ConnectingFailed and stops the automatic
        /// restarts.
        /// </summary>
        private const int MAX_CONNECTION_PROBES = 5;

        private readonly Device device;

        private readonly ModbusTcpClient modbusClient = new ModbusTcpClient
        {
            ConnectTimeout = MODBUS_CONNECT_TIMEOUT,
            ReadTimeout = MODBUS_READWRITE_TIMEOUT,
            WriteTimeout = MODBUS_READWRITE_TIMEOUT
        };
        /// <summary>
        /// Byte order handed to Connect; the client applies it when decoding the typed register
        /// reads.
        /// </summary>
        private readonly ModbusEndianness modbusEndiannes = ModbusEndianness.BigEndian;
        /// <summary>
        /// Replaced on every Start. The session task, the watcher task and the Modbus calls that
        /// take a token all read this field, so after a restart they see the new source.
        /// </summary>
        private CancellationTokenSource cancelTokenSource;
        /// <summary>
        /// Set by Stop before the token is cancelled and reset on each Start. The watcher and the
        /// session cleanup use it to tell a user stop from a watchdog timeout or an error.
        /// </summary>
        private bool isCancelledByUser = false;
        /// <summary>
        /// Counts session exits not caused by Stop since the last successful connect or reset.
        /// </summary>
        private int connectingFailedCnt = 0;

        /// <summary>
        /// Text lookup for engine diagnostic codes. It is queried only for SPN/FMI pairs not
        /// already in the previous list.
        /// </summary>
        private GoesModbusDM1Mess dM1Messages = new GoesModbusDM1Mess();

        #region pump constants
        /// <summary>
        /// RPM limits used only by EngineSpeedInPercent for its 0–100 % mapping.
        /// </summary>
        private const int ENGINE_SPEED_MIN = 700;
        private const int ENGINE_SPEED_MAX = 2100;
        #endregion

        #region Dragon Registers

        /// <summary>
        /// Block 0 covers input registers 0–99 and is parsed in ParseRawDataArray0. Every input
        /// register index below 100 listed further down falls inside it.
        /// </summary>
        public const ushort RAW_DATA0_START_REG_ADDRESS         = 0x0000;
        public const ushort RAW_DATA0_REG_LENGTH                = 100;


        /// <summary>
        /// Block 1 starts where block 0 ends and covers input registers 100–119, so the two reads
        /// together cover 0–119 without overlap.
        /// </summary>
        public const ushort RAW_DATA1_START_REG_ADDRESS         = 0x0000 + RAW_DATA0_REG_LENGTH;
        public const ushort RAW_DATA1_REG_LENGTH                = 20;

        /// <summary>
        /// Block 2 covers holding registers 0–6, the speed, overpressure and gear setpoints written
        /// by the command handlers. Reading it back shows what the device holds.
        /// </summary>
        public const ushort RAW_DATA2_START_REG_ADDRESS         = 0x0000;
        public const ushort RAW_DATA2_REG_LENGTH                = 7;

        /// <summary>
        /// Block 3 covers coils 32–47 (0x20 = 32), which include the command coils 35–46. The
        /// length must stay a multiple of 16 because the packed bytes are reinterpreted as whole
        /// ushorts in ParseRawDataArray3.
        /// </summary>
        public const ushort RAW_DATA3_START_REG_ADDRESS         = 0x0020;
        public const ushort RAW_DATA3_REG_LENGTH                = 16;

        /// <summary>
        /// Block 4 covers discrete inputs 0–31, which arrive as 4 packed bytes and become two
        /// ushorts. ParseRawDataArray4 reads word index 1, so the length must stay at least 32 and
        /// a multiple of 16.
        /// </summary>
        public const ushort RAW_DATA4_START_REG_ADDRESS         = 0x0000;
        public const ushort RAW_DATA4_REG_LENGTH                = 32;

        //registers to read
        // input registers
        public const ushort ENGINE_COOLANT_TEMPERATURE          = 0;
        public const ushort ENGINE_OIL_TEMPERATURE              = 1;
        public const ushort ENGINE_FUEL_TEMPERATURE             = 2;
        public const ushort TRANSMISSION_OIL_TEMPERATURE        = 3;
        public const ushort ENGINE_BATTERY_VOLTAGE              = 4;
        public const ushort ENGINE_COOLANT_PRESSURE             = 5;
        public const ushort ENGINE_FUEL_PRESSURE                = 6;
        public const ushort ENGINE_OIL_PRESSURE                 = 7;
        public const ushort ENGINE_SPEED                        = 8;
        /// <summary>
        /// Names that share a number are two names for the same register, for example 9 for the
        /// engine hours and 10 for the transmission hours.
        /// </summary>
        public const ushort WORKHOURS_ENGINE_RUNNING            = 9;    // Engine time
        public const ushort ENGINE_TOTAL_HOURS_OF_OPERATION     = 9;    // Engine time
        public const ushort WORKHOURS_TRANSMISSION_RUNNING      = 10;   // Transmission time
        public const ushort TRANSMISSION_TOTAL_HOURS_OF_OPERATION = 10; // Transmission time
        public const ushort ENGINE_FUEL_RATE                    = 14;
        public const ushort ENGINE_TOTAL_FUEL_USED              = 15;
        public const ushort ENGINE_LOAD                         = 16;
        public const ushort ENGINE_TORQUE                       = 17;
        public const ushort TRANSMISSION_CURRENT_GEAR_FEEDBACK  = 18;
        public const ushort TRANSMISSION_OUTPUT_SPEED           = 22;
        public const ushort TRANSMISSION_RATIO                  = 23;
        public const ushort TRANSMISSION_INPUT_SPEED            = 24;
        public const ushort TRANSMISSION_LOCKUP                 = 25;
        public const ushort TRANSMISSION_OIL_PRESSURE           = 27;
        public const ushort PUMP_DISCHARGE_PRESSURE             = 28;
        public const ushort PUMP_DISCHARGE_PRESSURE_PRIMARY     = 28;
        public const ushort PUMP_PE_LUBE_OIL_PRESSURE           = 29;
        public const ushort PUMP_PE_LUBE_OIL_TEMPERATURE        = 30;
        public const ushort PUMP_RATE                           = 31;
        public const ushort PUMP_TOTAL                          = 32;
        public const ushort HYDRAULIC_FAN_SPEED                 = 33;
        public const ushort PUMP_OVERPRESSURE_SETPOINT          = 34;
        public const ushort TRANSMISSION_OIL_TEMPERATURE_TORQUE_CONVERTER = 42;
        public const ushort TRANSMISSION_CURRENT_GEAR_FEEDBACK_ACTUAL = 43;
        public const ushort TRANSMISSION_REQUESTED_GEAR                = 44;
        public const ushort ENGINE_SPEED_SETPOINT_RPM           = 46;

        /// <summary>
        /// Registers 90 and 94 are still inside block 0, so they are parsed from the same
        /// 100-register read.
        /// </summary>
        public const ushort TRANSMISSION_CUURENT_GEAR_FEEDBACK_SET = 90;
        public const ushort GEAR_CONTROL_MAX                       = 94;

        // input registers with SPN & FMI
        public const ushort ENGINE_SPN_1                        = 50;
        /// <summary>
        /// GetDM1Messages reads ten engine slots from these bases: SPN i at 50+i and FMI i at 60+i,
        /// all inside block 0.
        /// </summary>
        public const ushort ENGINE_FMI_1                        = 60;
        public const ushort ENGINE_OC_1                         = 60;
        /// <summary>
        /// Register 100 is the first register of block 1.
        /// </summary>
        public const ushort TRANSMISSION_ACTIVE_SPN_1           = 100;
        public const ushort TRANSMISSION_NON_ACTIVE_SPN_1       = 100;
        public const ushort TRANSMISSION_ACTIVE_FMI_1           = 105;
        public const ushort TRANSMISSION_NON_ACTIVE_FMI_1       = 105;

        // holding registers
        public const ushort ENGINE_SPEED_CONTROL                = 0;
        /// <summary>
        /// Holding register indexes serve both as write addresses and as positions in block 2,
        /// which starts at 0.
        /// </summary>
        public const ushort OVERPRESSURE_SETPOINT               = 5;
        public const ushort GEAR_CONTROL                        = 6;

        // coils
        public const ushort CONNECT_BIT                         = 35;
        /// <summary>
        /// Coil numbers are absolute coil addresses for WriteSingleCoilAsync, and all fall inside
        /// block 3's range of 32–47.
        /// </summary>
        public const ushort START_ENGINE_BIT                    = 36;
        public const ushort STOP_ENGINE_BIT                     = 37;
        public const ushort PRESSURE_CALIBRATE_BIT              = 38;
        public const ushort RESET_TOTAL_BIT                     = 39;
        public const ushort INSTANT_NEUTRAL_BIT                 = 40;
        public const ushort E_STOP_BIT                          = 41;
        public const ushort HEARTBEAT_BIT                       = 45;
        public const ushort LOCKUP_INHIBIT_BIT                  = 46;

        // discret inputs
        public const ushort PE_LUBE_ERROR_STOP_BIT              = 9;
        /// <summary>
        /// These bit numbers are passed to Helper.CheckBit against one 16-bit word of block 4;
        /// ParseRawDataArray4 chooses the word for each.
        /// </summary>
        public const ushort OVERPRESSURE_ACTIVE_BIT             = 14;
        public const ushort CONNECTED_BIT                       = 0;
        public const ushort WARMUP_IND_BIT                      = 4;
        public const ushort LOCKUP_INHIBIT_IND_BIT              = 13;
        #endregion

        /// <summary>
        /// Current heartbeat level. It is flipped before every heartbeat write, so the coil
        /// alternates between true and false.
        /// </summary>
        private bool heartBeat = false;

        /// <summary>
        /// Unit label translator, called by GetUnitTranslation with the device's configured
        /// language.
        /// </summary>
        private GoesMessUnits measurementUnits = new GoesMessUnits();

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Starts with a cleared failure counter and ConnectingFailed flag. No connection is made
        /// until Start.
        /// </summary>
        public DragonModbusTCP(Device device) : base(device)
        {
            this.device = device;
            ResetConnectionFailsCounter();
        }

        /// <summary>
        /// Each call creates a fresh token source and launches two thread-pool tasks on it: the
        /// session (connect, then the exchange loop) and the watcher that reacts when the token is
        /// cancelled. StartAsync calls Start again itself for automatic reconnects.
        /// </summary>
        public override void Start()
        {
            Debug.WriteLine(device.LogPrefix + "Start");
            logger.Info(device.LogPrefix + "Start.");
            cancelTokenSource = new CancellationTokenSource();
            cancelTokenSource.Token.ThrowIfCancellationRequested();

            // Cleared before the tasks start, so a restart after an earlier Stop is not taken for
            // a user cancellation.
            isCancelledByUser = false;
            // Both tasks get the same token; Task.Run would not start them if it were already
            // cancelled.
            Task.Run(() => StartAsync(), cancelTokenSource.Token);
            Task.Run(() => CheckIfCancelled(), cancelTokenSource.Token);
        }

        /// <summary>
        /// Take control is cleared when the session ends on a user stop, so the pump is not left
        /// under remote engine and gear control. The clear is also queued here, but the exchange
        /// loop may stop before it picks it up.
        /// </summary>
        public override void Stop()
        {
            //pump cannot control engine/gear when take control mode is disabled
            device.DeviceCommands.SendCommand(new CommandModel(Commands.TakeControl, CommandModes.Clear));

            // The flag must be set before Cancel, because the watcher and StartAsync's cleanup
            // read it once cancellation arrives. If they saw false, they would report a connection
            // error and schedule a reconnect. Start must have run first, since the token source is
            // created there.
            isCancelledByUser = true;
            cancelTokenSource.Cancel(false);
        }

        /// <summary>
        /// Forwards to the base class's settings-loaded handler. ExchangeDataAsync calls it once
        /// after the first full read.
        /// </summary>
        public override void DeviceConnectedOrSettingsLoaded()
        {
            OnDeviceCommSettingsLoaded();
        }

        public override void SetOverpressureSetpoint(CommandModel commandModel)
        {
            // The overpressure setpoint goes through the command queue handled in
            // ExchangeDataAsync, so the write shares the exchange loop's Modbus sequence.
            device.DeviceCommands.SendCommand(commandModel);

        }

        public override void InitializeData()
        {
        }


        /// <summary>
        /// The unit ID is derived from the configured IP address through Helper.GetMacAddress.
        /// Connect calls this right after the socket connects.
        /// </summary>
        public override void GetUnitUniqueID()
        {
            device.DeviceData.UnitUID = Helper.GetMacAddress(device.DeviceSettings.IP);
        }

        /// <summary>
        /// Watcher task. It waits for the session token to be cancelled, then uses
        /// isCancelledByUser to decide whether the cancel was a watchdog timeout or an error that
        /// needs the device marked offline.
        /// </summary>
        private async void CheckIfCancelled()
        {
            // Task.Delay throws once the token is cancelled, which is how this loop ends. The
            // exception is swallowed and the finally block does the work.
            try
            {
                //wait until task is cancelled
                while (!cancelTokenSource.Token.IsCancellationRequested)
                {
                    await Task.Delay(100, cancelTokenSource.Token);
                }
            }
            catch { }    //do not mind
            finally
            {
                // A cancel not flagged by Stop means CancelAfter expired: no loop pass or read
                // completed within 3000 ms.
                if (!isCancelledByUser)
                {
                    device.DeviceData.Connected = false;
                    device.DeviceData.ReadOrWriteData = false;
                    device.DeviceData.ErrorMessage = device.LogPrefix + "Connection error ";

                    Debug.WriteLine(device.LogPrefix + "Communication timeout.");
                    logger.Info(device.LogPrefix + "Communication timeout. ");

                    // The socket is dropped only for watchdog or error cancellations. After a user
                    // Stop, StartAsync still needs the connection to clear the connect coil.
                    modbusClient.Disconnect();
                }
                else
                {
                    Debug.WriteLine(device.LogPrefix + "Task canncelled by the user. ");
                }
            }
        }

        /// <summary>
        /// Session task for one connection. It connects, runs the exchange loop until the token is
        /// cancelled or a request throws, then cleans up and either gives up, restarts, or stops
        /// for good.
        /// </summary>
        private async Task StartAsync()
        {
            try
            {
                try
                {
                    // Connect either sets Connected or throws, for example on a malformed IP
                    // string or an unreachable endpoint. On a throw the general catch records the
                    // message and the finally block counts a failure.
                    Connect();

                    if (device.DeviceData.Connected)
                    {
                        // A successful connect resets the failure counter. A session that
                        // connected and later dropped therefore counts as a single failure.
                        ResetConnectionFailsCounter();
                        Debug.WriteLine(device.LogPrefix + "Connected.");
                        logger.Info(device.LogPrefix + "Connected.");

                        await ExchangeDataAsync();
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancellation lands here both from Stop and from the watchdog. The finally
                    // block and the watcher tell them apart through isCancelledByUser.
                    Debug.WriteLine(device.LogPrefix + "Task canncelled by the user.");
                }
                catch (Exception ex)
                {
                    // Any other failure, such as a Modbus exception or a dropped socket, is logged
                    // and shown through ErrorMessage. The finally block then decides on a restart.
                    logger.Error(ex, device.LogPrefix + "Connecting/reading error.");
                    device.DeviceData.ErrorMessage =
                        device.LogPrefix + "Connecting/reading error. " + System.Environment.NewLine + ex.Message;
                }
            }
            finally
            {
                //pump cannot control engine/gear when take control mode is disabled
                if (isCancelledByUser && device.DeviceData.Connected)
                {
                    try
                    {
                        // CancellationToken.None is needed because the session token is already
                        // cancelled here and would abort the write at once. Errors are ignored so
                        // cleanup continues. This clears the connect coil even when the clear
                        // queued by Stop was never processed.
                        await modbusClient.WriteSingleCoilAsync(device.DeviceSettings.UnitID, CONNECT_BIT, false, CancellationToken.None);
                    }
                    catch { }    //do not mind
                }

                // Connected is cleared only after the coil write above, whose condition depends on
                // it.
                device.DeviceData.Connected = false;
                device.DeviceData.ReadOrWriteData = false;

                if (!isCancelledByUser)
                {
                    // Worked example: five connect attempts in a row that throw raise the counter
                    // to 1, 2, 3, 4 and 5. The fifth sets ConnectingFailed and schedules no
                    // further Start.
                    connectingFailedCnt++;

                    logger.Info($"{device.LogPrefix}Connecting fails: {connectingFailedCnt}.");

                    if (connectingFailedCnt >= MAX_CONNECTION_PROBES)
                    {
                        device.DeviceData.ConnectingFailed = true;
                        logger.Error($"{device.LogPrefix}Reading proccess exited. Cannot connect to device.");

                        Debug.WriteLine($"{device.LogPrefix}Reading proccess exited. Cannot connect to device.");
                    }
                    else
                    {
                        logger.Error($"{device.LogPrefix}Reading proccess exited. Reconnecting.");
                        Debug.WriteLine($"{device.LogPrefix}Reading proccess exited. Reconnecting.");

                        // One-second pause between attempts. It is not tied to the token, so a
                        // Stop during the wait is caught by the check below instead.
                        await Task.Delay(1000);

                        if (!isCancelledByUser)
                        {
                            // Start creates a new token source and new tasks; this task then
                            // finishes.
                            Start();
                        }
                    }
                }
                else
                {
                    Debug.WriteLine($"{device.LogPrefix}Reading proccess exited. Cancelled by user.");
                }
            }
        }

        /// <summary>
        /// Connect is synchronous and signals failure by throwing. The return value is always true,
        /// and StartAsync reads DeviceData.Connected instead.
        /// </summary>
        private bool Connect()
        {
            // Connected is cleared first so it stays false if the connect below throws.
            device.DeviceData.Connected = false;

            Debug.WriteLine(device.LogPrefix + "Connecting...");
            logger.Info(device.LogPrefix + "Connecting...");
            device.DeviceData.ErrorMessage = device.LogPrefix + "Connecting...";

            // IPAddress.Parse throws FormatException for a malformed IP setting. The client
            // applies MODBUS_CONNECT_TIMEOUT while connecting.
            modbusClient.Connect(new IPEndPoint(IPAddress.Parse(device.DeviceSettings.IP), device.DeviceSettings.Port), modbusEndiannes);

            GetUnitUniqueID();

            device.DeviceData.Connected = true;

            return true;
        }
        /// <summary>
        /// Clears both the counter and the ConnectingFailed flag. It is internal, so other classes
        /// in the assembly can call it as well.
        /// </summary>
        internal void ResetConnectionFailsCounter()
        {
            connectingFailedCnt = 0;
            device.DeviceData.ConnectingFailed = false;
        }

        /// <summary>
        /// Exchange loop of one session. It runs until the token is cancelled (by Stop or the
        /// watchdog) or a Modbus call throws. Each pass handles at most one queued command,
        /// otherwise does a full read when more than 500 ms have passed, then sends the heartbeat
        /// when due.
        /// </summary>
        private async Task ExchangeDataAsync()
        {
            // Arming the watchdog before the first full read means a device that accepts the
            // socket but never answers still ends the session after 3000 ms.
            cancelTokenSource.CancelAfter(COMMUNICATION_TIMEOUT);

            await ReadDataAsync(true, true, true, true, true);
            // The settings-loaded handler runs only after DeviceData holds a first full set of
            // parsed values.
            DeviceConnectedOrSettingsLoaded();

            // previousDateTime1 paces the periodic full read and previousDateTime2 the heartbeat.
            // Both start now, so the first periodic read comes just over 500 ms after the initial
            // one and the first heartbeat about 3 s in.
            DateTime previousDateTime1 = DateTime.Now;
            DateTime previousDateTime2 = DateTime.Now;

            //clear take control on connecting
            device.DeviceCommands.SendCommand(new CommandModel(Commands.TakeControl, CommandModes.Clear));

            while (!cancelTokenSource.Token.IsCancellationRequested)
            {
                // Re-armed every pass. The session survives as long as each pass, including its
                // requests and the 10 ms delay, finishes within 3000 ms.
                cancelTokenSource.CancelAfter(COMMUNICATION_TIMEOUT);

                // Only one command is taken per pass. The periodic full read sits in the else
                // branch, so it is skipped while commands keep arriving.
                if (device.DeviceCommands.GetCommandToWrite(out CommandModel command))
                {
                    switch (command.Command)
                    {
                        case Commands.TakeControl: await TakeControlAsync(command); break;
                        case Commands.StartEngine:
                            // Before a stopped engine is started, the speed setpoint is written as
                            // 0 %, which ConvertSpeedToDragon turns into raw 10. This check and
                            // the one in StartEngineAsync use EngineIsRunning from the last block
                            // 0 read.
                            if (!device.DeviceData.EngineIsRunning)
                            {
                                float speed = 0;
                                await SetEngineSpeedAsync(new CommandModel(Commands.EngineSpeed, speed));
                            }
                            await StartEngineAsync(command);
                            // After a command, only the blocks it can change are re-read. Engine
                            // and E-stop coils re-read blocks 3 and 4; speed, gear and
                            // overpressure setpoints re-read blocks 2 and 4.
                            await ReadDataAsync(false, false, false, true, true);
                            break;
                        case Commands.StopEngine: await StopEngineAsync(command); await ReadDataAsync(false, false, false, true, true); break;
                        case Commands.EStop: await EKillAsync(command); await ReadDataAsync(false, false, false, true, true); break;
                        case Commands.EngineSpeed: // falls through.
                        case Commands.EngineSpeedUp:
                        case Commands.EngineSpeedDown:
                            await SetEngineSpeedAsync(command);
                            await ReadDataAsync(false, false, true, false, true);
                            break;
                        case Commands.GearUp: // falls through
                        case Commands.GearDown:
                        case Commands.SetGear: await SetGearAsync(command); await ReadDataAsync(false, false, true, false, true); break;
                        case Commands.OverpressureSetPoint: await SetOverpressureAsync(command); await ReadDataAsync(false, false, true, false, true); break;
                        // Commands without a re-read here show their effect at the next periodic
                        // full read.
                        case Commands.IstandNeutral: await InstantNeutralAsync(command); break;
                        case Commands.ConfirmDiagnosticMessages: ConfirmDiagnosticMessages(); break;
                        case Commands.ConfirmDM1Messages: ConfirmDM1Messages(); break;
                        case Commands.ResetTotalizer: await ResetTotal(command); break;
                        case Commands.LockupInhibit: await LockupInhibitAsync(command); break;
                        case Commands.CalHighPressure: await CalibratePressure(command); break;
                        // These commands are taken off the queue and dropped, so they have no
                        // effect on this device.
                        case Commands.ITRToggle:
                        case Commands.CPumpSpeed:
                        case Commands.CPumpSpeedUp:
                        case Commands.CPumpSpeedDown:
                            break;
                    }
                }
                else
                {
                    // Fires at strictly more than 500 ms since the last full read; each full read
                    // is five Modbus requests.
                    if ((DateTime.Now - previousDateTime1).TotalMilliseconds > 500)
                    {
                        previousDateTime1 = DateTime.Now;

                        //read data every 500 ms
                        await ReadDataAsync(); // full read
                    }
                }

                // Checked on every pass, even after a command, so the heartbeat keeps toggling
                // during bursts of commands.
                if ((DateTime.Now - previousDateTime2).TotalMilliseconds >= COMMUNICATION_TIMEOUT)
                {
                    previousDateTime2 = DateTime.Now;

                    //send 'I am alive' every COMMUNICATION_TIMEOUT
                    await SendHeartBeatAsync();
                }

                // A cancellation during this delay, or during any request that takes the token,
                // throws. The loop therefore mostly exits by exception rather than through the
                // while condition.
                await Task.Delay(10, cancelTokenSource.Token);

                // Set after each completed pass. StartAsync's cleanup and the watcher set it back
                // to false.
                device.DeviceData.ReadOrWriteData = true;
            }
        }

        /// <summary>
        /// The connect coil must be set before the pump accepts engine and gear commands. It is
        /// cleared on every connect and on Stop; the Power button's release (Released) leaves it set.
        /// </summary>
        private async Task TakeControlAsync(CommandModel commandModel)
        {
            // Only Set and Clear write the coil; any other mode is ignored.
            if (commandModel.Mode == CommandModes.Set)
            {
                await modbusClient.WriteSingleCoilAsync(device.DeviceSettings.UnitID, CONNECT_BIT, true, cancelTokenSource.Token);
            }
            else if (commandModel.Mode == CommandModes.Clear)
            {
                await modbusClient.WriteSingleCoilAsync(device.DeviceSettings.UnitID, CONNECT_BIT, false, cancelTokenSource.Token);
            }
        }

        /// <summary>
        /// Set writes true to the reset-totalizer coil and Clear writes false; other modes do
        /// nothing. No re-read follows, so the coil state shows up in block 3 at the next full
        /// read.
        /// </summary>
        private async Task ResetTotal(CommandModel commandModel)
        {
            if (commandModel.Mode == CommandModes.Set)
            {
                await modbusClient.WriteSingleCoilAsync(device.DeviceSettings.UnitID, RESET_TOTAL_BIT, true, cancelTokenSource.Token);
            }
            else if (commandModel.Mode == CommandModes.Clear)
            {
                await modbusClient.WriteSingleCoilAsync(device.DeviceSettings.UnitID, RESET_TOTAL_BIT, false, cancelTokenSource.Token);
            }
        }

        /// <summary>
        /// Same Set/Clear pattern for the pressure calibration coil.
        /// </summary>
        private async Task CalibratePressure(CommandModel commandModel)
        {
            if (commandModel.Mode == CommandModes.Set)
            {
                await modbusClient.WriteSingleCoilAsync(device.DeviceSettings.UnitID, PRESSURE_CALIBRATE_BIT, true, cancelTokenSource.Token);
            }
            else if (commandModel.Mode == CommandModes.Clear)
            {
                await modbusClient.WriteSingleCoilAsync(device.DeviceSettings.UnitID, PRESSURE_CALIBRATE_BIT, false, cancelTokenSource.Token);
            }
        }
        /// <summary>
        /// Set engages instant neutral in three writes, in this order: the coil, then speed 0 %
        /// (raw 10), then gear 0 (raw 125). Clear only releases the coil, so speed and gear keep
        /// the values written on Set.
        /// </summary>
        private async Task InstantNeutralAsync(CommandModel commandModel)
        {
            if (commandModel.Mode == CommandModes.Set)
            {
                await modbusClient.WriteSingleCoilAsync(device.DeviceSettings.UnitID, INSTANT_NEUTRAL_BIT, true, cancelTokenSource.Token);

                float speed = 0;
                await SetEngineSpeedAsync(new CommandModel(Commands.EngineSpeed, speed));

                short gear = 0;
                await SetGearAsync(new CommandModel(Commands.SetGear, gear));
            }
            else if (commandModel.Mode == CommandModes.Clear)
            {
                await modbusClient.WriteSingleCoilAsync(device.DeviceSettings.UnitID, INSTANT_NEUTRAL_BIT, false, cancelTokenSource.Token);
            }
        }

        private async Task LockupInhibitAsync(CommandModel commandModel)
        {
            if (commandModel.Mode == CommandModes.Set)
            {
                await modbusClient.WriteSingleCoilAsync(device.DeviceSettings.UnitID, LOCKUP_INHIBIT_BIT, true, cancelTokenSource.Token);
            }
            else if (commandModel.Mode == CommandModes.Clear)
            {
                await modbusClient.WriteSingleCoilAsync(device.DeviceSettings.UnitID, LOCKUP_INHIBIT_BIT, false, cancelTokenSource.Token);
            }
            else if (commandModel.Mode == CommandModes.Toggle)
            {
                // Toggle does not write the coil itself. It queues a SetAndRelease command with
                // the value 500, and what the queue later returns for it is decided by
                // DeviceCommands.
                device.DeviceCommands.SendCommand(
                    new CommandModel(Commands.LockupInhibit, CommandModes.SetAndRelease, 500)
                );
            }
        }
        /// <summary>
        /// Each call flips heartBeat and writes it, so the coil alternates true, false, true at the
        /// roughly 3 s spacing set in ExchangeDataAsync.
        /// </summary>
        private async Task SendHeartBeatAsync()
        {
            heartBeat = !heartBeat;
            await modbusClient.WriteSingleCoilAsync(device.DeviceSettings.UnitID, HEARTBEAT_BIT, heartBeat, cancelTokenSource.Token);
        }

        private async Task StartEngineAsync(CommandModel commandModel)
        {
            if (commandModel.Mode == CommandModes.Set)
            {
                // Set is skipped while EngineIsRunning (engine speed above 400 rpm at the last
                // block 0 read); Clear always writes.
                if (!device.DeviceData.EngineIsRunning)
                {
                    await modbusClient.WriteSingleCoilAsync(device.DeviceSettings.UnitID, START_ENGINE_BIT, true, cancelTokenSource.Token);
                }
            }
            else if (commandModel.Mode == CommandModes.Clear)
            {
                await modbusClient.WriteSingleCoilAsync(device.DeviceSettings.UnitID, START_ENGINE_BIT, false, cancelTokenSource.Token);
            }
        }

        /// <summary>
        /// Set writes true to the stop coil and Clear writes false; other modes do nothing.
        /// </summary>
        private async Task StopEngineAsync(CommandModel commandModel)
        {
            if (commandModel.Mode == CommandModes.Set)
            {
                await modbusClient.WriteSingleCoilAsync(device.DeviceSettings.UnitID, STOP_ENGINE_BIT, true, cancelTokenSource.Token);
            }
            else if (commandModel.Mode == CommandModes.Clear)
            {
                await modbusClient.WriteSingleCoilAsync(device.DeviceSettings.UnitID, STOP_ENGINE_BIT, false, cancelTokenSource.Token);
            }
        }
        private async Task EKillAsync(CommandModel commandModel)
        {
            if (commandModel.Mode == CommandModes.Set)
            {
                await modbusClient.WriteSingleCoilAsync(device.DeviceSettings.UnitID, E_STOP_BIT, true, cancelTokenSource.Token);
            }
            else if (commandModel.Mode == CommandModes.Clear)
            {
                await modbusClient.WriteSingleCoilAsync(device.DeviceSettings.UnitID, E_STOP_BIT, false, cancelTokenSource.Token);
            }
            else if (commandModel.Mode == CommandModes.Toggle)
            {
                // Toggle writes the inverse of EStop as last parsed from block 3. The re-read of
                // blocks 3 and 4 after every EStop command keeps that value current for the next
                // toggle.
                await modbusClient.WriteSingleCoilAsync(device.DeviceSettings.UnitID, E_STOP_BIT, !device.DeviceData.EStop, cancelTokenSource.Token);
            }
        }
        private async Task SetGearAsync(CommandModel commandModel)
        {
            // GearUp is ignored while the current gear is negative (the -2 and -3 codes), so
            // stepping up never moves from those codes into the forward gears.
            if(commandModel.Command == Commands.GearUp 
               && device.DeviceData.GearControl < 0)
            {
                return;
            }

            // Worked example: with GearControl 3 and GearControlMax 9, GearUp gives 4 and GearDown
            // gives 2. GearUp at 9 and GearDown at 0 leave the gear unchanged, so steps never go
            // below 0. SetGear takes the value from the command as given.
            short i = commandModel.Command switch
            {
                Commands.GearUp => device.DeviceData.GearControl < device.DeviceData.GearControlMax
                                    ? (short)(device.DeviceData.GearControl + 1)
                                    : device.DeviceData.GearControl,
                Commands.GearDown => device.DeviceData.GearControl > 0
                                    ? (short)(device.DeviceData.GearControl - 1)
                                    : device.DeviceData.GearControl,
                _ => (short)commandModel.Value
            };
            short value = i;

            // The GOES gear is mapped to the device code before the write; for example, 4 becomes
            // 129 in holding register 6.
            short[] values = new short[] { ConvertGearToDragon(value) };
            await modbusClient.WriteMultipleRegistersAsync(device.DeviceSettings.UnitID, GEAR_CONTROL, values, cancelTokenSource.Token);
        }

        private async Task SetOverpressureAsync(CommandModel commandModel)
        {
            // The value is truncated toward zero by the cast to short and written unscaled into
            // holding register 5; for example, 8500.7 is written as 8500.
            float value = (float)commandModel.Value;
            short[] values = new short[] { (short)value };
            await modbusClient.WriteMultipleRegistersAsync(device.DeviceSettings.UnitID, OVERPRESSURE_SETPOINT, values, cancelTokenSource.Token);
        }

        private async Task SetEngineSpeedAsync(CommandModel commandModel)
        {
            // EngineSpeed sets an absolute percentage. Up and Down add to or subtract from
            // EngineSpeedControl, the percentage last read back from holding register 0.
            float i = commandModel.Command switch
            {
                Commands.EngineSpeed => (float)commandModel.Value,
                Commands.EngineSpeedUp => device.DeviceData.EngineSpeedControl.Value + (float)commandModel.Value,
                Commands.EngineSpeedDown => device.DeviceData.EngineSpeedControl.Value - (float)commandModel.Value,
                _ => (float)commandModel.Value
            };
            float value = i;

            // Worked example: EngineSpeedControl 98 with an Up step of 5 gives 103, which is
            // clamped to 100 and written as raw 850.
            if (value > 100)
            {
                value = 100;
            }
            else if (value < 0)
            {
                value = 0;
            }

            // Speed commands re-read block 2 right after this write, so the next Up or Down step
            // builds on the value the device now holds.
            short[] val = new short[] { ConvertSpeedToDragon(value) };
            await modbusClient.WriteMultipleRegistersAsync(device.DeviceSettings.UnitID, ENGINE_SPEED_CONTROL, val, cancelTokenSource.Token);
        }

        /// <summary>
        /// Each flag selects one block, and the defaults read all five in order 0 to 4. Parsing
        /// follows each read directly, so block 0's parse sees the discrete-input flags from the
        /// previous block 4 read.
        /// </summary>
        private async Task ReadDataAsync(bool readArray0 = true, bool readArray1 = true, bool readArray2 = true, bool readArray3 = true, bool readArray4 = true)
        {
            if (readArray0)
            { 
                // The watchdog is re-armed before every read, so each request gets a full 3000 ms
                // window however long the earlier reads in the same call took.
                cancelTokenSource.CancelAfter(COMMUNICATION_TIMEOUT);
                device.DeviceData.RawDataArray0 = await modbusClient.ReadInputRegistersAsync<ushort>(device.DeviceSettings.UnitID, RAW_DATA0_START_REG_ADDRESS, RAW_DATA0_REG_LENGTH, cancelTokenSource.Token);
                ParseRawDataArray0();
            }
            if (readArray1)
            {
                cancelTokenSource.CancelAfter(COMMUNICATION_TIMEOUT);
                device.DeviceData.RawDataArray1 = await modbusClient.ReadInputRegistersAsync<ushort>(device.DeviceSettings.UnitID, RAW_DATA1_START_REG_ADDRESS, RAW_DATA1_REG_LENGTH, cancelTokenSource.Token);
                ParseRawDataArray1();
            }
            if (readArray2)
            {
                cancelTokenSource.CancelAfter(COMMUNICATION_TIMEOUT);
                device.DeviceData.RawDataArray2 = await modbusClient.ReadHoldingRegistersAsync<ushort>(device.DeviceSettings.UnitID, RAW_DATA2_START_REG_ADDRESS, RAW_DATA2_REG_LENGTH, cancelTokenSource.Token);
                ParseRawDataArray2();
            }
            if (readArray3)
            {
                cancelTokenSource.CancelAfter(COMMUNICATION_TIMEOUT);
                // Coils and discrete inputs come back as packed bytes, eight bits per byte, not as
                // ushort registers.
                device.DeviceData.RawDataArray3 = await modbusClient.ReadCoilsAsync(device.DeviceSettings.UnitID, RAW_DATA3_START_REG_ADDRESS, RAW_DATA3_REG_LENGTH, cancelTokenSource.Token);
                ParseRawDataArray3();
            }
            if (readArray4)
            {
                cancelTokenSource.CancelAfter(COMMUNICATION_TIMEOUT);
                device.DeviceData.RawDataArray4 = await modbusClient.ReadDiscreteInputsAsync(device.DeviceSettings.UnitID, RAW_DATA4_START_REG_ADDRESS, RAW_DATA4_REG_LENGTH, cancelTokenSource.Token);
                ParseRawDataArray4();
            }
        }

        /// <summary>
        /// Pairs each channel with its unit key and that key's label in the configured language.
        /// Only the channels listed here get a unit.
        /// </summary>
        public override void InitChannelSettings()
        {
            device.DeviceData.EngineSpeedControl.SetUnit("psi", GetUnitTranslation("psi"));
            device.DeviceData.OverpressureSetPoint.SetUnit("psi", GetUnitTranslation("psi"));
            device.DeviceData.WorkhoursEngineRunning.SetUnit("h", GetUnitTranslation("h"));
            device.DeviceData.WorkhoursTransmissionRunning.SetUnit("h", GetUnitTranslation("h"));
            device.DeviceData.EngineSpeed.SetUnit("rpm", GetUnitTranslation("rpm"));
            device.DeviceData.EngineSpeedSetpoint.SetUnit("%", GetUnitTranslation("%"));
            device.DeviceData.EngineTorque.SetUnit("%", GetUnitTranslation("%"));
            device.DeviceData.EngineLoad.SetUnit("%", GetUnitTranslation("%"));
            device.DeviceData.EngineOilPressure.SetUnit("psi", GetUnitTranslation("psi"));
            device.DeviceData.EngineOilTemperature.SetUnit("°F", GetUnitTranslation("°F"));
            device.DeviceData.EngineCoolantPressure.SetUnit("psi", GetUnitTranslation("psi"));
            device.DeviceData.EngineCoolantTemperature.SetUnit("°F", GetUnitTranslation("°F"));
            device.DeviceData.EngineFuelPressure.SetUnit("psi", GetUnitTranslation("psi"));
            device.DeviceData.EngineFuelTemperature.SetUnit("°F", GetUnitTranslation("°F"));
            device.DeviceData.EngineFuelRate.SetUnit("l/h", GetUnitTranslation("l/h"));
            device.DeviceData.EngineTotalFuelUsed.SetUnit("l", GetUnitTranslation("l"));
            device.DeviceData.EngineBatteryVoltage.SetUnit("V", GetUnitTranslation("V"));
            device.DeviceData.EngineTotalHoursOfOperation.SetUnit("h", GetUnitTranslation("h"));
            device.DeviceData.TransmissionOilPressure.SetUnit("psi", GetUnitTranslation("psi"));
            device.DeviceData.TransmissionOilTemperature.SetUnit("°F", GetUnitTranslation("°F"));
            device.DeviceData.TransmissionOilTemperatureTorqueConverter.SetUnit("°F", GetUnitTranslation("°F"));
            device.DeviceData.TransmissionInputSpeed.SetUnit("rpm", GetUnitTranslation("rpm"));
            device.DeviceData.TransmissionOutputSpeed.SetUnit("rpm", GetUnitTranslation("rpm"));
            device.DeviceData.TransmissionRatio.SetUnit("i", GetUnitTranslation("i"));
            device.DeviceData.TransmissionTotalHoursOfOperation.SetUnit("h", GetUnitTranslation("h"));
            device.DeviceData.PumpPELubeOilPressure.SetUnit("psi", GetUnitTranslation("psi"));
            device.DeviceData.PumpPELubeOilTemperature.SetUnit("°F", GetUnitTranslation("°F"));
            device.DeviceData.PumpRate.SetUnit("bbl/min", GetUnitTranslation("bbl/min"));
            device.DeviceData.PumpTotal.SetUnit("bbl", GetUnitTranslation("bbl"));
            device.DeviceData.PumpDischargePressure.SetUnit("psi", GetUnitTranslation("psi"));
            device.DeviceData.PumpDischargePressurePrimary.SetUnit("psi", GetUnitTranslation("psi"));
            device.DeviceData.PumpOverpressureSetpoint.SetUnit("psi", GetUnitTranslation("psi"));
            device.DeviceData.HydraulicFANSpeed.SetUnit("%", GetUnitTranslation("%"));
        }

        /// <summary>
        /// Delegates to measurementUnits with device.DeviceSettings.Language, so labels follow the
        /// language setting at the time of the call.
        /// </summary>
        private string GetUnitTranslation(string unitOrigin)
        {
            return measurementUnits.GetUnitTranslation(unitOrigin, device.DeviceSettings.Language);
        }

        /// <summary>
        /// Turns block 0 into the engine, transmission and pump values. Every index is passed with
        /// the block's start address as offset, and the engine diagnostic list is rebuilt at the
        /// end from the same data.
        /// </summary>
        private void ParseRawDataArray0()
        {
            Memory<ushort> rawData0 = device.DeviceData.RawDataArray0;

            ushort offset = RAW_DATA0_START_REG_ADDRESS;

            // GearControlMax falls back to 9 when the register is 0 or negative, or when it
            // converts to 0 or a negative gear. Examples: raw 134 gives 9 and raw 130 gives 5. Raw
            // 124 converts to -2 and raw 50 converts to 0, so both fall back to 9.
            short gearControlMax = Helper.GetShort(rawData0, GEAR_CONTROL_MAX, offset);
            short value = gearControlMax > 0 ? ConvertGearToGOES(gearControlMax) : (short)9;
            device.DeviceData.GearControlMax = value > 0 ? value : (short)9;

            device.DeviceData.EngineSpeed.Value = Helper.ConvertShortToFloat(rawData0, ENGINE_SPEED, offset);

            // The engine counts as running above 400 rpm. EngineIsEnabled follows it only while
            // neither the start nor the stop button is pressed, so a pressed button keeps its own
            // state until released.
            device.DeviceData.EngineIsRunning = device.DeviceData.EngineSpeed.Value > 400f;
            if (!device.DeviceData.StartEngineIsPressed && !device.DeviceData.StopEngineIsPressed)
            {
                device.DeviceData.EngineIsEnabled = device.DeviceData.EngineIsRunning;
            }

            device.DeviceData.EngineSpeedSetpointRpm.Value = Helper.ConvertShortToFloat(rawData0, ENGINE_SPEED_SETPOINT_RPM, offset);
            // The factor argument sets the scaling for each register; readings without a factor
            // use the helper's default.
            device.DeviceData.EngineTorque.Value = Helper.ConvertShortToFloat(rawData0, ENGINE_TORQUE, offset, factor: 0.01f);
            device.DeviceData.EngineLoad.Value = Helper.ConvertShortToFloat(rawData0, ENGINE_LOAD, offset, factor: 0.01f);
            device.DeviceData.EngineOilPressure.Value = Helper.ConvertShortToFloat(rawData0, ENGINE_OIL_PRESSURE, offset, factor: 0.01f);
            device.DeviceData.EngineOilTemperature.Value = Helper.ConvertShortToFloat(rawData0, ENGINE_OIL_TEMPERATURE, offset, factor: 0.01f);
            device.DeviceData.EngineCoolantPressure.Value = Helper.ConvertShortToFloat(rawData0, ENGINE_COOLANT_PRESSURE, offset, factor: 0.01f);
            device.DeviceData.EngineCoolantTemperature.Value = Helper.ConvertShortToFloat(rawData0, ENGINE_COOLANT_TEMPERATURE, offset, factor: 0.01f);
            device.DeviceData.EngineFuelPressure.Value = Helper.ConvertShortToFloat(rawData0, ENGINE_FUEL_PRESSURE, offset, factor: 0.01f);
            device.DeviceData.EngineFuelTemperature.Value = Helper.ConvertShortToFloat(rawData0, ENGINE_FUEL_TEMPERATURE, offset, factor: 0.01f);
            device.DeviceData.EngineFuelRate.Value = Helper.ConvertShortToFloat(rawData0, ENGINE_FUEL_RATE, offset, factor: 0.01f);
            device.DeviceData.EngineTotalFuelUsed.Value = Helper.ConvertShortToFloat(rawData0, ENGINE_TOTAL_FUEL_USED, offset);
            device.DeviceData.EngineBatteryVoltage.Value = Helper.ConvertShortToFloat(rawData0, ENGINE_BATTERY_VOLTAGE, offset, factor: 0.01f);
            device.DeviceData.EngineTotalHoursOfOperation.Value = Helper.ConvertShortToFloat(rawData0, ENGINE_TOTAL_HOURS_OF_OPERATION, offset);
            device.DeviceData.TransmissionOilPressure.Value = Helper.ConvertShortToFloat(rawData0, TRANSMISSION_OIL_PRESSURE, offset, factor: 0.1f);
            device.DeviceData.TransmissionOilTemperature.Value = Helper.ConvertShortToFloat(rawData0, TRANSMISSION_OIL_TEMPERATURE, offset, factor: 0.01f);
            device.DeviceData.TransmissionOilTemperatureTorqueConverter.Value = Helper.ConvertShortToFloat(rawData0, TRANSMISSION_OIL_TEMPERATURE_TORQUE_CONVERTER, offset, factor: 0.1f);
            device.DeviceData.TransmissionInputSpeed.Value = Helper.ConvertShortToFloat(rawData0, TRANSMISSION_INPUT_SPEED, offset);
            device.DeviceData.TransmissionOutputSpeed.Value = Helper.ConvertShortToFloat(rawData0, TRANSMISSION_OUTPUT_SPEED, offset);
            device.DeviceData.TransmissionRatio.Value = Helper.ConvertShortToFloat(rawData0, TRANSMISSION_RATIO, offset, factor: 0.001f);
            // Gear registers go through ConvertGearToGOES, so any raw value below 123 shows as
            // gear 0.
            device.DeviceData.TransmissionRequestedGear = ConvertGearToGOES(Helper.GetShort(rawData0, TRANSMISSION_REQUESTED_GEAR, offset));
            device.DeviceData.TransmissionCurrentGearFeedback = ConvertGearToGOES(Helper.GetShort(rawData0, TRANSMISSION_CURRENT_GEAR_FEEDBACK, offset));
            device.DeviceData.TransmissionCurrentGearFeedbackSet = ConvertGearToGOES(Helper.GetShort(rawData0, TRANSMISSION_CUURENT_GEAR_FEEDBACK_SET, offset));
            device.DeviceData.TransmissionCurrentGearFeedbackActual = ConvertGearToGOES(Helper.GetShort(rawData0, TRANSMISSION_CURRENT_GEAR_FEEDBACK_ACTUAL, offset));
            // Neutral is detected on the converted feedback, so both raw 125 and unknown codes
            // below 123 count as neutral.
            device.DeviceData.TransmissionIsGearNeutral = device.DeviceData.TransmissionCurrentGearFeedback == 0;  //Neutral Gear

            // Raw value 2 maps to 4 and every other value maps to 2; the highlight is on only in
            // the 4 case.
            device.DeviceData.TransmissionLockup = Helper.GetShort(rawData0, TRANSMISSION_LOCKUP, offset) == 2 ? (short)4 : (short)2;
            device.DeviceData.TransmissionLockupHighlight = device.DeviceData.TransmissionLockup == 4;
            #region track LOCKUP INHIBIT
            // LockupInhibit comes from block 4, which a full read fetches after block 0, so this
            // highlight lags one read behind the indicator.
            device.DeviceData.TransmissionLockupInhibitHighlight = device.DeviceData.LockupInhibit; // Lockup Inhibit Indicator
            #endregion

            device.DeviceData.TransmissionTotalHoursOfOperation.Value = Helper.ConvertShortToFloat(rawData0, TRANSMISSION_TOTAL_HOURS_OF_OPERATION, offset);
            device.DeviceData.PumpPELubeOilPressure.Value = Helper.ConvertShortToFloat(rawData0, PUMP_PE_LUBE_OIL_PRESSURE, offset, factor: 0.1f);
            device.DeviceData.PumpPELubeOilTemperature.Value = Helper.ConvertShortToFloat(rawData0, PUMP_PE_LUBE_OIL_TEMPERATURE, offset, factor: 0.01f);
            // Pump rate and total go into PumpRateInt and PumpTotalInt directly rather than into
            // channel values.
            device.DeviceData.PumpRateInt = Helper.ConvertShortToFloat(rawData0, PUMP_RATE, offset, factor: 0.001f);
            device.DeviceData.PumpTotalInt = Helper.ConvertShortToFloat(rawData0, PUMP_TOTAL, offset, factor: 0.1f);
            device.DeviceData.PumpDischargePressure.Value = Helper.ConvertShortToFloat(rawData0, PUMP_DISCHARGE_PRESSURE, offset);
            device.DeviceData.PumpOverpressureSetpoint.Value = Helper.ConvertShortToFloat(rawData0, PUMP_OVERPRESSURE_SETPOINT, offset);
            device.DeviceData.PumpDischargePressurePrimary.Value = Helper.ConvertShortToFloat(rawData0, PUMP_DISCHARGE_PRESSURE_PRIMARY, offset);
            device.DeviceData.HydraulicFANSpeed.Value = Helper.ConvertShortToFloat(rawData0, HYDRAULIC_FAN_SPEED, offset, factor: 0.01f);

            SetEngineDM1Messages();
        }

        /// <summary>
        /// Block 1 feeds only the transmission diagnostic list.
        /// </summary>
        private void ParseRawDataArray1()
        {
            SetTransmissionDM1Messages();
        }

        /// <summary>
        /// Reads back the setpoints written by SetEngineSpeedAsync and SetGearAsync. They are the
        /// base for relative speed steps and for gear up and down.
        /// </summary>
        private void ParseRawDataArray2()
        {
            Memory<ushort> rawData2 = device.DeviceData.RawDataArray2;

            ushort offset = RAW_DATA2_START_REG_ADDRESS;

            // Worked example: raw 388 gives (388 − 10) / 8.4 = 45 %.
            device.DeviceData.EngineSpeedControl.Value = ConvertDragonSpeedToPercent(Helper.GetShort(rawData2, ENGINE_SPEED_CONTROL, offset));
            device.DeviceData.GearControl = ConvertGearToGOES(Helper.GetShort(rawData2, GEAR_CONTROL, offset));
        }

        private void ParseRawDataArray3()
        {
            // MemoryMarshal.Cast reinterprets the packed coil bytes in host byte order. 16 coils
            // give 2 bytes and so one ushort; an odd trailing byte would be dropped.
            ushort[] rawData3 = MemoryMarshal.Cast<byte, ushort>(device.DeviceData.RawDataArray3.Span).ToArray();

            device.DeviceData.EStop = Helper.CheckBit(rawData3[0], E_STOP_BIT);
        }

        private void ParseRawDataArray4()
        {
            // 32 discrete inputs give 4 bytes and two ushorts. On a little-endian host the first
            // word holds inputs 0–15 and the second holds 16–31.
            ushort[] rawData4 = MemoryMarshal.Cast<byte, ushort>(device.DeviceData.RawDataArray4.Span).ToArray();

            device.DeviceData.OverpressureActive = Helper.CheckBit(rawData4[0], OVERPRESSURE_ACTIVE_BIT);
            // Bits 0, 4 and 13 are checked in the second word.
            device.DeviceData.IsActive = Helper.CheckBit(rawData4[1], CONNECTED_BIT);
            device.DeviceData.WarmUpInd = Helper.CheckBit(rawData4[1], WARMUP_IND_BIT);
            device.DeviceData.LockupInhibit = Helper.CheckBit(rawData4[1], LOCKUP_INHIBIT_IND_BIT);
        }

        /// <summary>
        /// Converts device gear codes to GOES gears: 123 → -3, 124 → -2, 125 and up → code minus
        /// 125 (for example 128 → 3), and anything else → 0.
        /// </summary>
        private short ConvertGearToGOES(short gear_dragon)
        {
            return gear_dragon switch
            {
                124 => -2,
                >= 125 => (short)(gear_dragon - 125),
                123 => -3,
                _ => 0
            };
        }

        /// <summary>
        /// Inverse mapping: -3 → 123, -2 → 124, and 0 and up → gear plus 125 (for example 4 → 129).
        /// -1 and values below -3 map to 0, which ConvertGearToGOES reads back as gear 0.
        /// </summary>
        private short ConvertGearToDragon(short gear_goes)
        {
            return gear_goes switch
            {
                -3 => 123,
                -2 => 124,
                >= 0 => (short)(gear_goes + 125),
                _ => 0,
            };
        }

        /// <summary>
        /// Maps 0–100 % to raw 10–850 at 8.4 raw units per percent, rounded to the nearest integer:
        /// 50 % → 430 and 45 % → 388. Math.Round sends midpoints to the even neighbour.
        /// </summary>
        private short ConvertSpeedToDragon(float speed_percent)
        {
            return (short)Math.Round(speed_percent * 8.4f + 10f, 0);
        }

        /// <summary>
        /// Inverse of ConvertSpeedToDragon, rounded to whole percent: 850 → 100 and 430 → 50. Raw
        /// values below 10 come out negative; for example, 0 gives -1.
        /// </summary>
        private float ConvertDragonSpeedToPercent(short speed_dragon)
        {
            return (float)Math.Round((speed_dragon - 10f) / 8.4f, 0);
        }

        /// <summary>
        /// Maps 700–2100 rpm linearly to 0–100 %, clamped at both ends: 1400 rpm → 50, 600 rpm → 0
        /// and 2500 rpm → 100.
        /// </summary>
        private float EngineSpeedInPercent(float rpm)
        {
            float range = ENGINE_SPEED_MAX - ENGINE_SPEED_MIN;
            // Guards against division by zero if the two limits are made equal or reversed.
            if (range <= 0)
            {
                return 0;
            }

            float percent = ((rpm - ENGINE_SPEED_MIN) / range) * 100F;
            if (percent < 0)
            {
                return 0;
            }
            else if (percent > 100)
            {
                return 100;
            }

            return percent;
        }

        /// <summary>
        /// Rebuilds the engine list from block 0 and replaces the stored list only when
        /// Helper.CompareDm1Messages returns false. The new-or-changed flag is only ever set here
        /// and never cleared by this class.
        /// </summary>
        private void SetEngineDM1Messages()
        {
            List<DiagMessageModel> DM1Messages = GetDM1Messages(device.DeviceData.EngineDM1Messages, DiagMessageModel.MessageSources.Engine);

            if (!Helper.CompareDm1Messages(device.DeviceData.EngineDM1Messages, DM1Messages, out bool messageIsNewOrChanged))
            {
                device.DeviceData.EngineDM1Messages = DM1Messages;
                if (messageIsNewOrChanged) device.DeviceData.EngineDM1MessagesNewOrChanged = messageIsNewOrChanged;
            }
        }

        /// <summary>
        /// Applies the same replace-on-difference rule to the transmission list, with block 1 as
        /// its source.
        /// </summary>
        private void SetTransmissionDM1Messages()
        {
            List<DiagMessageModel> DM1Messages = GetDM1Messages(device.DeviceData.TransmissionDM1Messages, DiagMessageModel.MessageSources.Transmission);

            if (!Helper.CompareDm1Messages(device.DeviceData.TransmissionDM1Messages, DM1Messages, out bool messageIsNewOrChanged))
            {
                device.DeviceData.TransmissionDM1Messages = DM1Messages;
                if (messageIsNewOrChanged) device.DeviceData.TransmissionDM1MessagesNewOrChanged = messageIsNewOrChanged;
            }
        }

        /// <summary>
        /// Builds the current diagnostic list for one source. Entries already in the previous list
        /// with the same SPN, FMI and occurrence count are reused, so they keep their original
        /// timestamp and text.
        /// </summary>
        private List<DiagMessageModel> GetDM1Messages(List<DiagMessageModel> previousDm1Messages, DiagMessageModel.MessageSources source)
        {
            // Created outside the try so the catch can return whatever was collected before a
            // failure.
            var toReturnDm1Messages = new List<DiagMessageModel>();

            try
            {
                if (source == DiagMessageModel.MessageSources.Engine)
                {
                    Memory<ushort> rawData0 = device.DeviceData.RawDataArray0;
                    ushort offset = RAW_DATA0_START_REG_ADDRESS;

                    // Reads ten engine slots, with SPN from registers 50–59 and FMI from 60–69.
                    for (int i = 0; i < 10; i ++)
                    {
                        uint spn = 0;
                        byte fmi = 0;
                        byte oc = 0;

                        // The byte casts keep only the low 8 bits of the FMI and occurrence-count
                        // registers.
                        spn = Helper.GetUshort(rawData0, (ushort)(ENGINE_SPN_1 + i), offset);
                        fmi = (byte)Helper.GetUshort(rawData0, (ushort)(ENGINE_FMI_1 + i), offset);
                        oc = (byte)Helper.GetUshort(rawData0, (ushort)(ENGINE_OC_1 + i), offset);

                        string message = "";
                        // An SPN of 0 marks an empty slot, which is skipped.
                        if (spn != 0)
                        {
                            int index = previousDm1Messages.FindIndex(x => DiagMessageModel.DM1MessagesAreEqual(x, spn, fmi, oc));
                            if (index != -1)
                            {
                                toReturnDm1Messages.Add(previousDm1Messages[index]);
                            }
                            else
                            {
                                // A new entry gets a text looked up by SPN and FMI in the
                                // configured language, plus the current time.
                                message = dM1Messages.GetMessage(spn.ToString(), fmi.ToString(), device.DeviceSettings.Language);
                                toReturnDm1Messages.Add(new DiagMessageModel(device, DateTime.Now, spn, fmi, oc, message, source, DiagMessageModel.MessageType.DM1));
                            }
                        }
                    }
                }

                if (source == DiagMessageModel.MessageSources.Transmission)
                {
                    Memory<ushort> rawData1 = device.DeviceData.RawDataArray1;
                    ushort offset = RAW_DATA1_START_REG_ADDRESS;

                    for (int i = 0; i < (TRANSMISSION_ACTIVE_FMI_1 - TRANSMISSION_ACTIVE_SPN_1); i++) //5 max messages for active and non active
                    {
                        uint spn = 0;
                        byte fmi = 0;
                        byte oc = 0;

                        string message = "";
                        if (spn != 0)
                        {
                            int index = previousDm1Messages.FindIndex(x => DiagMessageModel.DM1MessagesAreEqual(x, spn, fmi, oc));
                            if (index != -1)
                            {
                                toReturnDm1Messages.Add(previousDm1Messages[index]);
                            }
                            else
                            {
                                message = dM1Messages.GetMessage(spn.ToString(), fmi.ToString(), device.DeviceSettings.Language);
                                toReturnDm1Messages.Add(new DiagMessageModel(device, DateTime.Now, spn, fmi, oc, message, source, DiagMessageModel.MessageType.DM1));
                            }
                        }
                    }
                }

                return toReturnDm1Messages;
            }
            catch (Exception ex)
            {
                // Any exception is logged with the unit name and source, and the partial list is
                // returned instead of throwing into the parse step.
                logger.Error(ex, $"GetDM1Messages error. Source: {device.DeviceData.UnitNameOrDefault}/{source.ToString()}. ");
                return toReturnDm1Messages;
            }
        }
    }
}
