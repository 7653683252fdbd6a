/*
 * Implements an in-memory serial link for BaseSerialComm. A server instance creates two blocking
 * byte queues and a pin-state object. A client built from that server shares the same objects with
 * the two queues swapped, so bytes one side writes become the other side's input. Reads wait on
 * the queue until the requested count arrives, the remaining timeout ends, or cancellation is
 * requested. Open and close only flip a flag, and only the server disposes the queues.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using EvtaTix.Ascent.Device.Enums;

namespace EvtaTix.Ascent.Device.Comm.Serial
{
    public class MemorySerialComm : BaseSerialComm
    {
        /// <summary>
        /// Queue this instance reads from; on a client it is the server's _outputBytes.
        /// </summary>
        private readonly BlockingCollection<byte> _inputBytes;
        private readonly BlockingCollection<byte> _outputBytes;
        /// <summary>
        /// One object shared by server and client, so a DTR or RTS level set on either side is read
        /// back by the other.
        /// </summary>
        private readonly PinEnables _pinEnables;
        private bool _isOpen;

        public bool IsServer { get; }

        /// <summary>Server constructor</summary>
        public MemorySerialComm()
        {
            _inputBytes = new BlockingCollection<byte>();
            _outputBytes = new BlockingCollection<byte>();
            IsServer = true;
            _isOpen = false;
            _pinEnables = new PinEnables();
        }

        /// <summary>Client constructor</summary>
        public MemorySerialComm(MemorySerialComm serverComm)
        {
            // share collections used by server
            serverComm.GetClientBuffers(out _inputBytes, out _outputBytes, out _pinEnables);

            // initialize members
            IsServer = false;
            _isOpen = false;
        }

        /// <summary>returns the client input and output buffers, client can read and write based on these buffer location</summary>
        public void GetClientBuffers(out BlockingCollection<byte> clientInBytes, out BlockingCollection<byte> clientOutBytes, out PinEnables pinEnables)
        {
            // Calling this on a client throws, so a client can only be built from a server.
            if (!IsServer)
                throw new InvalidOperationException($"Comm object is not the server!");

            // The swap is what links the pair: the server's output queue becomes the client's
            // input queue, and the server's input queue becomes the client's output queue.
            clientInBytes = _outputBytes;
            clientOutBytes = _inputBytes;
            pinEnables = _pinEnables;
        }

        protected override bool IsPortOpen()
        {
            return _isOpen;
        }

        protected override string FormatPortName()
        {
            return string.Empty;
        }

        protected override int GetRxCount()
        {
            // Bytes queued but not yet taken play the role of a hardware receive buffer count.
            return _inputBytes.Count;
        }

        protected override bool GetDtrEnable()
        {
            return _pinEnables.Dtr;
        }

        protected override void SetDtrEnable(bool enable)
        {
            _pinEnables.Dtr = enable;
        }

        protected override bool GetRtsEnable()
        {
            return _pinEnables.Rts;
        }

        protected override void SetRtsEnable(bool enable)
        {
            _pinEnables.Rts = enable;
        }

        protected override VWFAErrorId OpenThePort()
        {
            _isOpen = true;

            return VWFAErrorId.NoError;
        }

        protected override VWFAErrorId ReadThePort(byte[] bytesRead, int bytesReadOffset, int numBytesToRead, int timeout, CancellationToken cancelToken, out int totalBytesRead)
        {
            totalBytesRead = 0;

            // some drivers (FTDI) make extraneous calls to Read routine with NumBytesToRead <= 0
            if (numBytesToRead <= 0)
                return VWFAErrorId.NoError;

            try
            {
                // A timeout of -1 waits without limit; otherwise the deadline is in ticks, e.g.
                // 500 ms becomes 5,000,000 ticks.
                var finalTimeout = timeout != -1 ? timeout * 10_000L : long.MaxValue; // convert milliseconds to ticks
                var initialTicks = DateTime.UtcNow.Ticks;

                do
                {
                    if (cancelToken.IsCancellationRequested)
                        return VWFAErrorId.OperationCancelled;

                    // Waits up to the remaining timeout; on expiry the bytes gathered so far are
                    // kept and NoError is returned, while cancellation during the wait throws and
                    // is caught below.
                    if (!_inputBytes.TryTake(out var val, timeout, cancelToken))
                        return VWFAErrorId.NoError;

                    bytesRead[totalBytesRead + bytesReadOffset] = val;
                    ++totalBytesRead;

                    // update timeout since we can take a while for sends that take a line or two in to complete
                    if (timeout != -1)
                    {
                        var elapsedTicks = DateTime.UtcNow.Ticks - initialTicks;
                        // Shrinks the next wait to what is left of the whole budget, e.g. 500 ms
                        // with 120 ms elapsed gives 380 ms.
                        timeout = (int) ((finalTimeout - elapsedTicks) / 10_000L); // convert ticks to milliseconds
                        if (timeout <= 0)
                            return VWFAErrorId.NoError;
                    }
                } while (totalBytesRead < numBytesToRead); // if we are blocked on collection, we should wait for a byte. Otherwise we are waiting for a instmsg or stream and we should exit if timeout expires
            }
            catch (OperationCanceledException)
            {
                return VWFAErrorId.OperationCancelled;
            }

            return VWFAErrorId.NoError;
        }

        protected override VWFAErrorId WriteThePort(byte[] bytesToWrite, int bytesToWriteOffset, int numBytesToWrite)
        {
            // The queues are created without a capacity, so Add does not wait for the reader.
            for(var i = 0; i < numBytesToWrite; ++i) 
                _outputBytes.Add(bytesToWrite[bytesToWriteOffset + i]);
            return VWFAErrorId.NoError;
        }

        protected override void CloseThePort()
        {
            _isOpen = false;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // A client shares the server's queues, so only the server may dispose them.
            if (!disposing || !IsServer)
                return;

            _inputBytes.Dispose();
            _outputBytes.Dispose();
        }

        /// <summary>
        /// A reference type, so both sides of the pair hold the same instance.
        /// </summary>
        public class PinEnables
        {
            public bool Dtr;
            public bool Rts;
        }
    }
}
