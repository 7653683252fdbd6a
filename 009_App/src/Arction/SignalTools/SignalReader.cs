/*
 * Plays back multichannel signal files in real time from a small control with Enabled and Loop
 * check boxes, a file label and an Open button. OpenFileCore opens the stream and reads the header
 * of a PCM WAV file or of a SID/SSD file of 32-bit values. StartReading then drives either a
 * dedicated thread (OnWriteDelegate) or a WinForms timer (OnStartDelegate, then OnEndDelegate).
 * Each pass turns elapsed wall-clock time into frames owed, decodes them, raises DataGenerated,
 * MarkerRead and EndOfFile, and rewinds when looping. The volatile stopRequested flag ends a run,
 * and m_oThread is non-null while one is active. ReadAllData loads a whole file with the same
 * decoders.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO;

namespace Arction.SignalTools
{
    /// <summary>
    /// Only the fields without NonSerialized take part in serialization: the looping flag, factor,
    /// format info, interval and thread settings. The open stream, event handlers and timing
    /// counters are excluded.
    /// </summary>
    [Serializable]
    [Description("Signal reader for various formats.")]
    public sealed class SignalReader : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Defaults referenced by the DefaultValue attributes below and reapplied by the
        /// constructor.
        /// </summary>
        internal const bool 
            DefaultIsEnabled = false,
            DefaultIsLooping = false;
        /// <summary>
        /// Thread runs reading in OnWriteDelegate on its own thread. Timer runs it from WinForms
        /// timer ticks on the thread that started it.
        /// </summary>
        internal const ThreadType DefaultThreadType = ThreadType.Thread;
        /// <summary>
        /// Multiplier applied to every decoded sample value; 1.0 passes the raw integer sample
        /// values through unchanged.
        /// </summary>
        internal const double DefaultFactor = 1.0;
        internal const uint DefaultOutputInterval = 10; //10 ms output interval
        /// <summary>
        /// Default for ThreadInvoking, which the reading thread captures once at start and passes
        /// to GeneratorHelpers.InvokeIfRequired with each event.
        /// </summary>
        internal const bool DefaultThreadInvoking = false;

        #region Fields
        /// <summary>
        /// Holds the key string returned by license validation, which need not equal the value
        /// assigned to LicenseKey.
        /// </summary>
        private string m_strLicenseKey;
        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox checkBoxIsEnabled;
        private System.Windows.Forms.CheckBox checkBoxLoop;
        private System.Windows.Forms.Label labelFileNameCaption;
        private System.Windows.Forms.Panel panelLabelFileName;
        private System.Windows.Forms.Label labelFileName;
        private System.Windows.Forms.Button buttonOpen;

        /// <summary>
        /// Backing delegates for the five events. The custom add/remove accessors below update them
        /// atomically, and Dispose sets them to null.
        /// </summary>
        [NonSerialized]
        private DataGeneratedEventHandler m_DataGenerated;
        [NonSerialized]
        private MarkerReadEventHandler m_MarkerRead;
        [NonSerialized]
        private StartedEventHandler m_Started;
        [NonSerialized]
        private StoppedEventHandler m_Stopped;
        [NonSerialized]
        private EndOfFileEventHandler m_EndOfFile;

        /// <summary>
        /// Volatile because the UI thread writes it while the reading thread polls it; true means
        /// idle or stopping. StartReading clears it just before launching a run. The read loops,
        /// Dispose, IsReaderEnabled = false and a non-looping end of file set it again.
        /// </summary>
        [NonSerialized]
        internal volatile bool stopRequested=true;

        /// <summary>
        /// Open file stream, null when no file is open; OpenFileCore creates it and Cleanup is the
        /// only place that closes it.
        /// </summary>
        [NonSerialized]
        private System.IO.BinaryReader m_binaryReader;
        /// <summary>
        /// Seconds per frame, 1 / SamplingFrequency, used to time-stamp event arguments; at 8000 Hz
        /// it is 0.000125 s.
        /// </summary>
        [NonSerialized]
        private double m_dOneSamplePeriodAsSeconds;
        /// <summary>
        /// Selects the decoder: Wav uses ReadCßompatibleSamplesFromSignal, while Sid and Ssd use
        /// ReadReaderCompatibleSamplesFromSignal. It also picks the rewind offset when looping.
        /// </summary>
        [NonSerialized]
        private FileFormat m_fileFormat = FileFormat.Wav;
        /// <summary>
        /// Holds either the running Thread or the WinForms Timer. Non-null means a run is active;
        /// IsReaderEnabled reports it, and it blocks OpenFileCore, ReadAllData and changes to
        /// ThreadType and ThreadInvoking.
        /// </summary>
        [NonSerialized]
        private object m_oThread;
        /// <summary>
        /// Timing state in DateTime ticks (100 ns each): output interval, run start, time of the
        /// last output pass and time of the current pass. m_ulCurrentOutputPointIndex counts frames
        /// emitted since start.
        /// </summary>
        [NonSerialized]
        private long
            m_uiOutputIntervalTicks = 0,
            m_ulCurrentOutputPointIndex = 0,
            m_ulStartDateTimeTicks = 0,
            m_ulLastOutputDateTimeTicks = 0,
            m_ulCurrentDateTimeTicks = 0;

        /// <summary>
        /// Mirrors the Loop check box. Both read loops test it at end of file to rewind instead of
        /// stopping.
        /// </summary>
        internal bool m_bIsLooping = DefaultIsLooping;
        /// <summary>
        /// Set from the license validation result in the LicenseKey setter. IsReaderEnabled throws
        /// instead of starting when it is false.
        /// </summary>
        [NonSerialized]
        internal bool isLicensed = false;

        internal double m_dFactor = 1.0;
        /// <summary>
        /// Header values filled by ReadWaveInfo or ReadSignalFileHeader and reset to 0 by
        /// OpenFileCore before each open.
        /// </summary>
        internal int m_iChannelCount = 0;
        internal int m_iBitsPerSample = 0;
        internal int m_iSamplingFrequency = 0;
        
        [NonSerialized]
        internal long fileSizeBytes = 0; //the size of signal file in bytes
        /// <summary>
        /// Computed at open time as the bytes after the header divided by the frame size. For
        /// SID/SSD this count includes any marker words.
        /// </summary>
        [NonSerialized]
        internal long sampleCount = 0;  //length of output signal in output point count

        /// <summary>
        /// Path that OpenFileCore opens; set through FileName, OpenFile or ReadAllData.
        /// </summary>
        [NonSerialized]
        internal string filePath = "";
        
        /// <summary>
        /// Read once by OnWriteDelegate at the start of a run; the setter ignores changes while a
        /// run is active.
        /// </summary>
        internal bool m_bThreadInvoking = DefaultThreadInvoking;
        internal ThreadType m_threadType = DefaultThreadType;
        /// <summary>
        /// Milliseconds between output passes, clamped to 0..5000 by OutputInterval.
        /// </summary>
        internal uint m_uiOutputInterval = DefaultOutputInterval;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SignalReader() : this("") { }
        /// <summary>
        /// Maps each Connect target to its five delegates in the fixed order dataGenerated,
        /// started, stopped, endOfFile, markerRead. Disconnect reads them back by that index order.
        /// </summary>
        private Dictionary<object, List<Delegate>> m_dict = new Dictionary<object, List<Delegate>>();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="licenseKey">License key.</param>
        public SignalReader(string licenseKey)
        {
            // isLicensed is set true before Initialize, but the LicenseKey assignment below
            // replaces it with the validation result.
            isLicensed = true;
            // Builds the child controls and copies the Loop check box state into m_bIsLooping. It
            // must run before anything touches the controls.
            Initialize();

            LicenseKey = licenseKey;

            m_bThreadInvoking = DefaultThreadInvoking;

            m_dFactor = DefaultFactor;

            m_iChannelCount = 0;
            m_iSamplingFrequency = 0;

            fileSizeBytes = 0;
            sampleCount = 0;

            filePath = "";

            m_threadType = ThreadType.Thread;
            m_uiOutputInterval = DefaultOutputInterval;
            // After construction no file is open and no run is active; the first Start opens
            // FileName through OpenFileCore.
            m_binaryReader = null;
            m_dOneSamplePeriodAsSeconds = 0;
            m_fileFormat = FileFormat.Wav;
            m_oThread = null;
            m_uiOutputIntervalTicks = 0;
            m_ulCurrentOutputPointIndex = 0;
            m_ulStartDateTimeTicks = 0;
            m_ulLastOutputDateTimeTicks = 0;
            m_ulCurrentDateTimeTicks = 0;
            stopRequested = true;
        }

        #region Properties
        #region Primary
        #region Licensing & Ownership

        [Category("SignalReader"), Description("License key string."), DefaultValue("")]
        public string LicenseKey
        {
            get { return m_strLicenseKey; }
            // Validation runs on every assignment, including the empty key from the parameterless
            // constructor. The stored key is the validator's output key, and isLicensed follows
            // its boolean result.
            set
            {
                string resultKey = "";
                if (global::App.TriangleEditors.GeneratorHelpers.ValidateLicense(this, value, out resultKey)) { isLicensed = true; }
                else { isLicensed = false; }
                m_strLicenseKey = resultKey;
            }
        }
        #endregion

        #region Input
        [Category("SignalReader"), Description("File name."), DefaultValue("")]
        public string FileName
        {
            get
            {
                return filePath;
            }

            // Only stores the path. The file is opened later by OpenFileCore when reading starts,
            // or right away by OpenFile.
            set
            {
                filePath = value;
            }
        }
        #endregion

        #region Settings
        [Description("Looping read."), DefaultValue(DefaultIsLooping), Category("SignalReader")]
        public bool IsLooping
        {
            get
            {
                return m_bIsLooping;
            }
            // When hosted and called off the UI thread, the check box is set through a synchronous
            // Invoke and the setter returns afterwards. Setting the box raises
            // checkBoxLoop_CheckedChanged, which writes the same value back.
            set
            {
                m_bIsLooping = value;
                if (Parent != null)
                {
                    if (InvokeRequired)
                    {
                        Invoke(new MethodInvoker(delegate { this.checkBoxLoop.Checked = value; }));
                        return;
                    }
                    else
                    {
                        checkBoxLoop.Checked = value;
                    }
                }
            }
        }

        [Category("SignalReader"), DefaultValue(DefaultOutputInterval), Description("Output interval in ms.")]
        public int OutputInterval
        {
            get
            {
                return (int)m_uiOutputInterval;
            }
            // Out-of-range values are clamped: -5 becomes 0 and 8000 becomes 5000. With 0 the
            // thread loop emits on every pass in which any tick has elapsed, and the timer path
            // falls back to a 1 ms interval.
            set
            {
                if (value < 0)
                    value = 0;
                else if (value > 5000)
                    value = 5000;
                m_uiOutputInterval = (uint)value;
            }
        }

        [DefaultValue(DefaultThreadType), Description("Thread type. Timer or thread operation."), Category("SignalReader")]
        public ThreadType ThreadType
        {
            get
            {
                return m_threadType;
            }
            // Ignored while a run is active, so the mode cannot change under a live thread or
            // timer.
            set
            {
                if (m_oThread == null)
                    m_threadType = value;
            }
        }

        [Category("SignalReader"), Description("General factor for output signal."), DefaultValue(DefaultFactor)]
        public double Factor
        {
            get
            {
                return m_dFactor;
            }
            // Takes effect on the next decoded values, even during a run, because both decoders
            // read m_dFactor for each value.
            set
            {
                m_dFactor = value;
            }
        }

        [Description(@"Set this property to ""true"" if you want SignalReader instance to automatically synchronize GUI changes when new samples are" +
@"generated (ThreadType is ""Thread""). " +
"By setting it to \"false\" you need to do synchronization yourself. Note! If ThreadType is " +
"\"Timer\" value of this property has no effect."), DefaultValue(DefaultThreadInvoking), Category("SignalReader")]
        public bool ThreadInvoking
        {
            get
            {
                return m_bThreadInvoking;
            }
            // Ignored while a run is active, which keeps the value captured by OnWriteDelegate
            // consistent with this property.
            set
            {
                if (m_oThread == null)
                    m_bThreadInvoking = value;
            }
        }
        #endregion

        #region Status
        [Description("Gets or sets the state (running or not) of this signal reader."), DefaultValue(DefaultIsEnabled), Category("SignalReader")]
        public bool IsReaderEnabled
        {
            // Reports whether a thread or timer exists, not the stop request. After stopRequested
            // is set it keeps returning true until the run finishes and clears m_oThread.
            get
            {
                return m_oThread != null;
            }
            set
            {
                // Enabling starts a run. It does nothing if a run is already active or if the file
                // cannot be opened, and an unlicensed instance throws LicenseException. Disabling
                // only requests a stop; the run ends asynchronously.
                if (value)
                {
                    if (isLicensed)
                    {
                        StartReading();
                    }
                    else
                    {
                        throw new global::App.TriangleEditors.LicenseException();
                    }
                }
                else
                {
                        stopRequested = true;
                }
                // The CheckedChanged handler is detached while the box is synced, so the change
                // does not call Start or set stopRequested a second time. The box shows the
                // requested value even when StartReading could not open the file.
                if (Parent != null)
                {
                    checkBoxIsEnabled.CheckedChanged -= new System.EventHandler(checkBoxIsEnabled_CheckedChanged);
                    
                    if (InvokeRequired)
                    {
                        // Invoke blocks until the UI thread has applied the change, so the handler
                        // is reattached only after that.
                        Invoke(new MethodInvoker(delegate { this.checkBoxIsEnabled.Checked = value; }));
                    }
                    else
                    {
                        checkBoxIsEnabled.Checked = value;
                    }
                    checkBoxIsEnabled.CheckedChanged += new System.EventHandler(checkBoxIsEnabled_CheckedChanged);
                }
            }
        }
        #endregion
        #endregion
        #endregion

        #region Initialize
        private void Initialize()
        {
            InitializeComponent();
            m_bIsLooping = checkBoxLoop.Checked;
        }
        #endregion
        #region Resources release
        /// <summary>
        /// Drops all subscribers and requests a stop before disposing the child components. The
        /// stream is closed here only when no run is active; otherwise the thread, or the next
        /// timer tick, closes it through Cleanup once it sees stopRequested.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this.m_DataGenerated = null;
            this.m_MarkerRead = null;
            this.m_EndOfFile = null;
            this.m_Started = null;
            this.m_Stopped = null;
            this.stopRequested = true;

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if (m_oThread == null)
                {
                    Cleanup();
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Public functions


        /// <summary>
        /// Method to start this signal reader.
        /// </summary>
        public void Start()
        {
            // Goes through IsReaderEnabled so the license check and the check box sync apply.
            IsReaderEnabled = true;
        }

        /// <summary>
        /// Only sets stopRequested; the Stopped event follows when the run actually ends.
        /// </summary>
        public void StopRequest()
        {
            IsReaderEnabled = false;
        }
        /// <summary>
        /// Method to open signal file for reading.
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <returns>Returns the result of file opening.</returns>
        public OpenResult OpenFile(string fileName)
        {
            // The previous path is restored when opening fails, so FileName stays unchanged.
            // Unless a run is active, OpenFileCore has already closed any earlier stream either
            // way.
            string strOldFileName = filePath;
            filePath = fileName;

            OpenResult result = OpenFileCore();
            if (result != OpenResult.OK)
                filePath = strOldFileName;

            labelFileName.Text = filePath;

            return result;
        }
        #endregion


        #region Event handlers
        /// <summary>
        /// The open result is not shown to the user; on failure the label reverts to the old path.
        /// Calling the resize handler refits the file-name panel to the new label text.
        /// </summary>
        private void buttonOpen_Click(object sender, System.EventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = FileFilterString;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                OpenFile(dlg.FileName);
                SignalReader_Resize(null, null);
            }
        }

        /// <summary>
        /// Runs for user clicks. Changes made by IsReaderEnabled happen with this handler detached.
        /// </summary>
        private void checkBoxIsEnabled_CheckedChanged(object sender, System.EventArgs e)
        {
            buttonOpen.Enabled = !checkBoxIsEnabled.Checked;
            if (checkBoxIsEnabled.Checked)
            {
                Start();

                // StartReading leaves m_oThread null when OpenFileCore fails, for example with no
                // file name or an unsupported extension.
                if (m_oThread == null)
                {
                    //reading could not be started, reset the check box
                    checkBoxIsEnabled.CheckedChanged -= new System.EventHandler(checkBoxIsEnabled_CheckedChanged);
                    checkBoxIsEnabled.Checked = false;
                    checkBoxIsEnabled.CheckedChanged += new System.EventHandler(checkBoxIsEnabled_CheckedChanged);
                    labelFileName.Text = filePath;
                }
            }
            else
            {
                // Unchecking only requests the stop; the reader finishes its current pass first.
                stopRequested = true;
            }
        }

        /// <summary>
        /// Fits the file-name panel between fixed-width siblings. With the designer widths, 65 + 50
        /// + 26 + 75 = 216, a 226-wide control leaves the panel 10 pixels when the label would
        /// overflow, and the label's AutoEllipsis trims the text. Otherwise the panel takes the
        /// label's preferred width.
        /// </summary>
        private void SignalReader_Resize(object sender, System.EventArgs e)
        {
            int iWidth = checkBoxIsEnabled.Width + checkBoxLoop.Width + labelFileNameCaption.Width + labelFileName.PreferredWidth + buttonOpen.Width;

            if (iWidth > Width)
            {
                panelLabelFileName.Width = Width - (checkBoxIsEnabled.Width + checkBoxLoop.Width + labelFileNameCaption.Width + buttonOpen.Width);
            }
            else
            {
                panelLabelFileName.Width = labelFileName.PreferredWidth;
            }
        }

        /// <summary>
        /// Keeps the flag in step with user clicks. Both read loops test m_bIsLooping at end of
        /// file, so toggling takes effect during a run.
        /// </summary>
        private void checkBoxLoop_CheckedChanged(object sender, System.EventArgs e)
        {
            m_bIsLooping = checkBoxLoop.Checked;
        }

        /// <summary>
        /// Pushes a looping value set while Parent was null into the check box. The handler is
        /// detached so the update is not written back.
        /// </summary>
        private void SignalReader_ParentChanged(object sender, System.EventArgs e)
        {
            if (Parent != null)
            {
                checkBoxLoop.CheckedChanged -= new System.EventHandler(checkBoxLoop_CheckedChanged);
                checkBoxLoop.Checked = m_bIsLooping;
                checkBoxLoop.CheckedChanged += new System.EventHandler(checkBoxLoop_CheckedChanged);
            }
        }
        #endregion

        #region Code for Designer
        /// <summary>
        /// All five controls dock Left in reverse order of adding, so from left to right they read
        /// Enabled, Loop, caption, file panel and Open, matching the locations 0, 65, 115, 141 and
        /// 151.
        /// </summary>
        private void InitializeComponent()
        {
            this.checkBoxIsEnabled = new System.Windows.Forms.CheckBox();
            this.checkBoxLoop = new System.Windows.Forms.CheckBox();
            this.labelFileNameCaption = new System.Windows.Forms.Label();
            this.panelLabelFileName = new System.Windows.Forms.Panel();
            this.labelFileName = new System.Windows.Forms.Label();
            this.buttonOpen = new System.Windows.Forms.Button();
            this.panelLabelFileName.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxIsEnabled
            // 
            this.checkBoxIsEnabled.AutoSize = true;
            this.checkBoxIsEnabled.Dock = System.Windows.Forms.DockStyle.Left;
            this.checkBoxIsEnabled.Location = new System.Drawing.Point(0, 0);
            this.checkBoxIsEnabled.Name = "checkBoxIsEnabled";
            this.checkBoxIsEnabled.Size = new System.Drawing.Size(65, 23);
            this.checkBoxIsEnabled.TabIndex = 4;
            this.checkBoxIsEnabled.Text = "Enabled";
            this.checkBoxIsEnabled.UseVisualStyleBackColor = true;
            this.checkBoxIsEnabled.CheckedChanged += new System.EventHandler(this.checkBoxIsEnabled_CheckedChanged);
            // 
            // checkBoxLoop
            // 
            this.checkBoxLoop.AutoSize = true;
            this.checkBoxLoop.Dock = System.Windows.Forms.DockStyle.Left;
            this.checkBoxLoop.Location = new System.Drawing.Point(65, 0);
            this.checkBoxLoop.Name = "checkBoxLoop";
            this.checkBoxLoop.Size = new System.Drawing.Size(50, 23);
            this.checkBoxLoop.TabIndex = 20;
            this.checkBoxLoop.Text = "Loop";
            this.checkBoxLoop.UseVisualStyleBackColor = true;
            this.checkBoxLoop.CheckedChanged += new System.EventHandler(this.checkBoxLoop_CheckedChanged);
            // 
            // labelFileNameCaption
            // 
            this.labelFileNameCaption.Dock = System.Windows.Forms.DockStyle.Left;
            this.labelFileNameCaption.Location = new System.Drawing.Point(115, 0);
            this.labelFileNameCaption.Name = "labelFileNameCaption";
            this.labelFileNameCaption.Size = new System.Drawing.Size(26, 23);
            this.labelFileNameCaption.TabIndex = 21;
            this.labelFileNameCaption.Text = "File:";
            this.labelFileNameCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelLabelFileName
            // 
            this.panelLabelFileName.Controls.Add(this.labelFileName);
            this.panelLabelFileName.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLabelFileName.Location = new System.Drawing.Point(141, 0);
            this.panelLabelFileName.Name = "panelLabelFileName";
            this.panelLabelFileName.Size = new System.Drawing.Size(10, 23);
            this.panelLabelFileName.TabIndex = 22;
            // 
            // labelFileName
            // 
            this.labelFileName.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.labelFileName.AutoEllipsis = true;
            this.labelFileName.BackColor = System.Drawing.SystemColors.Control;
            this.labelFileName.Location = new System.Drawing.Point(0, 5);
            this.labelFileName.Name = "labelFileName";
            this.labelFileName.Size = new System.Drawing.Size(10, 13);
            this.labelFileName.TabIndex = 5;
            this.labelFileName.Text = "Path";
            // 
            // buttonOpen
            // 
            this.buttonOpen.Dock = System.Windows.Forms.DockStyle.Left;
            this.buttonOpen.Location = new System.Drawing.Point(151, 0);
            this.buttonOpen.Name = "buttonOpen";
            this.buttonOpen.Size = new System.Drawing.Size(75, 23);
            this.buttonOpen.TabIndex = 23;
            this.buttonOpen.Text = "Open...";
            this.buttonOpen.UseVisualStyleBackColor = true;
            this.buttonOpen.Click += new System.EventHandler(this.buttonOpen_Click);
            // 
            // SignalReader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonOpen);
            this.Controls.Add(this.panelLabelFileName);
            this.Controls.Add(this.labelFileNameCaption);
            this.Controls.Add(this.checkBoxLoop);
            this.Controls.Add(this.checkBoxIsEnabled);
            this.Name = "SignalReader";
            this.Size = new System.Drawing.Size(226, 23);
            this.ParentChanged += new System.EventHandler(this.SignalReader_ParentChanged);
            this.Resize += new System.EventHandler(this.SignalReader_Resize);
            this.panelLabelFileName.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Events
        /// <summary>
        /// Adds and removes use a compare-and-swap loop. Each attempt combines the handler with the
        /// last seen delegate and publishes the result only if the field still holds that delegate;
        /// otherwise it retries with the newer value. Concurrent subscriptions therefore cannot
        /// overwrite each other.
        /// </summary>
        [Description("New data generated.")]
        public event DataGeneratedEventHandler DataGenerated
        {
            add
            {
                DataGeneratedEventHandler t = m_DataGenerated;
                DataGeneratedEventHandler assumed;

                do
                {
                    assumed = t;
                    DataGeneratedEventHandler o = (DataGeneratedEventHandler)Delegate.Combine(assumed, value);
                    // CompareExchange returns whatever was in the field. When that equals assumed,
                    // the swap took effect and the loop ends.
                    t = System.Threading.Interlocked.CompareExchange(ref this.m_DataGenerated, o, assumed);
                }
                while (t != assumed);
            }
            remove
            {
                DataGeneratedEventHandler t = m_DataGenerated;
                DataGeneratedEventHandler assumed;

                do
                {
                    assumed = t;
                    // Removing a handler that is not subscribed returns the list unchanged, and
                    // the exchange then succeeds on the first try.
                    DataGeneratedEventHandler o = (DataGeneratedEventHandler)Delegate.Remove(assumed, value);
                    t = System.Threading.Interlocked.CompareExchange(ref this.m_DataGenerated, o, assumed);
                }
                while (t != assumed);
            }
        }
        /// <summary>
        /// Same lock-free accessor pattern as DataGenerated, for the event raised when a marker
        /// word is read.
        /// </summary>
        [Description("Marker read.")]
        public event MarkerReadEventHandler MarkerRead
        {
            add
            {
                MarkerReadEventHandler t = m_MarkerRead;
                MarkerReadEventHandler assumed;

                do
                {
                    assumed = t;
                    MarkerReadEventHandler o = (MarkerReadEventHandler)Delegate.Combine(assumed, value);
                    t = System.Threading.Interlocked.CompareExchange(ref this.m_MarkerRead, o, assumed);
                }
                while (t != assumed);
            }
            remove
            {
                MarkerReadEventHandler t = m_MarkerRead;
                MarkerReadEventHandler assumed;

                do
                {
                    assumed = t;
                    MarkerReadEventHandler o = (MarkerReadEventHandler)Delegate.Remove(assumed, value);
                    t = System.Threading.Interlocked.CompareExchange(ref this.m_MarkerRead, o, assumed);
                }
                while (t != assumed);
            }
        }
        /// <summary>
        /// Same lock-free accessor pattern; raised once at the start of each run with the rate, bit
        /// width and channel count.
        /// </summary>
        [Description("Signal reader has been started.")]
        public event StartedEventHandler Started
        {
            add
            {
                StartedEventHandler t = m_Started;
                StartedEventHandler assumed;

                do
                {
                    assumed = t;
                    StartedEventHandler o = (StartedEventHandler)Delegate.Combine(assumed, value);
                    t = System.Threading.Interlocked.CompareExchange(ref this.m_Started, o, assumed);
                }
                while (t != assumed);
            }
            remove
            {
                StartedEventHandler t = m_Started;
                StartedEventHandler assumed;

                do
                {
                    assumed = t;
                    StartedEventHandler o = (StartedEventHandler)Delegate.Remove(assumed, value);
                    t = System.Threading.Interlocked.CompareExchange(ref this.m_Started, o, assumed);
                }
                while (t != assumed);
            }
        }
        /// <summary>
        /// Same lock-free accessor pattern; raised after a run has cleared m_oThread and closed the
        /// file.
        /// </summary>
        [Description("Signal reader has stopped.")]
        public event StoppedEventHandler Stopped
        {
            add
            {
                StoppedEventHandler t = m_Stopped;
                StoppedEventHandler assumed;

                do
                {
                    assumed = t;
                    StoppedEventHandler o = (StoppedEventHandler)Delegate.Combine(assumed, value);
                    t = System.Threading.Interlocked.CompareExchange(ref this.m_Stopped, o, assumed);
                }
                while (t != assumed);
            }
            remove
            {
                StoppedEventHandler t = m_Stopped;
                StoppedEventHandler assumed;

                do
                {
                    assumed = t;
                    StoppedEventHandler o = (StoppedEventHandler)Delegate.Remove(assumed, value);
                    t = System.Threading.Interlocked.CompareExchange(ref this.m_Stopped, o, assumed);
                }
                while (t != assumed);
            }
        }
        /// <summary>
        /// Same lock-free accessor pattern; raised each time a read reports end of file, including
        /// every lap when looping.
        /// </summary>
        [Description("End of file has been reached.")]
        public event EndOfFileEventHandler EndOfFile
        {
            add
            {
                EndOfFileEventHandler t = m_EndOfFile;
                EndOfFileEventHandler assumed;

                do
                {
                    assumed = t;
                    EndOfFileEventHandler o = (EndOfFileEventHandler)Delegate.Combine(assumed, value);
                    t = System.Threading.Interlocked.CompareExchange(ref this.m_EndOfFile, o, assumed);
                }
                while (t != assumed);
            }
            remove
            {
                EndOfFileEventHandler t = m_EndOfFile;
                EndOfFileEventHandler assumed;

                do
                {
                    assumed = t;
                    EndOfFileEventHandler o = (EndOfFileEventHandler)Delegate.Remove(assumed, value);
                    t = System.Threading.Interlocked.CompareExchange(ref this.m_EndOfFile, o, assumed);
                }
                while (t != assumed);
            }
        }
        #endregion

        #region Public Properties

        #region Settings
        /// <summary>
        /// Static, so it is usable without an instance. The first entry selects all three
        /// extensions that OpenFileCore accepts.
        /// </summary>
        [Description("Filter string for file open dialog.")]
        public static string FileFilterString
        {
            get
            {
                return
"All Supported Files (*.WAV;*.SID;*.SSD)|*.WAV;*.SID;*.SSD|Signal files - Wave format (*.WAV)|*.WAV|Signal files - Signal in double samples (*.SID)|*.SID|Signal files - Signal in single precision format (*.SSD)|*.SSD";
            }
        }
        #endregion
        #region Runtime (Get only)
        /// <summary>
        /// Runtime values from the last header read; OpenFileCore resets them to 0 at the start of
        /// each open.
        /// </summary>
        [Category("Signal reader"), Description("Sampling frequency. The number of output points calculated per second.")]
        public int SamplingFrequency
        {
            get { return m_iSamplingFrequency; }
        }

        [Category("Signal reader"), Description("Channel count.")]
        public int ChannelCount
        {
            get { return m_iChannelCount; }
        }

        /// <summary>
        /// Length in frames, computed from the file size at open time.
        /// </summary>
        [Category("Signal reader")]
        public long Length
        {
            get { return sampleCount; }
        }

        [Category("Signal reader"), Description("File size in bytes.")]
        public long FileSize
        {
            get { return fileSizeBytes; }
        }

        [Category("Signal reader"), Description("Bits per sample.")]
        public int BitsPerSample
        {
            get { return m_iBitsPerSample; }
        }

        #endregion
        #endregion
        /// <summary>
        /// Timer tick handler, running on the UI thread. A tick that sees stopRequested stops the
        /// timer, clears m_oThread, closes the file and raises Stopped. Otherwise it runs one
        /// output pass with the same time-based catch-up as OnWriteDelegate, raising events
        /// directly.
        /// </summary>
        private void OnEndDelegate(object arg1, System.EventArgs arg2)
        {
            System.Windows.Forms.Timer tmr = arg1 as System.Windows.Forms.Timer;
            if (stopRequested)
            {
                //trying to stop the timer
                if (tmr != null)
                {
                    tmr.Stop();
                    tmr.Tick -= new System.EventHandler(this.OnEndDelegate);
                    m_oThread = null;
                    Cleanup();
                    if (m_Stopped != null)
                        m_Stopped();
                }
                return;
            }
            // 1)	determine which duration of signal is still unoutputted;
            m_ulCurrentDateTimeTicks = System.DateTime.Now.Ticks;
            // A pass runs only after more than one output interval has elapsed since the last
            // pass, so output is batched per interval.
            if ((m_ulCurrentDateTimeTicks - m_ulLastOutputDateTimeTicks) > m_uiOutputIntervalTicks)
            {
                // Target index = elapsed seconds × sampling frequency, truncated. At 8000 Hz, 0.25
                // s after start gives 2000; if 1920 frames have already been emitted, this pass
                // asks for 80.
                long ulLatestOutputPointIndex = (long)((System.TimeSpan.FromTicks(m_ulCurrentDateTimeTicks - m_ulStartDateTimeTicks).TotalSeconds * m_iSamplingFrequency));
                int iOutputPointCount = (int)(ulLatestOutputPointIndex - m_ulCurrentOutputPointIndex);
                // The decoders replace the inner per-channel arrays on each call, so every
                // DataGenerated receives fresh arrays.
                double[][] dSamplesReadFromSignalGenerator = new double[m_iChannelCount][];
                // 2)	generate as many sample sweeps as is sample count in unoutputted duration;
                // 3)	show result on screen;
                // 4)	After event output, determine samples that were read from signal generator.
                int iOutputPointsShown = 0, iNumberOfSamplesReadFromSignalGenerator = 0, iOutputPointValue = 0;
                ReadSampleBundlesStatus generateSamplesStatus;
                // Repeats while fewer than the owed frames have been delivered, because a marker
                // splits a read into segments. Each call is given the whole pass count.
                while (iOutputPointsShown < iOutputPointCount)
                {
                    iNumberOfSamplesReadFromSignalGenerator = 0;
                    //read samples from reader
                    if (m_fileFormat == FileFormat.Wav)
                        generateSamplesStatus = ReadCßompatibleSamplesFromSignal(iOutputPointCount, ref dSamplesReadFromSignalGenerator, out iNumberOfSamplesReadFromSignalGenerator, out iOutputPointValue);
                    else
                        generateSamplesStatus = ReadReaderCompatibleSamplesFromSignal(iOutputPointCount, ref dSamplesReadFromSignalGenerator, out iNumberOfSamplesReadFromSignalGenerator, out iOutputPointValue);

                    iOutputPointsShown += iNumberOfSamplesReadFromSignalGenerator;

                    if (iNumberOfSamplesReadFromSignalGenerator > 0)
                    {
                        if (m_DataGenerated != null)
                        {
                            // Time stamp = (index + 1) × sample period, computed before the index
                            // advances. At 1000 Hz with 2000 frames already out it is 2.001 s.
                            m_DataGenerated(new DataGeneratedEventArgs(dSamplesReadFromSignalGenerator, (m_ulCurrentOutputPointIndex + 1) * m_dOneSamplePeriodAsSeconds, DataGeneratedStatus.Ok));
                        }
                        m_ulCurrentOutputPointIndex += iNumberOfSamplesReadFromSignalGenerator;
                    }
                    
                    // A Marker status comes with zero samples, so the marker time stamp uses the
                    // index reached after the preceding samples.
                    if (generateSamplesStatus == ReadSampleBundlesStatus.Marker)
                    {
                        if (m_MarkerRead != null)
                            m_MarkerRead(new MarkerReadEventArgs(iOutputPointValue, (m_ulCurrentOutputPointIndex + 1) * m_dOneSamplePeriodAsSeconds));
                    }

                    // At end of file the loop breaks whether or not looping is on, so the rest of
                    // this pass is dropped and catch-up resumes on the next tick.
                    if (generateSamplesStatus == ReadSampleBundlesStatus.SamplesPartiallyReadEndOfFile)//End of signal
                    {
                        if (m_EndOfFile != null)
                        {
                            m_EndOfFile();
                        }
                        if (this.m_bIsLooping)
                            //try to loop
                        {
                            // Rewinds to the first data byte: after the 12-byte header for SID and
                            // SSD, and after the 44-byte header for WAV.
                            // m_ulCurrentOutputPointIndex is not reset, so time stamps keep
                            // increasing across laps.
                            if (m_fileFormat == FileFormat.Sid)
                            {
                                //change file position to beginning after header
                                m_binaryReader.BaseStream.Position = 12L;
                                break;
                            }
                            else if (m_fileFormat == FileFormat.Ssd)
                            {
                                //change file position to beginning after header
                                m_binaryReader.BaseStream.Position = 12L;
                                break;
                            }

                            else if (m_fileFormat == FileFormat.Wav)
                            {
                                //change file position to beginning after header
                                m_binaryReader.BaseStream.Position = 44L;
                                break;
                            }
                        }
                        else
                        {
                            // Without looping, the next tick sees stopRequested and shuts the
                            // timer down.
                            this.stopRequested = true;
                        }
                        break;
                    }
                }
                
                // Recorded even when the pass ended early, so the next pass again waits a full
                // interval.
                m_ulLastOutputDateTimeTicks = m_ulCurrentDateTimeTicks;

            }

        }
        /// <summary>
        /// Starts a run if none is active. With no stream open it opens filePath; a stream left
        /// open by OpenFile is reused at its current position. On open failure it returns quietly
        /// with m_oThread still null, which callers test to detect the failure.
        /// </summary>
        internal void StartReading()
        {
            if (m_oThread != null)
                return;
            if (m_binaryReader == null)
            {
                //file is not open
                OpenResult opanResultLocal = OpenFileCore();
                if (opanResultLocal != OpenResult.OK)
                {
                    Cleanup();
                    return;
                }
            }

            // Cleared before the thread starts so the new loop does not exit at once; any stop
            // requested before this point is discarded.
            stopRequested = false;

            switch (m_threadType)
            {
                case ThreadType.Thread:
                    // The thread is foreground, since IsBackground is not set, so it keeps the
                    // process alive until the loop sees stopRequested.
                    System.Threading.Thread thr = new System.Threading.Thread(new System.Threading.ThreadStart(OnWriteDelegate));
                    thr.Name = "SignalThread";
                    m_oThread = thr;
                    thr.Start();
                    break;
                case ThreadType.Timer:
                    // WinForms timer ticks arrive through the message loop of the thread that
                    // starts the timer, so this path needs a UI thread.
                    OnTimerThread();
                    break;
            }

        }

        /// <summary>
        /// Sets up the same timing state as OnWriteDelegate and creates a WinForms timer whose
        /// first tick goes to OnStartDelegate. An interval of 0 becomes 1 ms because Timer.Interval
        /// must be positive.
        /// </summary>
        private void OnTimerThread()
        {
            m_ulStartDateTimeTicks = System.DateTime.Now.Ticks;

            //convert output interval in ms to tick value.
            m_uiOutputIntervalTicks = System.TimeSpan.FromMilliseconds(m_uiOutputInterval).Ticks;

            m_ulLastOutputDateTimeTicks = m_ulStartDateTimeTicks;
            m_dOneSamplePeriodAsSeconds = 1 / (double)m_iSamplingFrequency;
            m_ulCurrentOutputPointIndex = 0;
            System.Windows.Forms.Timer tmr = new System.Windows.Forms.Timer();
            tmr.Tick += new System.EventHandler(this.OnStartDelegate);
            if (m_uiOutputInterval < 1)//set min value 1
                tmr.Interval = 1;
            else tmr.Interval = (int)m_uiOutputInterval;
            m_oThread = tmr;
            tmr.Start();
        }

        /// <summary>
        /// Thread body. It raises Started, then loops until stopRequested, sleeping 1 ms per
        /// iteration. Once more than the output interval has elapsed, it reads the frames owed by
        /// wall-clock time and raises events through GeneratorHelpers.InvokeIfRequired.
        /// </summary>
        private void OnWriteDelegate()
        {
            SignalReader me = this;
            // Captured once, so a ThreadInvoking change cannot apply mid-run; the setter also
            // refuses changes while running.
            bool bThreadInvoking = m_bThreadInvoking;
            StartedEventHandler startedEH = m_Started;

            global::App.TriangleEditors.GeneratorHelpers.InvokeIfRequired(me, bThreadInvoking, startedEH, new object[] { new StartedEventArgs(m_iSamplingFrequency, m_iBitsPerSample, m_iChannelCount) });

            // determine how long should be our output interval in DateTime ticks
            this.m_ulStartDateTimeTicks = System.DateTime.Now.Ticks;
            //convert output interval in ms to tick value.
            this.m_uiOutputIntervalTicks = System.TimeSpan.FromMilliseconds(m_uiOutputInterval).Ticks;

            this.m_ulLastOutputDateTimeTicks = m_ulStartDateTimeTicks;
            // The rate is positive here, because OpenFileCore rejects headers with a non-positive
            // rate and closes the stream on failure.
            this.m_dOneSamplePeriodAsSeconds = 1 / (double)this.m_iSamplingFrequency;
            this.m_ulCurrentOutputPointIndex = 0;
            long ulLatestOutputPointIndex = 0;
            int iOutputPointValue = 0, iSamplesRead = 0;
            double[][] dSamplesReadFromSignalGenerator = null;
            int iNumberOfSamplesReadFromSignalGenerator = 0;
            // LOOP UNTIL STOP IS REQUESTED OR sample is not received
            while (!stopRequested)
            {
                // 1)	determine which duration of signal is still unoutputted;
                m_ulCurrentDateTimeTicks = System.DateTime.Now.Ticks;
                // Same catch-up rule as the timer path: frames owed = elapsed seconds × rate,
                // minus frames already emitted.
                if ((m_ulCurrentDateTimeTicks - m_ulLastOutputDateTimeTicks) > m_uiOutputIntervalTicks)
                {
                    ulLatestOutputPointIndex = (long)((System.TimeSpan.FromTicks(m_ulCurrentDateTimeTicks - m_ulStartDateTimeTicks).TotalSeconds * m_iSamplingFrequency));
                    iSamplesRead = (int)(ulLatestOutputPointIndex - m_ulCurrentOutputPointIndex);
                    dSamplesReadFromSignalGenerator = new double[m_iChannelCount][];
                    // 2)	generate as many sample sweeps as is sample count in unoutputted duration;
                    // 3)	show result on screen;
                    // 4)	After event output, determine samples that were read from signal generator.
                    int iOutputPointsShown = 0;
                    ReadSampleBundlesStatus generateSamplesStatus;
                    // Also tests stopRequested, so a stop interrupts a pass that markers have
                    // split into several reads.
                    while (iOutputPointsShown < iSamplesRead && !stopRequested)
                    {
                        iNumberOfSamplesReadFromSignalGenerator = 0;
                        //read samples from reader
                        if (m_fileFormat == FileFormat.Wav)
                            generateSamplesStatus = this.ReadCßompatibleSamplesFromSignal(iSamplesRead, ref dSamplesReadFromSignalGenerator, out iNumberOfSamplesReadFromSignalGenerator, out iOutputPointValue);
                        else
                            generateSamplesStatus = this.ReadReaderCompatibleSamplesFromSignal(iSamplesRead, ref dSamplesReadFromSignalGenerator, out iNumberOfSamplesReadFromSignalGenerator, out iOutputPointValue);
                        
                        iOutputPointsShown += iNumberOfSamplesReadFromSignalGenerator;

                        if (iNumberOfSamplesReadFromSignalGenerator > 0)
                        {
                            // The event time stamp follows the same (index + 1) × period rule as
                            // the timer path.
                            global::App.TriangleEditors.GeneratorHelpers.InvokeIfRequired(me, bThreadInvoking, this.m_DataGenerated, new object[] { new DataGeneratedEventArgs(dSamplesReadFromSignalGenerator, (m_ulCurrentOutputPointIndex + 1) * this.m_dOneSamplePeriodAsSeconds, DataGeneratedStatus.Ok) });
                            m_ulCurrentOutputPointIndex += iNumberOfSamplesReadFromSignalGenerator;
                        }
                        if (generateSamplesStatus == ReadSampleBundlesStatus.Marker)
                        {
                            global::App.TriangleEditors.GeneratorHelpers.InvokeIfRequired(me, bThreadInvoking, m_MarkerRead, new object[] { new MarkerReadEventArgs(iOutputPointValue, (m_ulCurrentOutputPointIndex + 1) * m_dOneSamplePeriodAsSeconds) });
                        }
                        if (generateSamplesStatus == ReadSampleBundlesStatus.SamplesPartiallyReadEndOfFile)//End of signal
                        {
                            // EndOfFile is raised before the loop decision, so handlers see it on
                            // every lap through the file.
                            global::App.TriangleEditors.GeneratorHelpers.InvokeIfRequired(me, bThreadInvoking, m_EndOfFile, new object[] { });
                            if (this.m_bIsLooping)
                            //try to loop
                            {
                                // Same rewind offsets as the timer path. The inner loop breaks,
                                // and the outer loop reads from the start on the next interval.
                                if (m_fileFormat == FileFormat.Sid)
                                {
                                    //change file position to beginning after header
                                    m_binaryReader.BaseStream.Position = 12L;
                                    break;
                                }
                                else if (m_fileFormat == FileFormat.Ssd)
                                {
                                    //change file position to beginning after header
                                    m_binaryReader.BaseStream.Position = 12L;
                                    break;
                                }

                                else if (m_fileFormat == FileFormat.Wav)
                                {
                                    //change file position to beginning after header
                                    m_binaryReader.BaseStream.Position = 44L;
                                    break;
                                }
                            }
                            else
                            {
                                // The outer while loop ends after this pass.
                                this.stopRequested = true;
                            }
                            break;
                        }
                    } //while loop end...
                    m_ulLastOutputDateTimeTicks = m_ulCurrentDateTimeTicks;
                } //if ((m_ulCurrentDateTimeTicks - m_ulLastOutputDateTimeTicks) > m_uiOutputIntervalTicks) end...
                // Sleeping about a millisecond per iteration keeps the polling loop from spinning
                // a core.
                System.Threading.Thread.Sleep(1);
            } //while loop end...

            // m_oThread is cleared before Cleanup and Stopped, so IsReaderEnabled already reads
            // false inside Stopped handlers and a new Start can reopen the file.
            m_oThread = null;
            Cleanup();
            global::App.TriangleEditors.GeneratorHelpers.InvokeIfRequired(me, bThreadInvoking, m_Stopped, new object[] { });
        }

        /// <summary>
        /// Closes the reader, and with it the FileStream, then nulls the field; a second call does
        /// nothing.
        /// </summary>
        private void Cleanup()
        {
            if (m_binaryReader != null)
            {
                m_binaryReader.Close();
                m_binaryReader = null;
            }
        }

        /// <summary>
        /// Opens filePath and reads its header; it refuses while a run is active. Any previous
        /// stream is closed first and all header values are reset to 0. Any exception while opening
        /// maps to FileNotAccessible. On any failure the stream is closed again, so a non-null
        /// m_binaryReader means the last open succeeded.
        /// </summary>
        internal OpenResult OpenFileCore()
        {
            if (m_oThread != null)
                return OpenResult.SignalReaderRunning;

            OpenResult result = OpenResult.OK;
            Cleanup();

            // Attempt to open file...
            m_iBitsPerSample = 0;
            m_iChannelCount = 0;
            m_iSamplingFrequency = 0;
            fileSizeBytes = 0;
            sampleCount = 0;

            try
            {
                {
                    // Read-only access. The BinaryReader owns the FileStream and closes it in
                    // Cleanup.
                    m_binaryReader = new System.IO.BinaryReader(new FileStream(filePath, FileMode.Open, FileAccess.Read));
                }
            }
            catch
            {
                m_binaryReader = null;
                return OpenResult.FileNotAccessible;
            }

            // Check extension
            string strExt = System.IO.Path.GetExtension(filePath).ToLower();
            fileSizeBytes = m_binaryReader.BaseStream.Length;            
            
            
            // The format follows the extension lowercased, not the file content, so FILE.WAV is
            // accepted as WAV.
            if (strExt == ".wav")
            {
                m_fileFormat = FileFormat.Wav;
                // ReadWaveInfo leaves the stream at byte 44, where reading starts.
                WavHeaderReadResult whre = ReadWaveInfo();
                if (whre == WavHeaderReadResult.InvalidWavFormat)
                {
                    result = OpenResult.UnknownWaveFormat;
                }
            }
            else if (strExt == ".sid")
            {
                m_fileFormat = FileFormat.Sid;
                // SID and SSD values are 4-byte words, so both formats report 32 bits and use 4
                // bytes per channel in a frame.
                m_iBitsPerSample = 32;
                ReadSignalFileHeader();
                // ReadSignalFileHeader leaves the channel count or rate at 0 for files shorter
                // than 12 bytes or with an out-of-range channel count, which fails here.
                if (m_iChannelCount <= 0 || m_iSamplingFrequency <= 0)
                {
                    result = OpenResult.FileNotAccessible;
                }
            }
            else if (strExt == ".ssd")
            {
                m_fileFormat = FileFormat.Ssd;
                m_iBitsPerSample = 32;
                ReadSignalFileHeader();
                if (m_iChannelCount <= 0 || m_iSamplingFrequency <= 0)
                {
                    result = OpenResult.FileNotAccessible;
                }
            }
            else
            {
                result = OpenResult.UnknownExtension;
            }

            if (result != OpenResult.OK)
            {
                Cleanup();
            }
            return result;
        }

        /// <summary>
        /// Parses the canonical WAV header: a 12-byte RIFF header, then the fmt chunk id and size
        /// (8 bytes). The 16-byte format block therefore starts at offset 20, and reading starts at
        /// 44. Only PCM (format 1) with 8 or 16 bits is accepted.
        /// </summary>
        private WavHeaderReadResult ReadWaveInfo()
        {
            // go to start of file
            m_binaryReader.BaseStream.Position = 0;
            //skip id chunks size and format
            m_binaryReader.BaseStream.Position = 20;

            //Read Wav chunk info
            byte[] headerInfos = m_binaryReader.ReadBytes(Marshal.SizeOf(typeof(WavInfo)));
            // A file shorter than 36 bytes (20 + 16) yields fewer bytes than the structure and is
            // rejected before marshalling.
            if (headerInfos.Length < Marshal.SizeOf(typeof(WavInfo)))
            {
                return WavHeaderReadResult.InvalidWavFormat;
            }
            // Pinning keeps the byte array fixed while PtrToStructure copies it into the packed
            // WavInfo; the handle is freed right afterwards.
            GCHandle handle = GCHandle.Alloc(headerInfos, GCHandleType.Pinned);
            WavInfo wavInfo = (WavInfo)Marshal.PtrToStructure(
                            handle.AddrOfPinnedObject(), typeof(WavInfo));
            handle.Free();
            
            if (wavInfo.sAudioFormat != 1)
            {
                return WavHeaderReadResult.InvalidWavFormat;
            }

            // Channel count and rate must be positive. Other bit widths are rejected, so the
            // decoder only ever meets 1- or 2-byte samples.
            if (wavInfo.sChannels <= 0 || wavInfo.iSampleRate <= 0 || (wavInfo.sBitsPerSample != 8 && wavInfo.sBitsPerSample != 16))
            {
                return WavHeaderReadResult.InvalidWavFormat;
            }

            // store values
            m_iChannelCount = wavInfo.sChannels;
            m_iSamplingFrequency = wavInfo.iSampleRate;
            // The length that follows is data bytes over frame size: a 176444-byte stereo 16-bit
            // file has (176444 - 44) / 4 = 44100 frames.
            m_iBitsPerSample = wavInfo.sBitsPerSample;

            //skip extra block size
            m_binaryReader.BaseStream.Position = 44;
            //Store Length
            sampleCount = (fileSizeBytes - m_binaryReader.BaseStream.Position) / ((m_iChannelCount * m_iBitsPerSample) / 8);

            return WavHeaderReadResult.OK;
        }

        /// <summary>
        /// Reads the 12-byte SID/SSD header: a 32-bit channel count, then the rate as a double
        /// rounded to the nearest integer (8000.4 gives 8000). The stream is left at offset 12, the
        /// first value.
        /// </summary>
        private void ReadSignalFileHeader()
        {
            // Position+0, N (No. of channels)
            // Position+4, R (Fe Hz)
            // Position+12, V[n][c] , where n= 0... L-1,  c = 0....N-1

            m_binaryReader.BaseStream.Position = 0;
            // Too short for a header: the channel count and rate stay 0, so OpenFileCore reports
            // failure.
            if (fileSizeBytes < 12)
                return;
            m_iChannelCount = m_binaryReader.ReadInt32();
            m_iSamplingFrequency = (int)Math.Round(m_binaryReader.ReadDouble());

            // The upper bound keeps channels × 4 from overflowing int in the frame-size and length
            // calculations.
            if (m_iChannelCount <= 0 || m_iChannelCount > int.MaxValue / 4)
            {
                m_iChannelCount = 0;
                return;
            }

            // Length in frames of 4-byte values: an 812-byte file with 2 channels holds (812 - 12)
            // / 8 = 100 frames.
            sampleCount = (fileSizeBytes - m_binaryReader.BaseStream.Position) / (m_iChannelCount * 4);
        }

        /// <summary>
        /// Caps a request to the frames left in the stream, counting a trailing partial frame as
        /// one. With 10 bytes left and 4-byte frames there are 3, so a request for 50 returns 3 and
        /// a request for 2 returns 2. At or past the end it returns 0.
        /// </summary>
        private int BoundedSampleCount(int iSampleCount, int iFrameInBytes)
        {
            long lRemainingBytes = m_binaryReader.BaseStream.Length - m_binaryReader.BaseStream.Position;
            long lRemainingFrames = lRemainingBytes <= 0 ? 0 : (lRemainingBytes + iFrameInBytes - 1) / iFrameInBytes;
            return iSampleCount > lRemainingFrames ? (int)lRemainingFrames : iSampleCount;
        }

        /// <summary>
        /// First timer tick. It switches the Tick handler to OnEndDelegate, raises Started on the
        /// UI thread, then runs the first output pass at once. Started therefore comes about one
        /// interval after Start.
        /// </summary>
        private void OnStartDelegate(object arg1, System.EventArgs arg2)
        {
            System.Windows.Forms.Timer tmr = arg1 as System.Windows.Forms.Timer;
            if (tmr != null)
            {
                tmr.Tick -= new System.EventHandler(this.OnStartDelegate);
                tmr.Tick += new System.EventHandler(this.OnEndDelegate);
                if (m_Started != null)
                    m_Started(new StartedEventArgs(m_iSamplingFrequency, m_iBitsPerSample, m_iChannelCount));
                OnEndDelegate(arg1, arg2);
            }
        }

        /// <summary>
        /// This function will read a single segment/bundle of samples (=sample)
        /// </summary>
        /// <param name="iSampleCount">[IN]: Needed sample count</param>
        /// <param name="dSample">[IN/OUT]: channel array that receives the samples</param>
        /// <param name="iValidSampleCount">[OUT]: Gives actual sample count, will be smaller than iSampleCount when "end of file" happens</param>
        /// <param name="iOutputMarkerValue">[OUT]: Output value when marker was read, otherwise zero.</param>
        /// <returns>Read status.</returns>
        unsafe private ReadSampleBundlesStatus ReadReaderCompatibleSamplesFromSignal(int iSampleCount, ref double[][] dSample, out int iValidSampleCount, out int iOutputMarkerValue)
        {

            // The position before reading is kept, so a marker can move the stream to just past
            // the marker word or back onto it.
            long lPreviousStreamPositionLocal = m_binaryReader.BaseStream.Position;
            // A frame is channels × 4 bytes; values are 32-bit integers interleaved by channel.
            int iFrameInBytes = m_iChannelCount * (m_iBitsPerSample / 8);
            // Arrays are sized to the bounded count and shrunk later when fewer frames turn out
            // valid.
            int iBufferSampleCount = BoundedSampleCount(iSampleCount, iFrameInBytes);
            int i = 0;
            for (i = 0; i < m_iChannelCount; i++)
            {
                dSample[i] = new double[iBufferSampleCount];
            }

            bool endOfFile = false;

            iValidSampleCount = 0;

            int iChunkInBytes = iFrameInBytes * iBufferSampleCount;
            byte[] ReadBytes = new byte[iChunkInBytes];
            int iNumberOfBytesRead = 0;
            // End of file is judged against the original request, not the bounded one. With 3
            // frames left and a request for 50, all 3 are read and end of file is still reported.
            iNumberOfBytesRead = m_binaryReader.Read(ReadBytes, 0, iChunkInBytes);
            //Did we reach the end of file
            if (iNumberOfBytesRead < (long)iFrameInBytes * iSampleCount)
            {
                endOfFile = true;
            }

            // Any trailing 1 to 3 bytes that do not form a whole value are ignored.
            int iValueCount = iNumberOfBytesRead / 4;
            
            int iIndex = 0;
            int iVal = 0, iValBase = 0;
            int ichannel = 0;
            iOutputMarkerValue = 0;
            ReadSampleBundlesStatus result = ReadSampleBundlesStatus.AllSamplesRead;
            
            for (i = 0; i < iValueCount; i++)
            {
                // The four bytes are assembled into iVal in host byte order.
                iValBase = i * 4;
                ((byte*)&iVal)[0] = ReadBytes[iValBase];
                ((byte*)&iVal)[1] = ReadBytes[iValBase + 1];
                ((byte*)&iVal)[2] = ReadBytes[iValBase + 2];
                ((byte*)&iVal)[3] = ReadBytes[iValBase + 3];

                // Marker words are the top 256 int values, int.MaxValue - 255 through
                // int.MaxValue. The low byte is the marker value, so 0x7FFFFF05 gives marker 5.
                if ((iVal <= 2147483647) && (iVal >= 2147483392))
                {
                    //this is a marker value
                    if (i == 0)
                    {
                        // A marker at the start of the block is consumed on its own: the stream
                        // moves just past it and no samples are returned, so the next call resumes
                        // with the data after it.
                        result = ReadSampleBundlesStatus.Marker;
                        iOutputMarkerValue = (iVal & 0xff);
                        this.m_binaryReader.BaseStream.Position = lPreviousStreamPositionLocal + 4;
                        break;
                    }
                    else
                    {
                        //signal this was last point for continuous signal and return this segment/bundle.
                        
                        result = ReadSampleBundlesStatus.SamplesPartiallyReadMarkerNext;
                        // A marker later in the block ends it early. The stream is moved back onto
                        // the marker word so the next call returns it as a Marker, and the arrays
                        // are cut to the complete frames before it.
                        this.m_binaryReader.BaseStream.Position = lPreviousStreamPositionLocal + iValBase;
                        //each channels arrays size is set here to correct size!
                        for (ichannel = 0; ichannel < m_iChannelCount; ichannel++)
                        {
                            Array.Resize(ref dSample[ichannel], iValidSampleCount);
                        }
                        break;
                    }
                }
                else
                {
                    //store data into signal data array in desired order.
                    dSample[iIndex][iValidSampleCount] = iVal * m_dFactor;
                    iIndex++;
                    if (iIndex >= m_iChannelCount)
                    {
                        iIndex = 0;
                        iValidSampleCount++;
                        
                    }
                }
            }
            //if segment is incomplete...
            if (result == ReadSampleBundlesStatus.AllSamplesRead)
            {
                // Shrinks the arrays when fewer frames than requested were filled, so each array's
                // length equals the valid frame count.
                if (iValidSampleCount < iSampleCount)
                {
                    //each channels arrays size is set here to correct size!
                    for (ichannel = 0; ichannel < m_iChannelCount; ichannel++)
                        Array.Resize(ref dSample[ichannel], iValidSampleCount);
                }
                if (endOfFile)
                {
                    // A marker status from above takes precedence, so end of file is reported on a
                    // later call in that case.
                    result = ReadSampleBundlesStatus.SamplesPartiallyReadEndOfFile;
                }
            }
            return result;
        }


        /// <summary>
        /// Decodes interleaved PCM WAV frames: 8-bit samples are unsigned and centred by
        /// subtracting 128, and 16-bit samples are signed. It returns only AllSamplesRead or
        /// SamplesPartiallyReadEndOfFile, and iOutputMarkerValue stays 0 because WAV data is not
        /// scanned for markers.
        /// </summary>
        private unsafe ReadSampleBundlesStatus ReadCßompatibleSamplesFromSignal(int iSampleCount, ref double[][] dSample, out int iValidSampleCount, out int iOutputMarkerValue)
        {
            // we create arrays for the requested count (at most what is left in the stream);
            // at the end of file they are resized to hold the correct sample count
            iOutputMarkerValue = 0;
            bool endOfFile = false;
            iValidSampleCount = 0;
            int i = 0;
            // Bytes per sample are 1 for 8-bit and 2 for 16-bit, so a stereo 16-bit frame is 4
            // bytes.
            int iByteCounts = (m_iBitsPerSample / 8);
            int iFrameInBytes = m_iChannelCount * iByteCounts;
            int iBufferSampleCount = BoundedSampleCount(iSampleCount, iFrameInBytes);
            // create needed array for sample sweeps
            for (i = 0; i < m_iChannelCount; i++)
            {
                dSample[i] = new double[iBufferSampleCount];
            }

            // determine how many bytes should be read from data chunk
            int iChunkInBytes = iFrameInBytes * iBufferSampleCount;
            // allocate the data
            byte[] ReadBytes = new byte[iChunkInBytes];
            // read the bytes from the stream
            int NumberOfBytesRead = m_binaryReader.Read(ReadBytes, 0, iChunkInBytes);
            //Did we reach the end of file
            if (NumberOfBytesRead < (long)iFrameInBytes * iSampleCount)
            {
                endOfFile = true;
            }
            int iIndex = 0;
            
            // Only 8- and 16-bit PCM is decoded; the header read refuses other widths.
            if (iByteCounts == 1)
            {
                // Each byte is one sample: 0 maps to -128 and 255 to 127 before scaling by the
                // factor.
                for (i = 0; i < NumberOfBytesRead; i += iByteCounts)
                {
                    //8bit sounds are unsigned, lets make them signed
                    dSample[iIndex][iValidSampleCount] = (ReadBytes[i] - 128) * m_dFactor;
                    iIndex++;
                    if (iIndex >= m_iChannelCount)
                    {
                        iIndex = 0;
                        iValidSampleCount++;
                    }
                }
            }
            else if (iByteCounts == 2)
            {
                // The two bytes are written into iVal in host byte order. WAV samples are
                // little-endian, so on a little-endian machine the bytes 0x34, 0x12 give 0x1234 =
                // 4660.
                Int16 iVal = 0;
                byte* pVal = (byte*)&iVal;

                for (i = 0; i < NumberOfBytesRead; i += iByteCounts)
                {
                    pVal[0] = ReadBytes[i];
                    pVal[1] = ReadBytes[i + 1];

                    dSample[iIndex][iValidSampleCount] = iVal * m_dFactor;
                    iIndex++;
                    if (iIndex >= m_iChannelCount)
                    {
                        iIndex = 0;
                        iValidSampleCount++;
                    }
                }
            }

            //if segment is incomplete...
            if (endOfFile)
            {
                // Unlike the other decoder, this one shrinks the arrays only at end of file.
                if (iValidSampleCount < iSampleCount)
                {
                    //each channels arrays size is set here to correct size!
                    for (i = 0; i < m_iChannelCount; i++)
                        Array.Resize(ref dSample[i], iValidSampleCount);
                }
                return ReadSampleBundlesStatus.SamplesPartiallyReadEndOfFile;
            }
            return ReadSampleBundlesStatus.AllSamplesRead;
        }

        /// <summary>
        /// Reads all signal data.
        /// </summary>
        /// <param name="fileName">[IN]: File name.</param>
        /// <param name="channelCount">[OUT]: Channel count.</param>
        /// <param name="samplingFrequency">[OUT]: Sampling frequency.</param>
        /// <param name="samples">[OUT]: Sample values.</param>
        /// <param name="markers">[OUT]: Markers with time stamps.</param>
        /// <returns>Success of the operation.</returns>
        public OpenResult ReadAllData(string fileName, out int channelCount, out int samplingFrequency, out double[][] samples, out Marker[] markers)
        {
            // The outputs are cleared first, so every early return leaves them null or zero. It
            // refuses while a run is active, then opens fileName and runs the decoders until the
            // header's frame count is reached or end of file, collecting blocks and markers.
            samples = null;
            channelCount = 0;
            samplingFrequency = 0;
            markers = null;
            if (m_oThread != null)
                return OpenResult.SignalReaderRunning;
            Cleanup();

            // Also replaces the path used by later Start calls.
            this.filePath = fileName;
            OpenResult result = OpenFileCore();
            if (result != OpenResult.OK)
            {
                Cleanup();
                return result;
            }

            channelCount = m_iChannelCount;
            samplingFrequency = m_iSamplingFrequency;
            long totalSampleCount = sampleCount;

            long sampleSamplesRead = 0, sampleSamplesToRead;
            int sampleSamplesReadStride;
            int sampleMarkerValue;
            List<double[][]> listSamples = new List<double[][]>();
            List<Marker> listMarkers = new List<Marker>();
            while (sampleSamplesRead < totalSampleCount)
            {
                //read samples from reader
                double[][] temp = null;

                sampleSamplesReadStride = 0;
                // Each call asks for everything left; BoundedSampleCount caps the buffer to what
                // remains in the stream.
                sampleSamplesToRead = totalSampleCount - sampleSamplesRead;
                temp = new double[m_iChannelCount][];
                ReadSampleBundlesStatus readSampleBundlesStatus;
                if (m_fileFormat == FileFormat.Wav)
                    readSampleBundlesStatus = this.ReadCßompatibleSamplesFromSignal((int)sampleSamplesToRead, ref temp, out sampleSamplesReadStride, out sampleMarkerValue);
                else
                    readSampleBundlesStatus = this.ReadReaderCompatibleSamplesFromSignal((int)sampleSamplesToRead, ref temp, out sampleSamplesReadStride, out sampleMarkerValue);

                sampleSamplesRead += sampleSamplesReadStride;

                // A call that only consumed a marker returns zero samples and adds no block.
                if (sampleSamplesReadStride > 0)
                {
                    listSamples.Add(temp);
                }

                if (readSampleBundlesStatus == ReadSampleBundlesStatus.Marker)
                {
                    Marker m;
                    m.Type = sampleMarkerValue;
                    // Marker time stamp = (frames read so far + 1) / rate: after 4000 frames at
                    // 8000 Hz it is 0.500125 s.
                    m.TimeStamp = (sampleSamplesRead + 1) / (double)m_iSamplingFrequency;
                    listMarkers.Add(m);
                }

                if (readSampleBundlesStatus == ReadSampleBundlesStatus.SamplesPartiallyReadEndOfFile)//End of signal
                {
                    this.stopRequested = true;
                    break;
                }
            }

            // Concatenates the collected blocks per channel. The first pass sums the block lengths
            // from channel 0, since all channels of a block have the same length.
            int sampleChunkSize = 0;
            foreach (double[][] arr in listSamples)
            {
                if (arr != null && arr[0] != null)
                    sampleChunkSize += arr[0].Length;
            }
            if (sampleChunkSize > 0)
            {
                double[][] dResult = new double[m_iChannelCount][];
                for (int i = 0; i < m_iChannelCount; i++)
                {
                    dResult[i] = new double[sampleChunkSize];
                }
                sampleChunkSize = 0;
                foreach (double[][] arr in listSamples)
                {
                    int iCount = arr[0].Length;
                    for (int i = 0; i < m_iChannelCount; i++)
                    {
                        Array.Copy(arr[i], 0, dResult[i], sampleChunkSize, iCount);
                    }
                    sampleChunkSize += iCount;
                }
                samples = dResult;
            }
            else samples = null;
            // Markers come back as an empty array when none were read, while samples stays null
            // when no frames were read.
            markers = listMarkers.ToArray();
            // The stream is closed, so a later Start reopens the file from its beginning.
            this.Cleanup();
            return result;
        }

        /// <summary>
        /// Returns a fixed identifier string instead of the default control description.
        /// </summary>
        public override string ToString()
        {
            return "A.SIGNALREADER.CONTROL";
        }

        /// <summary>
        /// Method to connect instance to SignalReader events.
        /// </summary>
        /// <param name="target">Instance to call when an event fires. This instance is used to keep strong reference for the connection.</param>
        /// <param name="dataGenerated">Event delegate to connect to Data generated event.</param>
        /// <param name="started">Event delegate to connect to Started event.</param>
        /// <param name="stopped">Event delegate to connect to Stopped event.</param>
        /// <param name="endOfFile">Event delegate to connect to End of file event.</param>
        /// <param name="markerRead">Event delegate to connect to Marker read event.</param>
        /// <returns>Success of the operation.</returns>
        public bool Connect(object target, DataGeneratedEventHandler dataGenerated,
            StartedEventHandler started, StoppedEventHandler stopped,
            EndOfFileEventHandler endOfFile, MarkerReadEventHandler markerRead)
        {
            // Registers up to five handlers under a target key and returns false for a null target
            // or when every handler is null. Dictionary.Add throws if the target is already
            // connected. Null handlers are stored too but subscribe nothing, because combining
            // with null leaves the list unchanged.
            if (target == null)
                return false;

            if (dataGenerated == null && started == null && stopped == null && endOfFile == null && markerRead == null)
                return false;

            m_dict.Add(target, new List<Delegate>
                {
                    dataGenerated, started, stopped, endOfFile, markerRead
                });

            DataGenerated += dataGenerated;
            EndOfFile += endOfFile;
            MarkerRead += markerRead;
            Started += started;
            Stopped += stopped;
            
            return true;
        }

        /// <summary>
        /// Disconnect instance from SignalReader events.
        /// </summary>
        /// <param name="target">Instance to disconnect from event subscription.</param>
        /// <returns>Success of the operation.</returns>
        public bool Disconnect(object target)
        {
            // Unsubscribes exactly the delegates stored by Connect and returns false for an
            // unknown target. A null target throws from ContainsKey.
            if (m_dict.ContainsKey(target))
            {
                List<Delegate> listDel = m_dict[target];
                m_dict.Remove(target);
                DataGenerated -= (DataGeneratedEventHandler)listDel[0];
                Started -= (StartedEventHandler)listDel[1];
                Stopped -= (StoppedEventHandler)listDel[2];
                EndOfFile -= (EndOfFileEventHandler)listDel[3];
                MarkerRead -= (MarkerReadEventHandler)listDel[4];
                return true;
            }
            return false;
        }

        #region Definitions...

        /// <summary>
        /// Chosen from the file extension in OpenFileCore.
        /// </summary>
        public enum FileFormat
        {
            /// <summary>
            /// WAV file format.
            /// </summary>
            Wav,
            /// <summary>
            /// Signal in double samples (SID). 
            /// This file has a header of 12 bytes followed by the signal.
            /// Values are divided bundles of samples in time sequence. 
            /// One bundle size is the channel count. Bundle layout is in sequential order beginning with the first channel.
            /// </summary>
            Sid,
            /// <summary>
            /// Signal in single precision format (SSD/Signal Single-Precision Data), is similar to SID. 
            /// There is a 12 byte header, other things are identical to SID format.
            /// </summary>
            Ssd
        }

        /// <summary>
        /// Marker.
        /// </summary>
        [Description("Marker.")]
        public struct Marker
        {
            /// <summary>
            /// Type.
            /// </summary>
            [Description("Type.")]
            public Int32 Type;
            /// <summary>
            /// Time stamp.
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
            OK,
            /// <summary>
            /// Signal reader is running.
            /// </summary>
            [Description("Signal reader is running.")]
            SignalReaderRunning,
            /// <summary>
            /// File is not accessible.
            /// </summary>
            [Description("File is not accessible.")]
            FileNotAccessible,
            /// <summary>
            /// The extension is not one of the supported ones.
            /// </summary>
            [Description("The extension is not one of the supported ones.")]
            UnknownExtension,
            /// <summary>
            /// WAV audio format must be PCM. Others will fail.
            /// </summary>
            [Description("WAV audio format must be PCM. Others will fail.")]
            UnknownWaveFormat,

        }

        /// <summary>
        /// Read sample bundles status.
        /// </summary>
        public enum ReadSampleBundlesStatus
        {
            /// <summary>
            /// The whole request was decoded.
            /// </summary>
            AllSamplesRead,
            /// <summary>
            /// The stream ran out before the request was met; the arrays hold the frames that were
            /// available.
            /// </summary>
            SamplesPartiallyReadEndOfFile,
            /// <summary>
            /// A marker word follows the returned frames, and the stream is left on it.
            /// </summary>
            SamplesPartiallyReadMarkerNext,
            /// <summary>
            /// A marker was consumed at the start of the block and no frames were returned; the
            /// marker value is in the out parameter.
            /// </summary>
            Marker
        }

        /// <summary>
        /// Wav header read result.
        /// </summary>
        public enum WavHeaderReadResult
        {
            OK,
            InvalidWavFormat
        }

        /// <summary>
        /// Packed layout matching the 16-byte PCM format block read from offset 20; Pack = 1 keeps
        /// each field at its on-disk offset.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct WavInfo
        {
            public short sAudioFormat;
            public short sChannels;
            public int iSampleRate;
            /// <summary>
            /// Byte rate and block alignment are read but neither checked nor used.
            /// </summary>
            public int iByteRate;
            public short sBlockAlign;
            public short sBitsPerSample;
        }
        #endregion
    }
}
