/*
 * Drives one pump over a shared HandleCAN bus: Start subscribes to received frames, launches a 10
 * ms parsing loop and starts a 2.5 s ping timer, and Stop undoes all three. The receive handler
 * picks out the pump's 5-character ID broadcast to learn its bus address and step through the
 * connection handshake, and it buffers the pump's data frames. CheckDataAsync then decodes those
 * frames into CaltatraData. Each timer tick stops the pump if no address was learned or no frame
 * arrived since the last tick; otherwise it sends the next handshake frame and the 0x80 control
 * frame built from CaltatraData. Send and the parsing loop share thread_lock, so building a frame
 * does not interleave with decoding in the loop.
 */
using NLog;
using Peak.Can.Basic;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace norlenia
{
    public class CaltatraPump
    {
        private readonly static Logger logger = LogManager.GetCurrentClassLogger();
        private readonly HandleCAN handleCAN;
        /// <summary>
        /// Created anew on each Start and cancelled by Stop, which ends CheckDataAsync's loop.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;

        public delegate void DataTimeoutEvent();
        /// <summary>
        /// Raised on the ping timer's thread when a tick finds no frame from this pump since the
        /// previous tick. Stop is called right after.
        /// </summary>
        public event DataTimeoutEvent DataTimeout;

        /// <summary>
        /// True only once the handshake reaches Connected. Stop and the end of CheckDataAsync reset
        /// the state to Disconnected.
        /// </summary>
        public bool Connected => CaltatraData.ConnectionState == CaltatraData.ConnectionStates.Connected;

        //Properties
        public int PumpAddress { get; set; } = -1;
        public CaltatraData CaltatraData { get; set; } = new CaltatraData();

        /// <summary>
        /// Ticks every 2500 ms on a thread-pool thread. Each tick checks and then clears
        /// receivedData, so the pump must send at least one matching frame in every 2.5 s window to
        /// stay started.
        /// </summary>
        private System.Timers.Timer pingTimer = new System.Timers.Timer(2500);
        /// <summary>
        /// Guards messages and the CaltatraData fields touched by ParseData and Send.
        /// </summary>
        private volatile object thread_lock = new object();
        /// <summary>
        /// Set by the receive handler for any matching ID or data frame, and cleared at the end of
        /// every timer tick.
        /// </summary>
        private bool receivedData = false;
        private bool isStarted = false;

        public CaltatraPump(HandleCAN handleCAN, string pumpId)
        {
            this.handleCAN = handleCAN;
            CaltatraData.PumpId = pumpId;
            this.pingTimer.Elapsed += new System.Timers.ElapsedEventHandler(PingTimer_Elapsed);
        }

        /// <summary>
        /// Starts the pump if needed, then polls every 10 ms until the handshake completes, the
        /// token is cancelled, or a timer tick has stopped the pump (no ID within 2.5 s, or a
        /// silent window). Only on success does it send one 0x14 frame echoing the stored CMI0x14
        /// bytes. The result is the Connected state at the end.
        /// </summary>
        public async Task<bool> Connect(CancellationToken cancellationToken)
        {
            if (!isStarted)
                Start();

            while (isStarted && !Connected && !cancellationToken.IsCancellationRequested)
                await CaltatraHelper.Delay(TimeSpan.FromMilliseconds(10), cancellationToken);

            if (Connected)
                Send(0x14);

            return Connected;
        }

        public void Start()
        {
            if (!isStarted)
            {
                // Forgets any address from an earlier run, so the next matching ID broadcast
                // assigns it afresh and the first timer tick can tell that none arrived.
                PumpAddress = -1;
                logger.Info($"Connecting to pump '{CaltatraData.PumpId}'");
                Debug.WriteLine($"Connecting to pump '{CaltatraData.PumpId}'");

                // A fresh source is needed per start, because Stop leaves the old one cancelled.
                cancellationTokenSource = new CancellationTokenSource();

                handleCAN.MessageReceived += HandleCAN_MessageReceived;

                // The parsing loop runs on its own task, and Start does not wait for it.
                Task.Factory.StartNew(async () => await CheckDataAsync());

                isStarted = true;
                pingTimer.Start();
            }
        }

        public void Stop()
        {
            if (isStarted)
            {
                // An address of -1 means no ID broadcast from this pump was seen, so there is no
                // control to release.
                if (PumpAddress == -1)
                {
                    logger.Info($"Cannot connect to pump '{CaltatraData.PumpId}'");
                    Debug.WriteLine($"Cannot connect to pump '{CaltatraData.PumpId}'");
                }
                else
                {
                    logger.Info($"Pump '{CaltatraData.PumpId}' disconnected");
                    Debug.WriteLine($"Pump '{CaltatraData.PumpId}' disconnected");

                    // Only a pump that completed the handshake is told to release. The 0xFF frame
                    // with disconnect set carries state 0 in byte 7, and it is queued before the
                    // state is reset below.
                    if (Connected)
                    {
                        //Release control
                        Send(0xFF, true);
                    }
                }

                pingTimer.Stop();

                // Unsubscribing stops new frames from being buffered, and cancelling ends
                // CheckDataAsync, which sets Disconnected again when it exits.
                CaltatraData.ConnectionState = CaltatraData.ConnectionStates.Disconnected;
                handleCAN.MessageReceived -= HandleCAN_MessageReceived;
                cancellationTokenSource.Cancel();
                isStarted = false;
            }
        }

        /// <summary>
        /// Example: after a start at t=0 with no ID broadcast by t=2.5 s, the tick calls Stop. If
        /// the address is known but no frame came in the last 2.5 s, it raises DataTimeout and then
        /// calls Stop. Otherwise PingUnit sends the next handshake step and the control frame.
        /// </summary>
        private void PingTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (PumpAddress == -1)
            {
                Stop();
            }
            else if (!receivedData)
            {
                DataTimeout?.Invoke();
                Stop();
            }
            else
            {
                PingUnit();
            }
            // Cleared after every branch, so the next tick judges only frames that arrive in its
            // own window.
            receivedData = false;
        }

        private void HandleCAN_MessageReceived(PcanMessage message)
        {
            // Splits the 29-bit ID into four bytes. The byte named src (bits 8–15) is the CMI that
            // ParseData reads, and 0xFF there marks an ID broadcast.
            var priority = (byte)((message.ID & 0xFF000000) >> 24);
            var dest = (byte)((message.ID & 0x00FF0000) >> 16);
            var src = (byte)((message.ID & 0x0000FF00) >> 8);
            var pdu = (byte)((message.ID & 0x000000FF) >> 0);

            if (src == 0xFF)
            {
                //ID
                var pumpIdArray = new byte[5];
                // Bytes 0–4 hold the pump ID as ASCII and are trimmed before comparing with
                // PumpId. Byte 7 holds the pump's handshake state.
                Buffer.BlockCopy((byte[])message.Data, 0, pumpIdArray, 0, 5);
                var pumpId = System.Text.Encoding.ASCII.GetString(pumpIdArray).Trim();
                if (pumpId == CaltatraData.PumpId && !string.IsNullOrWhiteSpace(pumpId))
                {
                    receivedData = true;

                    CaltatraData.PumpIdArray = pumpIdArray;
                    CaltatraData.PumpId = pumpId;
                    var state = message.Data[7];
                    // On the first broadcast after Start, the low ID byte becomes PumpAddress, and
                    // a pump already reporting a non-zero state is told to release (state 0) so
                    // the handshake restarts. Later broadcasts advance the state one step only
                    // when the pump echoes the matching value: Disconnected with 1 becomes
                    // TakeControl, TakeControl with 2 becomes Init, and Init with 3 becomes
                    // Connected. Any other value leaves the state unchanged.
                    if (PumpAddress == -1)
                    {
                        PumpAddress = pdu;
                        if (state != 0)
                            Send(0xFF, true);
                        CaltatraData.ConnectionState = CaltatraData.ConnectionStates.Disconnected;
                    }
                    else
                    {
                        //Receiving state
                        if (CaltatraData.ConnectionState == CaltatraData.ConnectionStates.Disconnected && state == 1)
                            CaltatraData.ConnectionState = CaltatraData.ConnectionStates.TakeControl;
                        else if (CaltatraData.ConnectionState == CaltatraData.ConnectionStates.TakeControl && state == 2)
                            CaltatraData.ConnectionState = CaltatraData.ConnectionStates.Init;
                        else if (CaltatraData.ConnectionState == CaltatraData.ConnectionStates.Init && state == 3)
                            CaltatraData.ConnectionState = CaltatraData.ConnectionStates.Connected;
                    }
                }
            }
            else if ((dest == 0x00 || dest == 0xFF) && pdu == PumpAddress && CaltatraData.ConnectionState != CaltatraData.ConnectionStates.Disconnected)
            {
                //Parse receiving data
                lock (thread_lock)
                {
                    // Data frames count only when their low ID byte equals PumpAddress, the
                    // destination byte is 0x00 or 0xFF, and the handshake has begun. Once 300
                    // frames are waiting to be parsed, further frames are dropped.
                    if (messages.Count < 300)
                        messages.Add(message);
                }
                // Counts as activity for the timer even when the cap dropped the frame.
                receivedData = true;
            }
        }

        /// <summary>
        /// Filled on HandleCAN's receive loop and drained by CheckDataAsync, with every access
        /// holding thread_lock.
        /// </summary>
        private List<PcanMessage> messages = new List<PcanMessage>();
        /// <summary>
        /// Every 10 ms, decodes all buffered frames in arrival order and empties the buffer,
        /// holding thread_lock throughout so the handler and Send wait meanwhile. Leftovers from a
        /// previous run are discarded at the start. After Stop cancels the token, the loop ends and
        /// leaves the state Disconnected.
        /// </summary>
        private async Task CheckDataAsync()
        {
            lock (thread_lock)
            {
                messages.Clear();
            }

            while (!cancellationTokenSource.IsCancellationRequested)
            {
                lock (thread_lock)
                {
                    if (messages.Count > 0)
                    {
                        foreach (var message in messages)
                        {
                            ParseData(message);
                        }
                        messages.Clear();
                    }
                }

                await CaltatraHelper.Delay(TimeSpan.FromMilliseconds(10), cancellationTokenSource.Token);
            }

            CaltatraData.ConnectionState = CaltatraData.ConnectionStates.Disconnected;
        }

        /// <summary>
        /// The 0xFF frame carries the next handshake step chosen in Send, and 0x80 carries the
        /// current control bits. Both go into HandleCAN's send queue.
        /// </summary>
        private void PingUnit()
        {
            //Unit discovery
            Send(0xFF);
            //Global Data Request
            Send(0x80);
        }

        /// <summary>
        /// Puts priority byte 0x18 on top, PumpAddress in bits 16–23 and the CMI in bits 8–15.
        /// Example: PumpAddress 0x21 with CMI 0x80 gives 0x18000000 + 0x210000 + 0x8000 =
        /// 0x18218000.
        /// </summary>
        private uint GetCanId(byte cmi)
        {
            return (uint)(0x18000000 + (PumpAddress << 16)) + ((uint)cmi << 8);
        }

        /// <summary>
        /// Reads bits 8–15, so 0x18218000 gives 0x80.
        /// </summary>
        private int GetCmiFromID(uint id)
        {
            return (int)(id & 0xFF00) >> 8;
        }

        /// <summary>
        /// Decodes one data frame by its CMI into CaltatraData and ignores any CMI not listed.
        /// Multi-byte fields are little-endian through ToInt, and many carry an offset. Any
        /// exception during decoding is swallowed and the rest of the frame is skipped, while
        /// fields assigned before the exception keep their new values.
        /// </summary>
        public void ParseData(PcanMessage message)
        {
            if (message == null) return;
            var cmi = GetCmiFromID(message.ID);
            var data = message.Data;

            try
            {
                switch (cmi)
                {
                    case 0x01:
                        CaltatraData.EngineRPM = ToInt(data, 0, 1);
                        // Example: a raw pressure of 5600 gives 600, and a raw rate of 125 gives
                        // 12.5.
                        CaltatraData.DischargePressure = ToFloat(data, 2, 3) - 5000;
                        CaltatraData.DischargeRate = ToFloat(data, 4, 5) / 10;
                        CaltatraData.DischargeTotal = ToInt(data, 6, 7);
                        break;
                    case 0x02:
                        // Brake feedback is decoded first because it overrides the gear: with byte
                        // 6 bit 5 set, the gear reads -2 whatever byte 0 holds.
                        CaltatraData.TransmissionBrakeFeedback = CheckBit(data, 6, 5);
                        if (CaltatraData.TransmissionBrakeFeedback)
                            CaltatraData.TransmissionGearFeedback = -2;
                        else
                            CaltatraData.TransmissionGearFeedback = data[0];
                        CaltatraData.TransmissionTemperature = ToInt(data, 1, 2) - 100;
                        // Example: raw 1500 gives (1500 − 1250) / 10 = 25.
                        CaltatraData.TransmissionOilPressure = (ToFloat(data, 3, 4) - 1250) / 10;
                        CaltatraData.PumpAlarmShutdown = CheckBit(data, 5, 0);
                        CaltatraData.TransmissionAlarmShutdown = CheckBit(data, 5, 1);
                        CaltatraData.EngineAlarmShutdown = CheckBit(data, 5, 2);
                        CaltatraData.PumpAlarmIdle = CheckBit(data, 5, 3);
                        CaltatraData.TransmissionAlarmIdle = CheckBit(data, 5, 4);
                        CaltatraData.EngineAlarmIdle = CheckBit(data, 5, 5);
                        CaltatraData.OverpressureActive = CheckBit(data, 5, 6);
                        CaltatraData.InstantNeutralFeedback = CheckBit(data, 6, 1);
                        CaltatraData.TransmissionShutdownFeedback = CheckBit(data, 6, 2);
                        CaltatraData.EStopFeedback = CheckBit(data, 6, 3);
                        CaltatraData.TransmissionFilterWarning = CheckBit(data, 6, 4);
                        CaltatraData.TransmissionLockup = CheckBit(data, 6, 6);
                        CaltatraData.RunFeedback = CheckBit(data, 6, 7);

                        // Keeps the low 7 bits, so 200 gives 72 and 100 stays 100.
                        if (data[7] > 127)
                            CaltatraData.EngineThrottle = data[7] - 128;
                        else
                            CaltatraData.EngineThrottle = data[7];
                        break;
                    case 0x03:
                        CaltatraData.Power = ToInt(data, 0, 1) - 100;
                        CaltatraData.EngineTemperature = ToInt(data, 2, 3) - 100;
                        CaltatraData.EngineOilPressure = (ToFloat(data, 4, 5) - 750) / 10;
                        break;
                    case 0x04:
                        CaltatraData.PumpTemperature = ToInt(data, 0, 1) - 100;
                        CaltatraData.PumpOilPressure = (ToFloat(data, 2, 3) - 750) / 10;
                        // Byte 4 is in tenths of a volt, and readings under 10 V are taken as
                        // having wrapped past the byte's 25.5 V ceiling. So raw 20 gives 2.0 and
                        // then 27.5 V, while raw 240 gives 24.0 V.
                        var battery = data[4] / 10.0f;
                        if (battery < 10) battery += 25.5f;
                        CaltatraData.BatteryVoltage = battery;
                        CaltatraData.FanSpeed = data[5];
                        CaltatraData.SuctionPressure = (ToFloat(data, 6, 7) - 1000) / 10;
                        break;
                    case 0x05:
                        // These are three-byte counts in tenths of an hour, so raw 123456 gives
                        // 12345.6.
                        CaltatraData.EngineWorkhours = ToFloat(data, 0, 2) / 10;
                        CaltatraData.PumpFEWorkhours = ToFloat(data, 3, 5) / 10;
                        CaltatraData.ChargePressure = ToFloat(data, 6, 7) - 75;
                        break;
                    case 0x06:
                        // Each fault frame fills two slots, each with a 3-byte SPN and a 1-byte
                        // FMI. CMIs 0x06 and 0x07 fill engine slots 0–3, and 0x08 and 0x09 fill
                        // the transmission slots.
                        CaltatraData.EngineSPN[0] = ToInt(data, 0, 2);
                        CaltatraData.EngineFMI[0] = data[3];
                        CaltatraData.EngineSPN[1] = ToInt(data, 4, 6);
                        CaltatraData.EngineFMI[1] = data[7];
                        break;
                    case 0x07:
                        CaltatraData.EngineSPN[2] = ToInt(data, 0, 2);
                        CaltatraData.EngineFMI[2] = data[3];
                        CaltatraData.EngineSPN[3] = ToInt(data, 4, 6);
                        CaltatraData.EngineFMI[3] = data[7];
                        break;
                    case 0x08:
                        CaltatraData.TransmissionSPN[0] = ToInt(data, 0, 2);
                        CaltatraData.TransmissionFMI[0] = data[3];
                        CaltatraData.TransmissionSPN[1] = ToInt(data, 4, 6);
                        CaltatraData.TransmissionFMI[1] = data[7];
                        break;
                    case 0x09:
                        CaltatraData.TransmissionSPN[2] = ToInt(data, 0, 2);
                        CaltatraData.TransmissionFMI[2] = data[3];
                        CaltatraData.TransmissionSPN[3] = ToInt(data, 4, 6);
                        CaltatraData.TransmissionFMI[3] = data[7];
                        break;
                    case 0x0A:
                        CaltatraData.DischargePressure2 = ToFloat(data, 0, 1) - 5000;
                        CaltatraData.EngineOilTemperature = ToInt(data, 2, 3) - 100;
                        break;
                    case 0x0B:
                        CaltatraData.TransmissionWorkhours = ToFloat(data, 0, 2) / 10;
                        CaltatraData.PumpPEWorkhours = ToFloat(data, 3, 5) / 10;
                        CaltatraData.Errors = data[7];
                        break;
                    case 0x0F:
                        CaltatraData.FuelLevel = data[0] - 25;
                        break;
                    case 0x14:
                        // Keeps the whole payload so Send(0x14) can echo bytes 3–7 back.
                        CaltatraData.CMI0x14 = data;
                        break;
                    case 0x17:
                        // Keeps the payload for its byte 5, which Send(0x17) returns alongside the
                        // setpoint.
                        CaltatraData.CMI0x17 = data;
                        CaltatraData.OverpressureSetpoint = ToInt(data, 6, 7);
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// Bit 0 is the least significant, so 0x20 has bit 5 set.
        /// </summary>
        private bool CheckBit(DataBytes data, int byteIndex, int bitIndex)
        {
            return (data[byteIndex] & (1 << bitIndex)) != 0;
        }

        /// <summary>
        /// Returns the same integer value as a float, so later division keeps the fraction.
        /// </summary>
        private float ToFloat(DataBytes data, int startIndex, int endIndex)
        {
            return ToInt(data, startIndex, endIndex);
        }

        /// <summary>
        /// Combines bytes startIndex..endIndex little-endian, first byte lowest: bytes 0x10, 0x27
        /// give 0x2710 = 10000. The ranges used here span at most three bytes.
        /// </summary>
        private int ToInt(DataBytes data, int startIndex, int endIndex)
        {
            var value = 0;
            var index = 0;
            var length = endIndex - startIndex + 1;
            for (int i = startIndex; i < (startIndex + length); i++)
            {
                value += data[i] << index; //Byte * Pow(256, index)
                index += 8;
            }
            return value;
        }

        /// <summary>
        /// Send request
        /// </summary>
        public void Send(byte cmi, bool disconnect = false)
        {
            // Every request is an 8-byte extended frame addressed through GetCanId.
            var message = new PcanMessage(0, MessageType.Standard, 0, null, false)
            {
                ID = GetCanId(cmi),
                DLC = 8,
                MsgType = MessageType.Extended
            };

            // Filled under thread_lock so the fields it reads are not changed mid-frame by the
            // parsing loop; the 0xFF case may also update ConnectionState.
            lock (thread_lock)
            {
                byte bt = 0;
                switch (cmi)
                {
                    case 0x14:
                        // Bytes 0–2 are fixed at 0, 2, 0, and bytes 3–7 repeat the last received
                        // CMI 0x14 payload.
                        message.Data[0] = 0;
                        message.Data[1] = 2;
                        message.Data[2] = 0;
                        message.Data[3] = CaltatraData.CMI0x14[3];
                        message.Data[4] = CaltatraData.CMI0x14[4];
                        message.Data[5] = CaltatraData.CMI0x14[5];
                        message.Data[6] = CaltatraData.CMI0x14[6];
                        message.Data[7] = CaltatraData.CMI0x14[7];
                        break;
                    case 0x17:
                        for (int i = 0; i < 5; i++)
                        {
                            message.Data[i] = CaltatraData.PumpIdArray[i];
                        }
                        message.Data[5] = CaltatraData.CMI0x17[5];
                        // Puts the low byte first, matching how ParseData reads bytes 6–7: 4500
                        // (0x1194) gives 0x94 then 0x11.
                        message.Data[6] = (byte)CaltatraData.OverpressureSetpoint;
                        message.Data[7] = (byte)(CaltatraData.OverpressureSetpoint >> 8);
                        break;
                    case 0x80:
                        // Byte 2 packs bits 0–6, byte 3 uses bits 4–7 and byte 6 uses bit 0. Each
                        // byte starts from 0, so only the set flags appear.
                        message.Data[0] = CaltatraData.ThrottleControl;
                        message.Data[1] = CaltatraData.GearControl;
                        bt = 0;
                        SetBit(ref bt, 0, CaltatraData.BrakeControl);
                        SetBit(ref bt, 1, CaltatraData.InstantNeutralControl);
                        SetBit(ref bt, 2, CaltatraData.TransmissionShutdownControl);
                        SetBit(ref bt, 3, CaltatraData.RunControl);
                        SetBit(ref bt, 4, CaltatraData.EngineStart);
                        SetBit(ref bt, 5, CaltatraData.EStop);
                        SetBit(ref bt, 6, CaltatraData.ResetTotal);
                        message.Data[2] = bt;
                        bt = 0;
                        SetBit(ref bt, 4, CaltatraData.AcknowledgeAlarm);
                        SetBit(ref bt, 5, CaltatraData.ResetShutdown);
                        SetBit(ref bt, 6, CaltatraData.EngineStop);
                        SetBit(ref bt, 7, CaltatraData.NeutralControl);
                        message.Data[3] = bt;
                        bt = 0;
                        SetBit(ref bt, 0, CaltatraData.LockupInhibitControl);
                        message.Data[6] = bt;
                        break;
                    case 0xFF:
                        for (int i = 0; i < 5; i++)
                        {
                            message.Data[i] = CaltatraData.PumpIdArray[i];
                        }
                        // Byte 7 is the handshake step: 0 to release, 1 while Disconnected, 2
                        // while TakeControl and 3 otherwise. Sending 3 marks the pump Connected
                        // locally without waiting for the pump's echo.
                        if (disconnect)
                            message.Data[7] = 0;
                        else if (CaltatraData.ConnectionState == CaltatraData.ConnectionStates.Disconnected)
                            message.Data[7] = 1;
                        else if (CaltatraData.ConnectionState == CaltatraData.ConnectionStates.TakeControl)
                        {
                            message.Data[7] = 2;
                        }
                        else
                        {
                            message.Data[7] = 3;
                            CaltatraData.ConnectionState = CaltatraData.ConnectionStates.Connected;
                        }
                        break;
                }
            }
            // Queued outside the lock; HandleCAN writes it from its own loop.
            handleCAN.Write(message);
        }

        /// <summary>
        /// Sets or clears one bit and leaves the others as they are.
        /// </summary>
        private void SetBit(ref byte bt, int bitPosition, bool value)
        {
            if (value)
                bt = (byte)(bt | (byte)(1 << bitPosition));
            else
                bt = (byte)(bt & (byte)~(1 << bitPosition));
        }
    }
}
