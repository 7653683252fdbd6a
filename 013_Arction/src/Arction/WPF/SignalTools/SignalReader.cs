using Licensing;
using Arction.Licensing;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace Arction.WPF.SignalTools
{
	/// <summary>
	/// SignalReader reads and outputs data from .WAV files in real time. It is essentially 'virtual ADC'.
	/// </summary>
    public sealed class SignalReader : FrameworkElement, IFileDataSource, IDataSource
    {
        /// <summary>
        /// WAV file header information.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct WavInfo
        {
            /// <summary>
            /// Sequential layout with Pack = 1 keeps the fields back to back in declared order, 16
            /// bytes in all (2+2+4+4+2+2). This matches the body of the PCM "fmt " chunk of a WAV
            /// file.
            /// </summary>
            public short sAudioFormat;
            public short sChannels;
            public int iSampleRate;
            /// <summary>
            /// By the WAV standard, iByteRate = iSampleRate * sBlockAlign and sBlockAlign =
            /// sChannels * sBitsPerSample / 8. For example, 44100 Hz stereo 16-bit gives a block
            /// align of 4 and a byte rate of 176400.
            /// </summary>
            public int iByteRate;
            public short sBlockAlign;
            public short sBitsPerSample;
        }

        /// <summary>
        /// File format.
        /// </summary>
        public enum FileFormat
        {
            Wav,
            Sid,
            Ssd
        }

        /// <summary>
        /// Read sample bundles status.
        /// </summary>
        public enum ReadSampleBundlesStatus
        {
            AllSamplesRead,
            SamplesPartiallyReadEndOfFile,
            SamplesPartiallyReadMarkerNext,
            Marker
        }

        /// <summary>
        /// Marker.
        /// </summary>
        [Description("Marker.")]
        [StructLayout(LayoutKind.Sequential, Pack = 0)]
        public struct Marker
        {
            /// <summary>
            /// Marker type.
            /// </summary>
            [Description("Type.")]
            public int Type;

            /// <summary>
            /// Time stamp of the marker.
            /// </summary>
            [Description("Time stamp.")]
            public double TimeStamp;
        }

        /// <summary>
        /// Open result.
        /// </summary>
        [Description("Open result.")]
        public enum OpenResult
        {
            /// <summary>
            /// File opened successfully.
            /// </summary>
            [Description("File opened successfully.")]
            OK = 0,

            /// <summary>
            /// File read fails because the SignalReader is running.
            /// </summary>
            [Description("Signal reader is running.")]
            SignalReaderRunning = 1,

            /// <summary>
            /// File is not accessible.
            /// </summary>
            [Description("File is not accessible.")]
            FileNotAccessible = 2,

            /// <summary>
            /// File does not have a supported extension.
            /// </summary>
            [Description("The extension is not one of the supported ones.")]
            UnknownExtension = 3,

            /// <summary>
            /// The file is WAV audio format, but the format is not PCM.
            /// </summary>
            [Description("WAV audio format must be PCM. Others will fail.")]
            UnknownWaveFormat = 4
        }

        /// <summary>
        /// Result of reading WAV header.
        /// </summary>
        public enum WavHeaderReadResult
        {
            OK,
            InvalidWavFormat
        }

        /// <summary>
        /// Raised when new data is created.
        /// </summary>
        public event DataGeneratedEventHandler DataGenerated;

        /// <summary>
        /// Raised when end of file is reached.
        /// </summary>
        public event EndOfFileEventHandler EndOfFile;

        /// <summary>
        /// Raised when new marker is read.
        /// </summary>
        public event MarkerReadEventHandler MarkerRead;

        /// <summary>
        /// Raised when signal reader is started.
        /// </summary>
        public event StartedEventHandler Started;

        /// <summary>
        /// Raised when signal reader is stopped.
        /// </summary>
        public event StoppedEventHandler Stopped;

        #region DependencyProperties
        /// <summary>
        /// Identifies the <see cref="Arction.WPF.SignalTools.SignalReader.ThreadType"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ThreadTypeProperty = DependencyProperty.Register("ThreadType", typeof(ThreadType), typeof(SignalReader), new PropertyMetadata(ThreadType.Thread, new PropertyChangedCallback(ThreadTypeChanged), new CoerceValueCallback(CoerceThreadType)));

        /// <summary>
        /// Identifies the <see cref="Arction.WPF.SignalTools.SignalReader.Factor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty FactorProperty = DependencyProperty.Register("Factor", typeof(double), typeof(SignalReader), new PropertyMetadata(1.0, new PropertyChangedCallback(FactorChanged)));

        /// <summary>
        /// Identifies the <see cref="Arction.WPF.SignalTools.SignalReader.FileName"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty FileNameProperty = DependencyProperty.Register("FileName", typeof(string), typeof(SignalReader), new PropertyMetadata("*.wav", new PropertyChangedCallback(FileNameChanged)));

        /// <summary>
        /// Identifies the <see cref="Arction.WPF.SignalTools.SignalReader.IsLooping"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsLoopingProperty = DependencyProperty.Register("IsLooping", typeof(bool), typeof(SignalReader), new PropertyMetadata(false, new PropertyChangedCallback(IsLoopingChanged)));

        /// <summary>
        /// Identifies the <see cref="Arction.WPF.SignalTools.SignalReader.LicenseKey"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LicenseKeyProperty = DependencyProperty.Register("LicenseKey", typeof(string), typeof(SignalReader), new PropertyMetadata(string.Empty, null, new CoerceValueCallback(CoerceLicense)));

        /// <summary>
        /// Identifies the <see cref="Arction.WPF.SignalTools.SignalReader.IsReaderEnabled"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsReaderEnabledProperty = DependencyProperty.Register("IsReaderEnabled", typeof(bool?), typeof(SignalReader), new PropertyMetadata(false, new PropertyChangedCallback(IsReadingEnabledChanged), new CoerceValueCallback(CoerceEnabled)));

        /// <summary>
        /// Identifies the <see cref="Arction.WPF.SignalTools.SignalReader.OutputInterval"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty OutputIntervalProperty = DependencyProperty.Register("OutputInterval", typeof(uint), typeof(SignalReader), new PropertyMetadata((uint)10, new PropertyChangedCallback(OutputIntervalChanged)));

        /// <summary>
        /// Identifies the <see cref="Arction.WPF.SignalTools.SignalReader.ThreadInvoking"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ThreadInvokingProperty = DependencyProperty.Register("ThreadInvoking", typeof(bool), typeof(SignalReader), new PropertyMetadata(false, new PropertyChangedCallback(ThreadInvokingChanged)));

        /// <summary>
        /// Identifies the <see cref="Arction.WPF.SignalTools.SignalReader.Caption"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty = DependencyProperty.Register("Caption", typeof(string), typeof(SignalReader), new PropertyMetadata(""));
        #endregion

        #region EventObjects
        /// <summary>
        /// Relates to opening file dialog.
        /// </summary>
        private ICommand m_openFileDialogCommand;

        /// <summary>
        /// Reads the data file and produces the output.
        /// </summary>
		private SignalFileReader m_fileReader;
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.SignalTools.SignalReader"/> class.
        /// </summary>
		public SignalReader() : this("")
        {
        }

        /// <summary>
        /// Delegates connected for each target.
        /// </summary>
        private Dictionary<object, List<Delegate>> Args = new Dictionary<object, List<Delegate>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Arction.WPF.SignalTools.SignalReader"/> class.
        /// </summary>
        public SignalReader(string licenseKey)
        {
            m_fileReader = new SignalFileReader();
            m_fileReader.DataGenerated += SignalReader_DataGenerated;
            m_fileReader.EndOfFile += SignalReader_EndOfFile;
            m_fileReader.MarkerRead += SignalReader_MarkerRead;
            m_fileReader.Started += new StartedEventHandler(SignalReader_Started);
            m_fileReader.Stopped += new StoppedEventHandler(SignalReader_Stopped);
            // Must stay after m_fileReader is created. CoerceLicense skips validation and coerces
            // the key to an empty string while m_fileReader is null.
            LicenseKey = licenseKey;
            m_openFileDialogCommand = new DelegateCommand(OpenFileDialog_Click);
        }

        /// <summary>
        /// Static constructor.
        /// </summary>
        static SignalReader()
        {
        }

        #region Properties
        /// <summary>
        /// Gets a filter string that can be used with <see cref="Microsoft.Win32.FileDialog.Filter"/>. This string filters only the supported files.
        /// </summary>
        [Category("SignalReader"), Description("Filter string for file open dialog.")]
        public static string FileFilterString => SignalFileReader.FileFilter;
        /// <summary>
        /// Gets a command that can be bound to WPF docking layout.
        /// </summary>
        public ICommand OpenFileDialog => m_openFileDialogCommand;
        /// <summary>
        /// Gets or sets the factor. Allows using for example millivolt range by setting this 0.001, or 1E-3.
        /// </summary>
        [Description("General factor for output signal. Allows using for example millivolt range by setting this 0.001, or 1E-3."), Category("SignalReader")]
        public double Factor { get => (double)GetValue(FactorProperty); set => SetValue(FactorProperty, value); }
        /// <summary>
        /// Gets or sets the name of the data file.
        /// </summary>
        [Category("SignalReader"), Description("Name (full path) of the data file.")]
        public string FileName { get => GetValue(FileNameProperty) as string; set => SetValue(FileNameProperty, value); }

        /// <summary>
        /// Gets or sets the caption.
        /// </summary>
        [Category("SignalReader")]
        [Description("Optional caption.")]
        public string Caption { get => GetValue(CaptionProperty) as string; set => SetValue(CaptionProperty, value); }

        /// <summary>
        /// Gets or sets whether looping is on.
        /// </summary>
        [Category("SignalReader"), Description("Should reading continue from the beginning of the data file after end-of-file has been reached. Possible file header is skipped.")]
        public bool IsLooping { get => (bool)GetValue(IsLoopingProperty); set => SetValue(IsLoopingProperty, value); }

        /// <summary>
        /// Gets or sets the thread type.
        /// </summary>
        [Category("SignalReader"), Description("Generates data either using a thread or a main UI thread synchronized timer.")]
        public ThreadType ThreadType { get => (ThreadType)GetValue(ThreadTypeProperty); set => SetValue(ThreadTypeProperty, value); }

        /// <summary>
        /// Gets or sets whether thread invoking is true.
        /// </summary>
        [Category("SignalReader"), Description("Is automatic main ui thread synchronization of events enabled. Effective when ThreadType is ThreadType.Timer.")]
        public bool ThreadInvoking { get => (bool)GetValue(ThreadInvokingProperty); set => SetValue(ThreadInvokingProperty, value); }
        
        /// <summary>
        /// Gets or sets whether reading is enabled.
        /// </summary>
        [Category("SignalReader"), Description("Starts or stops this signal reader.")]
        public bool IsReaderEnabled { get => (bool)GetValue(IsReaderEnabledProperty); set => SetValue(IsReaderEnabledProperty, value); }
        /// <summary>
        /// Gets or sets the output interval in milliseconds.
        /// </summary>
        [Description("Output interval in milliseconds."), Category("SignalReader")]
        public uint OutputInterval { get => (uint)GetValue(OutputIntervalProperty); set => SetValue(OutputIntervalProperty, value); }
        /// <summary>
        /// Gets the sampling frequency (samples per second).
        /// </summary>
        [Description("Sampling frequency. The count of output points calculated per second."), Category("SignalReader")]
        public int SamplingFrequency => m_fileReader.SampleRate;
        /// <summary>
        /// Gets the channel count. Integer greater than zero.
        /// </summary>
        [Description("Channel count."), Category("SignalReader")]
        public int ChannelCount => m_fileReader.Channels;
        /// <summary>
        /// Gets the length of the source file in samples.
        /// </summary>
        [Description("Length of the source file in samples."), Category("SignalReader")]
        public long Length => m_fileReader.SampleCount;
        /// <summary>
        /// Gets the size of the source file in bytes.
        /// </summary>
        [Description("Size of the source file in bytes."), Category("SignalReader")]
        public long FileSize => m_fileReader.FileLength;
        /// <summary>
        /// Gets the bits per sample.
        /// </summary>
        [Description("Bit per sample, i.e. how many bits are allocated for one sample."), Category("SignalReader")]
        public int BitsPerSample => m_fileReader.SampleBits;
        /// <summary>
        /// Gets the license key (normal or encrypted).
        /// </summary>
        [Description("License key in normal or encrypted format.")]
        [Category("SignalReader")]
        public string LicenseKey { get => GetValue(LicenseKeyProperty) as string; set => SetValue(LicenseKeyProperty, value); }
        #endregion

        #region EventMethods
        /// <summary>
        /// Opens the file dialog.
        /// </summary>
        private void OpenFileDialog_Click(object parameter)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = FileFilterString;
            // ShowDialog returns bool?. GetValueOrDefault turns a cancelled or null result into
            // false, which leaves FileName unchanged.
            if (dialog.ShowDialog().GetValueOrDefault())
            {
                // This only stores the path through FileNameChanged; nothing is opened here.
                FileName = dialog.FileName;

                // The parameter is optional. Anything that is not a ContentControl, null included,
                // is ignored, while a ContentControl gets the chosen path as its content.
                if (parameter is System.Windows.Controls.ContentControl)
                {
                    ((System.Windows.Controls.ContentControl)parameter).Content = dialog.FileName;
                }
            }
        }
        #endregion

        #region IDataSource Members
        /// <summary>
        /// Disconnects the target from the event sources and returns true if disconnected.
        /// </summary>
        /// <param name="target">the target object (usually a chart or analysis)</param>
        /// <returns>whether the target was disconnected</returns>
        public bool Disconnect(object target)
        {
            // An unknown target returns false and no event is touched.
            if (Args.ContainsKey(target))
            {
                List<Delegate> list = Args[target];
                Args.Remove(target);

                // Indices follow the order the list is built in Connect: 0 data, 1 started, 2
                // stopped, 3 end-of-file, 4 marker. Changing either side alone unhooks the wrong
                // event or throws InvalidCastException. Removing a null slot has no effect.
                DataGenerated -= (DataGeneratedEventHandler)list[0];
                Started -= (StartedEventHandler)list[1];
                Stopped -= (StoppedEventHandler)list[2];
                EndOfFile -= (EndOfFileEventHandler)list[3];
                MarkerRead -= (MarkerReadEventHandler)list[4];

                return true;
            }
            return false;
        }

        /// <summary>
        /// Connects the data sources to their respective event handlers for given target object, which is usually a chart or a statistics panel.
        /// </summary>
        /// <param name="target">the object to connect to</param>
        /// <param name="dataGenerated">the event handler for data generated method</param>
        /// <param name="started">the event handler for started method</param>
        /// <param name="stopped">the event handler for stoppted method</param>
        /// <returns>whether successfully connected or not</returns>
        public bool Connect(object target, DataGeneratedEventHandler dataGenerated, StartedEventHandler started, StoppedEventHandler stopped)
        {
            // End-of-file and marker handlers are passed as null, which fills their slots in Args.
            return Connect(target, dataGenerated, started, stopped, null, null);
        }

        /// <summary>
        /// Connects the data sources to their respective event handlers for given target object, which is usually a chart or a statistics panel.
        /// </summary>
        /// <param name="target">the object to connect to</param>
        /// <param name="dataGenerated">the event handler for data generated method</param>
        /// <param name="started">the event handler for started method</param>
        /// <param name="stopped">the event handler for stoppted method</param>
        /// <param name="endOfFile">The event handler for end-of-file method.</param>
        /// <param name="markerRead">The event handler for marker read method.</param>
        /// <returns>whether successfully connected or not</returns>
        public bool Connect(object target, DataGeneratedEventHandler dataGenerated, StartedEventHandler started, StoppedEventHandler stopped, EndOfFileEventHandler endOfFile, MarkerReadEventHandler markerRead)
        {
            if (target == null)
            {
                return false;
            }
            // With every handler null, nothing is recorded and false is returned, so such a target
            // never enters Args.
            if (dataGenerated == null && started == null && stopped == null && endOfFile == null && markerRead == null)
            {
                return false;
            }
            else
            {
                // Dictionary.Add throws ArgumentException when the same target is connected twice,
                // so a target must be disconnected first. Null handlers are stored too, which
                // keeps the five slots fixed for Disconnect. Adding null to an event has no
                // effect.
                Args.Add(target, new List<Delegate> { dataGenerated, started, stopped, endOfFile, markerRead });
                DataGenerated += dataGenerated;
                EndOfFile += endOfFile;
                MarkerRead += markerRead;
                Started += started;
                Stopped += stopped;
                return true;
            }
        }
        #endregion

        #region ISignalReader Members
        /// <summary>
        /// Starts this signal reader.
        /// </summary>
        public void Start()
        {
            // Goes through the dependency property, so CoerceEnabled checks the license first.
            // IsReadingEnabledChanged starts the file reader only if the value actually changes.
            IsReaderEnabled = true;
        }

        /// <summary>
        /// Stops this signal reader.
        /// </summary>
        public void StopRequest()
        {
            // The false value reaches IsReadingEnabledChanged, which sets m_fileReader.IsStopped.
            IsReaderEnabled = false;
        }

        /// <summary>
        /// Opens the specified file.
        /// </summary>
        /// <param name="fileName">the file to open</param>
        /// <returns>result of opening the file</returns>
        public OpenResult OpenFile(string fileName)
        {
            // FileName is set before opening because m_fileReader.OpenFile takes no path.
            // FileNameChanged copies the new name into m_fileReader.FilePath, and that is what
            // gets opened.
            string oldFileNameProp = FileName;
            FileName = fileName;
            OpenResult ok = m_fileReader.OpenFile();
            if (ok != OpenResult.OK)
            {
                //Opening new file failed -> retore previous
                FileName = oldFileNameProp;
            }
            return ok;
        }

        /// <summary>
        /// Reads all the data from the specified file.
        /// </summary>
        /// <param name="channelCount">OUTPUT: Channel count</param>
        /// <param name="samplingFrequency">OUTPUT: Sampling frequency of the loaded signal</param>
        /// <param name="samples">OUTPUT: sample data</param>
        /// <returns>Result of opening the file.</returns>
        public OpenResult ReadAllData(string fileName, out int channelCount, out int samplingFrequency, out double[][] samples, out Marker[] markers)
        {
            // Reads straight through the file reader with the given name; the FileName property is
            // not changed.
            return m_fileReader.ReadWholeFile(fileName, out channelCount, out samplingFrequency, out samples, out markers);
        }
        #endregion

        #region Event methods
        /// <summary>
        /// Fires marker read event.
        /// </summary>
		private void SignalReader_MarkerRead(MarkerReadEventArgs e)
        {
            // Copying the event to a local keeps a handler removed between the null check and the
            // call from causing a NullReferenceException.
            MarkerReadEventHandler h = MarkerRead;
            if (h != null)
            {
                // m_fileReader.IsPaused carries the ThreadInvoking value, set in
                // ThreadInvokingChanged.
                LicenseHelper.InvokeDelegates(this, m_fileReader.IsPaused, h, new object[] { e });
            }
        }
        /// <summary>
        /// Fires the end-of-file event.
        /// </summary>
        private void SignalReader_EndOfFile()
        {
            EndOfFileEventHandler h = EndOfFile;
            if (h != null)
            {
                LicenseHelper.InvokeDelegates(this, m_fileReader.IsPaused, h, new object[0]);
            }
        }
        /// <summary>
        /// Fires the SignalReader_Stopped event.
        /// </summary>
        private void SignalReader_Stopped()
        {
            StoppedEventHandler h = Stopped;
            if (h != null)
            {
                // IsReaderEnabled is set back to false on the UI thread so the property follows
                // the file reader. If it is already false, nothing else runs. Dispatcher.Invoke
                // blocks the raising thread until this completes.
                Dispatcher.Invoke(new Action(StopReading));
                LicenseHelper.InvokeDelegates(this, m_fileReader.IsPaused, h, new object[0]);
            }
        }
        /// <summary>
        /// Fires the SignalReader_Started event.
        /// </summary>
		private void SignalReader_Started(StartedEventArgs e)
        {
            StartedEventHandler h = Started;
            if (h != null)
            {
                // Runs through the dispatcher because a dependency property can only be set on the
                // thread that owns this element. When Start already set IsReaderEnabled to true,
                // the value does not change, no change callback fires and m_fileReader.Start is
                // not called again.
                Dispatcher.Invoke(new Action(StartReading));
                LicenseHelper.InvokeDelegates(this, m_fileReader.IsPaused, h, new object[] { e });
            }
        }
        /// <summary>
        /// Fires the signal reader's DataGenerated event.
        /// </summary>
		private void SignalReader_DataGenerated(DataGeneratedEventArgs e)
        {
            DataGeneratedEventHandler h = DataGenerated;
            LicenseHelper.InvokeDelegates(this, m_fileReader.IsPaused, h, new object[] { e });
        }
        #endregion

        #region StaticCoerceMethods
        /// <summary>
        /// Keeps the current thread type while the reader is enabled.
        /// </summary>
        static private object CoerceThreadType(DependencyObject d, object valueToBeSet)
        {
            SignalReader signalReader = d as SignalReader;
            // While reading, the current value is returned, so a new thread type is rejected and
            // the mode only changes while the reader is stopped.
            if (signalReader.IsReaderEnabled)
            {
                return signalReader.ThreadType;
            }
            return valueToBeSet;
        }

		private static void ThreadTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            SignalReader signalReader = d as SignalReader;
            if (signalReader != null)
            {
                // Only reached while stopped, because CoerceThreadType keeps the value unchanged
                // during reading.
                signalReader.m_fileReader.ThreadingMode = (ThreadType)e.NewValue;
            }
        }
        
		/// <summary>
		/// The default is 10 ms. uint rules out negative values, and 0 is passed on as is.
		/// </summary>
		private static void OutputIntervalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			(d as SignalReader).m_fileReader.IntervalMs = (uint)e.NewValue;
		}

		static private void IsReadingEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			bool? newValue = (bool?)e.NewValue;
            // GetValueOrDefault is already false for null, so both null and false take the stop
            // branch.
            if (newValue.GetValueOrDefault() && newValue.HasValue)
            {
                (d as SignalReader).m_fileReader.Start();
            }
            else
            {
                (d as SignalReader).m_fileReader.IsStopped = true;
            }
        }
        
		/// <summary>
		/// Allows enabling only with a valid license.
		/// </summary>
		private static object CoerceEnabled(DependencyObject d, object valueToBeSet)
		{
            SignalReader signalReader = d as SignalReader;
            // Enabling depends on CoerceLicense having marked the file reader enabled. Otherwise
            // setting the property throws LicenseNotValidException and the stored value stays as
            // it was.
            if (signalReader.m_fileReader.IsEnabled)
            {
                return valueToBeSet;
            }
            throw new LicenseNotValidException();
        }

		private static void IsLoopingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            SignalReader signalReader = d as SignalReader;
            if (signalReader != null)
            {
                signalReader.m_fileReader.StopAtEndOfFile = (bool)e.NewValue;
            }
        }
        
		private static void FileNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            SignalReader signalReader = d as SignalReader;
            if (signalReader != null)
            {
                signalReader.m_fileReader.FilePath = e.NewValue as string;
            }
        }

		private static void ThreadInvokingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            SignalReader signalReader = d as SignalReader;
            if (signalReader != null)
            {
                signalReader.m_fileReader.IsPaused = (bool)e.NewValue;
            }
        }

		private static void FactorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            SignalReader signalReader = d as SignalReader;
            if (signalReader != null)
            {
                signalReader.m_fileReader.ScaleFactor = (double)e.NewValue;
            }
        }

		/// <summary>
		/// Validates the license key and stores whether it is valid.
		/// </summary>
		private static object CoerceLicense(DependencyObject d, object valueToBeSet)
		{
            string licString;
            var signalReader = d as SignalReader;
            if (signalReader != null && signalReader.m_fileReader != null)
            {
                licString = valueToBeSet as string;

                // Design time is detected through LicenseManager.UsageMode. The stored key is the
                // license string returned by validation, not the raw input.
                CustomLicense custLic = LicenseHelper.ValidateLicense(signalReader, signalReader.GetType(), licString, LicenseManager.UsageMode == LicenseUsageMode.Designtime, out string license, out string message);
                if (custLic == null)
                {
                    // This flag is what CoerceEnabled checks before the reader may be enabled.
                    signalReader.m_fileReader.IsEnabled = false;
                }
                else
                {
                    signalReader.m_fileReader.IsEnabled = true;
                }
                return license;
            }
            // Without a SignalReader or its file reader, the key becomes empty and IsEnabled is
            // left untouched.
            return "";
        }

		/// <summary>
		/// Sets the reader disabled.
		/// </summary>
		private void StopReading()
		{
            // Called through Dispatcher.Invoke from SignalReader_Stopped, so the property is set
            // on the UI thread.
            IsReaderEnabled = false;
        }

		/// <summary>
		/// Sets the reader enabled.
		/// </summary>
		private void StartReading()
		{
            // Called through Dispatcher.Invoke from SignalReader_Started, so the property is set
            // on the UI thread.
            IsReaderEnabled = true;
        }
		#endregion
	}
}
