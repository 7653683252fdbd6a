/*
 * Turns packets from a Zephyr heart-rate device into heart-rate, battery and ECG events for the
 * VWFA sampling framework. The base class drives the loop: it starts sampling, repeatedly asks
 * ProduceDataPackets for raw packets, passes each one to ParseDataPacket and finally stops
 * sampling. The bootstrap object does the actual I/O, and the sync flag decides whether the next
 * read is a resynchronising handshake or a plain packet read. Battery readings are smoothed and
 * republished only periodically, and runs of consecutive zero heart rates are reported as
 * measurement errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EvtaTix.Ascent.Device.Enums;
using EvtaTix.Properties;

namespace EvtaTix.Ascent.Device.VWFA.Zephyr
{
    public class GeneralData : EventArgs
    {
        public short HeartRate { get; set; }
        public byte  BatteryPercent { get; set; }
    }

    public class EcgData : EventArgs
    {
        public IList<short> EcgPoints { get; set; }
    }

    public class VWFAZephyrEvtaTix : VWFA
    {
        private readonly ZephyrHeartRateBootstrap _zephyrBootstrap;

        public event EventHandler<GeneralData> GeneralDataPacket;
        public event EventHandler<EcgData> EcgDataPacket;

        /// <summary>
        /// False means the next ProduceDataPackets call must resynchronise with SyncDevReady before
        /// plain reads resume.
        /// </summary>
        private bool _sampleLoopInSync = false;
        private int  _numMeasurementErrorPackets = 0;
        private int  _numPacketsRemainingForBatteryUpdate = 0;
        private readonly List<double> _parsedBatteryCharges = new List<double>();
        private byte _publishedBatteryPercentage = 0;
        /// <summary>
        /// Starting at MinValue makes the first in-sync pass send a lifesign immediately.
        /// </summary>
        private DateTime _lastLifesignSent = DateTime.MinValue;

        public VWFAZephyrEvtaTix(ZephyrHeartRateBootstrap bootstrap) : base(bootstrap)
        {
            _zephyrBootstrap = bootstrap;
        }

        public override VWFAErrorId Connect(CancellationToken cancelToken)
        {
            return base.Connect(cancelToken);
        }

        protected override VWFAErrorId StartSampleLoopOnDevice(bool restart)
        {
            // Every start forces a resync, but a restart keeps the error count and battery history
            // so smoothing continues across it.
            _sampleLoopInSync = false;
            if (!restart)
            {
                _numMeasurementErrorPackets = 0;
                _numPacketsRemainingForBatteryUpdate = 0;
                _parsedBatteryCharges.Clear();
            }
            _zephyrBootstrap.IsSampling = true;
            return VWFAErrorId.NoError;
        }

        protected override VWFAErrorId StopSampleLoopOnDevice()
        {
            _zephyrBootstrap.IsSampling = false;
            return VWFAErrorId.NoError;
        }

        protected override VWFAErrorId ProduceDataPackets(CancellationTokenSource cancel, out List<Tuple<byte, List<byte>>> flagsAndPackets)
        {
            flagsAndPackets = new List<Tuple<byte, List<byte>>>();
            VWFAErrorId res;
            List<byte> dataPacket;
            if (!_sampleLoopInSync)
            {
                res = _zephyrBootstrap.SendCommand(ZephyrMessageID.Lifesign, null);
                if (res != VWFAErrorId.NoError)
                    return res;
                res = _zephyrBootstrap.SyncDevReady(cancel.Token, out dataPacket);
            }
            else
            {
                // While in sync, a lifesign goes out at most once every five seconds, checked on
                // each packet read.
                if ((DateTime.Now - _lastLifesignSent).TotalSeconds >= 5.0)
                {
                    _lastLifesignSent = DateTime.Now;
                    res = _zephyrBootstrap.SendCommand(ZephyrMessageID.Lifesign, null);
                    if (res != VWFAErrorId.NoError)
                        return res;
                }
                res = _zephyrBootstrap.ReadPacket(cancel.Token, out dataPacket);
            }
            if (res != VWFAErrorId.NoError)
                return res;
            // Only reached after a successful sync or read, so a failed read leaves the flag as it
            // was.
            _sampleLoopInSync = true;

            // Exactly one packet is returned per call, with flags fixed at 0.
            flagsAndPackets.Add(new Tuple<byte, List<byte>>(0, dataPacket));
            return VWFAErrorId.NoError;
        }

        protected override VWFAErrorId ParseDataPacket(byte flags, byte oldClocks, byte newClocks, List<byte> dataPacket)
        {
            var validationResult = ZephyrUtility.ValidateDataPacket(dataPacket);
            if (validationResult != VWFAErrorId.NoError)
                return validationResult;

            // Byte 1 selects the message type, and IDs not listed below produce no event.
            var msgId = (ZephyrMessageID) dataPacket[1];
            var payloadLength = dataPacket[2];

            switch (msgId)
            {
                case ZephyrMessageID.Lifesign:
                    break;
                case ZephyrMessageID.GeneralData:
                    int battery = dataPacket[54];
                    // A zero battery byte is skipped, so it cannot drag the average down.
                    if (battery > 0)
                    {
                        // The window holds at most 50 readings, and the oldest is dropped first.
                        if (_parsedBatteryCharges.Count >= 50)
                            _parsedBatteryCharges.RemoveAt(0);
                        _parsedBatteryCharges.Add(battery);
                    }
                    // The countdown starts at 0, so the first GeneralData packet publishes at once
                    // and later ones publish every tenth packet. With no readings yet, the earlier
                    // value (initially 0) is kept. The cast truncates: readings 80 and 81 average
                    // to 80.5 and publish 80.
                    if (--_numPacketsRemainingForBatteryUpdate <= 0)
                    {
                        // Convert average parsed charge to a percentage, stored as an integer.
                        if (_parsedBatteryCharges.Count > 0)
                            _publishedBatteryPercentage = (byte) _parsedBatteryCharges.Average();
                        _numPacketsRemainingForBatteryUpdate = 10;
                    }
                    // Little-endian: byte 12 is the low byte and byte 13 the high byte, so 0x48,
                    // 0x00 gives 72.
                    short heartRate = (short) ((dataPacket[13] << 8) | (dataPacket[12]));
                    GeneralDataPacket?.Invoke(this, new GeneralData
                    {
                        BatteryPercent = _publishedBatteryPercentage,
                        HeartRate = heartRate,
                    });

                    // Counts consecutive packets with no valid heart rate, and any positive
                    // reading resets the count.
                    if (heartRate <= 0)
                        ++_numMeasurementErrorPackets;
                    else
                        _numMeasurementErrorPackets = 0;
                    break;
                case ZephyrMessageID.EcgWaveformData:
                    // Ceiling rounds 78.75 up to 79 bytes, copied from offset 12. ConstrainedCopy
                    // throws if the packet is shorter than 91 bytes.
                    byte[] ecgPacket = new byte[(int) Math.Ceiling(78.75)];
                    Array.ConstrainedCopy(dataPacket.ToArray(), 12, ecgPacket, 0, ecgPacket.Length);
                    var unpackedEcg = ZephyrUtility.Unpack10BitValues(ecgPacket, 0);
                    EcgDataPacket?.Invoke(this, new EcgData
                    {
                        EcgPoints = unpackedEcg
                    });
                    break;
            }

            // Checked after every message type, so lifesign and ECG packets also report
            // MeasurementError while the count stays above the threshold.
            if (_numMeasurementErrorPackets > Settings.Default.MeasurementErrorThreshold)
                return VWFAErrorId.MeasurementError;
            return VWFAErrorId.NoError;
        }
    }
}
