/*
 * Streams multichannel sample data from a PCM WAV file or from one of two 32-bit integer formats,
 * either paced in real time or all at once. OpenFile picks a header reader by file extension; the
 * header reader sets Channels, SampleRate, SampleBits and SampleCount and leaves the stream at the
 * first sample. ReadWavSamples and ReadSignalDataSamples then turn raw bytes into per-channel
 * double arrays scaled by ScaleFactor. Start runs either a worker thread (ThreadProc) or a
 * DispatcherTimer (OnFirstTimerTick, then OnTimerTick); both read as many samples as elapsed
 * wall-clock time calls for and raise DataGenerated, MarkerRead and EndOfFile. Setting IsStopped
 * ends either loop, which clears oThread, closes the file and raises Stopped, and while oThread is
 * set OpenFile and ReadWholeFile refuse to run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Threading;
using Arction.WPF.SignalTools;

namespace Licensing
{
    #region SignalFileReader

    /// <summary>
    /// One instance owns at most one open BinaryReader at a time; a path that opens a file either
    /// leaves it open for streaming or closes it through CloseFile before returning.
    /// </summary>
    sealed class SignalFileReader
    {
        #region Constants

        internal const bool AutoStartEnabled = false;
        internal const bool AutoStopEnabled = false;
        internal const ThreadType DefaultThreadType = ThreadType.Thread;
        internal const double DefaultScale = 1d;
        /// <summary>
        /// Default poll period assigned to IntervalMs by the constructor; 10 ms corresponds to
        /// 100,000 DateTime ticks.
        /// </summary>
        internal const uint DefaultIntervalMs = 10u;
        internal const bool VerboseLogging = false;

        #endregion

        //------------------------------------------------------------------------------

        #region Events

        #region DataGeneratedEventHandler

        /// <summary>
        /// New data generated.
        /// </summary>
        [Description("New data generated.")]
        [field: NonSerialized]
        public event DataGeneratedEventHandler DataGenerated;

        #endregion

        //------------------------------------------------------------------------------

        #region MarkerReadEventHandler

        /// <summary>
        /// Marker read.
        /// </summary>
        [Description("Marker read.")]
        [field: NonSerialized]
        public event MarkerReadEventHandler MarkerRead;

        #endregion

        //------------------------------------------------------------------------------

        #region StartedEventHandler

        /// <summary>
        /// Signal reader has been started.
        /// </summary>
        [Description("Signal reader has been started.")]
        [field: NonSerialized]
        public event StartedEventHandler Started;

        #endregion

        //------------------------------------------------------------------------------

        #region StoppedEventHandler

        /// <summary>
        /// Signal reader has stopped.
        /// </summary>
        [Description("Signal reader has stopped.")]
        [field: NonSerialized]
        public event StoppedEventHandler Stopped;

        #endregion

        //------------------------------------------------------------------------------

        #region EndOfFileEventHandler

        /// <summary>
        /// End of file has been reached.
        /// </summary>
        [Description("End of file has been reached.")]
        [field: NonSerialized]
        public event EndOfFileEventHandler EndOfFile;

        #endregion

        #endregion

        //------------------------------------------------------------------------------

        #region Properties

        #region FileFilter

        /// <summary>
        /// Filter string for file open dialog.
        /// </summary>
        [Description("Filter string for file open dialog.")]
        public static string FileFilter
        {
            // The filter text comes from the resource string table rather than a literal.
            get { return ResourceStrings.B(558); }
        }

        #endregion

        //------------------------------------------------------------------------------

        #region SamplingFrequency

        /// <summary>
        /// Sampling frequency. The number of output points calculated per second.
        /// </summary>
        [Category("Signal reader")]
        [Description("Sampling frequency. The number of output points calculated per second.")]
        public int SamplingFrequency { get { return SampleRate; } }

        #endregion

        //------------------------------------------------------------------------------

        #region ChannelCount

        /// <summary>
        /// Channel count.
        /// </summary>
        [Category("Signal reader")]
        [Description("Channel count.")]
        public int ChannelCount { get { return Channels; } }

        #endregion

        //------------------------------------------------------------------------------

        #region TotalSamples

        [Category("Signal reader")]
        public long TotalSamples { get { return SampleCount; } }

        #endregion

        //------------------------------------------------------------------------------

        #region FileSize

        /// <summary>
        /// File size in bytes.
        /// </summary>
        [Category("Signal reader")]
        [Description("File size in bytes.")]
        public long FileSize { get { return FileLength; } }

        #endregion

        //------------------------------------------------------------------------------

        #region BitsPerSample

        /// <summary>
        /// Bits per sample.
        /// </summary>
        [Category("Signal reader")]
        [Description("Bits per sample.")]
        public int BitsPerSample { get { return SampleBits; } }

        #endregion

        #endregion

        //------------------------------------------------------------------------------

        #region Delegates

        Dictionary<object, List<Delegate>> dEvents = new Dictionary<object, List<Delegate>>();

        #endregion

        //------------------------------------------------------------------------------

        #region Fields

        #region Private

        [NonSerialized]
        internal volatile bool IsStopped;

        /// <summary>
        /// Reader over the open file, or null when no file is open; Start opens the file only when
        /// this is null, so a file opened earlier by OpenFile is reused with its stream position
        /// unchanged.
        /// </summary>
        [NonSerialized]
        private BinaryReader fin;

        /// <summary>
        /// Seconds per sample bundle, 1 / SampleRate, set when streaming starts; at 1000 Hz it is
        /// 0.001, so a block sent after 499 bundles is stamped (499 + 1) × 0.001 = 0.5 s.
        /// </summary>
        [NonSerialized]
        private double dResolutionSeconds;

        /// <summary>
        /// Selects ReadWavSamples for WAV files and ReadSignalDataSamples for the two 32-bit
        /// formats; set by OpenFile.
        /// </summary>
        [NonSerialized]
        private SignalReader.FileFormat fFileFormat;

        /// <summary>
        /// Holds the worker Thread or the DispatcherTimer while streaming runs and is null
        /// otherwise; Start, OpenFile and ReadWholeFile test it for null to detect a running
        /// reader.
        /// </summary>
        [NonSerialized]
        private object oThread;

        /// <summary>
        /// IntervalMs converted to 100 ns ticks, so 10 ms gives 100,000 ticks; a read happens only
        /// once more than this has passed since lLastElapsedTicks.
        /// </summary>
        [NonSerialized]
        private long lPollTimeTicks;

        /// <summary>
        /// Sample bundles delivered through DataGenerated since streaming began; the shortfall
        /// against elapsed time decides how many to read next.
        /// </summary>
        [NonSerialized]
        private long lSamplesSent;

        /// <summary>
        /// Wall-clock ticks when streaming began; every target sample count is measured from here,
        /// so playback speed follows real time rather than the poll rate.
        /// </summary>
        [NonSerialized]
        private long lStartTicks;

        /// <summary>
        /// Tick value of the last poll that passed the poll-period gate.
        /// </summary>
        [NonSerialized]
        private long lLastElapsedTicks;

        /// <summary>
        /// Time of the current poll, shared between the gate check and the later update of
        /// lLastElapsedTicks.
        /// </summary>
        [NonSerialized]
        private long lNowTicks;

        #endregion

        #region Public

        /// <summary>
        /// When set, reaching end of file rewinds the stream to the first sample so streaming
        /// loops; when clear, end of file sets IsStopped and streaming ends.
        /// </summary>
        internal bool StopAtEndOfFile;

        [NonSerialized]
        internal bool IsEnabled;

        /// <summary>
        /// Multiplier applied to every raw integer sample; 1.0 leaves values in the file's integer
        /// units, so a 16-bit value of -32768 stays -32768.0.
        /// </summary>
        internal double ScaleFactor;
        /// <summary>
        /// Channels, SampleBits and SampleRate are zeroed by OpenFile and then filled in by the
        /// header reader for the file's format.
        /// </summary>
        internal int Channels;
        internal int SampleBits;
        internal int SampleRate;

        /// <summary>
        /// Length of the open file in bytes, used by the header readers to derive SampleCount.
        /// </summary>
        [NonSerialized]
        internal long FileLength;

        /// <summary>
        /// Number of sample bundles, one value per channel, that the header readers compute from
        /// the bytes after the header.
        /// </summary>
        [NonSerialized]
        internal long SampleCount;

        /// <summary>
        /// Path opened by OpenFile; it must be set before Start or OpenFile, and ReadWholeFile
        /// assigns it from its argument.
        /// </summary>
        [NonSerialized]
        internal string FilePath;

        internal bool IsPaused;
        /// <summary>
        /// Chooses in Start between a dedicated thread and a DispatcherTimer.
        /// </summary>
        internal ThreadType ThreadingMode;
        /// <summary>
        /// Poll period in milliseconds for both threading modes; the timer interval is raised to 1
        /// ms when this is zero.
        /// </summary>
        internal uint IntervalMs;

        #endregion

        #endregion

        //##############################################################################

        #region Methods

        #region Public

        #region SignalFileReader

        public SignalFileReader()
        {
            // Starts with no file and IsStopped true, so the reader is idle until Start succeeds.
            IsEnabled = true;
            IsPaused = false;
            ScaleFactor = 1.0;
            Channels = 0;
            SampleRate = 0;
            FileLength = 0;
            SampleCount = 0;
            FilePath = "";
            ThreadingMode = ThreadType.Thread;
            IntervalMs = DefaultIntervalMs;
            fin = null;
            dResolutionSeconds = 0.0;
            fFileFormat = SignalReader.FileFormat.Wav;
            oThread = null;
            lPollTimeTicks = 0;
            lSamplesSent = 0;
            lStartTicks = 0;
            lLastElapsedTicks = 0;
            lNowTicks = 0;
            IsStopped = true;
        }

        #endregion

        //------------------------------------------------------------------------------

        #region Start

        internal void Start()
        {
            // A non-null oThread means streaming is already running, so a second Start does
            // nothing.
            if (oThread != null)
            {
                return;
            }

            // Opens and parses the file only when no reader is open; a failed open closes the file
            // and Start returns without raising any event.
            if (fin == null)
            {
                SignalReader.OpenResult result = OpenFile();
                if (result != SignalReader.OpenResult.OK)
                {
                    CloseFile();
                    return;
                }
            }

            // Cleared before the thread or timer starts, because both loops exit as soon as they
            // see it true.
            IsStopped = false;

            switch (ThreadingMode)
            {
                case ThreadType.Thread:
                    // The worker thread raises every event itself, so handlers run off the
                    // caller's thread in this mode.
                    Thread thread = new Thread(new ThreadStart(ThreadProc));
                    thread.Name = ResourceStrings.B(796);
                    oThread = thread;
                    thread.Start();
                    break;

                // A DispatcherTimer ticks on the dispatcher of the thread that creates it, so in
                // this mode all events are raised on the thread that called Start, and that thread
                // needs a running dispatcher.
                case ThreadType.Timer:
                    StartTimer();
                    break;
            }
        }

        #endregion

        //------------------------------------------------------------------------------

        #region OpenFile

        internal SignalReader.OpenResult OpenFile()
        {
            // Reopening while streaming would replace the reader under the running loop, so it is
            // refused.
            if (oThread != null)
            {
                return SignalReader.OpenResult.SignalReaderRunning;
            }

            SignalReader.OpenResult result = SignalReader.OpenResult.OK;
            // The previous reader is closed and the format fields reset, so a failed open leaves
            // Channels, SampleRate and SampleCount at zero.
            CloseFile();

            SampleBits = 0;
            Channels = 0;
            SampleRate = 0;
            FileLength = 0;
            SampleCount = 0;

            try
            {
                // Any exception from opening the stream, such as a missing file or denied access,
                // is reported as FileNotAccessible.
                fin = new BinaryReader(new FileStream(FilePath, FileMode.Open, FileAccess.Read));
            }
            catch
            {
                fin = null;
                return SignalReader.OpenResult.FileNotAccessible;
            }

            // The format is chosen only by the lower-cased extension, compared with entries from
            // the resource string table, not by the file's content.
            string sExtension = Path.GetExtension(FilePath).ToLower();
            FileLength = fin.BaseStream.Length;

            if (sExtension == ResourceStrings.B(837))
            {
                fFileFormat = SignalReader.FileFormat.Wav;
                // Only InvalidWavFormat is treated as a failure here.
                SignalReader.WavHeaderReadResult headerResult = ReadWavHeader();
                if (headerResult == SignalReader.WavHeaderReadResult.InvalidWavFormat)
                {
                    result = SignalReader.OpenResult.UnknownWaveFormat;
                }
            }
            else if (sExtension == ResourceStrings.B(846))
            {
                fFileFormat = SignalReader.FileFormat.Sid;
                // Both 32-bit formats share one header layout and one sample reader, so they
                // differ only in the recorded fFileFormat.
                SampleBits = 32;
                ReadSignalDataHeader();
                // ReadSignalDataHeader signals a bad header by leaving Channels or SampleRate at
                // zero rather than by returning a result.
                if (Channels <= 0 || SampleRate <= 0)
                {
                    result = SignalReader.OpenResult.UnknownWaveFormat;
                }
            }
            else if (sExtension == ResourceStrings.B(855))
            {
                fFileFormat = SignalReader.FileFormat.Ssd;
                SampleBits = 32;
                ReadSignalDataHeader();
                if (Channels <= 0 || SampleRate <= 0)
                {
                    result = SignalReader.OpenResult.UnknownWaveFormat;
                }
            }
            else
            {
                result = SignalReader.OpenResult.UnknownExtension;
            }

            // On any failure the file is closed, so fin is null and a later Start retries the
            // open.
            if (result != SignalReader.OpenResult.OK)
            {
                CloseFile();
            }

            return result;
        }

        #endregion

        //------------------------------------------------------------------------------

        #region ReadWholeFile

        public SignalReader.OpenResult ReadWholeFile(string sFileName, out int iChannels, out int iSamplingFrequency, out double[][] data, out SignalReader.Marker[] markers)
        {
            // The outputs are set first so that every early return leaves them at zero or null.
            data = null;
            iChannels = 0;
            iSamplingFrequency = 0;
            markers = null;
            // Refused while streaming because this method shares fin and the format fields with
            // the running loop.
            if (oThread != null)
                return SignalReader.OpenResult.SignalReaderRunning;
            CloseFile();
            FilePath = sFileName;

            SignalReader.OpenResult result = OpenFile();
            if (result != SignalReader.OpenResult.OK)
            {
                CloseFile();
                return result;
            }

            iChannels = Channels;
            iSamplingFrequency = SampleRate;

            long lTotalSamples = SampleCount;
            int iSamplesRead = 0;
            int iMarker = 0;
            List<double[][]> blocks = new List<double[][]>();
            List<SignalReader.Marker> markerList = new List<SignalReader.Marker>();

            // Each pass asks for all remaining bundles, but a pass ends early at a marker word, so
            // the samples arrive as several blocks split at each marker.
            while (iSamplesRead < lTotalSamples)
            {
                int iCount = 0;
                int iSamplesToRead = (int)lTotalSamples - iSamplesRead;
                double[][] block = new double[Channels][];
                SignalReader.ReadSampleBundlesStatus status;

                if (fFileFormat == SignalReader.FileFormat.Wav)
                {
                    status = ReadWavSamples(iSamplesToRead, ref block, out iCount, out iMarker);
                }
                else
                {
                    status = ReadSignalDataSamples(iSamplesToRead, ref block, out iCount, out iMarker);
                }

                iSamplesRead += iCount;

                // Passes that stop on a marker word return no samples, so only non-empty blocks
                // are kept.
                if (iCount > 0)
                {
                    blocks.Add(block);
                }

                if (status == SignalReader.ReadSampleBundlesStatus.Marker)
                {
                    SignalReader.Marker marker = new SignalReader.Marker();
                    marker.Type = iMarker;
                    // The timestamp is one sample after the bundles read so far; a marker after
                    // 1000 bundles at 1000 Hz gets (1000 + 1) / 1000 = 1.001 s.
                    marker.TimeStamp = (iSamplesRead + 1) / (double)SampleRate;
                    markerList.Add(marker);
                }

                // A short read at end of file ends the loop even when fewer bundles than
                // SampleCount have arrived.
                if (status == SignalReader.ReadSampleBundlesStatus.SamplesPartiallyReadEndOfFile)
                {
                    IsStopped = true;
                    break;
                }
            }

            // The total is the sum of each kept block's first-channel length; every channel in a
            // block has that length because the readers resize all channels together.
            int iTotalLength = 0;
            foreach (double[][] block in blocks)
            {
                if (block != null && block[0] != null)
                {
                    iTotalLength += block[0].Length;
                }
            }

            // When no samples were read, data stays null while markers is still set to an array,
            // possibly empty.
            if (iTotalLength > 0)
            {
                double[][] allData = new double[Channels][];
                for (int iChannel = 0; iChannel < Channels; iChannel++)
                {
                    allData[iChannel] = new double[iTotalLength];
                }

                // Blocks are copied in read order, so iPosition is where the current block starts
                // in every channel; with blocks of 300 and 200 bundles, the second lands at index
                // 300.
                int iPosition = 0;
                foreach (double[][] block in blocks)
                {
                    int iLength = block[0].Length;
                    for (int iChannel = 0; iChannel < Channels; iChannel++)
                    {
                        Array.Copy(block[iChannel], 0, allData[iChannel], iPosition, iLength);
                    }
                    iPosition += iLength;
                }

                data = allData;
            }

            markers = markerList.ToArray();
            // The file is closed before returning, so a later Start opens it afresh and reads the
            // header again.
            CloseFile();
            return result;
        }

        #endregion

        //------------------------------------------------------------------------------

        #region ToString

        public override string ToString()
        {
            return ResourceStrings.B(864);
        }

        #endregion

        //------------------------------------------------------------------------------
        #region Subscribe
        public bool Subscribe(object id, DataGeneratedEventHandler dataGenerated, StartedEventHandler started, StoppedEventHandler stopped, EndOfFileEventHandler endOfFile, MarkerReadEventHandler markerRead)
        {

            // Returns false without registering anything when id is null or no handler is given.
            if (id == null)
            {
                return false;
            }
            else if (dataGenerated == null && started == null && stopped == null && endOfFile == null && markerRead == null)
            {
                return false;
            }

            // Handlers are stored in the fixed order data, started, stopped, end of file, marker,
            // which Unsubscribe relies on when casting by index; Dictionary.Add throws on a
            // repeated id before any handler is attached.
            dEvents.Add(id, new List<Delegate> { dataGenerated, started, stopped, endOfFile, markerRead });

            // Null handlers are kept in the stored list, but adding null to an event has no
            // effect.
            DataGenerated += dataGenerated;
            EndOfFile += endOfFile;
            MarkerRead += markerRead;
            Started += started;
            Stopped += stopped;

            return true;
        }

        #endregion
        //--------------------------------------------------------------------------

        #region Unsubscribe
        public bool Unsubscribe(object id)
        {

            // Unknown ids return false; removal uses the exact delegates stored by Subscribe, so
            // handlers attached some other way stay attached.
            if (dEvents.ContainsKey(id))
            {
                List<Delegate> lst = dEvents[id];
                dEvents.Remove(id);

                DataGenerated -= lst[0] as DataGeneratedEventHandler;
                Started -= lst[1] as StartedEventHandler;
                Stopped -= lst[2] as StoppedEventHandler;
                EndOfFile -= lst[3] as EndOfFileEventHandler;
                MarkerRead -= lst[4] as MarkerReadEventHandler;

                return true;
            }

            return false;
        }

        #endregion

        #endregion

        //------------------------------------------------------------------------------

        #region Private

        #region OnTimerTick

        private void OnTimerTick(object sender, EventArgs e)
        {
            // A stop is carried out on the next tick: the timer is detached, oThread cleared so
            // Start can run again, the file closed and Stopped raised, all on the dispatcher
            // thread.
            if (IsStopped)
            {
                DispatcherTimer timer = sender as DispatcherTimer;
                if (timer != null)
                {
                    timer.Stop();
                    timer.Tick -= new EventHandler(OnTimerTick);
                    oThread = null;
                    CloseFile();
                    if (Stopped != null)
                    {
                        Stopped();
                    }
                }
                return;
            }

            lNowTicks = DateTime.Now.Ticks;
            // Ticks closer together than the poll period are skipped; the amount read depends on
            // elapsed time, not on how many ticks occurred.
            if (lNowTicks - lLastElapsedTicks <= lPollTimeTicks)
            {
                return;
            }

            // The target is how many bundles should have played since start; at 1000 Hz and 0.25 s
            // elapsed it is 250, so with 240 already sent, 10 are read.
            long lTargetSamples = (long)(TimeSpan.FromTicks(lNowTicks - lStartTicks).TotalSeconds * SampleRate);
            int iSamplesToRead = (int)(lTargetSamples - lSamplesSent);
            double[][] data = new double[Channels][];
            int iRead = 0;
            int iMarker = 0;

            // A pass can return fewer bundles than requested when it stops at a marker, so the
            // loop keeps reading until the shortfall is covered or end of file is reached.
            while (iRead < iSamplesToRead)
            {
                int iCount = 0;
                SignalReader.ReadSampleBundlesStatus status;

                if (fFileFormat == SignalReader.FileFormat.Wav)
                {
                    status = ReadWavSamples(iSamplesToRead, ref data, out iCount, out iMarker);
                }
                else
                {
                    status = ReadSignalDataSamples(iSamplesToRead, ref data, out iCount, out iMarker);
                }

                iRead += iCount;

                if (iCount > 0)
                {
                    if (DataGenerated != null)
                    {
                        // Each block is stamped with the time of its first bundle, (lSamplesSent +
                        // 1) × dResolutionSeconds, before lSamplesSent advances.
                        DataGenerated(new DataGeneratedEventArgs(data, (lSamplesSent + 1) * dResolutionSeconds, DataGeneratedStatus.Ok));
                    }
                    lSamplesSent += iCount;
                }

                if (status == SignalReader.ReadSampleBundlesStatus.Marker)
                {
                    if (MarkerRead != null)
                    {
                        // A marker is stamped with the time just after the samples already sent.
                        MarkerRead(new MarkerReadEventArgs(iMarker, (lSamplesSent + 1) * dResolutionSeconds));
                    }
                }

                if (status == SignalReader.ReadSampleBundlesStatus.SamplesPartiallyReadEndOfFile)
                {
                    if (EndOfFile != null)
                    {
                        EndOfFile();
                    }

                    // Rewinding to the first sample, byte 12 after the 12-byte header of the
                    // 32-bit formats or byte 44 for WAV, makes playback loop; lSamplesSent keeps
                    // counting, so timestamps keep rising.
                    if (StopAtEndOfFile)
                    {
                        if (fFileFormat == SignalReader.FileFormat.Sid)
                        {
                            fin.BaseStream.Position = 12;
                        }
                        else if (fFileFormat == SignalReader.FileFormat.Ssd)
                        {
                            fin.BaseStream.Position = 12;
                        }
                        else if (fFileFormat == SignalReader.FileFormat.Wav)
                        {
                            fin.BaseStream.Position = 44;
                        }
                    }
                    else
                    {
                        // The timer keeps running; the next tick sees IsStopped and shuts
                        // everything down.
                        IsStopped = true;
                    }
                    break;
                }
            }

            // Recorded even when nothing was read, so the next read waits a full poll period.
            lLastElapsedTicks = lNowTicks;
        }

        #endregion

        //------------------------------------------------------------------------------

        #region StartTimer

        private void StartTimer()
        {
            // Timing state is reset here, before the first tick; in thread mode the same reset
            // happens inside ThreadProc after Started is raised.
            lStartTicks = DateTime.Now.Ticks;
            lPollTimeTicks = TimeSpan.FromMilliseconds(IntervalMs).Ticks;
            lLastElapsedTicks = lStartTicks;
            dResolutionSeconds = 1.0 / SampleRate;
            lSamplesSent = 0;

            DispatcherTimer timer = new DispatcherTimer();
            // The first tick goes to OnFirstTimerTick, which raises Started and swaps in
            // OnTimerTick.
            timer.Tick += new EventHandler(OnFirstTimerTick);
            // An IntervalMs of zero becomes a 1 ms interval.
            if (IntervalMs < 1)
            {
                timer.Interval = new TimeSpan(0, 0, 0, 0, 1);
            }
            else
            {
                timer.Interval = new TimeSpan(0, 0, 0, 0, (int)IntervalMs);
            }
            // Storing the timer is what marks the reader as running.
            oThread = timer;
            timer.Start();
        }

        #endregion

        //------------------------------------------------------------------------------

        #region ThreadProc

        private void ThreadProc()
        {
            // Started is raised on the worker thread before timing begins, so time spent in the
            // handlers does not count toward the first read.
            if (Started != null)
            {
                Started(new StartedEventArgs(SampleRate, SampleBits, Channels));
            }

            lStartTicks = DateTime.Now.Ticks;
            lPollTimeTicks = TimeSpan.FromMilliseconds(IntervalMs).Ticks;
            lLastElapsedTicks = lStartTicks;
            dResolutionSeconds = 1.0 / SampleRate;
            lSamplesSent = 0;

            // IsStopped is volatile, so a stop requested from another thread is seen on the next
            // pass.
            while (!IsStopped)
            {
                lNowTicks = DateTime.Now.Ticks;
                if (lNowTicks - lLastElapsedTicks > lPollTimeTicks)
                {
                    long lTargetSamples = (long)(TimeSpan.FromTicks(lNowTicks - lStartTicks).TotalSeconds * SampleRate);
                    int iSamplesToRead = (int)(lTargetSamples - lSamplesSent);
                    double[][] data = new double[Channels][];
                    int iRead = 0;
                    int iMarker = 0;

                    // The inner loop also checks IsStopped, so a stop request ends a long catch-up
                    // read early.
                    while (iRead < iSamplesToRead && !IsStopped)
                    {
                        int iCount = 0;
                        SignalReader.ReadSampleBundlesStatus status;

                        if (fFileFormat == SignalReader.FileFormat.Wav)
                        {
                            status = ReadWavSamples(iSamplesToRead, ref data, out iCount, out iMarker);
                        }
                        else
                        {
                            status = ReadSignalDataSamples(iSamplesToRead, ref data, out iCount, out iMarker);
                        }

                        iRead += iCount;

                        if (iCount > 0)
                        {
                            if (DataGenerated != null)
                            {
                                DataGenerated(new DataGeneratedEventArgs(data, (lSamplesSent + 1) * dResolutionSeconds, DataGeneratedStatus.Ok));
                            }
                            lSamplesSent += iCount;
                        }

                        if (status == SignalReader.ReadSampleBundlesStatus.Marker)
                        {
                            if (MarkerRead != null)
                            {
                                MarkerRead(new MarkerReadEventArgs(iMarker, (lSamplesSent + 1) * dResolutionSeconds));
                            }
                        }
                        else if (status == SignalReader.ReadSampleBundlesStatus.SamplesPartiallyReadEndOfFile)
                        {
                            if (EndOfFile != null)
                            {
                                EndOfFile();
                            }

                            // End of file is handled as in OnTimerTick: either rewind to the first
                            // sample, or set IsStopped, which ends the outer loop.
                            if (StopAtEndOfFile)
                            {
                                if (fFileFormat == SignalReader.FileFormat.Sid)
                                {
                                    fin.BaseStream.Position = 12;
                                }
                                else if (fFileFormat == SignalReader.FileFormat.Ssd)
                                {
                                    fin.BaseStream.Position = 12;
                                }
                                else if (fFileFormat == SignalReader.FileFormat.Wav)
                                {
                                    fin.BaseStream.Position = 44;
                                }
                            }
                            else
                            {
                                IsStopped = true;
                            }
                            break;
                        }
                    }

                    lLastElapsedTicks = lNowTicks;
                }

                // Sleeping 1 ms between checks keeps the loop from spinning while it waits for the
                // next poll period.
                Thread.Sleep(1);
            }

            // oThread is cleared and the file closed before Stopped is raised, so a Stopped
            // handler sees an idle reader.
            oThread = null;
            CloseFile();
            if (Stopped != null)
            {
                Stopped();
            }
        }

        #endregion

        //------------------------------------------------------------------------------

        #region CloseFile

        private void CloseFile()
        {
            // Does nothing when no file is open; closing the BinaryReader also closes its
            // FileStream.
            if (fin != null)
            {
                fin.Close();
                fin = null;
            }
        }

        #endregion

        //------------------------------------------------------------------------------

        #region ReadWavHeader

        private SignalReader.WavHeaderReadResult ReadWavHeader()
        {
            // Byte 20 is where the format fields of the canonical WAV header start, after the
            // RIFF, WAVE and fmt chunk headers.
            fin.BaseStream.Position = 0;
            fin.BaseStream.Position = 20;

            // Reads exactly the size of WavInfo; a file too short for it fails as
            // InvalidWavFormat.
            byte[] header = fin.ReadBytes(Marshal.SizeOf(typeof(SignalReader.WavInfo)));
            if (header.Length < Marshal.SizeOf(typeof(SignalReader.WavInfo)))
            {
                return SignalReader.WavHeaderReadResult.InvalidWavFormat;
            }
            // The byte array is pinned so its address stays fixed while Marshal copies it into
            // WavInfo, and the pin is released right after.
            GCHandle handle = GCHandle.Alloc(header, GCHandleType.Pinned);
            SignalReader.WavInfo info = (SignalReader.WavInfo)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(SignalReader.WavInfo));
            handle.Free();

            // Audio format 1 is uncompressed PCM; any other format is rejected.
            if (info.sAudioFormat != 1)
            {
                return SignalReader.WavHeaderReadResult.InvalidWavFormat;
            }

            // Only 8-bit and 16-bit samples are accepted, matching the two decoders in
            // ReadWavSamples.
            if (info.sChannels <= 0 || info.iSampleRate <= 0 || (info.sBitsPerSample != 8 && info.sBitsPerSample != 16))
            {
                return SignalReader.WavHeaderReadResult.InvalidWavFormat;
            }

            Channels = info.sChannels;
            SampleRate = info.iSampleRate;
            SampleBits = info.sBitsPerSample;
            // Sample data is taken to start at byte 44, the size of the canonical header; a
            // 1,000,044-byte stereo 16-bit file gives (1,000,044 − 44) / (2 × 16 / 8) = 250,000
            // bundles.
            fin.BaseStream.Position = 44;
            SampleCount = (FileLength - fin.BaseStream.Position) / (Channels * SampleBits / 8);
            return SignalReader.WavHeaderReadResult.OK;
        }

        #endregion

        //------------------------------------------------------------------------------

        #region ReadSignalDataHeader

        private void ReadSignalDataHeader()
        {
            // The header is a 32-bit channel count followed by a 64-bit double sample rate, 12
            // bytes in all, which leaves the stream at the first sample.
            fin.BaseStream.Position = 0;
            Channels = 0;
            SampleRate = 0;
            SampleCount = 0;
            // A file too short for the header leaves every field at zero, which OpenFile reports
            // as UnknownWaveFormat.
            if (FileLength < 12)
            {
                return;
            }

            int iChannels = fin.ReadInt32();
            double dSampleRate = fin.ReadDouble();
            // Requires room for at least one full bundle of 4-byte values; the long cast keeps
            // channels × 4 from overflowing int.
            if (iChannels <= 0 || (long)iChannels * 4 > FileLength - fin.BaseStream.Position)
            {
                return;
            }
            // The range check is negated so that NaN also fails, because every comparison with NaN
            // is false.
            if (!(dSampleRate > 0 && dSampleRate < int.MaxValue))
            {
                return;
            }
            // Rounded to an integer rate; a rate such as 0.4 rounds to 0 and is rejected below.
            int iSampleRate = (int)Math.Round(dSampleRate);
            if (iSampleRate <= 0)
            {
                return;
            }

            Channels = iChannels;
            SampleRate = iSampleRate;
            // For example, a 4,012-byte file with 2 channels gives (4,012 − 12) / 8 = 500 bundles.
            SampleCount = (FileLength - fin.BaseStream.Position) / ((long)Channels * 4);
        }

        #endregion

        //------------------------------------------------------------------------------

        #region OnFirstTimerTick

        private void OnFirstTimerTick(object sender, EventArgs e)
        {
            DispatcherTimer timer = sender as DispatcherTimer;
            if (timer == null)
            {
                return;
            }

            // The handlers are swapped first so later ticks go straight to OnTimerTick; Started is
            // raised once, and then this tick is processed as a normal one.
            timer.Tick -= new EventHandler(OnFirstTimerTick);
            timer.Tick += new EventHandler(OnTimerTick);

            if (Started != null)
            {
                Started(new StartedEventArgs(SampleRate, SampleBits, Channels));
            }

            OnTimerTick(sender, e);
        }

        #endregion

        //------------------------------------------------------------------------------

        #region ReadSignalDataSamples

        private SignalReader.ReadSampleBundlesStatus ReadSignalDataSamples(int iSamples, ref double[][] data, out int iSamplesRead, out int iMarker)
        {
            // The start position is kept so the stream can be moved back after reading past a
            // marker word.
            long lStartPosition = fin.BaseStream.Position;

            for (int iChannel = 0; iChannel < Channels; iChannel++)
            {
                data[iChannel] = new double[iSamples];
            }

            bool bEndOfFile = false;
            iSamplesRead = 0;

            // The whole request is read in one call; a short read means end of file.
            int iBytesToRead = Channels * 4 * iSamples;
            byte[] buffer = new byte[iBytesToRead];
            int iBytesRead = fin.Read(buffer, 0, iBytesToRead);
            if (iBytesRead < iBytesToRead)
            {
                bEndOfFile = true;
            }

            int iBytesPerValue = 4;
            // Trailing bytes that do not make up a whole 4-byte value are ignored.
            int iValueCount = iBytesRead / iBytesPerValue;
            int iCurrentChannel = 0;
            iMarker = 0;
            SignalReader.ReadSampleBundlesStatus status = SignalReader.ReadSampleBundlesStatus.AllSamplesRead;

            // Values are interleaved by channel: with 2 channels, values 0 and 1 form bundle 0 and
            // values 2 and 3 form bundle 1.
            for (int i = 0; i < iValueCount; i++)
            {
                int iOffset = i * iBytesPerValue;
                int iValue = BitConverter.ToInt32(buffer, iOffset);

                // Values at or above this threshold are marker words, and their low byte is the
                // marker type.
                if (iValue >= 0x7FFFFF00)
                {
                    // A marker as the first value is consumed on its own: the stream is placed
                    // just past it and iSamplesRead stays 0, so the caller's next call continues
                    // with sample data.
                    if (iOffset == 0)
                    {
                        status = SignalReader.ReadSampleBundlesStatus.Marker;
                        iMarker = iValue & 0xFF;
                        fin.BaseStream.Position = lStartPosition + iBytesPerValue;
                    }
                    else
                    {
                        // A marker after some samples ends the pass: the stream is moved back to
                        // the marker so the next call returns it as Marker, and the arrays are
                        // trimmed to the whole bundles read.
                        status = SignalReader.ReadSampleBundlesStatus.SamplesPartiallyReadMarkerNext;
                        fin.BaseStream.Position = lStartPosition + iOffset;
                        for (int iChannel = 0; iChannel < Channels; iChannel++)
                        {
                            Array.Resize(ref data[iChannel], iSamplesRead);
                        }
                    }
                    break;
                }

                // Only complete bundles are counted, so iSamplesRead advances after the last
                // channel's value.
                data[iCurrentChannel][iSamplesRead] = iValue * ScaleFactor;
                iCurrentChannel++;
                if (iCurrentChannel >= Channels)
                {
                    iCurrentChannel = 0;
                    iSamplesRead++;
                }
            }

            // On a plain read, the arrays shrink to the bundles actually read and a short read
            // becomes SamplesPartiallyReadEndOfFile; asking for 100 bundles when 60 remain returns
            // 60 with that status.
            if (status == SignalReader.ReadSampleBundlesStatus.AllSamplesRead)
            {
                if (iSamplesRead < iSamples)
                {
                    for (int iChannel = 0; iChannel < Channels; iChannel++)
                    {
                        Array.Resize(ref data[iChannel], iSamplesRead);
                    }
                }

                if (bEndOfFile)
                {
                    status = SignalReader.ReadSampleBundlesStatus.SamplesPartiallyReadEndOfFile;
                }
            }

            return status;
        }

        #endregion

        //------------------------------------------------------------------------------

        #region ReadWavSamples

        private SignalReader.ReadSampleBundlesStatus ReadWavSamples(int iSamples, ref double[][] data, out int iSamplesRead, out int iMarker)
        {
            iMarker = 0;
            bool bEndOfFile = false;
            iSamplesRead = 0;

            for (int iChannel = 0; iChannel < Channels; iChannel++)
            {
                data[iChannel] = new double[iSamples];
            }

            // Bytes per value from SampleBits: 1 for 8-bit and 2 for 16-bit, the only sizes
            // ReadWavHeader accepts.
            int iBytesPerSample = SampleBits / 8;
            int iBytesToRead = Channels * iBytesPerSample * iSamples;
            byte[] buffer = new byte[iBytesToRead];
            int iBytesRead = fin.Read(buffer, 0, iBytesToRead);
            if (iBytesRead < iBytesToRead)
            {
                bEndOfFile = true;
            }

            int iCurrentChannel = 0;

            if (iBytesPerSample == 1)
            {
                for (int i = 0; i < iBytesRead; i += iBytesPerSample)
                {
                    // 8-bit WAV samples are unsigned with 128 as zero, so subtracting 128 centres
                    // them: 0 becomes -128 and 255 becomes 127.
                    data[iCurrentChannel][iSamplesRead] = (buffer[i] - 128) * ScaleFactor;
                    iCurrentChannel++;
                    if (iCurrentChannel >= Channels)
                    {
                        iCurrentChannel = 0;
                        iSamplesRead++;
                    }
                }
            }
            else if (iBytesPerSample == 2)
            {
                for (int i = 0; i < iBytesRead; i += iBytesPerSample)
                {
                    // 16-bit WAV samples are signed and are read two bytes per value.
                    short sValue = BitConverter.ToInt16(buffer, i);
                    data[iCurrentChannel][iSamplesRead] = sValue * ScaleFactor;
                    iCurrentChannel++;
                    if (iCurrentChannel >= Channels)
                    {
                        iCurrentChannel = 0;
                        iSamplesRead++;
                    }
                }
            }

            // End of file is reported only on a short read, and the arrays are trimmed to the
            // whole bundles read; a request for 100 bundles with 30 left returns 30 values per
            // channel.
            if (bEndOfFile)
            {
                if (iSamplesRead < iSamples)
                {
                    for (int iChannel = 0; iChannel < Channels; iChannel++)
                    {
                        Array.Resize(ref data[iChannel], iSamplesRead);
                    }
                }
                return SignalReader.ReadSampleBundlesStatus.SamplesPartiallyReadEndOfFile;
            }

            // This reader never reports a marker, so it returns only these two statuses and
            // iMarker stays 0.
            return SignalReader.ReadSampleBundlesStatus.AllSamplesRead;
        }

        #endregion

        #endregion

        #endregion
    }

    #endregion
}
