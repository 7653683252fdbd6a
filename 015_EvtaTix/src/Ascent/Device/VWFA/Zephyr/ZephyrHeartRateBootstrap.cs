using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EvtaTix.Ascent.Device.Comm;
using EvtaTix.Ascent.Device.Comm.Serial;
using EvtaTix.Ascent.Device.Enums;
using EvtaTix.Ascent.Device.Utilities;
using EvtaTix.Ascent.Device.VWFA.Events;

namespace EvtaTix.Ascent.Device.VWFA.Zephyr
{
    #region Support Functions

    /// <summary>
    /// Exposes HxM packet formatting and helper functions.
    /// </summary>
    /// <see cref="http://www1.zephyr-technology.com/_files/_images/NewFolder/Unsupported/Biodata/HxM_Protocol_R7.pdf"/>
    internal static class ZephyrUtility
    {
        #region Constants

        public const int MessageIdIndex = 0x01;
        public const int PayloadLengthIndex = 0x02;
        public const byte HeaderLength = 0x03;
#pragma warning disable 1591
        public const byte FooterLength = 0x02;
        public const byte Stx = 0x02;
        public const byte HxmPayloadLength = 0x37;
        public const byte Etx = 0x03;
        public const byte Ack = 0x06;
        public const byte Nak = 0x15;
        public const byte SamplesPerPacket = 0x3F;
        public const byte BitsPerSample = 10;
#pragma warning restore 1591

        #endregion

        #region Private Methods

        /// <summary>
        /// Bitwise CRC-8, least significant bit first, starting from 0 and XORing 0x8C whenever a 1
        /// bit is shifted out. Empty input gives 0; a single byte 0x01 gives 0x5E. Skip/Take clamp
        /// to the list, so the default length means "to the end".
        /// </summary>
        internal static byte ComputeCrc(IList<byte> bytes, int start = 0, int length = int.MaxValue)
        {
            byte crc = 0;
            foreach (var b in bytes.Skip(start).Take(length))
            {
                crc = Convert.ToByte(crc ^ b);
                for (var i = 0; i < 8; i++)
                {
                    // Both operands stay within 0..255, so Convert.ToByte never throws here.
                    crc = ((crc & 0x01) != 0) ? Convert.ToByte((crc >> 1) ^ 0x8C) : Convert.ToByte(crc >> 1);
                }
            }
            return crc;
        }

        /// <summary>
        /// Expects STX, id, length, payload, CRC, then ETX or ACK. The CRC is recomputed over the
        /// declared payload length and compared with the second-to-last byte.
        /// </summary>
        internal static VWFAErrorId ValidateDataPacket(IList<byte> dataPacket)
        {
            if (dataPacket.Count < FooterLength)
            {
                return VWFAErrorId.PacketLengthError;
            }

            // ACK is accepted as a terminator as well as ETX, matching the footer check in
            // SyncDevReady.
            if (dataPacket[0] != Stx || (dataPacket[dataPacket.Count - 1] != Etx && dataPacket[dataPacket.Count - 1] != Ack))
            {
                return VWFAErrorId.PacketFormatError;
            }

            // Computed CRC covers the payload only: it starts past the header and ends right before the CRC byte itself.
            byte computedCrc = ComputeCrc(dataPacket, HeaderLength, dataPacket[PayloadLengthIndex]);
            // The CRC is read relative to the end, so it matches the payload CRC only when the
            // packet is exactly header + payload + footer long.
            if (dataPacket[dataPacket.Count - FooterLength] != computedCrc)
            {
                return VWFAErrorId.PacketCheckSumError;
            }

            return VWFAErrorId.NoError;
        }

        /// <summary>
        /// Packs 10-bit samples least significant bit first, so every 4 samples take 5 bytes. For
        /// example {0x3FF, 0, 0, 0} gives FF 03 00 00 00, and a lone 0x3FF gives FF 03. An empty
        /// list gives an empty result. Each sample must fit in 0..1023, or its high bits spill into
        /// the next sample's bits.
        /// </summary>
        public static List<byte> Pack10BitValues(IList<short> samples)
        {
            int numberOfValues = samples.Count;
            int oneShiftedByRemainingBits = 0;
            // This is a capacity hint only. 4 samples give 5, and the list still grows when
            // needed.
            var result = new List<byte>(numberOfValues * 10 / 8);
            for (int i = 0; i <= numberOfValues; i++)
            {
                // At this loop, we are considering sample[i - 1]; we need the leftover carry bits from last iterations to create a byte.
                byte remainingSampleWith2Bits = 0;
                if (oneShiftedByRemainingBits > 0)
                {
                    // These are the top bits of the previous sample not yet written. With a shift
                    // of 2 they are bits 8..9.
                    remainingSampleWith2Bits = (byte)(samples[i - 1] >> (BitsPerSample - oneShiftedByRemainingBits));
                }

                // After four samples the carry is a whole byte (the top 8 bits of the fourth
                // sample). It is written on its own and the cycle restarts at shift 0.
                if (oneShiftedByRemainingBits == 8)
                {
                    oneShiftedByRemainingBits = 0;
                    result.Add(remainingSampleWith2Bits);
                    remainingSampleWith2Bits = 0;
                }

                // The extra pass at i == count only flushes the leftover carry bits of the last
                // sample.
                if (i == numberOfValues)
                {
                    if (oneShiftedByRemainingBits > 0)
                    {
                        result.Add(remainingSampleWith2Bits);
                    }

                    break;
                }
                
                // The low bits of the current sample fill the byte above the carry. The cast drops
                // the rest, which the next pass picks up as carry.
                var newByteValue = (byte)(remainingSampleWith2Bits | (samples[i] << oneShiftedByRemainingBits));
                result.Add(newByteValue);
                oneShiftedByRemainingBits = oneShiftedByRemainingBits + 2;
            }

            return result;
        }

        /// <summary>
        /// This is the inverse of Pack10BitValues. In each 5-byte group the first byte yields
        /// nothing and each of the next four completes one sample, so FF 03 00 00 00 gives 0x3FF,
        /// 0, 0, 0. A trailing partial group yields one sample per byte after its first.
        /// </summary>
        public static List<short> Unpack10BitValues(IList<byte> bytes, int startIndex = 0)
        {
            int count = bytes.Count - startIndex;
            var values = new List<short>((int)(8.0 * count / BitsPerSample));
            for (var i = 0; i < bytes.Count - startIndex; i++)
            {
                // The 10-bit ECG samples span 5 bytes. Each group cycles between 0, 2, 4, 6 and 8 bit shifts.
                // Knowing when to shift next, allows obtaining the sample as two equally-spread splits of the current and previous bytes.
                var currentShift = (i % 5) * 2;
                var nextShift = 0x0A - currentShift;
                // At i == 0 this goes negative, but it is used only when currentShift > 0, which
                // excludes every multiple of 5.
                var previousShift = ((i - 1) % 5) * 2;
                if (currentShift > 0)
                {
                    // The low bits of the previous byte were already used by the earlier sample,
                    // so only its upper part is kept.
                    int remainder = (bytes[startIndex + i - 1] >> previousShift);
                    int carryOver = (bytes[startIndex + i] << nextShift) & 0x03FF;
                    values.Add(Convert.ToInt16(remainder | carryOver));
                }
            }

            return values;
        }

        /// <summary>
        /// Builds STX, id, length, payload, CRC, terminator. The CRC covers the payload only, as
        /// ValidateDataPacket expects. An empty payload gives the 5-byte frame 02 id 00 00 03.
        /// </summary>
        internal static byte[] WrapPayload(byte messageId, byte[] payload, byte term = Etx)
        {
            // 5 is the 3-byte header plus the 2-byte footer.
            var message = new byte[payload.Length + 0x05];
            message[0] = Stx;
            message[MessageIdIndex] = messageId;
            // Payloads over 255 bytes make Convert.ToByte throw OverflowException.
            message[PayloadLengthIndex] = Convert.ToByte(payload.Length);

            var crc = ComputeCrc(payload);
            Array.ConstrainedCopy(payload, 0, message, 3, payload.Length);
            message[message.Length - 2] = crc;
            message[message.Length - 1] = term;
            return message;
        }

        #endregion
    }

    #endregion

    /// <summary>
    /// Exposes the HxM bootstrap.
    /// <para/>
    /// - For Heart Rate Monitor Device
    /// - HxM BlueTooth models work under: HxM Protocol.docx
    /// - EvtaTix models work under:    Zephyr API user guide.pdf
    /// </summary>
    public class ZephyrHeartRateBootstrap : VwfaBootstrapBase
    {
        #region Constants

        /// <summary>
        /// Elapsed time (in seconds) following which a packet read is deemed as a failure.
        /// </summary>
        public const int DataPacketTimeoutSeconds = 3;

        #endregion

        #region Public Members

        /// <summary>
        /// Communication protocol id constants representing the protocol selected for comm during sampling.
        /// </summary>
        public enum CommProtocolId
        {
            /// <summary>
            /// No protocol selected.
            /// </summary>
            None = 0,
            /// <summary>
            /// HxM BlueTooth device with old firmware.
            /// </summary>
            HxmBt = 1,
            /// <summary>
            /// A evtatix device (regular or NEB).
            /// </summary>
            EvtaTix = 2
        }

        /// <summary>
        /// Indicates if the device is sampling.
        /// </summary>
        public bool IsSampling { get; set; }

        #endregion

        #region Private Members

        /// <summary>
        /// The protocol is stored as an int in the base class's ComProtocolInUse.
        /// </summary>
        private ZephyrHeartRateBootstrap.CommProtocolId ProtocolInUse
        {
            get { return (CommProtocolId)ComProtocolInUse; }
            set { ComProtocolInUse = (int)value; }
        }

        /// <summary>
        /// Comm lock, to negotiate concurrency requests.
        /// </summary>
        private readonly object _commLock = new object();

        /// <summary>
        /// Reference to the COM comm object.
        /// </summary>
        private ISerialComm _serialCommObj;

        /// <summary>
        /// UTC ticks (ms) corresponding to the moment at which a packet was last received.
        /// </summary>
        private long _lastDataPacketRxTicksUtc;

        /// <summary>
        /// UTC ticks (ms) corresponding to the moment at which the comm port was auto-closed.
        /// </summary>
        private long _portAutoClosureTicksUtc;

        /// <summary>
        /// Keeps track of whether the device was sent configuration commands to set it up for sampling.
        /// </summary>
        private bool _hasSentConfigurationCommands;

        #endregion

        #region Public Methods

        /// <summary>
        /// Opens the link at 115200 baud, 8 data bits, no parity, one stop bit and no handshake,
        /// then requires a sync packet before reporting success.
        /// </summary>
        public override VWFAErrorId Connect(bool fullAttempt, CancellationToken cancelToken)
        {
            // Concurrency protection.
            lock (_commLock)
            {
                // Cleared so that a successful sync sends the configuration sequence again.
                _hasSentConfigurationCommands = false;
                var commEstablishResult = EstablishCommunication
                (
                    new SerialSetup
                    (
                        0,
                        115200,
                        8,
                        System.IO.Ports.Parity.None,
                        System.IO.Ports.StopBits.One,
                        System.IO.Ports.Handshake.None
                    ),
                    cancelToken
                );

                if (commEstablishResult != VWFAErrorId.NoError)
                {
                    // Disconnect takes _commLock again. Monitor locks are reentrant on the same
                    // thread, so this does not deadlock.
                    Disconnect();
                    return commEstablishResult;
                }

                _serialCommObj.ClearCommErrors();

                IsConnected = true;
                return VWFAErrorId.NoError;
            }
        }

        /// <summary>
        /// The flags are cleared before the lock is taken, so they already read false while another
        /// holder of _commLock finishes.
        /// </summary>
        public override void Disconnect()
        {
            _hasSentConfigurationCommands = false;
            IsConnected = false;
            lock (_commLock)
            {
                // Repeated calls are a no-op once the comm object is gone.
                if (_serialCommObj == null)
                    return;

                _serialCommObj.Close();
                _serialCommObj.Dispose();
                _serialCommObj = null;
            }
        }

        /// <summary>
        /// Provides a way of verifying the device is still operational.
        /// </summary>
        public override VWFAErrorId Ping(CancellationToken cancelToken)
        {
            lock (_commLock)
            {
                // Connection is closed.
                if (IsConnected == false)
                {
                    return VWFAErrorId.ComPortNotOpen;
                }

                // While sampling, no read happens here. Health depends only on the timestamp that
                // SyncDevReady and ReadPacket set.
                if (IsSampling)
                {
                    // It makes no sense for doing a synchronization attempt while reading data since there is no reading responsibilities in the App (they are in the EVTATIX DLL).
                    // If no data packet has been processed for a period of time, device is not responsive.
                    return GetSecondsSinceLastDataPacket() >= DataPacketTimeoutSeconds ? VWFAErrorId.DeviceNotResponding : VWFAErrorId.NoError;
                }

                List<byte> packet;
                return SyncDevReady(cancelToken, out packet);
            }
        }

        /// <summary>
        /// Gets the number of seconds that have elapsed since the last data packet was processed. Relevant while sampling is ongoing.
        /// </summary>
        /// <returns>Seconds.</returns>
        public int GetSecondsSinceLastDataPacket()
        {
            // The fields hold DateTime ticks (100 ns each), not milliseconds. The result is
            // truncated, so 35,000,000 ticks read as 3 seconds.
            return (int)((DateTime.UtcNow.Ticks - _lastDataPacketRxTicksUtc) / TimeSpan.TicksPerSecond);
        }

        /// <summary>
        /// Determines if port is ready, i.e. synchronization is achieved and that communication can occur.
        /// </summary>
        /// <param name="cancelToken">Allows cancellation of the operation.</param>
        /// <param name="packet">Synchronization data packet.</param>
        /// <returns>Error Id.</returns>
        public VWFAErrorId SyncDevReady(CancellationToken cancelToken, out List<byte> packet)
        {
            packet = null;

            lock (_commLock)
            {
                if (!IsPortReadyToRead())
                {
                    // The port is closed and not yet reopenable. The call blocks up to 3 s so a
                    // pending cancellation is reported as OperationCancelled instead of a timeout.
                    return cancelToken.WaitHandle.WaitOne(3000)
                        ? VWFAErrorId.OperationCancelled : VWFAErrorId.PacketTimeoutError;
                }

                // Retry multiple times.
                var tryCount = 0;
                VWFAErrorId commResult;
                // The condition ++tryCount <= 3 allows 4 attempts in all. Short or malformed
                // frames retry, and comm errors return at once.
                do
                {
                    // Read until STX is seen.
                    bool isStxPresent;
                    // Bytes before STX are discarded. The 3 s timeout covers the device's first
                    // response.
                    commResult = _serialCommObj.ReadDataTo(ZephyrUtility.Stx, 3000, cancelToken, out List<byte> dataSeen, out isStxPresent);
                    if (commResult != VWFAErrorId.NoError)
                    {
                        return commResult; // Wait cancelled or comm error.
                    }

                    // No need to retry, device did not respond.
                    if (dataSeen.Count <= 0)
                    {
                        CheckIfPortIsToAutoClose();
                        return VWFAErrorId.DeviceNotResponding;
                    }

                    if (isStxPresent)
                    {
                        // Packet start found.
                        int bytesRead;
                        var extraBytes = new byte[ZephyrUtility.HeaderLength];
                        extraBytes[0] = ZephyrUtility.Stx;
                        // STX was already consumed, so only the id and length bytes are read, into
                        // index 1 with a short timeout.
                        commResult = _serialCommObj.ReadData(extraBytes, 1, extraBytes.Length - 1, 100, cancelToken, out bytesRead);
                        if (commResult != VWFAErrorId.NoError)
                        {
                            return commResult;
                        }

                        // A short header falls through to the next attempt instead of failing.
                        if (bytesRead == extraBytes.Length - 1)
                        {
                            byte messageId = extraBytes[1];
                            byte payloadLength = extraBytes[2];

                            var priorExtraBytesLength = extraBytes.Length;

                            // We deduce protocol based on the received packet payload length.
                            // Another approach based on the message ID alone would be more robust if for whatever reason the device sends anything other than an HRM packet (like a lifesign) first.
                            if (messageId == 0x26 && payloadLength == ZephyrUtility.HxmPayloadLength)
                            {
                                // Float studio sends 0x26 0x37, older devices send 0x26 0x0E
                                ProtocolInUse = CommProtocolId.HxmBt;
                            }
                            else
                            {
                                // Any header other than id 0x26 with length 0x37 is treated as
                                // EvtaTix, which later triggers the configuration sequence.
                                ProtocolInUse = CommProtocolId.EvtaTix;
                            }

                            // Read the rest of the packet: payload, checksum and footer.
                            int remainingPacketBytes = payloadLength + ZephyrUtility.FooterLength;

                            // Prepare for bulk data read by resizing the array accordingly.
                            Array.Resize(ref extraBytes, extraBytes.Length + remainingPacketBytes);

                            // For example, a payload length of 0x37 (55) means 57 more bytes, for
                            // 60 in total.
                            commResult = _serialCommObj.ReadData(extraBytes, priorExtraBytesLength, remainingPacketBytes, 100, cancelToken, out bytesRead);
                            if (commResult != VWFAErrorId.NoError)
                            {
                                return commResult;
                            }

                            // Well formed packet: from STX to ETX.
                            byte footerByte = extraBytes[extraBytes.Length - 1];
                            // Acceptance needs the full remaining length and an ETX or ACK last
                            // byte. Otherwise the loop tries again.
                            if (bytesRead == remainingPacketBytes && (footerByte == ZephyrUtility.Etx || footerByte == ZephyrUtility.Ack))
                            {
                                // We return the received packet, so that data can be decoded!
                                packet = extraBytes.ToList();

                                // This refreshes the timestamp that Ping and the auto-close check
                                // rely on.
                                _lastDataPacketRxTicksUtc = DateTime.UtcNow.Ticks;

                                // For the EvtaTix devices to work, we must explicitly configure them.
                                commResult = SendConfigurationMessagesIfApplicable();
                                // The packet is already set, so the caller receives it even when
                                // configuration fails.
                                if (commResult != VWFAErrorId.NoError)
                                {
                                    return commResult;
                                }

                                return VWFAErrorId.NoError; // Sync achieved!!!
                            }
                        }
                    }
                } while (++tryCount <= 3);
            }

            // Also reached when all 4 attempts produce short or badly terminated frames.
            return VWFAErrorId.DeviceSyncError; // Giving up.
        }

        /// <summary>
        /// Reads a packet sent by device in response to request sample.
        /// </summary>
        /// <param name="cancelToken">Allows cancellation of the operation.</param>
        /// <param name="packet">Data packet.</param>
        /// <returns>Error Id.</returns>
        public VWFAErrorId ReadPacket(CancellationToken cancelToken, out List<byte> packet)
        {
            // On any failure the caller gets an empty list, never null.
            packet = new List<byte>();

            lock (_commLock)
            {
                if (_serialCommObj == null)
                {
                    return VWFAErrorId.ComPortNotOpen;
                }

                // Allow operation attempt if comm port is open.
                if (!IsPortReadyToRead())
                {
                    // Wait in case a cancellation is pending.
                    return cancelToken.WaitHandle.WaitOne(3000) ? VWFAErrorId.OperationCancelled : VWFAErrorId.PacketTimeoutError;
                }

                // Start with the packet header.
                int expectedBytes = ZephyrUtility.HeaderLength;
                int payloadLength = -1;
                int totalBytesRead = 0;
                int timeoutMillis = 3000;
                // CommProtocolId.HxmBt frames have a fixed length, so the whole 3 + 55 + 2 = 60 bytes
                // are read in one pass. Other protocols read the 3-byte header first. This assumes the
                // stream is aligned on a packet start, since no STX search is done here.
                if (ProtocolInUse == CommProtocolId.HxmBt)
                {
                    expectedBytes = ZephyrUtility.HeaderLength + ZephyrUtility.HxmPayloadLength + ZephyrUtility.FooterLength;
                    payloadLength = ZephyrUtility.HxmPayloadLength;
                }

                VWFAErrorId portResult;

                // Read the packet: header first, then payload, checksum and footer.
                var message = new byte[expectedBytes];
                // There is at most one pass for CommProtocolId.HxmBt and two for other protocols
                // (header, then the rest).
                while (expectedBytes > 0)
                {
                    // The device does not respond instantaneously after request. We will use a primary "slow bandwidth" timeout, 
                    // followed by a secondary faster timeout while the buffer is being flushed.
                    portResult = _serialCommObj.ReadData(message, totalBytesRead, expectedBytes, timeoutMillis, cancelToken, out int bytesRead);
                    if(portResult != VWFAErrorId.NoError)
                    {
                        return portResult; // Error case.
                    }

                    // Any short read fails the whole packet and may trigger the 15 s auto-close.
                    if (bytesRead < expectedBytes)
                    {
                        CheckIfPortIsToAutoClose();
                        return VWFAErrorId.PacketTimeoutError;
                    }

                    // First read succeeded!
                    timeoutMillis = 100;
                    totalBytesRead = totalBytesRead + bytesRead;
                    if (payloadLength < 0)
                    {
                        // For example, a header of 02 id 0A means 12 more bytes, growing the buffer to
                        // 15.
                        payloadLength = message[2];
                        expectedBytes = payloadLength + ZephyrUtility.FooterLength;
                        Array.Resize(ref message, message.Length + expectedBytes);
                    }
                    else
                    {
                        expectedBytes = 0;
                    }
                }

                packet = message.ToList();
                _lastDataPacketRxTicksUtc = DateTime.UtcNow.Ticks;

                return VWFAErrorId.NoError;
            }
        }

        public VWFAErrorId SendCommand(ZephyrMessageID command, IDictionary<ZephyrPayloadField, short> parameters)
        {
            // With no parameters, commands that need fields throw ArgumentException instead of a
            // null reference error.
            if (parameters == null)
            {
                parameters = new Dictionary<ZephyrPayloadField, short>();
            }

            // Allow operation attempt if comm port is open.
            if (!IsPortReadyToRead())
            {
                // This check may reopen an auto-closed port first.
                return VWFAErrorId.ComPortNotOpen;
            }

            byte[] payload = new byte[]{};
            switch (command)
            {
                case ZephyrMessageID.SetGeneralDataTransmitState:
                case ZephyrMessageID.SetEcgWaveformTransmitState:
                {
                    if (!parameters.ContainsKey(ZephyrPayloadField.State))
                    {
                        throw new ArgumentException($"Payload for {command} should include {ZephyrPayloadField.State}");
                    }
                    
                    // Convert.ToByte throws OverflowException for values outside 0..255.
                    payload = new[] { Convert.ToByte(parameters[ZephyrPayloadField.State]) };
                    break;
                }
                
                case ZephyrMessageID.SetSummaryDataUpdateRate:
                {
                    if (!parameters.ContainsKey(ZephyrPayloadField.State))
                    {
                        throw new ArgumentException($"Payload for {command} should include {ZephyrPayloadField.State}");
                    }
                    
                    // BitConverter uses machine byte order. On little-endian hosts 0x0102 is sent
                    // as 02 01.
                    payload = System.BitConverter.GetBytes(parameters[ZephyrPayloadField.State]);
                    break;
                }

                // The EvtaTix devices manage their conf automatically via Zephyr API (see Zephyr API user guide.pdf).
                // All other messages do nothing for EvtaTix devices (see HxM Protocol.docx).
                case ZephyrMessageID.DeleteLogFile:
                {
                    // It could be SD or USB file storage, the methodology is the same 
                    payload = new byte[1];
                    break;
                }

                // @NOTE: SRW Firmware triggers a redundant lifesign message to be sent after a call to this function (server sent ACK_EXPECTED lifesng does not make sense).
                // No need to rely on the NAK/ACK response, it always acknowledges and it does nothing if valid (useful when restoring config after a USB Upgrade).
                case ZephyrMessageID.ResetConfiguration:
                {
                    payload = new List<byte> { 0x01 }.ToArray();
                    break;
                }

                case ZephyrMessageID.SetEvtaTixUserConfigItem:
                {
                    if (!parameters.ContainsKey(ZephyrPayloadField.ConfigurationItemNumber))
                    {
                        throw new ArgumentException($"Payload for {command} should include {ZephyrPayloadField.ConfigurationItemNumber}");
                    }

                    if (!parameters.ContainsKey(ZephyrPayloadField.ConfigurationItemValue))
                    {
                        throw new ArgumentException($"Payload for {command} should include {ZephyrPayloadField.ConfigurationItemValue}");
                    }

                    // Unlike Convert.ToByte, these casts keep the low 8 bits without throwing, so
                    // 0x0102 becomes 0x02.
                    payload = new byte[]
                    {
                        (byte)parameters[ZephyrPayloadField.ConfigurationItemNumber],
                        (byte)parameters[ZephyrPayloadField.ConfigurationItemValue]
                    };
                    break;
                }

                // @NOTE: Link should be reset for new settings to take effect AFTER the ACK is returned.
                case ZephyrMessageID.SetBtLinkConfig:
                {
                    if (!parameters.ContainsKey(ZephyrPayloadField.LifesignPeriod))
                    {
                        throw new ArgumentException($"Payload for {command} should include {ZephyrPayloadField.LifesignPeriod}");
                    }

                    if (!parameters.ContainsKey(ZephyrPayloadField.LinkTimeout))
                    {
                        throw new ArgumentException($"Payload for {command} should include {ZephyrPayloadField.LinkTimeout}");
                    }

                    var lifesignPeriodInMs = parameters[ZephyrPayloadField.LifesignPeriod];
                    var linkTimeoutInMs = parameters[ZephyrPayloadField.LinkTimeout];
                    // Each value goes low byte first, link timeout before lifesign period. 10000
                    // (0x2710) and 3000 (0x0BB8) give 10 27 B8 0B. A short caps each value at
                    // 32767 ms.
                    payload = new[]
                    {
                        // Endianness inverted in reference guide, but here payload is reordered as stated.
                        (byte)(linkTimeoutInMs),
                        (byte)(linkTimeoutInMs >> 0x08),
                        (byte)(lifesignPeriodInMs),
                        (byte)(lifesignPeriodInMs >> 0x08),
                    };
                    break;
                }

                // These two commands send an empty payload, which gives a 5-byte frame.
                case ZephyrMessageID.Lifesign:
                case ZephyrMessageID.GetBtLinkConfig:
                    break;
                default:
                {
                    throw new ArgumentOutOfRangeException(nameof(command), command, "Zephyr command not implemented.");
                }
            }

            // The enum value is sent as the message id byte.
            var packet = ZephyrUtility.WrapPayload((byte)command, payload);

            VWFAErrorId result;
            lock (_commLock)
            {
                // Checked under the lock because Disconnect may have dropped the object after the
                // readiness check.
                if(_serialCommObj == null)
                {
                    return VWFAErrorId.ComPortNotOpen;
                }

                result = _serialCommObj.WriteData(packet, packet.Length);
            }

            return result;
        }

        /// <summary>
        /// Reestablishes communication with the mote.
        /// </summary>
        /// <param name="setup">Serial communication setup.</param>
        /// <param name="cancelToken">Cancelation token.</param>
        /// <returns>Resulting error Id.</returns>
        private VWFAErrorId EstablishCommunication(SerialSetup setup, CancellationToken cancelToken)
        {
            // Reset protocol to none.
            ProtocolInUse = CommProtocolId.None;

            List<byte> packet;
            // An existing comm object is reused across reconnects. A new one comes from the
            // simulator when one is set.
            if(_serialCommObj == null)
            {
                _serialCommObj = DeviceSimulator != null ? DeviceSimulator.GetClientCommObj() : new SerialComm(ComPort);
                _serialCommObj.OpenCommLog(LoggingFolderPath, 10000);
            }
            _serialCommObj.Setup = setup;
            if(!_serialCommObj.IsOpen)
            {
                var commResult = _serialCommObj.Open();
                if (commResult != VWFAErrorId.NoError)
                {
                    // Dropped on failure so the next Connect builds a fresh object.
                    _serialCommObj.Dispose();
                    _serialCommObj = null;
                    return commResult;
                }
            }
            return SyncDevReady(cancelToken, out packet);
        }

        /// <summary>
        /// Closes the serial port if no data has been recieved over the port for 15 seconds.
        /// </summary>
        private void CheckIfPortIsToAutoClose()
        {
            // Stops when port is already closed or there is still some breathing room
            if (_portAutoClosureTicksUtc > 0 || (GetSecondsSinceLastDataPacket() < 15))
                return;

            // Closes the port so that another application(Rider Display) can access it
            _hasSentConfigurationCommands = false;
            // This is Close, not Dispose, so IsPortReadyToRead can reopen the same object. A
            // non-zero _portAutoClosureTicksUtc marks the port as auto-closed.
            _serialCommObj.Close();
            _portAutoClosureTicksUtc = DateTime.UtcNow.Ticks;
        }

        /// <summary>
        /// Tries to reopenthe serial port if it was auto closed.
        /// </summary>
        /// <returns>Whether the serial port is usable for communication.</returns>
        private bool IsPortReadyToRead()
        {
            // Port not closed.
            if (_portAutoClosureTicksUtc <= 0)
                return true;

            // Port was closed yet, grace period hasn't passed since another application might have use it.
            if (DateTime.UtcNow.Ticks - _portAutoClosureTicksUtc < 10 * TimeSpan.TicksPerSecond)
                return false;

            // Another application might try to access the port.
            var commResult = _serialCommObj.Open();
            // On success the configuration is resent, because the auto-close cleared
            // _hasSentConfigurationCommands.
            if (commResult == VWFAErrorId.NoError)
            {
                _portAutoClosureTicksUtc = 0;
                SendConfigurationMessagesIfApplicable();
                return true;
            }

            // Wait a bit more before next try.
            _portAutoClosureTicksUtc = DateTime.UtcNow.Ticks;
            // Restarting the timer delays the next reopen attempt by another 10 s.
            return false;
        }

        /// <summary>
        /// Applies necessary setup configuration when applicable (EvtaTix models).
        /// </summary>
        /// <returns>Error id.</returns>
        private VWFAErrorId SendConfigurationMessagesIfApplicable()
        {
            var commResult = VWFAErrorId.NoError;

            // For the EvtaTix devices to work, we must explicitly configure them.
            if (_hasSentConfigurationCommands == false && ProtocolInUse == CommProtocolId.EvtaTix)
            {
                // Set before sending. SendCommand can reach IsPortReadyToRead, which calls this
                // method again, and the flag stops that nested call from resending the sequence.
                _hasSentConfigurationCommands = true;
                
                // The messages are sent in this order, and the first failure stops the rest.
                // Devices on CommProtocolId.HxmBt are never configured here.
                Func<VWFAErrorId>[] configurationMessages =
                {
                    // Set the lifesign period (3 seconds) and link timeout (10 seconds).
                    () => SendCommand(ZephyrMessageID.SetBtLinkConfig, new Dictionary<ZephyrPayloadField, short>
                    {
                        { ZephyrPayloadField.LifesignPeriod, 3000 },
                        { ZephyrPayloadField.LinkTimeout, 10000 },
                    }),
                    // Disable log to flash (or SD card) so that we don't abuse the computer engine with too much logging.
                    // It is not clearly defined which configuration item does what, and if this one is the one controlling it precisely.
                    // Zephyr API user guide.pdf suggests that evtatix devices don't have flash memory in the first place.
                    () => SendCommand(ZephyrMessageID.SetEvtaTixUserConfigItem, new Dictionary<ZephyrPayloadField, short>
                    {
                        // 0 logging settings seen so far in the DCM logs, so it makes sense to disable it.
                        { ZephyrPayloadField.ConfigurationItemNumber, 0 },
                        { ZephyrPayloadField.ConfigurationItemValue, 0 },
                    }),
                    () => SendCommand(ZephyrMessageID.SetGeneralDataTransmitState, new Dictionary<ZephyrPayloadField, short>
                    {
                        { ZephyrPayloadField.State, 0x01 },
                    }),
                    
                    () => SendCommand(ZephyrMessageID.SetSummaryDataUpdateRate, new Dictionary<ZephyrPayloadField, short>
                    {
                        { ZephyrPayloadField.State, 0x0000 },
                    }),
                    () => SendCommand(ZephyrMessageID.SetEcgWaveformTransmitState, new Dictionary<ZephyrPayloadField, short>
                    {
                        { ZephyrPayloadField.State, 0x01 },
                    }),
                };
                foreach (var configurationMessage in configurationMessages)
                {
                    commResult = configurationMessage();
                    if (commResult != VWFAErrorId.NoError)
                    {
                        // Cleared so the whole sequence is retried on the next successful sync or
                        // reopen.
                        _hasSentConfigurationCommands = false;
                        return commResult;
                    }
                }
            }

            return commResult;
        }

        #endregion
    }
}
