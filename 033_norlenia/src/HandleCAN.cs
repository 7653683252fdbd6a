/*
 * Owns one PCAN channel and runs a single loop that both reads and writes it. Start opens the
 * channel and launches RunAsync, which every 10 ms hands each received frame to MessageReceived
 * subscribers and then flushes frames queued by Write. When a read or write leaves Status other
 * than OK, the loop waits 5 s and reopens the channel through Connect, while Stop cancels the loop
 * and closes the channel. While Connected, a 1 s timer queues a broadcast frame. Channel API calls
 * go through thread_lock and the send queue has its own lock, so other threads may call Write at
 * any time.
 */
using NLog;
using Peak.Can.Basic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace norlenia
{
    public class HandleCAN
    {
        private readonly static Logger logger = LogManager.GetCurrentClassLogger();
        private CancellationTokenSource cancellationTokenSource;

        public delegate void MessageReceivedEvent(PcanMessage message);
        public event MessageReceivedEvent MessageReceived;
        public PcanChannel PcanChannel { get; private set; }
        /// <summary>
        /// Set by every channel call here, and RunAsync reconnects whenever it is not OK.
        /// </summary>
        public PcanStatus Status { get; set; }
        private Bitrate bitrate = Bitrate.Pcan250;
        private volatile object thread_lock = new object();
        /// <summary>
        /// Started by Connect and stopped by Disconnect. Each tick queues PingAll only while
        /// Connected.
        /// </summary>
        private System.Timers.Timer pingTimer = new System.Timers.Timer(1000);

        public bool Connected { get; set; }
        public bool IsStarted { get { return _isStarted; } }

        public HandleCAN(PcanChannel pcanChannel = PcanChannel.Usb01, Bitrate bitrate = Bitrate.Pcan250)
        {
            PcanChannel = pcanChannel;
            this.bitrate = bitrate;
            pingTimer.Elapsed += new System.Timers.ElapsedEventHandler(PingTimer_Elapsed);
        }

        private void PingTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (Connected)
                PingAll();
        }

        /// <summary>
        /// Find availlable PCAN channel
        /// </summary>
        public static List<PcanChannelInformation> GetAvaillableChannels()
        {
            // Returns the attached channels the API reports. The list is empty when that call's
            // status is not OK, and after a DLL or other exception the error is logged and the
            // list built so far is returned.
            var availlableChannels = new List<PcanChannelInformation>();

            try
            {
                PcanChannelInformation[] channels;
                if (Api.GetAttachedChannels(out channels) == PcanStatus.OK)
                {
                    foreach (var channelInfo in channels)
                    {
                        if (channelInfo.ChannelCondition == ChannelCondition.Available)
                            availlableChannels.Add(channelInfo);
                    }
                    availlableChannels = channels.ToList();
                }
                return availlableChannels;
            }
            catch (DllNotFoundException ex)
            {
                logger.Error(ex, "GetAvaillableChannels error. DLL not found");
                return availlableChannels;
            }
            catch (Exception ex)
            {
                logger.Error(ex, "GetAvaillableChannels error");
                return availlableChannels;
            }
        }

        /// <summary>
        /// Reopens the channel when Status is not OK, then starts the ping timer when Status is OK.
        /// </summary>
        private bool Connect()
        {
            try
            {
                // Any non-OK status left by an earlier call triggers an uninitialize and a fresh
                // InitializeChannel under the channel lock.
                if (Status != PcanStatus.OK)
                {
                    lock (thread_lock)
                    {
                        Api.Uninitialize(PcanChannel);
                        InitializeChannel();
                    }
                }

                if (Status == PcanStatus.OK)
                    pingTimer.Start();

                return Status == PcanStatus.OK;
            }
            catch (Exception ex)
            {
                // Leaving Status non-OK makes the next attempt reopen the channel.
                Status = PcanStatus.UnknownError;
                logger.Error(ex, "HandleCAN Connect error");
                return false;
            }
        }

        /// <summary>
        /// Stops the ping timer first so no more broadcasts are queued, then clears Connected and
        /// closes the channel. The result says whether closing succeeded.
        /// </summary>
        private bool Disconnect()
        {
            try
            {
                pingTimer.Stop();
                lock (thread_lock)
                {
                    Connected = false;
                    Status = Api.Uninitialize(PcanChannel);
                }
                return Status == PcanStatus.OK;
            }
            catch (Exception ex)
            {
                Status = PcanStatus.UnknownError;
                logger.Error(ex, "HandleCAN Disconnect error");
                return false;
            }
        }

        private void PingAll()
        {
            // ID 0x18FFFF00 has 0xFF in both the destination byte and bits 8–15, the byte that
            // CaltatraPump and CaltatraSearchUnits treat as the ID-broadcast CMI.
            var pcanMessage = new PcanMessage(0, MessageType.Standard, 0, null, false)
            {
                ID = 0x18FFFF00,
                MsgType = MessageType.Extended,
                DLC = 8,
                Data = new DataBytes(0)
            };
            Write(pcanMessage);
        }

        private bool _isStarted = false;
        /// <summary>
        /// Opens the channel synchronously, recording any exception as UnknownError, then starts
        /// RunAsync in the background. A second call while started does nothing.
        /// </summary>
        public void Start()
        {
            if (!_isStarted)
            {
                _isStarted = true;

                lock (thread_lock)
                {
                    try
                    {
                        InitializeChannel();
                    }
                    catch (Exception ex)
                    {
                        Status = PcanStatus.UnknownError;
                        logger.Error(ex, "HandleCAN Start error");
                    }
                }

                cancellationTokenSource = new CancellationTokenSource();
                // The loop is given this particular source so it can later tell whether it is
                // still the current run.
                var cts = cancellationTokenSource;
                Task.Factory.StartNew(async () => await RunAsync(cts));
            }
        }

        /// <summary>
        /// Initializes the channel and sets its filters; the caller holds thread_lock.
        /// </summary>
        private void InitializeChannel()
        {
            Status = Api.Initialize(PcanChannel, bitrate);
            uint IO = 0;
            // Each call overwrites Status, so Connect sees the result of the last filter call. The
            // ranges let through standard ID 0x7FF and the extended range 0x18000000–0x18FFFFFF,
            // which holds the IDs CaltatraPump builds.
            Status = Api.SetValue(PcanChannel, PcanParameter.MessageFilter, IO);
            Status = Api.FilterMessages(PcanChannel, 0x7FF, 0x7FF, FilterMode.Standard);
            Status = Api.FilterMessages(PcanChannel, 0x18000000, 0x18FFFFFF, FilterMode.Extended);
        }

        public void Stop()
        {
            if (_isStarted)
            {
                _isStarted = false;

                // The token source is created in Start before the task is launched, so Stop always
                // finds it.
                cancellationTokenSource.Cancel();
                lock (thread_lock)
                {
                    // Closing under the lock keeps it from landing in the middle of a read or
                    // write.
                    Status = Api.Uninitialize(PcanChannel);
                }
            }
        }

        /// <summary>
        /// Runs the same loop on the caller's task without setting IsStarted; the returned task
        /// completes only when the loop ends.
        /// </summary>
        public async Task StartAsync()
        {
            cancellationTokenSource = new CancellationTokenSource();
            await RunAsync(cancellationTokenSource);
        }

        /// <summary>
        /// Each successful Connect begins a session. Within a session, every 10 ms it drains the
        /// receive queue, then sends queued frames in order, and it leaves when Status is not OK. A
        /// frame whose send fails stays at the head of the queue for the next pass. After a session
        /// ends it waits 5 s before reconnecting, and frames left queued by an earlier run are
        /// dropped at the start.
        /// </summary>
        private async Task RunAsync(CancellationTokenSource cancellationTokenSource)
        {
            messagesToSend.Clear();
            while (!cancellationTokenSource.IsCancellationRequested && Connect())
            {
                Connected = true;
                while (!cancellationTokenSource.IsCancellationRequested)
                {
                    await CaltatraHelper.Delay(TimeSpan.FromMilliseconds(10), cancellationTokenSource.Token);

                    while (Read(out var message) && !cancellationTokenSource.IsCancellationRequested)
                    {
                        try
                        {
                            // A throwing subscriber is logged, and the remaining frames are still
                            // delivered.
                            MessageReceived?.Invoke(message);
                        }
                        catch (Exception ex)
                        {
                            logger.Error(ex, "HandleCAN MessageReceived error");
                        }
                        if (Status != PcanStatus.OK)
                            break;
                    }

                    //Send messages
                    lock (messagesToSend)
                    {
                        while (messagesToSend.Count > 0 && !cancellationTokenSource.IsCancellationRequested)
                        {
                            if (!Send(messagesToSend[0]))
                                break;

                            messagesToSend.RemoveAt(0);
                        }
                    }

                    if (Status != PcanStatus.OK)
                        break;
                }
                await CaltatraHelper.Delay(TimeSpan.FromSeconds(5), cancellationTokenSource.Token);
            }
            // Only the run whose source is still current closes the channel, so an older loop that
            // ends after a new Start or StartAsync leaves the newer run's channel open.
            if (cancellationTokenSource == this.cancellationTokenSource)
                Disconnect();
        }

        /// <summary>
        /// An empty receive queue returns false but keeps Status OK, which ends the drain without a
        /// reconnect. Any other failure stores its status, and that makes RunAsync reconnect.
        /// </summary>
        private bool Read(out PcanMessage message)
        {
            message = new PcanMessage(0, MessageType.Standard, 0, null, false);
            var result = PcanStatus.UnknownError;
            try
            {
                lock (thread_lock)
                {
                    result = Api.Read(PcanChannel, ref message);
                }

                if (result == PcanStatus.OK)
                {
                    Status = PcanStatus.OK;
                    return true;
                }
                else if (result == PcanStatus.ReceiveQueueEmpty)
                {
                    Status = PcanStatus.OK;
                    return false;
                }
                else
                {
                    Status = result;
                    return false;
                }
            }
            catch (Exception ex)
            {
                Status = PcanStatus.UnknownError;
                logger.Error(ex, "HandleCAN Read error");
                return false;
            }
        }

        /// <summary>
        /// Writes one frame at once under the channel lock. A false result leaves the frame queued
        /// in RunAsync.
        /// </summary>
        private bool Send(PcanMessage message)
        {
            try
            {
                lock (thread_lock)
                {
                    Status = Api.Write(PcanChannel, message);
                }
                return Status == PcanStatus.OK;
            }
            catch (Exception ex)
            {
                Status = PcanStatus.UnknownError;
                logger.Error(ex, "HandleCAN Send error");
                return false;
            }
        }

        private List<PcanMessage> messagesToSend = new List<PcanMessage>();
        /// <summary>
        /// Callable from any thread. Frames beyond 100 waiting are dropped without notice, and
        /// queued frames go out on the next loop pass.
        /// </summary>
        public void Write(PcanMessage message)
        {
            lock (messagesToSend)
            {
                if (messagesToSend.Count < 100)
                    messagesToSend.Add(message);
            }
        }
    }
}
