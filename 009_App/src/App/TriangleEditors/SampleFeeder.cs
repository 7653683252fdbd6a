/*
 * Runs a background thread that turns interleaved 16-bit samples into scaled two-channel blocks of
 * doubles and raises DataReady with each block. Producers write into sampleBuffer and raise
 * bytesPending while holding syncLock. FeedLoop polls every millisecond, copies the pending
 * samples under the same lock and resets the count to zero. The event is then raised on the feeder
 * thread. StartFeeding must run before any writes, because it allocates the buffer.
 */
using System;

namespace App.TriangleEditors
{
    internal class SampleFeeder
    {
        private Arction.SignalTools.DataGeneratedEventHandler dataReadyHandler;

        internal short[] sampleBuffer;

        /// <summary>
        /// Multiplier applied to every sample at copy time, so a change takes effect from the next
        /// block.
        /// </summary>
        internal float gain;

        /// <summary>
        /// Counts 16-bit values, not bytes; it is also the write offset for the next producer
        /// write.
        /// </summary>
        internal int bytesPending;

        internal object syncLock;

        private volatile bool stopRequested;

        private System.Threading.Thread feedThread;

        public SampleFeeder()
        {
            dataReadyHandler = null;
            sampleBuffer = null;
            gain = 1;
            bytesPending = 0;
            syncLock = new object();
            stopRequested = false;
            feedThread = null;
        }

        internal event Arction.SignalTools.DataGeneratedEventHandler DataReady
        {
            add
            {
                Arction.SignalTools.DataGeneratedEventHandler _old;
                Arction.SignalTools.DataGeneratedEventHandler _tmp = this.dataReadyHandler;
                do
                {
                    _old = _tmp;
                    Arction.SignalTools.DataGeneratedEventHandler _new = (Arction.SignalTools.DataGeneratedEventHandler)System.Delegate.Combine(_old, value);
                    // If another thread swapped the handler since it was read, the exchange fails
                    // and the loop retries with the newer value.
                    _tmp = System.Threading.Interlocked.CompareExchange(ref this.dataReadyHandler, _new, _old);
                } while ((object)_tmp != _old);
            }
            remove
            {
                Arction.SignalTools.DataGeneratedEventHandler _old;
                Arction.SignalTools.DataGeneratedEventHandler _tmp = this.dataReadyHandler;
                do
                {
                    _old = _tmp;
                    Arction.SignalTools.DataGeneratedEventHandler _new = (Arction.SignalTools.DataGeneratedEventHandler)System.Delegate.Remove(_old, value);
                    _tmp = System.Threading.Interlocked.CompareExchange(ref this.dataReadyHandler, _new, _old);
                } while ((object)_tmp != _old);
            }
        }

        internal bool StartFeeding(int bufferBytes)
        {
            // A thread already exists; feedThread only returns to null when FeedLoop exits.
            if (feedThread != null)
            {
                return false;
            }

            // One short per two bytes, so a 4000-byte capture buffer holds 2000 samples.
            this.sampleBuffer = new short[bufferBytes / 2];
            this.bytesPending = 0;
            this.stopRequested = false;
            
			this.feedThread = new System.Threading.Thread(FeedLoop);
            this.feedThread.Start();
            return true;
        }
        
        internal void StopFeeding()
        {
            this.stopRequested = true;
        }

        private void FeedLoop()
        {
            object _myMut = syncLock;
            short[] _myBuffer = this.sampleBuffer;

            while (!this.stopRequested)
            {
                // Read without the lock to skip idle passes; the count is read again under the lock
                // and the copy covers exactly that many samples.
                int _count = this.bytesPending;
                if (_count > 0)
                {
                    double[][] _data = new double[2][];

                    lock (_myMut)
                    {
                        _count = this.bytesPending;
                        _data[0] = new double[_count / 2];
                        _data[1] = new double[_count / 2];
                        int _i = 0;
                        // Even slots go to channel 0 and odd slots to channel 1; with _count 4 and
                        // gain 0.5, samples 100, 200, 300, 400 become {50, 150} and {100, 200}.
                        for (int _j = 0; _j < _count; _j += 2)
                        {
                            _data[0][_i] = _myBuffer[_j]* (double)gain;
                            _data[1][_i] = _myBuffer[_j + 1] * (double)gain;
                            _i++;
                        }

                        // Zeroing the count makes the next write start again at index 0.
                        this.bytesPending = 0;
                    }

                    // Raised outside the lock, so a slow handler doesn't block producers.
                    if (this.dataReadyHandler != null)
                        this.dataReadyHandler(new Arction.SignalTools.DataGeneratedEventArgs(_data, -1d, Arction.SignalTools.DataGeneratedStatus.Ok));
                }

                System.Threading.Thread.Sleep(1);
            }

            this.feedThread = null;
        }
    }
}
