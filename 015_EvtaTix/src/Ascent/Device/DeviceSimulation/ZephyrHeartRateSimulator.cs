/*
 * Acts as a simulated heart rate device on a serial link, sending periodic general, ECG and
 * lifesign packets and answering command packets from the app. SimulateDevice runs a loop that
 * wakes every 50 ms until cancelled. On each pass it takes heart rate, battery level and online
 * state from a registered IZephyrSimulatorValueSource if there is one, and it does nothing while
 * offline. Each online pass first drains incoming commands through HandleEvtaTixAppCommandPacket,
 * which may change the transmit flags and lifesign interval that the rest of the pass reads.
 * Packets are framed by ZephyrUtility.WrapPayload and written with SerialComm.
 */
using EvtaTix.Ascent.Device.Comm.Serial;
using EvtaTix.Ascent.Device.Enums;
using EvtaTix.Ascent.Device.Utilities;
using EvtaTix.Ascent.Device.VWFA.Zephyr;
using EvtaTix.Utility;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using EvtaTix.Ascent.Device.Comm;

namespace EvtaTix.Ascent.Device.DeviceSimulation
{
    // ReSharper disable once ClassNeverInstantiated.Global
    /// <summary>
    /// Generates rudimentary EvtaTix data.
    /// </summary>
    public class ZephyrHeartRateSimulator : BaseDeviceSimulator
    {
        /// <summary>
        /// These flags and the interval are changed by command handling and read by the send loop,
        /// and command handling runs from inside that loop.
        /// </summary>
        private bool _generalTxEnabled = true;
        private bool _ecgTxEnabled = true;
        private int _lifesignTxIntervalMs = 3000;

        public ZephyrHeartRateSimulator()
        {
            // Starts offline; in the loop, only a value source's Online flag clears this.
            IsOffline = true;
        }

        protected override void SetupComm(int protocol)
        {
            SerialComm.Setup = new SerialSetup(0, 115200, 8, Parity.None, StopBits.One, Handshake.None);
        }

        protected override void SimulateDevice(CancellationToken cancelToken)
        {
            SimulateEvtaTix(cancelToken);
        }

        private void SimulateEvtaTix(CancellationToken cancelToken)
        {
            // midway sample
            short[] ecgSimulatedData = { 511, 510, 511, 511, 511, 512, 512, 512, 512, 512, 513, 513, 513, 513, 513, 512, 512, 512, 512, 511, 511, 511, 511, 511, 511, 511, 511, 511, 511, 512, 512, 512, 512, 511, 509, 505, 502, 501, 505, 515, 531, 550, 567, 574, 570, 557, 539, 524, 516, 514, 515, 516, 517, 516, 514, 513, 512, 512, 512, 512, 511, 511, 511 };

            // MinValue makes the first general packet go out on the first online pass, while the
            // ECG and lifesign timers start from now and wait one full interval.
            var lastHrUpdate = DateTime.MinValue;
            var lastEcgUpdate = DateTime.Now;
            var lastLifeSignUpdate = DateTime.Now;
            var generalPacketCount = (byte)0;
            var ecgPacketCount = (byte)0;

            int ecgSampleIdx = 0;
            int ecgSamplesSent = 0;
            var beatRandScalar = 0d;
            var rand = new Random();

            while (true)
            {
                // Waiting on the token's handle paces the loop at about 50 ms and also lets
                // cancellation end it without waiting out a full sleep.
                if (cancelToken.WaitHandle.WaitOne(50))
                    break;

                IZephyrSimulatorValueSource zephyrValueSource = null;
                // The source is looked up again on every pass, so a source registered after the
                // loop starts still takes effect.
                if (SimpleIoc.Default.IsRegistered<IZephyrSimulatorValueSource>())
                    zephyrValueSource = SimpleIoc.Default.GetInstance<IZephyrSimulatorValueSource>();

                if (zephyrValueSource != null)
                {
                    IsOffline = !zephyrValueSource.Online;
                }

                // stay idle while offline
                if (IsOffline)
                    continue;

                // handle any app commands waiting in the serial port buffer
                while (SerialComm.RxCount > 0)
                {
                    HandleEvtaTixAppCommandPacket(cancelToken);
                    Thread.Sleep(50);
                }

                var now = DateTime.Now;

                var hrSsec = zephyrValueSource != null ? zephyrValueSource.HeartRate : (byte)60;
                var batteryLevel = zephyrValueSource != null ? zephyrValueSource.BatteryLevel : (byte)8;

                // send general packets, they contain the local time.
                if (_generalTxEnabled)
                {
                    // General payload layout: [0] sequence number, [1-2] year, [3] month, [4] day,
                    // [5-8] milliseconds since midnight, [9-10] heart rate, [51] battery, with all
                    // other bytes left zero. It is sent with message id 0x20.
                    if ((now - lastHrUpdate).TotalMilliseconds > 1000)
                    {
                        var packetData = new byte[53];
                        var d = now;
                        // Sequence numbers run from 0 to 254 and then restart at 0; 255 is never
                        // sent, because a counter above 254 is reset before it is used.
                        if (generalPacketCount > byte.MaxValue - 1)
                            generalPacketCount = 0;
                        packetData[0] = generalPacketCount++;
                        Blob.SetValue(d.Year, ref packetData, 1, 2, false);
                        packetData[3] = (byte)d.Month;
                        packetData[4] = (byte)d.Day;
                        Blob.SetValue((long)d.TimeOfDay.TotalMilliseconds, ref packetData, 5, 4, false);
                        Blob.SetValue(hrSsec, ref packetData, 9, 2, false);
                        packetData[51] = batteryLevel;
                        var hrPacket = ZephyrUtility.WrapPayload(0x20, packetData, 0x03);

                        SerialComm.WriteData(hrPacket, hrPacket.Length);
                        lastHrUpdate = DateTime.Now;
                    }
                }

                // send ecg packets of 63 samples every 250 ms
                if (_ecgTxEnabled)
                {
                    // Same date and time header as the general packet, followed at offset 9 by 63
                    // samples packed as 10-bit values, sent with id 0x22.
                    if ((now - lastEcgUpdate).TotalMilliseconds > 250)
                    {
                        var packetData = new byte[88];
                        var d = now;
                        if (ecgPacketCount > byte.MaxValue - 1)
                            ecgPacketCount = 0;
                        packetData[0] = ecgPacketCount++;
                        Blob.SetValue(d.Year, ref packetData, 1, 2, false);
                        packetData[3] = (byte)d.Month;
                        packetData[4] = (byte)d.Day;
                        Blob.SetValue((long)d.TimeOfDay.TotalMilliseconds, ref packetData, 5, 4, false);

                        var ecgSamplesList = new List<short>(63);

                        // At 63 samples per 250 ms the stream runs at 252 samples/s, so
                        // secondsPerBeat*63*4 is the number of samples per beat. At 60 bpm a beat
                        // starts every 252 samples, and at 120 bpm every 126. A zero rate makes
                        // this infinity, but that case is caught inside the loop before the value
                        // is used.
                        var secondsPerBeat = 60d / hrSsec; // seconds per beat

                        for (var i = 0; i < 63; ++i)
                        {
                            // A zero heart rate sends low noise between 100 and 104 instead of
                            // beats, and leaves the beat index and countdown unchanged.
                            if (hrSsec == 0)
                            {
                                ecgSamplesList.Add((short)(100 + rand.Next(0, 5)));
                                continue;
                            }

                            // gain the number of beats relative to the instantaneous sample rate of the signal.
                            if (ecgSamplesSent <= 0)
                            {
                                // send a new beat every x number of samples, set number of samples remaining to 63.
                                if (ecgSampleIdx % (int)(secondsPerBeat * 63 * 4) == 0)
                                {
                                    // gain multiple of heart beat data.
                                    beatRandScalar = rand.NextDouble() / 4d;
                                    // Setting the countdown to 63 replays the whole template: the
                                    // next sample reads index Length-63 = 0 and the last one reads
                                    // index 62. Between beats, and on the trigger sample itself,
                                    // the template's first value is repeated as a flat baseline.
                                    ecgSamplesSent = 63;
                                    ecgSamplesList.Add(ecgSimulatedData.First());
                                }
                                else
                                {
                                    ecgSamplesList.Add(ecgSimulatedData.First());
                                }
                            }
                            else
                            {
                                var sample = ecgSimulatedData[ecgSimulatedData.Length - ecgSamplesSent--];

                                // Scales each sample's distance from the 511 baseline by 1 to 1.25
                                // for this beat. For example, the 574 peak with a scalar of 0.2
                                // becomes 574 + 12.6 = 586.6, which the cast truncates to 586.
                                ecgSamplesList.Add((short)(sample + (beatRandScalar * (sample - 511))));
                            }
                            ecgSampleIdx++;
                        }
                        var packedSamples = ZephyrUtility.Pack10BitValues(ecgSamplesList).ToArray();
                        Array.ConstrainedCopy(packedSamples, 0, packetData, 9, packedSamples.Length);

                        var ecgPacket = ZephyrUtility.WrapPayload(0x22, packetData, 0x03);
                        SerialComm.WriteData(ecgPacket, ecgPacket.Length);
                        lastEcgUpdate = DateTime.Now;
                    }
                }

                // send lifesign according to transmission interval
                if ((now - lastLifeSignUpdate).TotalMilliseconds > _lifesignTxIntervalMs)
                {
                    // Lifesign frames have an empty payload and id 0x23. Their interval defaults
                    // to 3000 ms and can be changed by a SetBtLinkConfig command.
                    var lifeSignPacket = ZephyrUtility.WrapPayload(0x23, new byte[] { }, 0x03);
                    SerialComm.WriteData(lifeSignPacket, lifeSignPacket.Length);
                    lastLifeSignUpdate = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Handles one command frame. A read failure or timeout sends nothing. A frame that fails
        /// length, checksum or format validation gets a reply with its own message id, an empty
        /// payload and 0x15, where a normal acknowledgement uses 0x06. Lifesign frames get no
        /// reply, and an unknown id throws, which propagates out of the simulation loop.
        /// </summary>
        private void HandleEvtaTixAppCommandPacket(CancellationToken cancelToken)
        {
            // receive the command packet, heading, length and 10byte payload
            VWFAErrorId error = ReadEvtaTixAppCommandPacket(SerialComm, cancelToken, out var packet);
            if (error != VWFAErrorId.NoError)
                return;

            // packet error (probably CRC), send a negative reply
            error = ZephyrUtility.ValidateDataPacket(packet);
            switch (error)
            {
                case VWFAErrorId.PacketLengthError:
                case VWFAErrorId.PacketCheckSumError:
                case VWFAErrorId.PacketFormatError:
                    var negativeAckPacket = ZephyrUtility.WrapPayload(packet[1], new byte[] { }, 0x15);
                    SerialComm.WriteData(negativeAckPacket, negativeAckPacket.Length);
                    return;
            }

            /*
             * Switch to handle responses to app commands, normally we wouldn't have a EvtaTix connected to a PC,
             * unless it's handled by the app, for debugging or demonstration purposes. So we'll include this here to cover everything!
             */
            var command = (ZephyrMessageID)packet[1];
            // The frame's payload starts at index 3, after the message id at index 1 and the
            // length at index 2. Most commands are acknowledged with an empty payload.
            var ackData = new byte[] { };
            switch (command)
            {
                case ZephyrMessageID.GetBtLinkConfig:
                    ackData = new byte[4];
                    // BitConverter gives bytes in machine order, little-endian on common
                    // platforms, so copying the first two bytes of each int takes its low half:
                    // 10000 fills ack bytes 0-1 and the lifesign interval fills bytes 2-3.
                    Array.Copy(BitConverter.GetBytes(10000), 0, ackData, 0, 2);
                    Array.Copy(BitConverter.GetBytes(this._lifesignTxIntervalMs), 0, ackData, 2, 2);
                    break;

                // ToBoolean treats any nonzero first payload byte as true.
                case ZephyrMessageID.SetGeneralDataTransmitState:
                    // 4th byte of packet is the boolean state data
                    _generalTxEnabled = BitConverter.ToBoolean(packet, 3);
                    break;

                case ZephyrMessageID.SetEcgWaveformTransmitState:
                    // 4th byte of packet is the boolean state data
                    _ecgTxEnabled = BitConverter.ToBoolean(packet, 3);
                    break;

                // Reads payload bytes 2-3 (frame index 5), the same slot in which GetBtLinkConfig
                // reports the interval.
                case ZephyrMessageID.SetBtLinkConfig:
                    // lifesign interval is 2nd short value of payload
                    _lifesignTxIntervalMs = BitConverter.ToInt16(packet, 5);
                    break;

                case ZephyrMessageID.DeleteLogFile:
                case ZephyrMessageID.SetEvtaTixUserConfig:
                case ZephyrMessageID.ResetConfiguration:
                case ZephyrMessageID.SetEvtaTixUserConfigItem:
                case ZephyrMessageID.SetSummaryDataUpdateRate:
                    break;

                case ZephyrMessageID.Lifesign:
                    return;

                default:
                    throw new ArgumentOutOfRangeException("Zephyr simulator received unsupported command: " + command);
            }

            var ackPacket = ZephyrUtility.WrapPayload((byte)command, ackData, 0x06);
            SerialComm.WriteData(ackPacket, ackPacket.Length);
        }

        /// <summary>
        /// Reads a frame in two steps: first 3 bytes, the last of which is the payload length, then
        /// that length plus 2 trailing bytes. The buffer is resized for the second read, which
        /// keeps the header in place, and the read writes after the header at numBytesReceived. A
        /// 10-byte payload gives 3 + 12 = 15 bytes. A read that returns fewer bytes than requested
        /// is reported as a timeout rather than retried, and on any error the out packet stays
        /// empty.
        /// </summary>
        private VWFAErrorId ReadEvtaTixAppCommandPacket(ISerialComm comm, CancellationToken cancelToken, out byte[] packet)
        {
            var numBytesToGet = 3;
            var packetLength = -1;
            var numBytesReceived = 0;
            packet = new byte[] { };

            var headerBuffer = new byte[numBytesToGet];
            while (numBytesToGet > 0)
            {
                // get data
                var error = comm.ReadData(headerBuffer, numBytesReceived, numBytesToGet, 100, cancelToken, out var numBytesRxd);
                if (error != VWFAErrorId.NoError)
                    return error;

                if (numBytesRxd < numBytesToGet)
                    return VWFAErrorId.PacketTimeoutError;

                numBytesReceived += numBytesRxd;

                if (packetLength < 0)
                {
                    // header received, extract length, expecting Zephyr header protocol
                    packetLength = headerBuffer[2];
                    numBytesToGet = packetLength + 2; // length is tail end of packet, so we need the request length plus [CRC][ETX] trail end.  Total packet length = 5 + [request length]
                    Array.Resize(ref headerBuffer, headerBuffer.Length + numBytesToGet);
                }
                else
                    numBytesToGet = 0;
            }

            packet = headerBuffer;
            return VWFAErrorId.NoError;
        }
    }
}
