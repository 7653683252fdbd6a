/*
 * Drives one pump unit over Modbus TCP. Start launches a connect-and-exchange task and a watchdog
 * task that share one CancellationTokenSource, and Stop cancels both. Once connected, every
 * register block is read once. After that a loop either writes one queued command and re-reads
 * what it touched, or polls process blocks about every 300 ms and diagnostic blocks about every
 * 1000 ms. Each Modbus step re-arms a 3000 ms cancel on the shared token, so a stalled exchange
 * ends the session, and StartAsync retries until five consecutive failures. Parse methods turn the
 * raw register arrays in DeviceData into values, flags and diagnostic lists.
 */
using FluentModbus;
using NLog;
using static PumpControl.Commands.DeviceCommands;
using PumpControl.Models;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace PumpControl.Comm.GoesModbus
{
    using Commands = PumpControl.Commands.DeviceCommands.Commands;

    /// <summary>
    /// One instance serves one Device. The Modbus client, the token source, the retry count and the
    /// cached control registers are all instance fields, and every result is written into
    /// device.DeviceData for the rest of the program to read.
    /// </summary>
    public class GoesModbusTCP : DeviceComm
    {
        private static readonly NLog.Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Source of every setting used here (IP, port, unit ID, comm type, language) and the
        /// target of every parsed value, flag and message list.
        /// </summary>
        private readonly Device device;
        /// <summary>
        /// A single client is reused by every session, including reconnects started from
        /// StartAsync. Connecting is bounded by COMMUNICATION_TIMEOUT (3000), and each read or
        /// write by MODBUS_READWRITE_TIMEOUT (1000), which is shorter than the 3000 ms watchdog
        /// window.
        /// </summary>
        private readonly ModbusTcpClient modbusClient = new ModbusTcpClient()
        {
            ConnectTimeout = COMMUNICATION_TIMEOUT,
            ReadTimeout = MODBUS_READWRITE_TIMEOUT,
            WriteTimeout = MODBUS_READWRITE_TIMEOUT,
        };
        /// <summary>
        /// Passed to Connect, so the client lays out multi-register values in big-endian order; the
        /// float and short writes below depend on it.
        /// </summary>
        private readonly ModbusEndianness modbusEndiannes = ModbusEndianness.BigEndian;
        /// <summary>
        /// Replaced by every Start call. All Modbus calls, delays and the watchdog read the current
        /// instance through this field, and CancelAfter on it acts as the communication watchdog.
        /// </summary>
        private CancellationTokenSource cancelTokenSource;
        /// <summary>
        /// Stop sets this before cancelling and Start clears it. The finally blocks of
        /// CheckIfCancelled and StartAsync read it to tell a user stop from a timeout or error.
        /// Only in the second case do they report a connection error and count a failed session.
        /// </summary>
        private bool isCancelledByUser = false;
        /// <summary>
        /// Watchdog window in milliseconds, re-armed with CancelAfter before each Modbus step; it
        /// also serves as the client's connect timeout.
        /// </summary>
        private const ushort COMMUNICATION_TIMEOUT = 3000;
        private const ushort MODBUS_CONNECT_TIMEOUT = 3000;
        /// <summary>
        /// Per-request read and write timeout handed to the client.
        /// </summary>
        private const ushort MODBUS_READWRITE_TIMEOUT = 1000;
        /// <summary>
        /// Number of consecutive failed sessions after which StartAsync stops retrying and sets
        /// ConnectingFailed.
        /// </summary>
        private const int MAX_CONNECTION_PROBES = 5;

        /// <summary>
        /// Clears the retry count and the failure flag. It is called from the constructor and after
        /// each successful connect, so only consecutive failures can reach MAX_CONNECTION_PROBES.
        /// </summary>
        internal void ResetConnectionFailsCounter()
        {
            connectingFailedCnt = 0;
            device.DeviceData.ConnectingFailed = false;
        }

        /// <summary>
        /// Count of session exits not caused by the user. It is incremented in StartAsync's finally
        /// and survives across Start calls, because Start never resets it.
        /// </summary>
        private int connectingFailedCnt = 0;

        /// <summary>
        /// Used only for the simulator's unit ID, where its CloudLicenseID is combined with the
        /// unit name.
        /// </summary>
        private readonly LicenseData license = null;

        /// <summary>
        /// Passed to Helper.GetDiagMessages each time ParseDiagRawDataArray rebuilds a source's
        /// message list.
        /// </summary>
        private GoesModbusDiagMess diagnosticMessages = new GoesModbusDiagMess();
        /// <summary>
        /// Text lookup for DM1 entries, queried in GetDM1Messages by spn and fmi strings plus the
        /// device language.
        /// </summary>
        private GoesModbusDM1Mess dM1Messages = new GoesModbusDM1Mess();
        /// <summary>
        /// Resolves the raw unit indexes from the units block into unit strings and translations
        /// for GetUnit and GetUnitTranslation.
        /// </summary>
        private GoesMessUnits measurementUnits = new GoesMessUnits();


        /// <summary>
        /// Stores the device and license and starts with a zero failure count and ConnectingFailed
        /// cleared. No connection is attempted until Start.
        /// </summary>
        public GoesModbusTCP(Device device, LicenseData license) : base(device)
        {
            this.device = device;
            this.license = license;
            ResetConnectionFailsCounter();
        }

        //===========================================================================================================

        public override void Start()
        {
            Debug.WriteLine(device.LogPrefix + "Start");
            logger.Info(device.LogPrefix + "Start.");

            // Each session needs a fresh source: after a watchdog expiry the old token stays
            // cancelled, and a reconnect from StartAsync's finally passes through here again.
            cancelTokenSource = new CancellationTokenSource();
            cancelTokenSource.Token.ThrowIfCancellationRequested();
            // Cleared only after the new source exists, so a reconnect started from StartAsync
            // behaves like a first start.
            isCancelledByUser = false;
            
            // The token passed to Task.Run only keeps a task from starting if the token is already
            // cancelled, which a newly created source is not, so both tasks start.
            Task.Run(() => StartAsync(), cancelTokenSource.Token);
            // The watchdog task ends as soon as the shared token is cancelled, whether by Stop or
            // by an expired CancelAfter. Its finally block decides which of the two happened.
            Task.Run(() => CheckIfCancelled(), cancelTokenSource.Token);
        }

        //===========================================================================================================

        public override void Stop()
        {
            // The flag must be set before Cancel. Cancelling wakes the watchdog and exchange
            // tasks, and if their finally blocks ran first they would report a connection error
            // and schedule a reconnect.
            isCancelledByUser = true;
            // Null-conditional because Stop can run before any Start has created a source. With
            // false, every registered callback runs, and any exceptions are gathered into one
            // AggregateException afterwards.
            cancelTokenSource?.Cancel(false);
        }

        //===========================================================================================================

        public override void DeviceConnectedOrSettingsLoaded()
        {
            // Raises OnDeviceCommSettingsLoaded. ExchangeDataAsync calls this right after the
            // first full read, by which point the units and info blocks have been parsed.
            OnDeviceCommSettingsLoaded();
        }

        //===========================================================================================================

        public override void SetOverpressureSetpoint(CommandModel commandModel)
        {
            // The overpressure setpoint goes through the command queue handled in
            // ExchangeDataAsync, so the write shares the exchange loop's Modbus sequence.
            device.DeviceCommands.SendCommand(commandModel);
        }

        //===========================================================================================================

        public override void InitializeData()
        {
        }

        //===========================================================================================================

        public override void GetUnitUniqueID()
        {
            // For the simulator, the ID is derived from the license ID and UnitName, which the
            // info block supplies. UnitUID keeps its previous value when Helper.GetUID returns
            // false.
            if (device.DeviceSettings.CommType == DeviceSettings.CommTypes.ModbusTCPSimulator)
            {
                if (Helper.GetUID(license.CloudLicenseID, device.DeviceData.UnitName, out string uid))
                    device.DeviceData.UnitUID = uid;

                return;
            }

            // Any other comm type takes whatever Helper.GetMacAddress returns for the configured
            // IP.
            device.DeviceData.UnitUID = Helper.GetMacAddress(device.DeviceSettings.IP);
        }

        //===========================================================================================================

        private async void CheckIfCancelled()
        {
            // Polls the shared token every 100 ms. When it is cancelled, either the loop test ends
            // the loop or Task.Delay throws; the empty catch swallows the throw, so control always
            // reaches finally.
            try
            {
                while (!cancelTokenSource.Token.IsCancellationRequested)
                {
                    await Task.Delay(100, cancelTokenSource.Token);
                }
            }
            catch { }
            finally
            {
                // The user did not stop it, so the token expired through CancelAfter because no
                // Modbus step re-armed it within 3000 ms. The device is marked offline, the error
                // text set, and the client disconnected.
                if (!isCancelledByUser)
                {
                    device.DeviceData.Connected = false;
                    device.DeviceData.ReadOrWriteData = false;
                    device.DeviceData.ErrorMessage = device.LogPrefix + "Connection error ";
                    Debug.WriteLine(device.LogPrefix + "Communication timeout.");
                    logger.Info(device.LogPrefix + "Communication timeout. ");
                    modbusClient.Disconnect();
                }
                else
                {
                    Debug.WriteLine(device.LogPrefix + "Task canncelled by the user. ");
                }
            }
        }

        //===========================================================================================================

        private async Task StartAsync()
        {
            try
            {
                // Connect throws on a malformed IP or a failed socket connect. Both land in the
                // general catch below and count as a failed session.
                Connect();

                if (device.DeviceData.Connected)
                {
                    // A successful connect restarts the failure count. A later drop therefore
                    // counts as failure 1 rather than adding to earlier attempts.
                    ResetConnectionFailsCounter();

                    Debug.WriteLine(device.LogPrefix + "Connected.");
                    logger.Info(device.LogPrefix + "Connected.");
                    // The exchange loop ends when the token is cancelled. This usually happens
                    // through an OperationCanceledException from a Modbus call or Task.Delay, and
                    // sometimes through the loop test itself.
                    await ExchangeDataAsync();
                }
            }
            catch (OperationCanceledException)
            {
                // Both Stop and a watchdog expiry cancel the token and arrive here. The finally
                // block tells them apart through isCancelledByUser.
                Debug.WriteLine(device.LogPrefix + "Task canncelled by the user.");
            }
            catch (Exception ex)
            {
                // Any other failure is logged and shown through ErrorMessage, then handled as a
                // failed session in finally. This covers a bad IP, a refused connection, a Modbus
                // exception, a request timeout or a command with no branch.
                logger.Error(ex, device.LogPrefix + "Connecting/reading error.");
                device.DeviceData.ErrorMessage = device.LogPrefix + "Connecting/reading error. " + Environment.NewLine + ex.Message;
            }
            finally
            {
                // Runs on every exit path, so the device is never left marked connected after the
                // task ends.
                device.DeviceData.Connected = false;
                device.DeviceData.ReadOrWriteData = false;

                if (!isCancelledByUser)
                {
                    // Example: four failures in a row give counts 1 to 4, each followed by a
                    // one-second pause and a new Start. The fifth sets ConnectingFailed and
                    // nothing restarts. Start does not reset the count, so a later failure stops
                    // again at once unless a connect succeeds in between or
                    // ResetConnectionFailsCounter is called.
                    connectingFailedCnt++;
                    logger.Info($"{device.LogPrefix}Connecting fails: {connectingFailedCnt}.");

                    if (connectingFailedCnt >= MAX_CONNECTION_PROBES)
                    {
                        device.DeviceData.ConnectingFailed = true;
                        logger.Error(device.LogPrefix + "Reading proccess exited. Cannot connect to device.");
                        Debug.WriteLine(device.LogPrefix + "Reading proccess exited. Cannot connect to device.");
                    }
                    else
                    {
                        logger.Error(device.LogPrefix + "Reading proccess exited. Reconnecting.");
                        Debug.WriteLine(device.LogPrefix + "Reading proccess exited. Reconnecting.");
                        // The pause spaces out reconnect attempts. The flag is checked again
                        // afterwards because Stop may have been called during the wait.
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

        private bool Connect()
        {
            // Cleared first, so the device reads as offline for the whole attempt; if anything
            // below throws, it stays false.
            device.DeviceData.Connected = false;

            Debug.WriteLine(device.LogPrefix + "Connecting...");
            logger.Info(device.LogPrefix + "Connecting...");

            // ErrorMessage doubles as a status line. StartAsync overwrites it if the attempt
            // fails.
            device.DeviceData.ErrorMessage = device.LogPrefix + "Connecting...";

            // IPAddress.Parse throws FormatException on a malformed IP setting. The endpoint uses
            // the configured port, and the byte order given here applies to every later
            // conversion.
            modbusClient.Connect(new IPEndPoint(IPAddress.Parse(device.DeviceSettings.IP), device.DeviceSettings.Port), modbusEndiannes);

            // For GOESModbusTCP the ID is fetched once per connect. The simulator instead
            // refreshes it on every pass of the exchange loop.
            if (device.DeviceSettings.CommType == DeviceSettings.CommTypes.GOESModbusTCP)
                GetUnitUniqueID();

            // Reached only if nothing above threw. StartAsync checks DeviceData.Connected rather
            // than this return value.
            device.DeviceData.Connected = true;
            return true;
        }

        //===========================================================================================================

        private async Task ExchangeDataAsync()
        {
            // Arms the watchdog before the first full read. ReadDataAsync re-arms it before each
            // block, so the 3000 ms limit applies per block rather than to the whole sequence of
            // twelve reads.
            cancelTokenSource.CancelAfter(COMMUNICATION_TIMEOUT);

            // Read all messages
            await ReadDataAsync(readControlData: true, readEngineData: true, readTransmissionData: true, readPumpData: true, readHydraulicData: true, readUnitsData: true, readInfoData: true, readDiagData: false, readDiagDM1Data: false);
            // Called after the full read, so anything it triggers sees units and info data.
            // InitChannelSettings, for instance, indexes channelsUnitIndexes, which stays null
            // until ParseUnitsRawDataArray has run.
            DeviceConnectedOrSettingsLoaded();
            // Both timers start now. The first fast poll therefore comes after about 300 ms and
            // the first diagnostic read after about 1000 ms; the initial full read left both
            // diagnostic blocks out.
            var previousDateTime1 = DateTime.Now;
            var previousDateTime2 = DateTime.Now;

            // Takes control of the device
            device.DeviceCommands.SendCommand(new CommandModel(Commands.TakeControl, CommandModes.SetAndRelease, 1000));

            // The take-control command queued above is picked up by the first pass like any other
            // queued command. Each pass either executes one queued command or, if none is waiting,
            // runs whichever polls are due, and then sleeps 10 ms.
            while (!cancelTokenSource.Token.IsCancellationRequested)
            {
                // For the simulator, the unit ID is recomputed on every pass from the license and
                // the current UnitName.
                if (device.DeviceSettings.CommType == DeviceSettings.CommTypes.ModbusTCPSimulator)
                    GetUnitUniqueID();

                // Re-arming at the top of each pass keeps the watchdog alive through idle passes
                // that read nothing. Only a single Modbus call or delay blocking longer than 3000
                // ms lets it fire.
                cancelTokenSource.CancelAfter(COMMUNICATION_TIMEOUT);

                // If there is a command for writing
                if (device.DeviceCommands.GetCommandToWrite(out CommandModel command))
                {
                    // Every write is followed by a read of the control block, plus engine or pump
                    // blocks where the command affects them. DeviceData and the cached function
                    // and mode registers then match the device before the next command is built.
                    switch (command.Command)
                    {
                        case Commands.StartEngine:
                            if (!device.DeviceData.EngineIsRunning)
                            {
                                float speed = 0;
                                // When the engine is not running, the speed control register is
                                // written 0 before the start bit. A running engine keeps its
                                // current speed request.
                                await SetEngineSpeedAsync(new CommandModel(Commands.EngineSpeed, speed));
                            }
                            // Writes the cached function register with the start bit set, cleared
                            // or toggled according to the command's mode.
                            await WriteCommandsRegisterAsync(command);
                            await ReadDataAsync(readControlData: true, readEngineData: false, readTransmissionData: false, readPumpData: false, readHydraulicData: false);
                            break;

                        case Commands.StopEngine:
                        case Commands.IstandNeutral:
                        case Commands.LockupInhibit:
                        case Commands.CalHighPressure:
                        case Commands.ResetTotalizer:
                        case Commands.ITRToggle:
                        case Commands.EStop:
                            // Writimg into Function register
                            await WriteCommandsRegisterAsync(command);
                            await ReadDataAsync(readControlData: true, readEngineData: false, readTransmissionData: false, readPumpData: false, readHydraulicData: false);
                            break;

                        case Commands.TakeControl:
                            // Take control goes to the mode register rather than the function
                            // register, using the same bit logic in GetModeRegisterToWrite.
                            await TakeControlAsync(command);
                            await ReadDataAsync(readControlData: true, readEngineData: false, readTransmissionData: false, readPumpData: false, readHydraulicData: false);
                            break;

                        case Commands.EngineSpeed:
                        case Commands.EngineSpeedUp:
                        case Commands.EngineSpeedDown:
                            // Absolute and relative speed commands share one writer. The relative
                            // ones adjust the EngineSpeedControl value from the last control read.
                            await SetEngineSpeedAsync(command);
                            await ReadDataAsync(readControlData: true, readEngineData: false, readTransmissionData: false, readPumpData: false, readHydraulicData: false);
                            break;

                        case Commands.GearUp:
                        case Commands.GearDown:
                        case Commands.SetGear:
                            // Gear commands compute the new gear from GearControl and
                            // GearControlMax as of the last control read.
                            await SetGearAsync(command);
                            await ReadDataAsync(readControlData: true, readEngineData: false, readTransmissionData: false, readPumpData: false, readHydraulicData: false);
                            break;

                        case Commands.OverpressureSetPoint:
                            // After this write the pump block is read as well as the control
                            // block, because it holds PUMP_OVERPRESSURE_SETPOINT at register 327
                            // alongside the control copy at 11.
                            await SetOverpressureAsync(command);
                            await ReadDataAsync(readControlData: true, readEngineData: false, readTransmissionData: false, readPumpData: true, readHydraulicData: false);
                            break;

                        case Commands.CPumpSpeed:
                        case Commands.CPumpSpeedUp:
                        case Commands.CPumpSpeedDown:
                            // CPump speed writes are followed by reads of the control, engine and
                            // pump blocks.
                            await SetCPumpSpeedAsync(command);
                            await ReadDataAsync(readControlData: true, readEngineData: true, readTransmissionData: false, readPumpData: true, readHydraulicData: false);
                            break;

                        case Commands.ConfirmDiagnosticMessages:
                            // No Modbus call is made in either confirmation branch, and no block
                            // is re-read afterwards.
                            ConfirmDiagnosticMessages();
                            break;

                        case Commands.ConfirmDM1Messages:
                            ConfirmDM1Messages();
                            break;

                        default:
                            // A command without a branch throws. The exception leaves the loop and
                            // StartAsync handles it as a failed session, which counts toward
                            // MAX_CONNECTION_PROBES and schedules a reconnect.
                            throw new NotImplementedException();
                    }
                }
                else
                {
                    // Else read data every 300ms
                    if ((DateTime.Now - previousDateTime1).TotalMilliseconds > 300)
                    {
                        // The timestamp is taken before the read, so intervals run from start to
                        // start. With a 10 ms sleep per pass, a new fast read begins once more
                        // than 300 ms have passed since the previous one began.
                        previousDateTime1 = DateTime.Now;
                        // The default arguments read the control, engine, transmission, pump and
                        // hydraulic blocks, in that order.
                        await ReadDataAsync();
                    }
                    if ((DateTime.Now - previousDateTime2).TotalMilliseconds > 1000)
                    {
                        previousDateTime2 = DateTime.Now;
                        // Reads only the two diagnostic blocks; both parse methods apply change
                        // detection, so an unchanged block leaves its message lists alone.
                        await ReadDataAsync(readControlData: false, readEngineData: false, readTransmissionData: false, readPumpData: false, readHydraulicData: false, readDiagData: true, readDiagDM1Data: true);
                    }
                }
                // The sleep takes the token, so a cancellation during it also throws and ends the
                // loop.
                await Task.Delay(10, cancelTokenSource.Token);
                // Set after each completed pass. StartAsync's finally and the watchdog reset it to
                // false when the session ends.
                device.DeviceData.ReadOrWriteData = true;
            }
        }

        //===========================================================================================================

        private async Task WriteCommandsRegisterAsync(CommandModel commandModel)
        {
            // Read-modify-write: the value starts from functionRegister, the copy taken at the
            // last control read. All other bits are sent back as the device last reported them.
            ushort value = GetFunctionRegisterToWrite(commandModel);
            // FUNCTIONS_REGISTER is the single register 3, so one write carries all eight function
            // bits at once.
            await modbusClient.WriteSingleRegisterAsync(device.DeviceSettings.UnitID, FUNCTIONS_REGISTER, value, cancelTokenSource.Token);
        }

        //===========================================================================================================

        private async Task TakeControlAsync(CommandModel commandModel)
        {
            // Same pattern for the mode register (2), built from the cached modeRegister.
            ushort value = GetModeRegisterToWrite(commandModel);
            await modbusClient.WriteSingleRegisterAsync(device.DeviceSettings.UnitID, MODE_REGISTER, value, cancelTokenSource.Token);
        }

        //===========================================================================================================

        private async Task SetGearAsync(CommandModel commandModel)
        {
            // A negative GearControl makes GearUp return without writing; GearDown and SetGear
            // still go through.
            if (commandModel.Command == Commands.GearUp && device.DeviceData.GearControl < 0)
                return;

            // Example with GearControl 3 and GearControlMax 6: GearUp writes 4 and GearDown writes
            // 2. At 6, GearUp writes 6 again, and at 0 GearDown writes 0. SetGear writes Value
            // cast to short with no range check here.
            short[] values = commandModel.Command switch
            {
                Commands.GearUp => new short[] { device.DeviceData.GearControl < device.DeviceData.GearControlMax ? (short)(device.DeviceData.GearControl + 1) : device.DeviceData.GearControl },
                Commands.GearDown => new short[] { device.DeviceData.GearControl > 0 ? (short)(device.DeviceData.GearControl - 1) : device.DeviceData.GearControl },
                _ => new short[] { (short)commandModel.Value },
            };

            // One short fills the single GEAR_CONTROL register (5).
            await modbusClient.WriteMultipleRegistersAsync(device.DeviceSettings.UnitID, GEAR_CONTROL, values, cancelTokenSource.Token);
        }

        //===========================================================================================================

        private async Task SetOverpressureAsync(CommandModel commandModel)
        {
            // A float spans two 16-bit registers, so this writes registers 11 and 12 in the byte
            // order chosen at Connect.
            float[] values = new float[] { (float)commandModel.Value };
            await modbusClient.WriteMultipleRegistersAsync(device.DeviceSettings.UnitID, OVERPRESSURE_SETPOINT, values, cancelTokenSource.Token);
        }

        //===========================================================================================================

        private async Task SetEngineSpeedAsync(CommandModel commandModel)
        {
            // Relative commands add Value to, or subtract it from, the EngineSpeedControl read
            // from registers 7 and 8. Because every command is followed by a control read,
            // consecutive steps build on the device's reported value.
            float[] values = commandModel.Command switch
            {
                Commands.EngineSpeed => new float[] { (float)commandModel.Value },
                Commands.EngineSpeedUp => new float[] { device.DeviceData.EngineSpeedControl.Value + (float)commandModel.Value },
                Commands.EngineSpeedDown => new float[] { device.DeviceData.EngineSpeedControl.Value - (float)commandModel.Value },
                _ => new float[] { (float)commandModel.Value },
            };

            // Clamped to 0..100. Example: a base of 95 with EngineSpeedUp of 10 gives 105, which
            // is written as 100. A base of 3 with EngineSpeedDown of 5 gives -2, which is written
            // as 0.
            if (values[0] > 100) values[0] = 100;
            if (values[0] < 0) values[0] = 0;

            // Writes registers 7 and 8.
            await modbusClient.WriteMultipleRegistersAsync(device.DeviceSettings.UnitID, ENGINE_SPEED_CONTROL, values, cancelTokenSource.Token);
        }

        //===========================================================================================================

        private async Task SetCPumpSpeedAsync(CommandModel commandModel)
        {
            // Same arithmetic as engine speed, with CPumpSpeedControl as the base. The result is
            // written as computed with no 0..100 limit: a base of 95 plus 10 writes 105.
            float[] values = commandModel.Command switch
            {
                Commands.CPumpSpeed => new float[] { (float)commandModel.Value },
                Commands.CPumpSpeedUp => new float[] { device.DeviceData.CPumpSpeedControl.Value + (float)commandModel.Value },
                Commands.CPumpSpeedDown => new float[] { device.DeviceData.CPumpSpeedControl.Value - (float)commandModel.Value },
                _ => new float[] { (float)commandModel.Value },
            };

            // Writes registers 9 and 10.
            await modbusClient.WriteMultipleRegistersAsync(device.DeviceSettings.UnitID, CPUMP_SPEED_CONTROL, values, cancelTokenSource.Token);
        }

        //===========================================================================================================

        private async Task ReadDataAsync(bool readControlData = true, bool readEngineData = true, bool readTransmissionData = true, 
            bool readPumpData = true, bool readHydraulicData = true, bool readUnitsData = false, bool readInfoData = false, 
            bool readDiagData = false, bool readDiagDM1Data = false)
        {
            // Each block is preceded by its own CancelAfter, which restarts the watchdog window. A
            // call that reads many blocks may take longer than 3000 ms in total as long as no
            // single block does.
            cancelTokenSource.CancelAfter(COMMUNICATION_TIMEOUT);

            // Control block, registers 0..69. Parsing it also refreshes functionRegister and
            // modeRegister, which the command builders start from.
            if (readControlData)
            {
                // Read Control data
                device.DeviceData.ControlRawDataArray = await modbusClient.ReadHoldingRegistersAsync<ushort>(
                    device.DeviceSettings.UnitID, CONTROL_DATA_START_REG_ADDRESS, CONTROL_DATA_REG_LENGTH, cancelTokenSource.Token);
                ParseControlRawDataArray();
            }

            cancelTokenSource.CancelAfter(COMMUNICATION_TIMEOUT);

            // Engine block, registers 100..146. Its parse reads ITREnabled, ITRMode and the button
            // flags from the control side, which is why the control block is read first whenever
            // both are requested.
            if (readEngineData)
            {
                // Read Engine data
                device.DeviceData.EngineRawDataArray = await modbusClient.ReadHoldingRegistersAsync<ushort>(
                    device.DeviceSettings.UnitID, ENGINE_DATA_START_REG_ADDRESS, ENGINE_DATA_REG_LENGTH, cancelTokenSource.Token);
                ParseEngineRawDataArray();
            }

            cancelTokenSource.CancelAfter(COMMUNICATION_TIMEOUT);

            // Transmission block, registers 200..222.
            if (readTransmissionData)
            {
                // Read Transmission data
                device.DeviceData.TransmissionRawDataArray = await modbusClient.ReadHoldingRegistersAsync<ushort>(
                    device.DeviceSettings.UnitID, TRANSMISSION_DATA_START_REG_ADDRESS, TRANSMISSION_DATA_REG_LENGTH, cancelTokenSource.Token);
                ParseTransmissionRawDataArray();
            }

            cancelTokenSource.CancelAfter(COMMUNICATION_TIMEOUT);

            // Pump block, registers 300..336.
            if (readPumpData)
            {
                // Read Pump data
                device.DeviceData.PumpRawDataArray = await modbusClient.ReadHoldingRegistersAsync<ushort>(
                    device.DeviceSettings.UnitID, PUMP_DATA_START_REG_ADDRESS, PUMP_DATA_REG_LENGTH, cancelTokenSource.Token);
                ParsePumpRawDataArray();
            }

            cancelTokenSource.CancelAfter(COMMUNICATION_TIMEOUT);

            // Hydraulic block, registers 400..432.
            if (readHydraulicData)
            {
                // Read Hydraulic data
                device.DeviceData.HydraulicRawDataArray = await modbusClient.ReadHoldingRegistersAsync<ushort>(
                    device.DeviceSettings.UnitID, HYDRAULIC_DATA_START_REG_ADDRESS, HYDRAULIC_DATA_REG_LENGTH, cancelTokenSource.Token);
                ParseHydraulicRawDataArray();
            }

            cancelTokenSource.CancelAfter(COMMUNICATION_TIMEOUT);

            // Units block, registers 500..531. Only the initial full read requests it, so the unit
            // table stays fixed for the rest of the session.
            if (readUnitsData)
            {
                device.DeviceData.UnitsRawDataArray = await modbusClient.ReadHoldingRegistersAsync<ushort>(
                device.DeviceSettings.UnitID, UNITS_DATA_START_REG_ADDRESS, UNITS_DATA_REG_LENGTH, cancelTokenSource.Token);
                ParseUnitsRawDataArray();
            }

            cancelTokenSource.CancelAfter(COMMUNICATION_TIMEOUT);

            // Diagnostic bit block, registers 600..659.
            if (readDiagData)
            {
                device.DeviceData.DiagRawDataArray1 = await modbusClient.ReadHoldingRegistersAsync<ushort>(
                device.DeviceSettings.UnitID, DIAG_DATA_START_REG_ADDRESS, DIAG_DATA_REG_LENGTH, cancelTokenSource.Token);
                ParseDiagRawDataArray();
            }


            cancelTokenSource.CancelAfter(COMMUNICATION_TIMEOUT);

            // DM1 block, registers 700..795.
            if (readDiagDM1Data)
            {
                device.DeviceData.DiagRawDataArray2 = await modbusClient.ReadHoldingRegistersAsync<ushort>(
                device.DeviceSettings.UnitID, DIAG_DM1_DATA_START_REG_ADDRESS, DIAG_DM1_DATA_REG_LENGTH, cancelTokenSource.Token);
                ParseDiagDM1RawDataArray();
            }

            // Five 100-register info blocks at 800, 900, 1000, 1100 and 1200, each holding two
            // text fields. The watchdog is re-armed before each of them.
            if (readInfoData)
            {
                cancelTokenSource.CancelAfter(COMMUNICATION_TIMEOUT);

                // Read Info 1 data
                device.DeviceData.InfoRawDataArray1 = await modbusClient.ReadHoldingRegistersAsync<ushort>(
                    device.DeviceSettings.UnitID, INFO1_DATA_START_REG_ADDRESS, INFO1_DATA_REG_LENGTH, cancelTokenSource.Token);
                // The unit name parsed here is what the simulator's unit ID is built from.
                ParseInfoRawDataArray1();

                cancelTokenSource.CancelAfter(COMMUNICATION_TIMEOUT);

                // Read Info 2 data
                device.DeviceData.InfoRawDataArray2 = await modbusClient.ReadHoldingRegistersAsync<ushort>(
                    device.DeviceSettings.UnitID, INFO2_DATA_START_REG_ADDRESS, INFO2_DATA_REG_LENGTH, cancelTokenSource.Token);
                ParseInfoRawDataArray2();

                cancelTokenSource.CancelAfter(COMMUNICATION_TIMEOUT);

                // Read Info 3 data
                device.DeviceData.InfoRawDataArray3 = await modbusClient.ReadHoldingRegistersAsync<ushort>(
                    device.DeviceSettings.UnitID, INFO3_DATA_START_REG_ADDRESS, INFO3_DATA_REG_LENGTH, cancelTokenSource.Token);
                ParseInfoRawDataArray3();

                cancelTokenSource.CancelAfter(COMMUNICATION_TIMEOUT);

                // Read Info 4 data
                device.DeviceData.InfoRawDataArray4 = await modbusClient.ReadHoldingRegistersAsync<ushort>(
                    device.DeviceSettings.UnitID, INFO4_DATA_START_REG_ADDRESS, INFO4_DATA_REG_LENGTH, cancelTokenSource.Token);
                ParseInfoRawDataArray4();

                cancelTokenSource.CancelAfter(COMMUNICATION_TIMEOUT);

                // Read Info 5 data
                device.DeviceData.InfoRawDataArray5 = await modbusClient.ReadHoldingRegistersAsync<ushort>(
                    device.DeviceSettings.UnitID, INFO5_DATA_START_REG_ADDRESS, INFO5_DATA_REG_LENGTH, cancelTokenSource.Token);
                ParseInfoRawDataArray5();
            }
        }

        //===========================================================================================================

        private ushort GetFunctionRegisterToWrite(CommandModel commandModel)
        {
            // Besides building the value, this tracks the start and stop buttons. For a start or
            // stop command, Set marks that button pressed and clears the other, and any other mode
            // clears both. While either flag is true, ParseEngineRawDataArray leaves
            // EngineIsEnabled unchanged.
            if (commandModel.Command == Commands.StartEngine)
            {
                device.DeviceData.StartEngineIsPressed = commandModel.Mode == CommandModes.Set;
                device.DeviceData.StopEngineIsPressed = false;
            }

            if (commandModel.Command == Commands.StopEngine)
            {
                device.DeviceData.StartEngineIsPressed = false;
                device.DeviceData.StopEngineIsPressed = commandModel.Mode == CommandModes.Set;
            }

            // Starts from the cached register so that only the selected bit can change.
            ushort value = functionRegister;

            // Each command maps to one bit of register 3. A result of -1 marks a command without a
            // bit here, and the cached value is returned unchanged.
            var bitNumber = commandModel.Command switch
            {
                Commands.StartEngine => START_ENGINE_BIT,
                Commands.StopEngine => STOP_ENGINE_BIT,
                Commands.IstandNeutral => INSTANT_NEUTRAL_BIT,
                Commands.LockupInhibit => PRESSURE_TEST_BIT,
                Commands.CalHighPressure => CAL_HIGH_PRESSURE_BIT,
                Commands.ResetTotalizer => RESET_TOTALIZER_BIT,
                Commands.ITRToggle => ITR_TOGGLE_BIT,
                Commands.EStop => E_STOP_BIT,
                _ => -1,
            };

            if (bitNumber != -1)
            {
                // Modes other than Clear, Set and Toggle match no case, so the cached value is
                // returned unchanged for them too.
                switch (commandModel.Mode)
                {
                    case CommandModes.Clear:
                        // Example with a cached value of 0x0005 (bits 0 and 2): Clear on
                        // START_ENGINE_BIT gives 0x0004.
                        value &= (ushort)~(1 << bitNumber);
                        break;
                    case CommandModes.Set:
                        // Set on STOP_ENGINE_BIT (bit 1) turns 0x0005 into 0x0007.
                        value |= (ushort)(1 << bitNumber);
                        break;
                    case CommandModes.Toggle:
                        // Toggle flips the bit: ITR_TOGGLE_BIT (bit 6) turns 0x0005 into 0x0045,
                        // and 0x0045 back into 0x0005.
                        if ((value & (ushort)(1 << bitNumber)) != 0)
                            value &= (ushort)~(1 << bitNumber);
                        else
                            value |= (ushort)(1 << bitNumber);
                        break;
                }
            }

            return value;
        }

        //===========================================================================================================

        private ushort GetModeRegisterToWrite(CommandModel commandModel)
        {
            // Same read-modify-write as the function register, applied to the cached mode
            // register. TakeControl is the only command mapped to a bit here.
            ushort value = modeRegister;

            var bitNumber = commandModel.Command switch
            {
                Commands.TakeControl => ACTIVATE_CONTROL_BIT,
                _ => -1,
            };

            if (bitNumber != -1)
            {
                switch (commandModel.Mode)
                {
                    case CommandModes.Clear:
                    // The unit takes control when the bit goes 0->1: the release clears it for the next press.
                    case CommandModes.Released:
                        // Example with a cached mode of 0x0001: Clear or Released gives 0x0000,
                        // while Set leaves 0x0001.
                        value &= (ushort)~(1 << bitNumber);
                        break;
                    case CommandModes.Set:
                        value |= (ushort)(1 << bitNumber);
                        break;
                    case CommandModes.Toggle:
                        if ((value & (ushort)(1 << bitNumber)) != 0)
                            value &= (ushort)~(1 << bitNumber);
                        else
                            value |= (ushort)(1 << bitNumber);
                        break;
                }
            }

            return value;
        }

        //===========================================================================================================
        #region Define modbus registers

        public const ushort CONTROL_DATA_START_REG_ADDRESS = 0;
        /// <summary>
        /// The control block covers registers 0..69. Its last field, WORKHOURS_RESERVE at 68, is a
        /// two-register value ending at 69.
        /// </summary>
        public const ushort CONTROL_DATA_REG_LENGTH = 70;

        /// <summary>
        /// Single-register fields 0..4. The bit constants that follow are positions within the
        /// register named just above them.
        /// </summary>
        public const ushort PROTOCOL_REGISTER = 0;
        public const ushort STATUS_REGISTER = 1;
        public const ushort MODE_REGISTER = 2;
        public const ushort ACTIVATE_CONTROL_BIT = 0;

        public const ushort FUNCTIONS_REGISTER = 3;
        public const ushort START_ENGINE_BIT = 0;
        public const ushort STOP_ENGINE_BIT = 1;
        public const ushort INSTANT_NEUTRAL_BIT = 2;
        public const ushort PRESSURE_TEST_BIT = 3;
        public const ushort CAL_HIGH_PRESSURE_BIT = 4;
        public const ushort RESET_TOTALIZER_BIT = 5;
        public const ushort ITR_TOGGLE_BIT = 6;
        public const ushort E_STOP_BIT = 7;

        public const ushort FEEDBACK_REGISTER = 4;
        public const ushort OVERPRESSURE_ACTIVE_BIT = 0;
        public const ushort C_PUMP_AVAILABLE_BIT = 1;
        public const ushort ITR_INSTALLED_BIT = 2;
        public const ushort ITR_ENABLED_BIT = 3;

        /// <summary>
        /// Gear values take one register each. The speed and overpressure controls are floats of
        /// two registers each, hence the steps of 2 from 7 to 11.
        /// </summary>
        public const ushort GEAR_CONTROL = 5;
        public const ushort GEAR_CONTROL_MAX = 6;
        public const ushort ENGINE_SPEED_CONTROL = 7;
        public const ushort CPUMP_SPEED_CONTROL = 9;
        public const ushort OVERPRESSURE_SETPOINT = 11;

        /// <summary>
        /// ITR mode and countdown are single registers; the two battery voltages are two-register
        /// floats at 15 and 17.
        /// </summary>
        public const ushort ITR_MODE = 13;
        public const ushort ITR_COUNTDOWN_TO_START_STOP = 14;
        public const ushort ITR_BATTERY_VOLTAGE_SYSTEM = 15;
        public const ushort ITR_BATTERY_VOLTAGE_STARTER = 17;
        public const ushort ITR_CONDITIONS_STOP = 19;
        public const ushort ITR_CONTITIONS_START = 20;

        /// <summary>
        /// Four two-register floats occupying registers 30..37.
        /// </summary>
        public const ushort EXTERNAL_SENSOR_1 = 30;
        public const ushort EXTERNAL_SENSOR_2 = 32;
        public const ushort EXTERNAL_SENSOR_3 = 34;
        public const ushort EXTERNAL_SENSOR_4 = 36;

        /// <summary>
        /// Ten two-register work-hour counters occupying registers 50..69.
        /// </summary>
        public const ushort WORKHOURS_IGNITION = 50;
        public const ushort WORKHOURS_ENGINE_RUNNING = 52;
        public const ushort WORKHOURS_ENGINE_IDLE = 54;
        public const ushort WORKHOURS_ENGINE_ITR = 56;
        public const ushort WORKHOURS_TRANSMISSION_RUNNING = 58;
        public const ushort WORKHOURS_TRANSMISSION_IN_GEAR = 60;
        public const ushort WORKHOURS_PUMP_RUNNING = 62;
        public const ushort WORKHOURS_PUMP_PE_RUNNING = 64;
        public const ushort WORKHOURS_PUMP_FE_RUNNING = 66;
        public const ushort WORKHOURS_RESERVE = 68;

        /// <summary>
        /// Engine block 100..146. The condition byte sits in register 100, and the two-register
        /// floats run from 101 up to 145..146.
        /// </summary>
        public const ushort ENGINE_DATA_START_REG_ADDRESS = 100;
        public const ushort ENGINE_DATA_REG_LENGTH = 47;
        public const ushort ENGINE_CONDITION = 100;
        public const ushort ENGINE_CONDITION_BYTE_NUMBER = 0;
        public const ushort ENGINE_SPEED = 101;
        public const ushort ENGINE_SPEED_SETPOINT = 103;
        public const ushort ENGINE_SPEED_SETPOINT_RPM = 105;
        public const ushort ENGINE_SPEED_SETPOINT_OUTPUT = 107;
        public const ushort ENGINE_TORQUE = 109;
        public const ushort ENGINE_LOAD = 111;
        public const ushort ENGINE_OIL_PRESSURE = 113;
        public const ushort ENGINE_OIL_TEMPERATURE = 115;
        public const ushort ENGINE_OIL_QUALITY = 117;
        public const ushort ENGINE_CRANKCASE_PRESSURE = 119;
        public const ushort ENGINE_COOLANT_PRESSURE = 121;
        public const ushort ENGINE_COOLANT_TEMPERATURE = 123;
        public const ushort ENGINE_INTERCOOLER_PRESSURE = 125;
        public const ushort ENGINE_INTERCOOLER_TEMPERATURE = 127;
        public const ushort ENGINE_CHARGE_AIR_PRESSURE = 129;
        public const ushort ENGINE_CHARGE_AIR_TEMPERATURE = 131;
        public const ushort ENGINE_FUEL_PRESSURE = 133;
        public const ushort ENGINE_FUEL_TEMPERATURE = 135;
        public const ushort ENGINE_FUEL_LEVEL = 137;
        public const ushort ENGINE_FUEL_RATE = 139;
        public const ushort ENGINE_TOTAL_FUEL_USED = 141;
        public const ushort ENGINE_BATTERY_VOLTAGE = 143;
        public const ushort ENGINE_TOTAL_HOURS_OF_OPERATION = 145;

        /// <summary>
        /// Transmission block 200..222: floats at 201..214, single-register gear and lockup fields
        /// at 215..220, and a final float at 221..222.
        /// </summary>
        public const ushort TRANSMISSION_DATA_START_REG_ADDRESS = 200;
        public const ushort TRANSMISSION_DATA_REG_LENGTH = 23;
        public const ushort TRANSMISSION_CONDITION = 200;
        public const ushort TRANSMISSION_CONDITION_BYTE_NUMBER = 0;
        public const ushort TRANSMISSION_OIL_PRESSURE = 201;
        public const ushort TRANSMISSION_OIL_TEMPERATURE = 203;
        public const ushort TRANSMISSION_OIL_TEMPERATURE_TORQUE_CONVERTER = 205;
        public const ushort TRANSMISSION_OIL_QUALITY = 207;
        public const ushort TRANSMISSION_INPUT_SPEED = 209;
        public const ushort TRANSMISSION_OUTPUT_SPEED = 211;
        public const ushort TRANSMISSION_RATIO = 213;
        public const ushort TRANSMISSION_REQUESTED_GEAR = 215;
        public const ushort TRANSMISSION_CURRENT_GEAR_FEEDBACK = 216;
        public const ushort TRANSMISSION_CUURENT_GEAR_FEEDBACK_SET = 217;
        public const ushort TRANSMISSION_CURRENT_GEAR_FEEDBACK_ACTUAL = 218;
        public const ushort TRANSMISSION_REQUESTED_GEAR_OUTPUT = 219;
        public const ushort TRANSMISSION_LOCKUP = 220;
        public const ushort TRANSMISSION_TOTAL_HOURS_OF_OPERATION = 221;

        /// <summary>
        /// Pump block 300..336: a condition register, then two-register floats from 301 up to
        /// 335..336.
        /// </summary>
        public const ushort PUMP_DATA_START_REG_ADDRESS = 300;
        public const ushort PUMP_DATA_REG_LENGTH = 37;
        public const ushort PUMP_CONDITION = 300;
        public const ushort PUMP_CONDITION_BYTE_NUMBER = 0;
        public const ushort PUMP_PE_LUBE_OIL_PRESSURE = 301;
        public const ushort PUMP_PE_LUBE_OIL_TEMPERATURE = 303;
        public const ushort PUMP_LUBE_OIL_QUALITY = 305;
        public const ushort PUMP_FE_LUBE_OIL_PRESSURE = 307;
        public const ushort PUMP_FE_LUBE_OIL_TEMPERATURE = 309;
        public const ushort PUMP_SUCTION_PRESSURE = 311;
        public const ushort PUMP_SPEED = 313;
        public const ushort PUMP_RATE = 315;
        public const ushort PUMP_TOTAL = 317;
        public const ushort PUMP_DISCHARGE_PRESSURE = 319;
        public const ushort PUMP_DISCHARGE_PRESSURE_PRIMARY = 321;
        public const ushort PUMP_DISCHARGE_PRESSURE_BACKUP = 323;
        public const ushort PUMP_HYDRAULIC_HORSE_POWER = 325;
        public const ushort PUMP_OVERPRESSURE_SETPOINT = 327;
        public const ushort PUMP_TOTAL_HOURS_OF_OPERATION = 329;
        public const ushort PUMP_ROD_LOAD = 331;
        public const ushort PUMP_ROD_LOAD_PERCENT = 333;
        public const ushort PUMP_PE_GEARBOX_PRESSURE = 335;

        /// <summary>
        /// Hydraulic block 400..432. The mode fields take one register each (401, 412, 413, 414);
        /// speeds, pressures and setpoints take two.
        /// </summary>
        public const ushort HYDRAULIC_DATA_START_REG_ADDRESS = 400;
        public const ushort HYDRAULIC_DATA_REG_LENGTH = 33;
        public const ushort HYDRAULIC_CONDITION = 400;
        public const ushort HYDRAULIC_CONDITION_BYTE_NUMBER = 0;
        public const ushort HYDRAULIC_FAN_MODE = 401;
        public const ushort HYDRAULIC_FAN_SPEED = 402;
        public const ushort HYDRAULIC_FAN_CHARGE_PRESSURE = 404;
        public const ushort HYDRAULIC_FAN_WORK_PRESSURE = 406;
        public const ushort HYDRAULIC_FAN_SPEED_SETPOINT = 408;
        public const ushort HYDRAULIC_FAN_SPEED_SETPOINT_OUTPUT = 410;
        public const ushort HYDRAULIC_ADDITIONAL_FAN1_MODE = 412;
        public const ushort HYDRAULIC_ADDITIONAL_FAN2_MODE = 413;
        public const ushort HYDRAULIC_C_PUMP_MODE = 414;
        public const ushort HYDRAULIC_C_PUMP_SPEED = 415;
        public const ushort HYDRAULIC_C_PUMP_CHARGE_PRESSURE = 417;
        public const ushort HYDRAULIC_C_PUMP_WORK_PRESSURE = 419;
        public const ushort HYDRAULIC_C_PUMP_SPEED_SETPOINT = 421;
        public const ushort HYDRAULIC_C_PUMP_SPEED_SETPOINT_OUTPUT = 423;
        public const ushort HYDRAULIC_VALVE_BLOCK_WORK_PRESSURE = 425;
        public const ushort HYDRAULIC_OIL_TEMPERATURE = 427;
        public const ushort HYDRAULIC_OIL_QUALITY = 429;
        public const ushort HYDRAULIC_TOTAL_HOURS_OF_OPERATION = 431;

        /// <summary>
        /// Units block of 32 registers, copied whole into channelsUnitIndexes.
        /// </summary>
        public const ushort UNITS_DATA_START_REG_ADDRESS = 500;
        public const ushort UNITS_DATA_REG_LENGTH = 32;

        /// <summary>
        /// Diagnostic block 600..659: six 8-register areas starting at 600, 608 and so on up to
        /// 640, followed by six 2-register areas from 648 to 659. Each source uses one area from
        /// each group.
        /// </summary>
        public const ushort DIAG_DATA_START_REG_ADDRESS = 600;
        public const ushort DIAG_DATA_REG_LENGTH = 60;
        public const ushort ENGINE_MESSAGES = 600;
        public const ushort TRANSMISSION_MESSAGES = 608;
        public const ushort PUMP_MESSAGES = 616;
        public const ushort HYDRAULIC_MESSAGES = 624;
        public const ushort INTERFACE_MESSAGES = 632;
        public const ushort SYSTEM_MESSAGES = 640;
        public const ushort ENGINE_MESSAGES_2 = 648;
        public const ushort TRANSMISSION_MESSAGES_2 = 650;
        public const ushort PUMP_MESSAGES_2 = 652;
        public const ushort HYDRAULIC_MESSAGES_2 = 654;
        public const ushort INTERFACE_MESSAGES_2 = 656;
        public const ushort SYSTEM_MESSAGES_2 = 658;

        /// <summary>
        /// DM1 block 700..795: four sources of 24 registers each, made of eight three-register
        /// entries per source, so 4 × 24 = 96.
        /// </summary>
        public const ushort DIAG_DM1_DATA_START_REG_ADDRESS = 700;
        public const ushort DIAG_DM1_DATA_REG_LENGTH = 96;
        public const ushort ENGINE_DM1 = 700;
        public const ushort TRANSMISSION_DM1 = 724;
        public const ushort PUMP_DM1 = 748;
        public const ushort HYDRAULIC_DM1 = 772;

        /// <summary>
        /// Each info block holds two 50-register text fields, for example the name at 800..849 and
        /// the production number at 850..899.
        /// </summary>
        public const ushort INFO1_DATA_START_REG_ADDRESS = 800;
        public const ushort INFO1_DATA_REG_LENGTH = 100;

        public const ushort DEVICE_NAME = 800;
        public const ushort DEVICE_PRODUCTION_NUMBER = 850;

        public const ushort INFO2_DATA_START_REG_ADDRESS = 900;
        public const ushort INFO2_DATA_REG_LENGTH = 100;

        public const ushort ENGINE_MODEL = 900;
        public const ushort ENGINE_SERIAL_NUMBER = 950;

        public const ushort INFO3_DATA_START_REG_ADDRESS = 1000;
        public const ushort INFO3_DATA_REG_LENGTH = 100;

        public const ushort TRANSMISSION_MODEL = 1000;
        public const ushort TRANSMISSION_SERIAL_NUMBER = 1050;

        public const ushort INFO4_DATA_START_REG_ADDRESS = 1100;
        public const ushort INFO4_DATA_REG_LENGTH = 100;

        public const ushort PUMP_MODEL = 1100;
        public const ushort PUMP_SERIAL_NUMBER = 1150;

        public const ushort INFO5_DATA_START_REG_ADDRESS = 1200;
        public const ushort INFO5_DATA_REG_LENGTH = 100;

        public const ushort HYDRAULIC_MODEL = 1200;
        public const ushort HYDRAULIC_SERIAL_NUMBER = 1250;

        /// <summary>
        /// Copies of registers 3 and 2 from the last control read. The command builders start from
        /// these, so a command built before any control read would start from 0.
        /// </summary>
        private ushort functionRegister;
        private ushort modeRegister;
        /// <summary>
        /// Null until the units block is parsed. GetUnit and GetUnitTranslation index into it, so
        /// they depend on the initial full read having run.
        /// </summary>
        private ushort[] channelsUnitIndexes;

        #endregion

        //===========================================================================================================
        #region Initializing channels
        public override void InitChannelSettings()
        {
            // Engine Speed
            device.DeviceData.EngineSpeedControl.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT01), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT01));

            // CPump Speed
            device.DeviceData.CPumpSpeedControl.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT01), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT01));

            // Overpressure Set Point
            device.DeviceData.OverpressureSetPoint.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT03), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT03));

            // ITR Battery Voltage System
            device.DeviceData.ITRBatteryVoltageSystem.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT31), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT31));

            // ITR Battery Voltage Starter
            device.DeviceData.ITRBatteryVoltageStarter.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT31), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT31));

            // External Sensor 1
            device.DeviceData.ExternalSensor1.SetUnit("-", "-");

            // External Sensor 2
            device.DeviceData.ExternalSensor2.SetUnit("-", "-");

            // External Sensor 3
            device.DeviceData.ExternalSensor3.SetUnit("-", "-");

            // External Sensor 4
            device.DeviceData.ExternalSensor4.SetUnit("-", "-");

            // Ignition workhours
            device.DeviceData.WorkhoursIgnition.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT28), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT28));

            // Engine runnung
            device.DeviceData.WorkhoursEngineRunning.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT28), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT28));

            // Engine idle
            device.DeviceData.WorkhoursEngineIdle.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT28), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT28));

            // Engine ITR
            device.DeviceData.WorkhoursEngineITR.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT28), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT28));

            // Transmission Summary: Running
            device.DeviceData.WorkhoursTransmissionRunning.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT28), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT28));

            // Transmission Summary: In gear
            device.DeviceData.WorkhoursTransmissionInGear.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT28), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT28));

            // Pump Summary: Running
            device.DeviceData.WorkhoursPumpRunning.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT28), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT28));

            // Pump Summary: PE pump running
            device.DeviceData.WorkhoursPumpPERunning.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT28), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT28));

            // Pump Summary: FE pump running
            device.DeviceData.WorkhoursPumpFERunning.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT28), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT28));

            // Reserve
            device.DeviceData.WorkhoursReserve.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT28), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT28));


            // Engine Speed
            device.DeviceData.EngineSpeed.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT02), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT02));

            // Engine Speed Setpoint
            device.DeviceData.EngineSpeedSetpoint.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT01), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT01));

            // Engine Speed Setpoint RPM
            device.DeviceData.EngineSpeedSetpointRpm.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT02), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT02));

            // Engine Torque
            device.DeviceData.EngineTorque.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT01), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT01));

            // Engine Load
            device.DeviceData.EngineLoad.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT01), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT01));

            // Engine Oil Pressure
            device.DeviceData.EngineOilPressure.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT03), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT03));

            // Engine Oil Temperature
            device.DeviceData.EngineOilTemperature.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT04), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT04));

            // Engine Oil Quality
            device.DeviceData.EngineOilQuality.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT01), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT01));

            // Engine Crankcase Pressure
            device.DeviceData.EngineCrankasePressure.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT03), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT03));

            // Engine Coolant Pressure
            device.DeviceData.EngineCoolantPressure.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT03), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT03));

            // Engine Coolant Temperature
            device.DeviceData.EngineCoolantTemperature.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT04), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT04));

            // Engine Intercooler Pressure
            device.DeviceData.EngineIntercoolerPressure.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT03), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT03));

            // Engine Intercooler Temperature
            device.DeviceData.EngineIntercoolerTemperature.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT04), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT04));

            // Engine Charge Air Pressure
            device.DeviceData.EngineChargeAirPressure.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT03), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT03));

            // Engine Charge Air Temperature
            device.DeviceData.EngineChargeAirTemperature.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT04), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT04));

            // Engine Fuel Pressure
            device.DeviceData.EngineFuelPressure.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT03), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT03));

            // Engine Fuel Temperature
            device.DeviceData.EngineFuelTemperature.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT04), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT04));

            // Engine Fuel Level
            device.DeviceData.EngineFuelLevel.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT01), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT01));

            // Engine Fuel Rate
            device.DeviceData.EngineFuelRate.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT06), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT06));

            // Engine Total Fuel Used
            device.DeviceData.EngineTotalFuelUsed.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT07), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT07));

            // Engine Battery Voltage
            device.DeviceData.EngineBatteryVoltage.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT31), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT31));

            // Engine Total Hours of Operation
            device.DeviceData.EngineTotalHoursOfOperation.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT28), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT28));


            // Transmission Oil Pressure
            device.DeviceData.TransmissionOilPressure.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT03), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT03));

            // Transmission Oil Temperature
            device.DeviceData.TransmissionOilTemperature.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT04), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT04));

            // Transmission Oil Temperature Torque Converter
            device.DeviceData.TransmissionOilTemperatureTorqueConverter.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT04), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT04));

            // Transmission Oil Quality
            device.DeviceData.TransmissionOilQuality.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT01), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT01));

            // Transmission Input Speed
            device.DeviceData.TransmissionInputSpeed.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT02), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT02));

            // Transmission Output Speed
            device.DeviceData.TransmissionOutputSpeed.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT02), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT02));

            // Transmission Ratio
            device.DeviceData.TransmissionRatio.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT25), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT25));
            
            // Transmission Total Hours of Operation
            device.DeviceData.TransmissionTotalHoursOfOperation.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT28), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT28));


            // Pump PE Lube Oil Pressure
            device.DeviceData.PumpPELubeOilPressure.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT03), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT03));

            // Pump PE Lube Oil Temperature
            device.DeviceData.PumpPELubeOilTemperature.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT04), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT04));

            // Pump PE Lube Oil Quality
            device.DeviceData.PumpPELubeOilQuality.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT01), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT01));

            // Pump FE Lube Oil Pressure
            device.DeviceData.PumpFEOilPressure.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT03), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT03));

            // Pump FE Lube Oil Temperature
            device.DeviceData.PumpFEOilTemperature.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT04), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT04));

            // Pump Suction Pressure
            device.DeviceData.PumpSuctionPressure.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT03), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT03));

            // Pump Speed
            device.DeviceData.PumpSpeed.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT02), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT02));

            // Pump Rate
            device.DeviceData.PumpRate.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT08), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT08));

            // Pump Total
            device.DeviceData.PumpTotal.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT10), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT10));

            // Pump Discharge Pressure
            device.DeviceData.PumpDischargePressure.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT03), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT03));

            // Pump Discharge Pressure Primary
            device.DeviceData.PumpDischargePressurePrimary.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT03), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT03));

            // Pump Discharge Pressure Backup
            device.DeviceData.PumpDischargePressureBackup.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT03), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT03));

            // Pump Hydraulic Horse Power
            device.DeviceData.PumpHydraulicHorsePower.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT26), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT26));

            // Pump Overpressure Setpoint
            device.DeviceData.PumpOverpressureSetpoint.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT03), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT03));

            // Pump Total Hours of Operation
            device.DeviceData.PumpTotalHoursOfOperation.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT28), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT28));

            // Pump Rod Load
            device.DeviceData.PumpRodLoad.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT11), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT11));

            // Pump Rod Load Percent
            device.DeviceData.PumpRodLoadPercent.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT01), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT01));

            // Pump PE Gearbox Pressure
            device.DeviceData.PumpPEGearboxPressure.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT03), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT03));


            // Hydraulic FAN Speed
            device.DeviceData.HydraulicFANSpeed.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT02), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT02));

            // Hydraulic FAN ChargePressure
            device.DeviceData.HydraulicFANChargePressure.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT03), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT03));

            // Hydraulic FAN Work Pressure
            device.DeviceData.HydraulicFANWorkPressure.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT03), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT03));

            // Hydraulic FAN Speed Setpoint
            device.DeviceData.HydraulicFANSpeedSetpoint.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT01), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT01));

            // Hydraulic FAN Speed Setpoint Output
            device.DeviceData.HydraulicFANSpeedSetpoinOutput.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT01), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT01));

            // Hydraulic CPump Speed
            device.DeviceData.HydraulicCPumpSpeed.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT02), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT02));

            // Hydraulic CPump Charge Pressure
            device.DeviceData.HydraulicCPumpChargePressure.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT03), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT03));

            // Hydraulic CPump Work Pressure
            device.DeviceData.HydraulicCPumpWorkPressure.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT03), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT03));

            // Hydraulic CPump Speed Setpoint
            device.DeviceData.HydraulicCPumpSpeedSetpoint.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT01), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT01));

            // Hydraulic CPump Speed Setpoint Output
            device.DeviceData.HydraulicCPumpSpeedSetpointOutput.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT01), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT01));

            // Hydraulic Valve Block Work Pressure
            device.DeviceData.HydraulicValveBlockWorkPressure.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT03), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT03));

            // Hydraulic Oil Temperature
            device.DeviceData.HydraulicOilTemperature.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT04), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT04));

            // Hydraulic Oil Quality
            device.DeviceData.HydraulicOilQuality.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT01), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT01));

            // Hydraulic Total Hours of Operation
            device.DeviceData.HydraulicTotalHoursOfOperation.SetUnit(GetUnit(GoesMessUnits.UnitIndexes.UNIT28), GetUnitTranslation(GoesMessUnits.UnitIndexes.UNIT28));
        }

        /// <summary>
        /// The enum value of the slot picks a raw index from channelsUnitIndexes, and
        /// measurementUnits resolves that index in the configured language. A slot value of 32 or
        /// more would fall outside the 32-entry array and throw IndexOutOfRangeException.
        /// </summary>
        private string GetUnit(GoesMessUnits.UnitIndexes unitIndex)
        {
            return measurementUnits.GetUnit(channelsUnitIndexes[(int)unitIndex], device.DeviceSettings.Language);
        }

        /// <summary>
        /// Same lookup as GetUnit, returning the translated text instead.
        /// </summary>
        private string GetUnitTranslation(GoesMessUnits.UnitIndexes unitIndex)
        {
            return measurementUnits.GetUnitTranslation(channelsUnitIndexes[(int)unitIndex], device.DeviceSettings.Language);
        }

        #endregion

        //===========================================================================================================
        #region Parsing Data

        private void ParseControlRawDataArray()
        {
            // Each helper call receives the absolute register number and the block's start
            // address, here 0. Every parse method below follows the same convention with its own
            // start.
            var memoryArray = device.DeviceData.ControlRawDataArray;
            ushort regStartAddress = CONTROL_DATA_START_REG_ADDRESS;

            device.DeviceData.ProtocolNumber = Helper.GetUshort(memoryArray, PROTOCOL_REGISTER, regStartAddress);

            // IsActive is true only when the status register holds exactly 4.
            device.DeviceData.IsActive = Helper.GetUshort(memoryArray, STATUS_REGISTER, regStartAddress) == 4;

            // Cached for GetModeRegisterToWrite.
            modeRegister = Helper.GetUshort(memoryArray, MODE_REGISTER, regStartAddress);

            // Cached for GetFunctionRegisterToWrite, then split into the eight function flags seen
            // by the rest of the program.
            functionRegister = Helper.GetUshort(memoryArray, FUNCTIONS_REGISTER, regStartAddress);
            device.DeviceData.StartEngine = Helper.CheckBit(functionRegister, START_ENGINE_BIT);
            device.DeviceData.StopEngine = Helper.CheckBit(functionRegister, STOP_ENGINE_BIT);
            device.DeviceData.InstandNeutral = Helper.CheckBit(functionRegister, INSTANT_NEUTRAL_BIT);
            device.DeviceData.LockupInhibit = Helper.CheckBit(functionRegister, PRESSURE_TEST_BIT);
            device.DeviceData.CalHighPressure = Helper.CheckBit(functionRegister, CAL_HIGH_PRESSURE_BIT);
            device.DeviceData.ResetTotalizer = Helper.CheckBit(functionRegister, RESET_TOTALIZER_BIT);
            device.DeviceData.ITRToggle = Helper.CheckBit(functionRegister, ITR_TOGGLE_BIT);
            device.DeviceData.EStop = Helper.CheckBit(functionRegister, E_STOP_BIT);

            // ITREnabled is taken from the feedback bits here, but the ITR block below may
            // override it.
            var feedbackRegister = Helper.GetUshort(memoryArray, FEEDBACK_REGISTER, regStartAddress);
            device.DeviceData.OverpressureActive = Helper.CheckBit(feedbackRegister, OVERPRESSURE_ACTIVE_BIT);
            device.DeviceData.CPumpAvailable = Helper.CheckBit(feedbackRegister, C_PUMP_AVAILABLE_BIT);
            device.DeviceData.ITRInstalled = Helper.CheckBit(feedbackRegister, ITR_INSTALLED_BIT);
            device.DeviceData.ITREnabled = Helper.CheckBit(feedbackRegister, ITR_ENABLED_BIT);

            // Signed reads: GearControl can be negative, which SetGearAsync treats as a reason to
            // refuse GearUp.
            device.DeviceData.GearControl = Helper.GetShort(memoryArray, GEAR_CONTROL, regStartAddress);
            device.DeviceData.GearControlMax = Helper.GetShort(memoryArray, GEAR_CONTROL_MAX, regStartAddress);
            device.DeviceData.EngineSpeedControl.Value = Helper.GetFloat(memoryArray, ENGINE_SPEED_CONTROL, regStartAddress);
            device.DeviceData.CPumpSpeedControl.Value = Helper.GetFloat(memoryArray, CPUMP_SPEED_CONTROL, regStartAddress);
            device.DeviceData.OverpressureSetPoint.Value = Helper.GetFloat(memoryArray, OVERPRESSURE_SETPOINT, regStartAddress);

            // When ITR is not installed, the mode is -1, the countdown 0, and ITREnabled is forced
            // false even if its bit was set. When installed but disabled, the mode and countdown
            // are 0. Registers 13 and 14 are used only when ITR is enabled.
            if (!device.DeviceData.ITRInstalled)
            {
                device.DeviceData.ITRMode = -1;
                device.DeviceData.ITRCountdownToStartStop = 0;
                device.DeviceData.ITREnabled = false;
            }
            else
            {
                if (!device.DeviceData.ITREnabled)
                {
                    device.DeviceData.ITRMode = 0;
                    device.DeviceData.ITRCountdownToStartStop = 0;
                }
                else
                {
                    device.DeviceData.ITRMode = Helper.GetUshort(memoryArray, ITR_MODE, regStartAddress);
                    device.DeviceData.ITRCountdownToStartStop = Helper.GetUshort(memoryArray, ITR_COUNTDOWN_TO_START_STOP, regStartAddress);
                }
            }
            // The battery voltages are read regardless of ITR state.
            device.DeviceData.ITRBatteryVoltageSystem.Value = Helper.GetFloat(memoryArray, ITR_BATTERY_VOLTAGE_SYSTEM, regStartAddress);
            device.DeviceData.ITRBatteryVoltageStarter.Value = Helper.GetFloat(memoryArray, ITR_BATTERY_VOLTAGE_STARTER, regStartAddress);

            device.DeviceData.ExternalSensor1.Value = Helper.GetFloat(memoryArray, EXTERNAL_SENSOR_1, regStartAddress);
            device.DeviceData.ExternalSensor2.Value = Helper.GetFloat(memoryArray, EXTERNAL_SENSOR_2, regStartAddress);
            device.DeviceData.ExternalSensor3.Value = Helper.GetFloat(memoryArray, EXTERNAL_SENSOR_3, regStartAddress);
            device.DeviceData.ExternalSensor4.Value = Helper.GetFloat(memoryArray, EXTERNAL_SENSOR_4, regStartAddress);

            // Work hours are two-register integers, read with GetInt2Reg rather than GetFloat.
            device.DeviceData.WorkhoursIgnition.Value = Helper.GetInt2Reg(memoryArray, WORKHOURS_IGNITION, regStartAddress);
            device.DeviceData.WorkhoursEngineRunning.Value = Helper.GetInt2Reg(memoryArray, WORKHOURS_ENGINE_RUNNING, regStartAddress);
            device.DeviceData.WorkhoursEngineIdle.Value = Helper.GetInt2Reg(memoryArray, WORKHOURS_ENGINE_IDLE, regStartAddress);
            device.DeviceData.WorkhoursEngineITR.Value = Helper.GetInt2Reg(memoryArray, WORKHOURS_ENGINE_ITR, regStartAddress);
            device.DeviceData.WorkhoursTransmissionRunning.Value = Helper.GetInt2Reg(memoryArray, WORKHOURS_TRANSMISSION_RUNNING, regStartAddress);
            device.DeviceData.WorkhoursTransmissionInGear.Value = Helper.GetInt2Reg(memoryArray, WORKHOURS_TRANSMISSION_IN_GEAR, regStartAddress);
            device.DeviceData.WorkhoursPumpRunning.Value = Helper.GetInt2Reg(memoryArray, WORKHOURS_PUMP_RUNNING, regStartAddress);
            device.DeviceData.WorkhoursPumpPERunning.Value = Helper.GetInt2Reg(memoryArray, WORKHOURS_PUMP_PE_RUNNING, regStartAddress);
            device.DeviceData.WorkhoursPumpFERunning.Value = Helper.GetInt2Reg(memoryArray, WORKHOURS_PUMP_FE_RUNNING, regStartAddress);
            device.DeviceData.WorkhoursReserve.Value = Helper.GetInt2Reg(memoryArray, WORKHOURS_RESERVE, regStartAddress);
        }

        /// <summary>
        /// Engine values come from the engine block, while the enable logic also reads control-side
        /// flags parsed earlier in the same ReadDataAsync call or in a previous one.
        /// </summary>
        private void ParseEngineRawDataArray()
        {
            var memoryArray = device.DeviceData.EngineRawDataArray;
            ushort regStartAddress = ENGINE_DATA_START_REG_ADDRESS;

            // The condition is byte 0 of register 100. A value of 1 or 2 counts as an engine
            // error; any other value does not.
            device.DeviceData.EngineCondition = Helper.GetByte(memoryArray, ENGINE_CONDITION, ENGINE_CONDITION_BYTE_NUMBER, regStartAddress);
            device.DeviceData.EngineError = device.DeviceData.EngineCondition == 1 || device.DeviceData.EngineCondition == 2;
            device.DeviceData.EngineSpeed.Value = Helper.GetFloat(memoryArray, ENGINE_SPEED, regStartAddress);
            // Running means a speed strictly above 400: 400.0 gives false and 401.5 gives true.
            device.DeviceData.EngineIsRunning = device.DeviceData.EngineSpeed.Value > 400;
            // While StartEngineIsPressed or StopEngineIsPressed is true, EngineIsEnabled keeps
            // whatever value it had; otherwise it is recomputed on every engine read.
            if (!device.DeviceData.StartEngineIsPressed && !device.DeviceData.StopEngineIsPressed)
            {
                if (device.DeviceData.ITREnabled)
                {
                    // With ITR enabled, "enabled" means ITRMode above 2: mode 3 gives true and
                    // mode 2 gives false.
                    device.DeviceData.EngineIsEnabled = device.DeviceData.ITRMode > 2;
                }
                else
                    device.DeviceData.EngineIsEnabled = device.DeviceData.EngineIsRunning;
            }
            device.DeviceData.EngineSpeedSetpoint.Value = Helper.GetFloat(memoryArray, ENGINE_SPEED_SETPOINT, regStartAddress);
            device.DeviceData.EngineSpeedSetpointRpm.Value = Helper.GetFloat(memoryArray, ENGINE_SPEED_SETPOINT_RPM, regStartAddress);
            device.DeviceData.EngineSpeedSetpointOutput.Value = Helper.GetFloat(memoryArray, ENGINE_SPEED_SETPOINT_OUTPUT, regStartAddress);

            device.DeviceData.EngineTorque.Value = Helper.GetFloat(memoryArray, ENGINE_TORQUE, regStartAddress);
            device.DeviceData.EngineLoad.Value = Helper.GetFloat(memoryArray, ENGINE_LOAD, regStartAddress);
            device.DeviceData.EngineOilPressure.Value = Helper.GetFloat(memoryArray, ENGINE_OIL_PRESSURE, regStartAddress);
            device.DeviceData.EngineOilTemperature.Value = Helper.GetFloat(memoryArray, ENGINE_OIL_TEMPERATURE, regStartAddress);
            device.DeviceData.EngineOilQuality.Value = Helper.GetFloat(memoryArray, ENGINE_OIL_QUALITY, regStartAddress);
            device.DeviceData.EngineCrankasePressure.Value = Helper.GetFloat(memoryArray, ENGINE_CRANKCASE_PRESSURE, regStartAddress);
            device.DeviceData.EngineCoolantPressure.Value = Helper.GetFloat(memoryArray, ENGINE_COOLANT_PRESSURE, regStartAddress);
            device.DeviceData.EngineCoolantTemperature.Value = Helper.GetFloat(memoryArray, ENGINE_COOLANT_TEMPERATURE, regStartAddress);
            device.DeviceData.EngineIntercoolerPressure.Value = Helper.GetFloat(memoryArray, ENGINE_INTERCOOLER_PRESSURE, regStartAddress);
            device.DeviceData.EngineIntercoolerTemperature.Value = Helper.GetFloat(memoryArray, ENGINE_INTERCOOLER_TEMPERATURE, regStartAddress);
            device.DeviceData.EngineChargeAirPressure.Value = Helper.GetFloat(memoryArray, ENGINE_CHARGE_AIR_PRESSURE, regStartAddress);
            device.DeviceData.EngineChargeAirTemperature.Value = Helper.GetFloat(memoryArray, ENGINE_CHARGE_AIR_TEMPERATURE, regStartAddress);
            device.DeviceData.EngineFuelPressure.Value = Helper.GetFloat(memoryArray, ENGINE_FUEL_PRESSURE, regStartAddress);
            device.DeviceData.EngineFuelTemperature.Value = Helper.GetFloat(memoryArray, ENGINE_FUEL_TEMPERATURE, regStartAddress);
            device.DeviceData.EngineFuelLevel.Value = Helper.GetFloat(memoryArray, ENGINE_FUEL_LEVEL, regStartAddress);
            device.DeviceData.EngineFuelRate.Value = Helper.GetFloat(memoryArray, ENGINE_FUEL_RATE, regStartAddress);
            device.DeviceData.EngineTotalFuelUsed.Value = Helper.GetFloat(memoryArray, ENGINE_TOTAL_FUEL_USED, regStartAddress);
            device.DeviceData.EngineBatteryVoltage.Value = Helper.GetFloat(memoryArray, ENGINE_BATTERY_VOLTAGE, regStartAddress);
            device.DeviceData.EngineTotalHoursOfOperation.Value = Helper.GetFloat(memoryArray, ENGINE_TOTAL_HOURS_OF_OPERATION, regStartAddress);

        }

        private void ParseTransmissionRawDataArray()
        {
            var memoryArray = device.DeviceData.TransmissionRawDataArray;
            ushort regStartAddress = TRANSMISSION_DATA_START_REG_ADDRESS;

            // Same condition rule as the engine: byte 0 of register 200 equal to 1 or 2 flags an
            // error.
            device.DeviceData.TransmissionCondition = Helper.GetByte(memoryArray, TRANSMISSION_CONDITION, TRANSMISSION_CONDITION_BYTE_NUMBER, regStartAddress);
            device.DeviceData.TransmissionError = device.DeviceData.TransmissionCondition == 1 || device.DeviceData.TransmissionCondition == 2;
            device.DeviceData.TransmissionOilPressure.Value = Helper.GetFloat(memoryArray, TRANSMISSION_OIL_PRESSURE, regStartAddress);
            device.DeviceData.TransmissionOilTemperature.Value = Helper.GetFloat(memoryArray, TRANSMISSION_OIL_TEMPERATURE, regStartAddress);
            device.DeviceData.TransmissionOilTemperatureTorqueConverter.Value = Helper.GetFloat(memoryArray, TRANSMISSION_OIL_TEMPERATURE_TORQUE_CONVERTER, regStartAddress);
            device.DeviceData.TransmissionOilQuality.Value = Helper.GetFloat(memoryArray, TRANSMISSION_OIL_QUALITY, regStartAddress);
            device.DeviceData.TransmissionInputSpeed.Value = Helper.GetFloat(memoryArray, TRANSMISSION_INPUT_SPEED, regStartAddress);
            device.DeviceData.TransmissionOutputSpeed.Value = Helper.GetFloat(memoryArray, TRANSMISSION_OUTPUT_SPEED, regStartAddress);
            device.DeviceData.TransmissionRatio.Value = Helper.GetFloat(memoryArray, TRANSMISSION_RATIO, regStartAddress);
            device.DeviceData.TransmissionRequestedGear = Helper.GetShort(memoryArray, TRANSMISSION_REQUESTED_GEAR, regStartAddress);
            device.DeviceData.TransmissionCurrentGearFeedback = Helper.GetShort(memoryArray, TRANSMISSION_CURRENT_GEAR_FEEDBACK, regStartAddress);
            device.DeviceData.TransmissionCurrentGearFeedbackSet = Helper.GetShort(memoryArray, TRANSMISSION_CUURENT_GEAR_FEEDBACK_SET, regStartAddress);
            device.DeviceData.TransmissionCurrentGearFeedbackActual = Helper.GetShort(memoryArray, TRANSMISSION_CURRENT_GEAR_FEEDBACK_ACTUAL, regStartAddress);
            device.DeviceData.TransmissionRequestedGearOutput = Helper.GetShort(memoryArray, TRANSMISSION_REQUESTED_GEAR_OUTPUT, regStartAddress);
            // Neutral is derived from the gear feedback register 216 holding 0.
            device.DeviceData.TransmissionIsGearNeutral = device.DeviceData.TransmissionCurrentGearFeedback == 0;

            device.DeviceData.TransmissionLockup = Helper.GetShort(memoryArray, TRANSMISSION_LOCKUP, regStartAddress);
            // The lockup highlight requires the lockup register to equal exactly 1.
            device.DeviceData.TransmissionLockupHighlight = device.DeviceData.TransmissionLockup == 1;
            // Copies LockupInhibit from the control parse, so it reflects whatever the latest
            // control read reported.
            device.DeviceData.TransmissionLockupInhibitHighlight = device.DeviceData.LockupInhibit;

            device.DeviceData.TransmissionTotalHoursOfOperation.Value = Helper.GetFloat(memoryArray, TRANSMISSION_TOTAL_HOURS_OF_OPERATION, regStartAddress);
        }

        private void ParsePumpRawDataArray()
        {
            var memoryArray = device.DeviceData.PumpRawDataArray;
            ushort regStartAddress = PUMP_DATA_START_REG_ADDRESS;

            // The pump condition uses the same 1-or-2 error rule, on byte 0 of register 300.
            device.DeviceData.PumpCondition = Helper.GetByte(memoryArray, PUMP_CONDITION, PUMP_CONDITION_BYTE_NUMBER, regStartAddress);
            device.DeviceData.PumpError = device.DeviceData.PumpCondition == 1 || device.DeviceData.PumpCondition == 2;
            device.DeviceData.PumpPELubeOilPressure.Value = Helper.GetFloat(memoryArray, PUMP_PE_LUBE_OIL_PRESSURE, regStartAddress);
            device.DeviceData.PumpPELubeOilTemperature.Value = Helper.GetFloat(memoryArray, PUMP_PE_LUBE_OIL_TEMPERATURE, regStartAddress);
            device.DeviceData.PumpPELubeOilQuality.Value = Helper.GetFloat(memoryArray, PUMP_LUBE_OIL_QUALITY, regStartAddress);
            device.DeviceData.PumpFEOilPressure.Value = Helper.GetFloat(memoryArray, PUMP_FE_LUBE_OIL_PRESSURE, regStartAddress);
            device.DeviceData.PumpFEOilTemperature.Value = Helper.GetFloat(memoryArray, PUMP_FE_LUBE_OIL_TEMPERATURE, regStartAddress);
            device.DeviceData.PumpSuctionPressure.Value = Helper.GetFloat(memoryArray, PUMP_SUCTION_PRESSURE, regStartAddress);
            device.DeviceData.PumpSpeed.Value = Helper.GetFloat(memoryArray, PUMP_SPEED, regStartAddress);
            // Rate and total go into the plain PumpRateInt and PumpTotalInt properties rather than
            // into channel Values.
            device.DeviceData.PumpRateInt = Helper.GetFloat(memoryArray, PUMP_RATE, regStartAddress);
            device.DeviceData.PumpTotalInt = Helper.GetFloat(memoryArray, PUMP_TOTAL, regStartAddress);
            device.DeviceData.PumpDischargePressure.Value = Helper.GetFloat(memoryArray, PUMP_DISCHARGE_PRESSURE, regStartAddress);
            device.DeviceData.PumpOverpressureSetpoint.Value = Helper.GetFloat(memoryArray, PUMP_OVERPRESSURE_SETPOINT, regStartAddress);
            device.DeviceData.PumpDischargePressurePrimary.Value = Helper.GetFloat(memoryArray, PUMP_DISCHARGE_PRESSURE_PRIMARY, regStartAddress);
            device.DeviceData.PumpDischargePressureBackup.Value = Helper.GetFloat(memoryArray, PUMP_DISCHARGE_PRESSURE_BACKUP, regStartAddress);
            device.DeviceData.PumpHydraulicHorsePower.Value = Helper.GetFloat(memoryArray, PUMP_HYDRAULIC_HORSE_POWER, regStartAddress);
            device.DeviceData.PumpTotalHoursOfOperation.Value = Helper.GetFloat(memoryArray, PUMP_TOTAL_HOURS_OF_OPERATION, regStartAddress);
            device.DeviceData.PumpRodLoad.Value = Helper.GetFloat(memoryArray, PUMP_ROD_LOAD, regStartAddress);
            device.DeviceData.PumpRodLoadPercent.Value = Helper.GetFloat(memoryArray, PUMP_ROD_LOAD_PERCENT, regStartAddress);
            device.DeviceData.PumpPEGearboxPressure.Value = Helper.GetFloat(memoryArray, PUMP_PE_GEARBOX_PRESSURE, regStartAddress);
        }

        private void ParseHydraulicRawDataArray()
        {
            var memoryArray = device.DeviceData.HydraulicRawDataArray;
            ushort regStartAddress = HYDRAULIC_DATA_START_REG_ADDRESS;

            // Hydraulic condition is byte 0 of register 400, with an error on 1 or 2.
            device.DeviceData.HydraulicCondition = Helper.GetByte(memoryArray, HYDRAULIC_CONDITION, HYDRAULIC_CONDITION_BYTE_NUMBER, regStartAddress);
            device.DeviceData.HydraulicError = device.DeviceData.HydraulicCondition == 1 || device.DeviceData.HydraulicCondition == 2;
            // The mode fields are single signed registers; the speeds and pressures are floats.
            device.DeviceData.HydraulicFANMode = Helper.GetShort(memoryArray, HYDRAULIC_FAN_MODE, regStartAddress);
            device.DeviceData.HydraulicFANSpeed.Value = Helper.GetFloat(memoryArray, HYDRAULIC_FAN_SPEED, regStartAddress);
            device.DeviceData.HydraulicFANChargePressure.Value = Helper.GetFloat(memoryArray, HYDRAULIC_FAN_CHARGE_PRESSURE, regStartAddress);
            device.DeviceData.HydraulicFANWorkPressure.Value = Helper.GetFloat(memoryArray, HYDRAULIC_FAN_WORK_PRESSURE, regStartAddress);
            device.DeviceData.HydraulicFANSpeedSetpoint.Value = Helper.GetFloat(memoryArray, HYDRAULIC_FAN_SPEED_SETPOINT, regStartAddress);
            device.DeviceData.HydraulicFANSpeedSetpoinOutput.Value = Helper.GetFloat(memoryArray, HYDRAULIC_FAN_SPEED_SETPOINT_OUTPUT, regStartAddress);
            device.DeviceData.HydraulicAdditionalFAN1Mode = Helper.GetShort(memoryArray, HYDRAULIC_ADDITIONAL_FAN1_MODE, regStartAddress);
            device.DeviceData.HydraulicAdditionalFAN2Mode = Helper.GetShort(memoryArray, HYDRAULIC_ADDITIONAL_FAN2_MODE, regStartAddress);
            device.DeviceData.HydraulicCPumpMode = Helper.GetShort(memoryArray, HYDRAULIC_C_PUMP_MODE, regStartAddress);
            device.DeviceData.HydraulicCPumpSpeed.Value = Helper.GetFloat(memoryArray, HYDRAULIC_C_PUMP_SPEED, regStartAddress);
            device.DeviceData.HydraulicCPumpChargePressure.Value = Helper.GetFloat(memoryArray, HYDRAULIC_C_PUMP_CHARGE_PRESSURE, regStartAddress);
            device.DeviceData.HydraulicCPumpWorkPressure.Value = Helper.GetFloat(memoryArray, HYDRAULIC_C_PUMP_WORK_PRESSURE, regStartAddress);
            device.DeviceData.HydraulicCPumpSpeedSetpoint.Value = Helper.GetFloat(memoryArray, HYDRAULIC_C_PUMP_SPEED_SETPOINT, regStartAddress);
            device.DeviceData.HydraulicCPumpSpeedSetpointOutput.Value = Helper.GetFloat(memoryArray, HYDRAULIC_C_PUMP_SPEED_SETPOINT_OUTPUT, regStartAddress);
            device.DeviceData.HydraulicValveBlockWorkPressure.Value = Helper.GetFloat(memoryArray, HYDRAULIC_VALVE_BLOCK_WORK_PRESSURE, regStartAddress);
            device.DeviceData.HydraulicOilTemperature.Value = Helper.GetFloat(memoryArray, HYDRAULIC_OIL_TEMPERATURE, regStartAddress);
            device.DeviceData.HydraulicOilQuality.Value = Helper.GetFloat(memoryArray, HYDRAULIC_OIL_QUALITY, regStartAddress);
            device.DeviceData.HydraulicTotalHoursOfOperation.Value = Helper.GetFloat(memoryArray, HYDRAULIC_TOTAL_HOURS_OF_OPERATION, regStartAddress);
        }

        private void ParseUnitsRawDataArray()
        {
            var memoryArray = device.DeviceData.UnitsRawDataArray;

            // Copies the 32 raw indexes out of the Memory buffer into a new array, replacing any
            // earlier table.
            channelsUnitIndexes = memoryArray.ToArray();
        }

        /// <summary>
        /// Each info parse reads two text fields from its 100-register block, starting at their
        /// absolute register numbers.
        /// </summary>
        private void ParseInfoRawDataArray1()
        {
            var memoryArray = device.DeviceData.InfoRawDataArray1;
            ushort regStartAddress = INFO1_DATA_START_REG_ADDRESS;

            device.DeviceData.UnitName = Helper.GetText(memoryArray, DEVICE_NAME, regStartAddress);
            device.DeviceData.ProductionNumber = Helper.GetText(memoryArray, DEVICE_PRODUCTION_NUMBER, regStartAddress);
        }

        private void ParseInfoRawDataArray2()
        {
            var memoryArray = device.DeviceData.InfoRawDataArray2;
            ushort regStartAddress = INFO2_DATA_START_REG_ADDRESS;

            device.DeviceData.EngineModel = Helper.GetText(memoryArray, ENGINE_MODEL, regStartAddress);
            device.DeviceData.EngineSerialNumber = Helper.GetText(memoryArray, ENGINE_SERIAL_NUMBER, regStartAddress);
        }

        private void ParseInfoRawDataArray3()
        {
            var memoryArray = device.DeviceData.InfoRawDataArray3;
            ushort regStartAddress = INFO3_DATA_START_REG_ADDRESS;

            device.DeviceData.TransmissionModel = Helper.GetText(memoryArray, TRANSMISSION_MODEL, regStartAddress);
            device.DeviceData.TransmissionSerialNumber = Helper.GetText(memoryArray, TRANSMISSION_SERIAL_NUMBER, regStartAddress);
        }

        private void ParseInfoRawDataArray4()
        {
            var memoryArray = device.DeviceData.InfoRawDataArray4;
            ushort regStartAddress = INFO4_DATA_START_REG_ADDRESS;

            device.DeviceData.PumpModel = Helper.GetText(memoryArray, PUMP_MODEL, regStartAddress);
            device.DeviceData.PumpSerialNumber = Helper.GetText(memoryArray, PUMP_SERIAL_NUMBER, regStartAddress);
        }

        private void ParseInfoRawDataArray5()
        {
            var memoryArray = device.DeviceData.InfoRawDataArray5;
            ushort regStartAddress = INFO5_DATA_START_REG_ADDRESS;

            device.DeviceData.HydraulicModel = Helper.GetText(memoryArray, HYDRAULIC_MODEL, regStartAddress);
            device.DeviceData.HydraulicSerialNumber = Helper.GetText(memoryArray, HYDRAULIC_SERIAL_NUMBER, regStartAddress);
        }


        /// <summary>
        /// For each of six sources, GetDiagArray combines the source's area in the first group with
        /// its area in the second group. The message list is rebuilt, and the raw array stored for
        /// the next comparison, only when CompareArrays reports a difference.
        /// </summary>
        private void ParseDiagRawDataArray()
        {
            var dataArray = device.DeviceData.DiagRawDataArray1;
            ushort regStartAddress = DIAG_DATA_START_REG_ADDRESS;
            bool newMessage = false;

            // Engine Messages
            var engineArray = Helper.GetDiagArray(dataArray, ENGINE_MESSAGES, ENGINE_MESSAGES_2, regStartAddress);
            // Identical raw arrays on consecutive reads leave EngineDiagMessages untouched. Any
            // change rebuilds it, with the previous list passed in.
            if (!Helper.CompareArrays(engineArray, device.DeviceData.EngineMessagesArray, out newMessage))
            {
                device.DeviceData.EngineDiagMessages = Helper.GetDiagMessages(device, diagnosticMessages, 
                    ENGINE_MESSAGES, ENGINE_MESSAGES_2, engineArray, device.DeviceData.EngineDiagMessages, DiagMessageModel.MessageSources.Engine);
                device.DeviceData.EngineMessagesArray = engineArray;
                // The new-message flag is only ever set to true here; a false result leaves its
                // previous value in place.
                if (newMessage)
                    device.DeviceData.EngineDiagMessagesNewMessage = newMessage;
            }

            // Transmission Messages
            var transmissionArray = Helper.GetDiagArray(dataArray, TRANSMISSION_MESSAGES, TRANSMISSION_MESSAGES_2, regStartAddress);
            // Transmission uses the areas at 608 and 650.
            if (!Helper.CompareArrays(transmissionArray, device.DeviceData.TransmissionMessagesArray, out newMessage))
            {
                device.DeviceData.TransmissionDiagMessages = Helper.GetDiagMessages(device, diagnosticMessages, 
                    TRANSMISSION_MESSAGES, TRANSMISSION_MESSAGES_2, transmissionArray, device.DeviceData.TransmissionDiagMessages, DiagMessageModel.MessageSources.Transmission);
                device.DeviceData.TransmissionMessagesArray = transmissionArray;
                if (newMessage)
                    device.DeviceData.TransmissionDiagMessagesNewMessage = newMessage;
            }

            // Pump Messages
            var pumpArray = Helper.GetDiagArray(dataArray, PUMP_MESSAGES, PUMP_MESSAGES_2, regStartAddress);
            // Pump uses the areas at 616 and 652.
            if (!Helper.CompareArrays(pumpArray, device.DeviceData.PumpMessagesArray, out newMessage))
            {
                device.DeviceData.PumpDiagMessages = Helper.GetDiagMessages(device, diagnosticMessages, 
                    PUMP_MESSAGES, PUMP_MESSAGES_2, pumpArray, device.DeviceData.PumpDiagMessages, DiagMessageModel.MessageSources.Pump);
                device.DeviceData.PumpMessagesArray = pumpArray;
                if (newMessage)
                    device.DeviceData.PumpDiagMessagesNewMessage = newMessage;
            }

            // Hydraulic Messages
            var hydraulicArray = Helper.GetDiagArray(dataArray, HYDRAULIC_MESSAGES, HYDRAULIC_MESSAGES_2, regStartAddress);
            // Hydraulic uses the areas at 624 and 654.
            if (!Helper.CompareArrays(hydraulicArray, device.DeviceData.HydraulicMessagesArray, out newMessage))
            {
                device.DeviceData.HydraulicDiagMessages = Helper.GetDiagMessages(device, diagnosticMessages,
                    HYDRAULIC_MESSAGES, HYDRAULIC_MESSAGES_2, hydraulicArray, device.DeviceData.HydraulicDiagMessages, DiagMessageModel.MessageSources.Hydraulic);
                device.DeviceData.HydraulicMessagesArray = hydraulicArray;
                if (newMessage)
                    device.DeviceData.HydraulicDiagMessagesNewMessage = newMessage;
            }

            // Interface Messages
            var interfaceArray = Helper.GetDiagArray(dataArray, INTERFACE_MESSAGES, INTERFACE_MESSAGES_2, regStartAddress);
            // Interface uses the areas at 632 and 656.
            if (!Helper.CompareArrays(interfaceArray, device.DeviceData.InterfaceMessagesArray, out newMessage))
            {
                device.DeviceData.InterfaceDiagMessages = Helper.GetDiagMessages(device, diagnosticMessages,
                    INTERFACE_MESSAGES, INTERFACE_MESSAGES_2, interfaceArray, device.DeviceData.InterfaceDiagMessages, DiagMessageModel.MessageSources.Interface);
                device.DeviceData.InterfaceMessagesArray = interfaceArray;
                if (newMessage)
                    device.DeviceData.InterfaceDiagMessagesNewMessage = newMessage;
            }

            // System Messages
            var systemArray = Helper.GetDiagArray(dataArray, SYSTEM_MESSAGES, SYSTEM_MESSAGES_2, regStartAddress);
            // System uses the areas at 640 and 658.
            if (!Helper.CompareArrays(systemArray, device.DeviceData.SystemMessagesArray, out newMessage))
            {
                device.DeviceData.SystemDiagMessages = Helper.GetDiagMessages(device, diagnosticMessages,
                    SYSTEM_MESSAGES, SYSTEM_MESSAGES_2, systemArray, device.DeviceData.SystemDiagMessages, DiagMessageModel.MessageSources.System);
                device.DeviceData.SystemMessagesArray = systemArray;
                if (newMessage)
                    device.DeviceData.SystemDiagMessagesNewMessage = newMessage;
            }
        }

        /// <summary>
        /// For each of four sources, GetDM1Messages builds the current list, reusing matching
        /// entries from the stored list. The stored list is replaced only when CompareDm1Messages
        /// reports a difference.
        /// </summary>
        private void ParseDiagDM1RawDataArray()
        {
            var dataArray = device.DeviceData.DiagRawDataArray2;
            ushort regStartAddress = DIAG_DM1_DATA_START_REG_ADDRESS;
            bool newOrChangedDM1Message = false;

            // Engine Messages
            var engineDM1MessagesList = GetDM1Messages(dataArray, ENGINE_DM1, regStartAddress, device.DeviceData.EngineDM1Messages, DiagMessageModel.MessageSources.Engine);
            // The stored list is passed first and the new list second. Swapping them would change
            // what counts as new or changed.
            if (!Helper.CompareDm1Messages(device.DeviceData.EngineDM1Messages, engineDM1MessagesList, out newOrChangedDM1Message))
            {
                device.DeviceData.EngineDM1Messages = engineDM1MessagesList;
                // As with the diagnostic flags, NewOrChanged is only raised here, never lowered.
                if (newOrChangedDM1Message)
                    device.DeviceData.EngineDM1MessagesNewOrChanged = newOrChangedDM1Message;
            }

            // Transmission Messages
            var transmissionDM1MessagesList = GetDM1Messages(dataArray, TRANSMISSION_DM1, regStartAddress, device.DeviceData.TransmissionDM1Messages, DiagMessageModel.MessageSources.Transmission);
            // Transmission entries start at register 724.
            if (!Helper.CompareDm1Messages(device.DeviceData.TransmissionDM1Messages, transmissionDM1MessagesList, out newOrChangedDM1Message))
            {
                device.DeviceData.TransmissionDM1Messages = transmissionDM1MessagesList;
                if (newOrChangedDM1Message)
                    device.DeviceData.TransmissionDM1MessagesNewOrChanged = newOrChangedDM1Message;
            }

            // Pump Messages
            var pumpDM1MessagesList = GetDM1Messages(dataArray, PUMP_DM1, regStartAddress, device.DeviceData.PumpDM1Messages, DiagMessageModel.MessageSources.Pump);
            // Pump entries start at register 748.
            if (!Helper.CompareDm1Messages(device.DeviceData.PumpDM1Messages, pumpDM1MessagesList, out newOrChangedDM1Message))
            {
                device.DeviceData.PumpDM1Messages = pumpDM1MessagesList;
                if (newOrChangedDM1Message)
                    device.DeviceData.PumpDM1MessagesNewOrChanged = newOrChangedDM1Message;
            }

            // Hydraulic Messages
            var systemDM1MessagesList = GetDM1Messages(dataArray, HYDRAULIC_DM1, regStartAddress, device.DeviceData.HydraulicDM1Messages, DiagMessageModel.MessageSources.Hydraulic);
            // Hydraulic entries start at register 772.
            if (!Helper.CompareDm1Messages(device.DeviceData.HydraulicDM1Messages, systemDM1MessagesList, out newOrChangedDM1Message))
            {
                device.DeviceData.HydraulicDM1Messages = systemDM1MessagesList;
                if (newOrChangedDM1Message)
                    device.DeviceData.HydraulicDM1MessagesNewOrChanged = newOrChangedDM1Message;
            }
        }

        /// <summary>
        /// Decodes eight DM1 slots starting at registerAddress, where offset is the block start
        /// (700) used with absolute addresses. Each slot is three registers: two for spn, then one
        /// whose byte 0 is fmi and byte 1 is oc. Slots with spn 0 are skipped, so the result holds
        /// 0 to 8 entries.
        /// </summary>
        public List<DiagMessageModel> GetDM1Messages(Memory<ushort> data, ushort registerAddress, ushort offset,
            List<DiagMessageModel> previousDm1Messages, DiagMessageModel.MessageSources source)
        {
            // Entries collected so far are returned even if a later slot throws.
            var dm1messages = new List<DiagMessageModel>();

            try
            {
                // DM1 messages in source block
                for (int i = 0; i < 8; i++)
                {
                    // Example for the engine block with i = 2: spn comes from registers 706 and
                    // 707, and fmi and oc from register 708.
                    var spn = Helper.GetUint(data, (ushort)(registerAddress + i * 3 + 0), offset);
                    var fmi = Helper.GetByte(data, (ushort)(registerAddress + i * 3 + 2), 0, offset);
                    var oc = Helper.GetByte(data, (ushort)(registerAddress + i * 3 + 2), 1, offset);

                    string messageText = "";
                    if (spn != 0)
                    {
                        // Try finding the DM1 message in previousDm1Messages to paste previous DateTime to not change it every time new data comes
                        int rowNumber = previousDm1Messages.FindIndex(x => DiagMessageModel.DM1MessagesAreEqual(x, spn, fmi, oc));
                        // FindIndex returns the first match, so two identical slots both reuse the
                        // same earlier entry.
                        if (rowNumber != -1)
                        {
                            dm1messages.Add(previousDm1Messages[rowNumber]);
                        }
                        else
                        {
                            // A new entry gets its text from dM1Messages by spn and fmi in the
                            // device language, and is stamped with the current time.
                            messageText = dM1Messages.GetMessage(spn.ToString(), fmi.ToString(), device.DeviceSettings.Language);
                            dm1messages.Add(new DiagMessageModel(device, DateTime.Now, spn, fmi, oc, messageText, source, DiagMessageModel.MessageType.DM1));
                        }
                    }
                }
                return dm1messages;
            }
            catch (Exception ex)
            {
                // Logged with the source's start register. The partial list is returned, so the
                // caller still compares it and the other sources are parsed as usual.
                logger.Error(ex, $"GetDM1Messages error. Register: {registerAddress}. ");
                return dm1messages;
            }
        }
        #endregion
    }
}
