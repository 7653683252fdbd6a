using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using EvtaTix.Ascent.Common.Logging;
using EvtaTix.Ascent.Device.Enums;
using EvtaTix.Ascent.Device.VWFA.Events;
using EvtaTix.Ascent.Device.VWFA.Interfaces;

namespace EvtaTix.Ascent.Device.VWFA
{
    /// <summary>
    /// Provides an Abstract base class for a Virtual Wireless Fixed Asset that implements:
    /// 
    /// (1) Common producer/consumer infrastructure for handling live data packets, and 
    /// (2) Requirements derived from the <see cref="IVWFA"/> interface.
    /// 
    /// Class hierarchy inheritance tree is shown below:
    /// 
    /// <see cref="IVWFA"/> - Defines the requirements for a "Virtual WFA" with a specific protocol.
    /// <see cref="VWFA"/>	- Common producer/consumer infrastructure for handling live data packets.
    /// </summary>
    /// <remarks>
    /// An overview of when common VWFA functions are called: For single sample (not sampling)
    /// samples, <see cref="Ping"/> is called.
    /// 
    /// For sampling, first, <see cref="StartSampling(bool)"/> is called.  This function configures
    /// the callDataPendingEvents variable.
    /// 
    /// Next, the internal <see cref="DoStartSampling"/> function is called. This function
    /// initializes common production/consumption mechanics, and calls virtual
    /// functions that can be overridden to specify how the device knows to send live
    /// data packets. Class <see cref="VWFA"/>'s implementation of these functions does nothing.
    /// </remarks>
    public abstract class VWFA : IVWFA, IDisposable
    {
        #region Instance data


        /// <summary>
        /// callDataPendingEvents parameter value passed to StartSampling thru bootstrap's StartSampleLoop function
        /// </summary>
        private bool _sampleLoopToCallDataPendingEvents = false;

        /// <summary>
        /// The interval (in ms) in between sample data packets to be transferred by the radio.
        /// </summary>
        private double _sampleIntervalMs = double.NaN;

        /// <summary>
        /// Next packet production time when VWFA producer thread is expected to produce
        /// another sample packet.
        /// </summary>
        private double _nextSampleTimeMs = double.NaN;

        /// <summary>
        /// Number of packets that has been placed in the packet queue up to now for the
        /// currently running sample loop.
        /// </summary>
        private uint _numSamplesEnqueued = 0;

        /// <summary>
        /// The number of packets that have been produced that are ready for processing
        /// (after pulling them out of the packet queue).  Reset for each sample loop.
        /// </summary>
        private int _numSamplesReady = 0;

        /// <summary>
        /// Number of live data packets that has been parsed since the last 
        /// call to start sampling.
        /// </summary>
        private int _numLiveDataPacketsParsed = 0;

        /// <summary>
        /// Multi producer/consumer queue for data packets being transmitted/received via the device.  
        /// </summary>
        private BlockingCollection<Tuple<byte, List<byte>>> _packetQueue = null;

        /// <summary>
        /// Any errors that occurred during the most recent sample loop
        /// </summary>
        private VWFAErrorId _sampleLoopError = VWFAErrorId.NoError;

        /// <summary>
        /// Timestamp of <see cref="_sampleLoopError"/> (Windows UTC ticks)
        /// </summary>
        private long _sampleLoopErrorUtcTicks = 0;

        /// <summary>
        /// Whether the producer thread or the parser encountered the error last
        /// </summary>
        private bool _sampleLoopErrorIsFromProducer = false;
        private bool _sampleLoopErrorIsFromParser = false;

        /// <summary>
        /// Whether <see cref="_sampleLoopError"/> has been reset to NoError
        /// after being set to another thing
        /// </summary>
        private bool _sampleLoopInputsResetByError = false;

        /// <summary>
        /// Signal to the producer thread of the VWFA to terminate the producer loop
        /// and halt production.
        /// </summary>
        private CancellationTokenSource _packetProducerCancelTokenSource = null;

        /// <summary>
        /// The new task that runs the VWFA producer task. 
        /// </summary>
        private Task _packetProducerTask = null;

        /// <summary>
        /// Whether the packet consumer should reinitiate the sample loop due to
        /// an error at the consumer level and not the producer.
        /// </summary>
        private bool _packetProducerResetRequested = false;

        /// <summary>
        /// Object on which the routines that start and stop the producer and consumer lock,
        /// so that they won't conflict with each other.
        /// </summary>
        private readonly object _packetProducerConsumerLock = new object();

        /// <summary>
        /// Signal to consume data packets that are produced. 
        /// </summary>
        private CancellationTokenSource _packetConsumerCancelTokenSource = null;

        /// <summary>
        /// The new task that runs the VWFA data packet consumer task.  
        /// </summary>
        private Task _packetConsumerTask = null;


        #endregion /Instance data

        #region Abstract methods

        /// <summary>
        /// Function for the Producer to call a producer specific routine that will both (1)
        /// tell the VWFA to send a packet (via any mechanism configured, including possibly through session ID,
        /// subscription, etc.) and (2) read the packet. 
        /// </summary>
        /// <remarks>
        /// Upon the call of this function the channel being used will have previously
        /// sent a message to the device instructing it to send data packets. 
        /// This function waits for the next data packets to come in the channel.
        /// </remarks>
        /// <param name="cancel">Signals that production should stop.</param>
        /// <param name="flagsAndPackets">
        /// The returned packets, each with its flags byte. The packets are placed into the packet queue
        /// (i.e. NOT copied) by the producer loop.
        /// </param>
        /// <returns>VWFA error ID reflecting the success of producing the packets.</returns>
        protected abstract VWFAErrorId ProduceDataPackets(CancellationTokenSource cancel,
        out List<Tuple<byte, List<byte>>> flagsAndPackets);


        /// <summary>
        /// Processes a live data packet from VWFA device. This routine is internally
        /// called by ProcessLiveDataPacket()
        /// </summary>
        /// <param name="flags"></param>
        /// <param name="oldClocks"></param>
        /// <param name="newClocks"></param>
        /// <param name="dataPacket"></param>
        protected abstract VWFAErrorId ParseDataPacket(
            byte flags, byte oldClocks, byte newClocks, List<byte> dataPacket);

        #endregion /Abstract methods

        #region Instance properties & methods

        /// <summary>
        /// Get the protocol-specific part of the VWFA object from the bootstrap object passed as a 
        /// constructor parameter
        /// </summary>
        protected IVWFABootstrap Bootstrap { get; private set; }

        /// <summary>
        /// VWFA specific implementation of IVWFA
        /// 
        /// Defines an event triggered when <see cref="StartSampling"/> is invoked, and an error occurs.
        /// This error event is redirected to user in order to notify about the error regarding live data 
        /// start especially.
        /// </summary>
        public event EventHandler<DeviceErrorVWFAEventArgs> SampleLoopErrorEvent;


        /// <summary>
        /// Implementation of <see cref="IVWFA"/>.
        /// 
        /// Indicates whether the bootstrap has been successfully connected.
        /// </summary>
        public bool IsConnected { get; protected set; } = false;


        /// <summary>
        /// Implementation of <see cref="IVWFA"/>.
        /// 
        /// Indicates the Com Port identified to contain a running EvtaTix for this connection.
        /// </summary>
        public int ComPort { get { return Bootstrap.ComPort; } }


        /// <summary>
        /// Implementation of <see cref="IVWFA"/>.
        /// 
        /// Indicates the Com Protocol Identified to use to communicate with the EvtaTix.
        /// </summary>
        public int ComProtocolInUse { get { return Bootstrap.ComProtocolInUse; } }



        /// <summary>
        /// Initializes a new instance of the <see cref="VWFA"/> class.
        /// </summary>
        protected VWFA(IVWFABootstrap bootstrap)
        {
            // Every connection member (ComPort, ComProtocolInUse, Ping, Disconnect) reads through
            // this bootstrap, so it must be non-null for the object to be usable.
            this.Bootstrap = bootstrap;
        }

        /// <summary>
        /// Implementation of IDisposable
        /// </summary>
        public void Dispose()
        {
            // Managed cleanup only; this class declares no finalizer, so SuppressFinalize only
            // affects derived types that add one.
            Dispose(true);
            // This object will be cleaned up by the Dispose method.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The producer is stopped before the consumer and before the queue is disposed, so no
            // Add or Take reaches a disposed queue.
            if (disposing)
            {
                // Free any other managed objects here. 
                StopPacketProducer();
                StopPacketConsumer();

                if (_packetQueue != null)
                {
                    // Disposed only after both tasks have been stopped above.
                    _packetQueue.Dispose();
                    _packetQueue = null;
                }
                // The Stop methods already dispose and null these sources in their finally blocks,
                // so each source is disposed at most once.
                if (_packetConsumerCancelTokenSource != null)
                {
                    _packetConsumerCancelTokenSource.Dispose();
                    _packetConsumerCancelTokenSource = null;
                }
                if (_packetProducerCancelTokenSource != null)
                {
                    _packetProducerCancelTokenSource.Dispose();
                    _packetProducerCancelTokenSource = null;
                }

            }
        }

        /// <summary>
        /// Implementation of <see cref="IVWFA"/>.
        /// 
        /// Connects to the best port.
        /// </summary>
        public VWFAErrorId Connect() { return Connect(CancellationToken.None); }

        /// <summary>
        /// Implementation of <see cref="IVWFA"/>.
        /// 
        /// Disconnects from the bootstrap and releases the ports used for the connection.
        /// </summary>
        /// <param name="gracefully">
        /// If true, call PrepareToDisconnect gracefully to do an orderly shutdown; otherwise, call PrepareToDisconnect ungracefully
        /// to do a quick shutdown.
        /// </param>
        public void Disconnect(bool gracefully)
        {
            // Tasks and the device loop are stopped before the bootstrap link closes, so the
            // producer is not left reading a closed channel.
            PrepareToDisconnect(gracefully);
            Bootstrap.Disconnect();
            IsConnected = false;
        }

        /// <summary>
        /// Implementation of <see cref="IVWFA"/>.
        /// 
        /// Connects to the best port.
        /// </summary>
        public virtual VWFAErrorId Connect(CancellationToken cancelToken)
        {
            // The base version only marks the object connected and does not contact the bootstrap;
            // derived types decide what connecting really means.
            IsConnected = true;
            return VWFAErrorId.NoError;
        }

        /// <summary>
        /// Implementation of <see cref="IVWFA"/>.
        /// 
        /// Issues a Ping to the WFA through the bootstrap.
        /// </summary>
        public virtual VWFAErrorId Ping(CancellationToken cancelToken)
        {
            return Bootstrap.Ping(cancelToken);
        }

        /// <summary>
        /// Prepare to disconnect - Called just prior to disconnecting.  Stops any active
        /// producer or consumer threads.
        /// </summary>
        /// <param name="gracefully">
        /// If true, call PrepareToDisconnect gracefully to do an orderly shutdown; otherwise, call PrepareToDisconnect ungracefully
        /// to do a quick shutdown.
        /// </param>
        public virtual void PrepareToDisconnect(bool gracefully)
        {
            // A graceful stop goes through StopSampling, which also stops the device loop but does
            // nothing for a local loop or when not sampling. An ungraceful stop ends only the two
            // tasks and sends nothing to the device.
            if (gracefully) StopSampling();
            else 
            {
                StopPacketProducer();
                StopPacketConsumer();
            }
        }

        public virtual VWFAErrorId WriteNVRAM()
        {
            return VWFAErrorId.NoError;
        }

        /// <summary>
        /// Invokes the event SampleLoopErrorEvent.
        /// </summary>
        protected void RaiseSampleLoopError(VWFAErrorId errorId)
        {
            // The null-conditional invoke makes raising with no subscribers a no-op. Listeners run
            // on the raising thread.
            SampleLoopErrorEvent?.Invoke(this, new DeviceErrorVWFAEventArgs(0, errorId));  
        }




        /// <summary>
        /// The number of data packets produced so far 
        /// </summary>
        protected ulong NumPacketsProduced { get; set; } = 0;

        /// <summary>
        /// Whether the sample loop should run locally or call specific functions that restart
        /// the sample loop.
        /// 
        /// When true, some efficiency is gained as the sample loop does not need to be
        /// restarted in the event of a VWFA device error.
        /// </summary>
        protected bool SampleLoopIsLocal { get; set; } = false;


        /// <summary>
        /// The live data packet interval (in ms).
        /// 
        /// Used to compute the expected arrival time of each live data packet.
        /// </summary>
        protected double DataPacketIntervalMs { get; set; }


        /// <summary>
        /// Implementation of <see cref="IVWFA"/>.
        /// 
        /// Returns <see langword="true"/> if the VWFA samples are polled.
        /// Returns <see langword="false"/> if the VWFA samples are subscribed.
        /// </summary>
        public bool SamplesArePolled { get; protected set; } = true;

        /// <summary>
        /// Implementation of <see cref="IVWFA"/>.
        /// 
        /// The sampling frequency that is recommended by this protocol instance.
        /// </summary>
        public uint RecommendedSampleFreq { get; protected set; } = 0;

        /// <summary>
        /// Implementation of <see cref="IVWFA"/>.
        /// 
        /// Whether the sample loop is actively running
        /// </summary>
        public bool IsSampling { get; private set; } = false;

        /// <summary>
        /// Implementation of <see cref="IVWFA"/>.
        /// 
        /// Starts sampling individual data packets from the bootstrap until StopSampling is called, at
        /// the sample frequency most recently specified by calling SetRequestedSampleFreqPerSec on the protocol object
        /// </summary>
        public VWFAErrorId StartSampling(bool callDataPendingEvents)
        {
            // The public entry point always starts a non-local loop.
            return DoStartSampling(/*local:*/ false, callDataPendingEvents);
        }

        /// <summary>
        /// Used when sampling was started with callDataPendingEvents set, so packets are parsed on
        /// the caller's thread. Takes at most numPendingDataPackets, never blocks, and stops early
        /// when the queue is empty or sampling has stopped; zero or a negative count does nothing.
        /// </summary>
        public void ProcessPendingDataPackets(int numPendingDataPackets)
        {
            while (IsSampling && numPendingDataPackets > 0)
            {
                Tuple<byte, List<byte>> packet;
                if (!_packetQueue.TryTake(out packet)) break;
                numPendingDataPackets--;
                ProcessLiveDataPacket(packet.Item1, packet.Item2);
            }
        }


        /// <summary>
        /// Implementation of <see cref="IVWFA"/>.
        /// 
        /// Stops a sample loop started by StartSampling
        /// </summary>
        public void StopSampling()
        {
            // A local loop is never stopped through this public path.
            if (!IsSampling || SampleLoopIsLocal) return; // already stopped
            DoStopSampling();
        }


        #endregion /Instance properties & methods

        #region Sample loop

        /// <summary>
        /// Ensures that the sample loop parameters are valid
        /// 
        /// Called at the beginning of DoStartSampling(), before sampling actually starts
        /// </summary>
        /// <param name="local"></param>
        /// <param name="sampleFreqHz"></param>
        /// <returns></returns>
        protected virtual VWFAErrorId ValidateSampleLoopSetup(bool local, uint sampleFreqHz)
        {
            // The default accepts any setup; derived types reject unsupported combinations here.
            return VWFAErrorId.NoError;
        }

        /// <summary>
        /// Executed to send the correct sample loop initiating packet to the device.
        /// </summary>
        /// <param name="restart"></param>
        /// <returns></returns>
        protected virtual VWFAErrorId StartSampleLoopOnDevice(bool restart)
        {
            // restart is true only when the producer re-initiates the loop after an error, and
            // false for the first start.
            return VWFAErrorId.NoError;
        }

        /// <summary>
        /// Executed to send the correct sample loop stopping packet to the device.
        /// </summary>
        /// <returns></returns>
        protected virtual VWFAErrorId StopSampleLoopOnDevice()
        {
            // Called from both the stop path and the producer's error recovery, so it may run
            // while the device loop is already stopped.
            return VWFAErrorId.NoError;
        }


        /// <summary>
        /// Handles startup of the individual packet producer thread, which produces data
        /// packets, then removes from the packet queue and calls ProcessDataPacket directly.
        /// </summary>
        /// <param name="local">Whether the sample loop runs locally</param>
        /// <param name="callDataPendingEvents">Whether the caller consumes the packets via ProcessPendingDataPackets</param>
        /// <returns>VWFA error ID reflecting the success of starting the loop on the device</returns>
        protected VWFAErrorId DoStartSampling(bool local, bool callDataPendingEvents)
        {
            // A loop that is still running is stopped first, so its tasks release the queue.
            if (IsSampling) DoStopSampling();

            // Reset production/consumption of legacy data packets
            _numSamplesEnqueued = 0; // no samples in the queue yet, though
            // Counters restart for each loop; ProcessLiveDataPacket derives packet timing from
            // this parse count.
            _numLiveDataPacketsParsed = 0;
            // The first sample is expected one sample interval after the loop starts. While
            // _sampleIntervalMs is NaN, every timing comparison against it is false.
            _nextSampleTimeMs = _sampleIntervalMs;
            _numSamplesReady = 0;

            SampleLoopIsLocal = local;
            _sampleLoopToCallDataPendingEvents = callDataPendingEvents;

            // Reset sample loop error checking
            _sampleLoopError = VWFAErrorId.NoError;
            // Both source flags are cleared, so the first error of the new loop is reported even
            // if the previous loop ended in error.
            _sampleLoopErrorIsFromParser = false;
            _sampleLoopErrorIsFromProducer = false;

            {

                // The device loop is started before IsSampling, the queue and the tasks are set
                // up, so a failure here leaves no tasks running. This failure is raised
                // synchronously on the caller's thread.
                var error = StartSampleLoopOnDevice(restart: false);
                if (error != VWFAErrorId.NoError)
                {
                    RaiseSampleLoopError(error);
                    return error;
                }
            }

            // Must be true before the consumer starts, since PacketConsumerLoop exits at once when
            // IsSampling is false.
            IsSampling = true;
            _packetQueue?.Dispose();
            _packetQueue = new BlockingCollection<Tuple<byte, List<byte>>>();

            // _sampleLoopToCallDataPendingEvents is what is configured by the calling method/function
            // of StartSampling().  This function controls whether we want to call TryTake function
            // within this object...or whether we want to call it outside and call the ProcessPendingDataPackets member function.

            if (!_sampleLoopToCallDataPendingEvents && _packetConsumerTask == null)
            {
                // DoStopSampling above has stopped any consumer of an earlier loop; the null
                // check keeps StartPacketConsumer from throwing if that stop was cut short.
                StartPacketConsumer();
            }

            // Started last so that the queue and any consumer exist before the first packet is
            // added.
            StartPacketProducer();

            return VWFAErrorId.NoError;
        }



        /// <summary>
        /// Task that continously loops while querying the WFA for data packets.
        /// </summary>
        protected void StartPacketProducer()
        {
            // Shares one lock with the stop routines, so start and stop of either task never
            // interleave.
            lock(_packetProducerConsumerLock)
            {
                // Drops any restart request left over from the previous loop.
                _packetProducerResetRequested = false;

                NumPacketsProduced = 0;
                _packetProducerCancelTokenSource = new CancellationTokenSource();
                // The stored task is the OnlyOnFaulted continuation, not the loop itself. When the
                // loop ends without faulting, the continuation is cancelled and Wait throws an
                // AggregateException holding a TaskCanceledException. That is why the stop routine
                // accepts OperationCanceledException.
                _packetProducerTask = Task.Factory.StartNew(
                    () => { PacketProducerLoop(); },
                    _packetProducerCancelTokenSource.Token,
                    TaskCreationOptions.LongRunning,
                    TaskScheduler.Default)
                    .ContinueWith(task =>
                        {
                            // task.Exception is an AggregateException wrapping whatever the loop
                            // threw; it is logged and the fault is not rethrown.
                            if (task.Exception != null)
                            {
                                LogManager.Error(task.Exception);
                            }
                        },
                        TaskContinuationOptions.OnlyOnFaulted);
            }
        }

        /// <summary>
        /// Shuts down the packet producer task by signalling the producer loop to stop and then
        /// waiting a period of time for it to finish.
        /// </summary>
        protected void StopPacketProducer()
        {
            lock (_packetProducerConsumerLock)
            {
                if (_packetProducerTask != null)
                {
                    try
                    {
                        // The loop polls this source between production passes, and
                        // ProduceDataPackets receives it so a blocking read can return early.
                        _packetProducerCancelTokenSource.Cancel();

                        // Waits up to 10 s. On timeout, the InvalidOperationException passes
                        // through to the caller, but the finally block still clears both fields.
                        if (!_packetProducerTask.Wait(10000))
                        {
                            throw new InvalidOperationException("VWFA Packet producer task did not stop!");
                        }
                    }
                    catch (AggregateException ae)
                    {
                        // OperationCanceledException (including the cancelled continuation) is
                        // swallowed; any other inner exception is rethrown in a new
                        // AggregateException.
                        ae.Handle(x =>
                        {
                            if (x is OperationCanceledException)
                            {
                                return true;
                            }
                            return false;
                        });
                    }
                    finally
                    {
                        // Runs on every path, so afterwards both fields are null and the next
                        // StartPacketProducer builds fresh ones.
                        _packetProducerCancelTokenSource.Dispose();
                        _packetProducerCancelTokenSource = null;
                        _packetProducerTask.Dispose();
                        _packetProducerTask = null;
                    }
                }
            }
        } // end StopPacketProducer()

        /// <summary>
        /// Task that continously loops to read packets.
        /// </summary>
        private void StartPacketConsumer()
        {
            lock (_packetProducerConsumerLock)
            {
                // At most one consumer task exists; DoStartSampling checks for null before
                // calling.
                if (this._packetConsumerTask != null)
                {
                    throw new InvalidOperationException("Packet consumer already started");
                }

                _packetConsumerCancelTokenSource = new CancellationTokenSource();
                // As with the producer, the stored task is the OnlyOnFaulted continuation, so a
                // normal exit surfaces as a cancelled task.
                _packetConsumerTask = Task.Factory.StartNew(
                    () => { PacketConsumerLoop(); },
                    _packetConsumerCancelTokenSource.Token,
                    TaskCreationOptions.LongRunning,
                    TaskScheduler.Default)
                    .ContinueWith(task =>
                        {
                            if (task.Exception != null)
                            {
                                LogManager.Error(task.Exception);
                            }
                        },
                        TaskContinuationOptions.OnlyOnFaulted);
            }
        }


        /// <summary>
        /// Shuts down the packet consumer task by signaling its loop to stop and then waiting for a period of
        /// time for it to finish.
        /// </summary>
        protected void StopPacketConsumer()
        {
            lock (_packetProducerConsumerLock)
            {
                if (_packetConsumerTask != null)
                {
                    try
                    {
                        _packetConsumerCancelTokenSource.Cancel();

                        // Waits up to 10 s; Take wakes on the cancelled token, so the loop
                        // normally exits well within this.
                        bool completed = _packetConsumerTask.Wait(10000);
                        if (!completed)
                        {
                            throw new InvalidOperationException("VWFA Packet consumer task did not stop!");
                        }
                        // Returning inside try still runs the finally block below.
                        return;
                    }
                    catch (AggregateException ae)
                    {
                        ae.Handle(x =>
                        {
                            if (x is OperationCanceledException)
                            {
                                return true;
                            }
                            return false;
                        });
                    }
                    finally
                    {
                        _packetConsumerCancelTokenSource.Dispose();
                        _packetConsumerCancelTokenSource = null;
                        _packetConsumerTask.Dispose();
                        _packetConsumerTask = null;
                    }
                }
            }
        } // end StopPacketConsumer()


        /// <summary>
        /// Handles shutdown of the sample loop: stops the packet producer, the sample loop
        /// on the device, and then the packet consumer.
        /// </summary>
        private void DoStopSampling()
        {
            if (!IsSampling)
                return;

            IsSampling = false;

            // The producer is stopped first, so its own restart path cannot call
            // StartSampleLoopOnDevice after the device stop below. The consumer is stopped last.
            StopPacketProducer();
            StopSampleLoopOnDevice();
            StopPacketConsumer();
        }

        /// <summary>
        /// Method to remove all packets currently in _packetQueue.
        /// 
        /// This function should not be called outside of <see cref="StartPacketProducer"/> or <see cref="StopPacketProducer"/>
        /// when the thread those functions are working on is known to be inactive.
        /// </summary>
        protected void EmptyLiveDataPacketQueue()
        {
            // Null before the first loop starts and after Dispose.
            if (_packetQueue == null)
            {
                return;
            }

            // TryTake never blocks and returns false once the queue is empty, so this drains what
            // is there and returns.
            Tuple<byte, List<byte>> flagsAndPacket;
            while (_packetQueue.TryTake(out flagsAndPacket)) ;
        }

        /// <summary>
        /// Handler called to consume a packet produced by the PacketProducerLoop() function.
        /// </summary>
        /// <param name="flags">Flags byte of the packet.</param>
        /// <param name="dataPacket">Data packet to parse.</param>
        protected VWFAErrorId ProcessLiveDataPacket(byte flags, List<byte> dataPacket)
        {
            // Incremented before the timing calculation, so the first packet counts as 1.
            _numLiveDataPacketsParsed++;

            // For subscribed samples in a sample loop that is not local, calculate how many
            // sample clocks the just-arrived packet is late, based on the expected arrival time
            // of the packet, and whether the packet carries new clocks.
            byte lateSampleClocks = 0;  // early clocks (quick packet) or late clocks (slow/delayed packet)
            byte newClocks = 0;

            // Timing correction applies only to subscribed samples in a non-local loop. In other
            // cases both clock counts stay 0.
            if (!SamplesArePolled && !SampleLoopIsLocal)
            {
                // Update the produced packet's oldClocks to newClocks mapping based on the Late
                // sample calculations
                double currentDataPacketTimeMs = DataPacketIntervalMs * _numLiveDataPacketsParsed;
                // Example: packet interval 252 ms, sample interval 250 ms, next sample 250 ms. The
                // third packet is at 756 ms, which passes 250, 500 and 750 but not 1000, so
                // lateSampleClocks is 3. The byte.MaxValue test caps the count at 255 instead of
                // wrapping.
                while (lateSampleClocks < byte.MaxValue &&
                    currentDataPacketTimeMs > (_nextSampleTimeMs + (lateSampleClocks * _sampleIntervalMs)))
                {
                    lateSampleClocks++;
                }

                // If the just-arrived packet's time has reached the next sample time, the rest
                // of this packet is for NEW clocks (i.e. starting at newClocks = 1)
                if (currentDataPacketTimeMs >= _nextSampleTimeMs)
                {
                    // Equality also counts, so a packet exactly on the next sample time gets
                    // newClocks 1 with lateSampleClocks 0.
                    newClocks = 1;
                }
            }

            // This parses the data packet that has already been correctly
            // downsampled or samples extended to the correct/expected sample rate.
            VWFAErrorId error = ParseDataPacket(
                flags, lateSampleClocks, newClocks,
                dataPacket);

            // Parser-side report. forceRaisingError is set on the first packet, so a clean first
            // parse notifies listeners once per loop.
            SetSampleLoopError(error, false, _numLiveDataPacketsParsed <= 1);
            
            // MeasurementError is reported but does not restart the loop; any other error does.
            if (error == VWFAErrorId.NoError || error == VWFAErrorId.MeasurementError)
            {
                // It is important to Yield() on every packet so that
                // the loop thread in the bootstrap receives them.
                Thread.Yield();

                return error;
            }

            // Request restart of the producer loop
            _packetProducerResetRequested = true;

            // Let the producer loop perform the restart of the sample loop before returning.
            // 5 seconds should be way more than enough time for the producer thread to do so,
            // and we bail out sooner than 5 seconds anyway.
            long start = DateTime.UtcNow.Ticks;
            // The consumer waits here until the producer clears the flag, sampling ends, or 5 s
            // pass. The integer division means 4.9 s still counts as 4.
            while (_packetProducerResetRequested && IsSampling && ((DateTime.UtcNow.Ticks - start) / TimeSpan.TicksPerSecond) < 5)
            {
                // *Always* yield...so that the producer loop would have a chance
                // to perform the restart
                Thread.Yield();
            }

            return error;
        }

        

        /// <summary>
        /// Task for regularly, programmatically polling the VWFA and marshalling the VWFA packets in a different thread.
        /// </summary>
        private void PacketProducerLoop()
        {
            // Ensure highest priority possible for threads
            Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.RealTime;
            // The priority class set just above applies to the whole process, not only this
            // thread, and remains after the loop exits.
            Thread.CurrentThread.Priority = System.Threading.ThreadPriority.Highest;
            // Thread names can be set only once per thread; this LongRunning task gets a dedicated
            // thread.
            Thread.CurrentThread.Name = "EvtaTix Packet Producer";

            try
            {
                // The field is read on every pass.
                while (!_packetProducerCancelTokenSource.IsCancellationRequested)
                {
                    // Restart the sample loop on the device if the consumer requested it.
                    if (_packetProducerResetRequested)
                    {
                        // The restart order is: stop the device, drop packets from the failed run,
                        // start again, then clear the flag. The flag is cleared last so the
                        // waiting consumer resumes only after the restart.
                        StopSampleLoopOnDevice();
                        EmptyLiveDataPacketQueue();

                        StartSampleLoopOnDevice(restart: true);
                        _packetProducerResetRequested = false;
                    }

                    // Produce the next packets.
                    List<Tuple<byte, List<byte>>> flagsAndPackets;
                    var error = ProduceDataPackets(_packetProducerCancelTokenSource, out flagsAndPackets);
                    switch (error)
                    {
                        case VWFAErrorId.NoError:
                        // Cancellation counts as success here; the loop condition then ends the
                        // loop.
                        case VWFAErrorId.OperationCancelled:
                        {
                            break; // switch default
                        }
                        default:
                        {
                            // One restart and one retry per failed pass. If the stop or the start
                            // fails, the original error and the packets from the first call are
                            // kept.
                            if (StopSampleLoopOnDevice() == VWFAErrorId.NoError)
                            {
                                if (StartSampleLoopOnDevice(restart: true) == VWFAErrorId.NoError)
                                {
                                    // Retry the production step after restarting the sample loop.
                                    error = ProduceDataPackets(_packetProducerCancelTokenSource, out flagsAndPackets);
                                    switch (error)
                                    {
                                        case VWFAErrorId.NoError:
                                        case VWFAErrorId.OperationCancelled:
                                        {
                                            break;
                                        }
                                        default:
                                        {
                                            // The sample loop has been successfully restarted, but we still have
                                            // errors producing packets.  Stop the sample loop on the device.
                                            StopSampleLoopOnDevice();
                                            break;
                                        }
                                    }
                                }
                            }
                            break;
                        }                        
                    }

                    // You know we're going to stop sampling so, don't bother marshalling
                    // an error event across to the client's thread.
                    if (error != VWFAErrorId.OperationCancelled)
                    {
                        // Producer-side report; NoError here clears an earlier producer error.
                        SetSampleLoopError(error, true, false);
                    }

                    // Enqueue the produced packets.
                    if (flagsAndPackets != null && flagsAndPackets.Count > 0)
                    {
                        foreach(Tuple<byte,List<byte>> flagsAndPacket in flagsAndPackets)
                        {
                            // NumPacketsProduced counts individual packets, not production passes.
                            _packetQueue.Add(flagsAndPacket);
                            NumPacketsProduced++;
                        }
                    }
                } // end while(!_packetProducerCancelTokenSource.IsCancellationRequested)
            }
            catch (OperationCanceledException)
            {
                // Just swallow it and let the task exit.
                return;
            }
        } // end PacketProducerLoop

        /// <summary>
        /// Task for handling packets received via this VWFA. 
        /// </summary>
        private void PacketConsumerLoop()
        {
            Thread.CurrentThread.Name = "EvtaTix Packet Consumer";
            try
            {
                // Take blocks until a packet arrives or the token is cancelled; cancellation
                // throws OperationCanceledException, which is caught below.
                while (IsSampling &&
                    !_packetConsumerCancelTokenSource.IsCancellationRequested)
                {
                    // Blocks until an item is available to be taken
                    // or the consumer is cancelled
                    var flagsAndDataPacket = _packetQueue.Take(_packetConsumerCancelTokenSource.Token);

                    // Only process the packet if we are still actively sampling.
                    if (IsSampling)
                    {
                        // IsSampling is checked again because it may change while Take is blocked.
                        ProcessLiveDataPacket(flagsAndDataPacket.Item1, flagsAndDataPacket.Item2);
                    }
                    
                } // end while(!_packetConsumerCancelTokenSource.IsCancellationRequested)
            }
            catch (OperationCanceledException)
            {
                // Just swallow it and let the task exit.
                return;
            }

        } // PacketConsumerLoop

        #endregion /Sample loop

        #region Helper Methods

        /// <summary>
        /// Sets whether to inform the end user that an error has occurred
        /// by raising the SampleLoopErrorEvent OR take it as
        ///  the result of an earlier error being fixed.
        ///  
        ///  Does nothing if there are no errors to report and no errors were
        ///  previously reported
        /// </summary>
        /// <param name="error"></param>
        /// <param name="isProducerError"></param>
        /// <param name="forceRaisingError"></param>
        private void SetSampleLoopError(VWFAErrorId error, bool isProducerError, bool forceRaisingError)
        {
            // The producer and the parser each track whether they own the current error, so one
            // source's success does not clear the other's flag.
            bool previouslyHadErrorForThisThread =
                (isProducerError && _sampleLoopErrorIsFromProducer) ||
                (!isProducerError && _sampleLoopErrorIsFromParser);

            if (error == VWFAErrorId.NoError)
            {
                // A NoError is raised only to clear an error this source reported, or when forced
                // on the first parsed packet.
                if (previouslyHadErrorForThisThread || forceRaisingError)
                {
                    // We *always* set _sampleLoopError *first* then
                    // notify the user of sampling error or no error
                    _sampleLoopError = VWFAErrorId.NoError;
                    // The event is raised on a thread-pool task, so listener code never runs on
                    // the producer or consumer thread. Raises from separate calls may arrive out
                    // of order.
                    if (isProducerError)
                    {
                        _sampleLoopErrorIsFromProducer = false;
                    }
                    else
                    {
                        _sampleLoopErrorIsFromParser = false;
                    }

                    // Notify the user that the error went away
                    Task.Factory.StartNew(() => { RaiseSampleLoopError(error); });
                }
            }
            else if (_sampleLoopError == VWFAErrorId.NoError
                || (isProducerError && _sampleLoopErrorIsFromParser))
            {
                // A new error is taken only when none is held, or when a producer error replaces a
                // parser error. A parser error never replaces a producer error, and repeats while
                // an error is held raise nothing.
                _sampleLoopError = error;
                if (isProducerError)
                {
                    _sampleLoopErrorIsFromProducer = true;
                    _sampleLoopErrorIsFromParser = false;
                }
                else
                {
                    _sampleLoopErrorIsFromParser = true;
                }
                // Windows UTC ticks, 100 ns units since 0001-01-01.
                _sampleLoopErrorUtcTicks = DateTime.UtcNow.Ticks;
                _sampleLoopInputsResetByError = false;

                // Notify the user of the error
                Task.Factory.StartNew(() => 
                {
                    RaiseSampleLoopError(error);                    
                });
            }
        }

        #endregion
    }
}
