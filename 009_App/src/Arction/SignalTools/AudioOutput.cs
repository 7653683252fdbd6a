/*
 * Plays multichannel sample data through DirectSound via SharpDX, inside a Windows Forms control
 * with enable, device, volume and balance controls. Callers push double arrays into AddSamples,
 * which clamps and rounds them into a shared integer array under a lock. The first call after
 * enabling builds the DirectSound secondary buffer on the UI thread and starts a background
 * thread. That thread waits until a tenth of the ring buffer has accumulated, primes the buffer
 * and starts looping play, then keeps draining pending samples into the ring at a moving write
 * offset, applying the pan and volume gains set by the UI or the properties. Disabling output
 * raises stopRequested, which ends the thread, releases DirectSound and raises Stopped; format
 * properties change only while output is disabled.
 */
using App.TriangleEditors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;

#pragma warning disable 1591


namespace Arction.SignalTools
{
  /// <summary>
  /// Provides simple sound output from double arrays. 
  /// Uses Microsoft DirectSound API as the engine for sound playback.
  /// </summary>
  ///
  public sealed class AudioOutput : UserControl
  {
    #region Private members

    private const int BufferSeconds = 2;

    /// <summary>
    /// Defaults assigned by the constructor before the designer controls exist; the DefaultValue
    /// attributes on the matching properties refer to these, so the designer does not serialize
    /// properties left at them.
    /// </summary>
    internal const int DefaultBalance = 0;
    internal const int DefaultBitsPerSample = 16;
    internal const bool DefaultIsOutputEnabled = false;
    internal const bool DefaultIsStereo = true;
    internal const PlaybackDeviceInfo DefaultPlaybackDevice = null;
    internal const int DefaultSamplesPerSecond = 44100;
    internal const int DefaultVolume = 100;

    private string m_licenseKey;

    /// <summary>
    /// Success flag of the one-time DirectX initialization done in the static constructor.
    /// </summary>
    private static readonly bool directXInitialized;

    #region Inner components

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    ///
    private System.ComponentModel.IContainer components;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    ///
    protected override void Dispose(bool disposing)
    {
      // Only on explicit disposal are the designer components released and the playback thread
      // asked to stop; the thread itself disposes the DirectSound objects once it sees the flag.
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }

        #region Kill the audio playback thread

        // The playback thread polls this volatile flag every millisecond, so setting it makes the
        // thread leave its loops, dispose DirectSound, clear m_playbackThread and raise Stopped.
        stopRequested = true;

        #endregion
      }

      base.Dispose(disposing);
    }

    #endregion Inner components

    #region Event handlers

    private void Control_CheckedChanged(object sender, System.EventArgs e)
    {
      // Going through the property applies the license check and the stop flag; ticking the box
      // without a valid license makes the setter throw from this handler. The setter detaches this
      // handler while it sets Checked, so there is no recursion.
      IsOutputEnabled = m_isOutputEnabled_chk.Checked;
    }

    private void OutputDevice_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      // Only StartPlaybackThread reads currentPlaybackDevice, so a change takes effect the next
      // time a playback thread is created; unlike the PlaybackDevice setter, this handler does not
      // check outputEnabled.
      currentPlaybackDevice = m_selectDevice_cb.SelectedItem as PlaybackDeviceInfo;
    }

    private void Volume_Changed(object sender, EventArgs e)
    {
      currentVolume = m_volume_tb.Value;
      // Example: slider 50 gives ToDecibels(50) = -602, which the playback thread copies to the
      // buffer's Volume on its next drain.
      volumeGain = ToDecibels(m_volume_tb.Value);
      UpdateVolumeAndBalanceLabels();
    }

    private void Balance_Changed(object sender, EventArgs e)
    {
      currentBalance = m_balance_tb.Value;
      // Example: slider -30 gives ToLinearGain(-30) = -900, which the playback thread copies to
      // the buffer's Pan on its next drain.
      balanceGain = ToLinearGain(m_balance_tb.Value);
      UpdateVolumeAndBalanceLabels();
    }

    /// <summary>
    /// Control parent has changed, position track bar values again to keep them correctly visible.
    /// </summary>
    ///
    private void AudioOutput_ParentChanged(object sender, EventArgs e)
    {
      if (Parent != null)
      {
        // currentBalance and currentVolume hold the last value set by property or slider, so the
        // sliders are resynchronized from them. Setting Value from code does not raise Scroll, so
        // the gains are not recomputed here.
        m_balance_tb.Value = currentBalance;
        m_volume_tb.Value = currentVolume;
        UpdateVolumeAndBalanceLabels();
      }
    }

    #endregion Event handlers

    #region Helper methods

    /// <summary>
    /// Update volume and balance label texts.
    /// </summary>
    ///
    private void UpdateVolumeAndBalanceLabels()
    {
      // The volume label shows the slider value with a percent sign, e.g. 75 gives "75%".
      m_volume_lbl.Text = m_volume_tb.Value.ToString() + "%";

      //Display precision in percentage values in 0...100% range.
      if (m_balance_tb.Value < 0)
      {
        // A negative balance is shown as a left percentage with the sign dropped, e.g. -40 gives
        // the Left resource text followed by "40%"; a positive one uses the Right text the same
        // way.
        m_balance_lbl.Text = Properties.Resources.Left + " " + (-m_balance_tb.Value).ToString() + "%";
      }
      else if (m_balance_tb.Value > 0)
      {
        m_balance_lbl.Text = Properties.Resources.Right + " " + m_balance_tb.Value.ToString() + "%";
      }
      else
      {
        // Only a balance of exactly zero shows the Center text.
        m_balance_lbl.Text = Properties.Resources.Center;
      }
    }

    #endregion

    /// <summary>
    /// Sample buffer for 16 bits per sample playback.
    /// </summary>
    ///
    [NonSerialized]
    private short[] m_sampleS16;

    /// <summary>
    /// Sample buffer for 8 bits per sample playback.
    /// </summary>
    ///
    [NonSerialized]
    private byte[] m_sampleU8;

    /// <summary>
    /// DirectSound object.
    /// </summary>
    ///
    [NonSerialized]
    private SharpDX.DirectSound.DirectSound m_directSound;

    /// <summary>
    /// Playback thread.
    /// </summary>
    ///
    [NonSerialized]
    System.Threading.Thread m_playbackThread;

    /// <summary>
    /// Number of pending sample elements in the playback sample buffer.
    /// </summary>
    ///
    [NonSerialized]
    int m_samplesPendingCount;

    /// <summary>
    /// Maximum possible value.
    /// </summary>
    ///
    [NonSerialized]
    int m_maxValue;

    /// <summary>
    /// Minimum possible value.
    /// </summary>
    ///
    [NonSerialized]
    int m_minValue;

    /// <summary>
    /// Bytes per sample.
    /// </summary>
    ///
    [NonSerialized]
    int m_bytesPerSample;

    /// <summary>
    /// Mutex object that is used to control thread synchronization.
    /// </summary>
    ///
    [NonSerialized]
    object m_mutex;

    /// <summary>
    /// DirectSound secondary buffer object.
    /// </summary>
    ///
    [NonSerialized]
    SharpDX.DirectSound.SecondarySoundBuffer m_soundbuffer;

    /// <summary>
    /// Set when the playback thread should terminate.
    /// </summary>
    ///
    [NonSerialized]
    internal volatile bool stopRequested;

    #endregion

    #region Public members

    #region Properties

    #region Bits per sample : int

    /// <summary>
    /// Backing field read directly by AddSamples, StartPlaybackThread and the playback thread to
    /// choose between the byte and short arrays; after the setter or the constructor it holds 8 or
    /// 16.
    /// </summary>
    internal int currentBitsPerSample;

    /// <summary>
    /// Bits per sample, i.e. how many bits are allocated per one sample.
    /// </summary>
    ///
    [DefaultValue(DefaultBitsPerSample)]
    [Category("AudioOutput")]
    [Description("Bits per sample, i.e. how many bits are allocated per one sample.")]
    public int BitsPerSample
    {
      get
      {
        return currentBitsPerSample;
      }

      set
      {
        // Ignored while output is on, because the running buffer and sample arrays were built for
        // the current width. Any value other than 8 or 16 falls back to 16, e.g. 24 becomes 16.
        if (!outputEnabled)
        {
          if (value == 8 || value == 16)
          {
            currentBitsPerSample = value;
          }
          else
          {
            currentBitsPerSample = DefaultBitsPerSample;
          }
        }
      }
    }

    #endregion

    #region Is Output Enabled : bool

    /// <summary>
    /// Gate checked by AddSamples and by every format setter; it is assigned by IsOutputEnabled and
    /// the constructor.
    /// </summary>
    internal bool outputEnabled;

    /// <summary>
    /// State of this instance (enabled or not).
    /// </summary>
    ///
    [DefaultValue(DefaultIsOutputEnabled)]
    [Category("AudioOutput")]
    [Description("State of this instance (enabled or not).")]
    public bool IsOutputEnabled
    {
      get
      {
        return outputEnabled;
      }

      set
      {
        // Enabling requires a valid LicenseKey; disabling is allowed without one.
        if (value == true && !licenseValid)
          throw new App.TriangleEditors.LicenseException();

        if (Parent != null)
        {
          // Detaching the handler keeps the programmatic Checked change from re-entering this
          // setter through Control_CheckedChanged.
          this.m_isOutputEnabled_chk.CheckedChanged -= new System.EventHandler(this.Control_CheckedChanged);

          // The setter can be called from a non-UI thread, so the checkbox update is marshaled to
          // the control's thread with Invoke.
          if (InvokeRequired)
          {
            Invoke((Action)delegate
            {
              m_isOutputEnabled_chk.Checked = value;
            });
          }
          else
          {
            m_isOutputEnabled_chk.Checked = value;
          }

          this.m_isOutputEnabled_chk.CheckedChanged += new System.EventHandler(this.Control_CheckedChanged);
        }

        // Disabling sets stopRequested so a running playback thread exits. Enabling clears it, and
        // the next AddSamples starts a new thread once the old one has set m_playbackThread back
        // to null.
        stopRequested = !value;
        outputEnabled = value;
      }
    }

    #endregion

    #region Is Stereo : bool

    /// <summary>
    /// Decides whether AddSamples reads samples[1] and interleaves two values per frame, and sets
    /// the channel count of the DirectSound format.
    /// </summary>
    internal bool stereo;

    /// <summary>
    /// Is audio stereo or mono.
    /// </summary>
    ///
    [DefaultValue(DefaultIsStereo)]
    [Category("AudioOutput")]
    [Description("Is audio stereo or mono.")]
    public bool IsStereo
    {
      get
      {
        return stereo;
      }

      set
      {
        // The channel count stays fixed while playing, since the buffer layout and the
        // pending-count arithmetic depend on it.
        if (!outputEnabled)
        {
          stereo = value;
        }
      }
    }

    #endregion Is Stereo (bool)

    #region LicenseKey : string

    /// <summary>
    /// Checked by IsOutputEnabled before enabling and by AddSamples before accepting data; set only
    /// by the LicenseKey setter in this class.
    /// </summary>
    [NonSerialized]
    internal bool licenseValid;

    /// <summary>
    /// License key string in normal or encrypted format.
    /// </summary>
    ///
    [DefaultValue("")]
    [Category("AudioOutput")]
    [Description("License key string in normal or encrypted format.")]
    public string LicenseKey
    {
      get
      {
        return m_licenseKey;
      }

      set
      {
        string errorText;

        // GeneratorHelpers.ValidateLicense decides validity. An invalid key leaves licenseValid
        // false, which later makes enabling throw and makes AddSamples ignore its input.
        if (GeneratorHelpers.ValidateLicense(this, value, out errorText))
        {
          licenseValid = true;
        }
        else
        {
          licenseValid = false;
        }

        m_licenseKey = errorText;
      }
    }

    #endregion

    #region Sampling Hz : int

    /// <summary>
    /// Used for the wave format and its average byte rate, hence for the ring buffer size, and
    /// reported in the Started event.
    /// </summary>
    internal int currentSamplesPerSecond;

    /// <summary>
    /// Samples per second, i.e. how many samples are genereate per second.
    /// </summary>
    ///
    [DefaultValue(DefaultSamplesPerSecond)]
    [Category("AudioOutput")]
    [Description("Samples per second, i.e. how many samples are genereate per second.")]
    public int SamplesPerSecond
    {
      get
      {
        return currentSamplesPerSecond;
      }

      set
      {
        if (!outputEnabled)
        {
          // Negative rates are clamped to 0; no upper bound is applied here.
          if (value >= 0)
          {
            currentSamplesPerSecond = value;
          }
          else
          {
            currentSamplesPerSecond = 0;
          }
        }
      }
    }

    #endregion

    #region Playback Device : PlaybackDeviceInfo

    /// <summary>
    /// Device whose DriverGuid StartPlaybackThread hands to DirectSound; while it is null,
    /// StartPlaybackThread returns false and nothing plays.
    /// </summary>
    internal PlaybackDeviceInfo currentPlaybackDevice;

    /// <summary>
    /// Windows playback device user for audio output.
    /// </summary>
    ///
    [DefaultValue(DefaultPlaybackDevice)]
    [Category("AudioOutput")]
    [Description("Windows playback device user for audio output.")]
    public PlaybackDeviceInfo PlaybackDevice
    {
      get
      {
        return currentPlaybackDevice;
      }

      set
      {
        if (!outputEnabled)
        {
          var driverid = Guid.Empty;
          if (value != null)
          {
            driverid = value.DriverGuid;
          }

          PlaybackDeviceInfo dev = null;
          List<PlaybackDeviceInfo> devs = GetPlaybackDevices();
          foreach (PlaybackDeviceInfo d in devs)
          {
            if (d.DriverGuid == driverid)
            {
              dev = d;
              break;
            }
          }

          // A value is accepted only when a currently enumerated device has the same DriverGuid;
          // otherwise the device stays unchanged. The caller's object is stored, while the combo
          // box selects the enumerated instance dev.
          if (dev != null)
          {
            currentPlaybackDevice = value;

            if (Parent != null)
            {
              // The handler is detached so the programmatic selection does not overwrite
              // currentPlaybackDevice through OutputDevice_SelectedIndexChanged.
              this.m_selectDevice_cb.SelectedIndexChanged -= new System.EventHandler(this.OutputDevice_SelectedIndexChanged);

              if (InvokeRequired)
              {
                Invoke((Action)delegate
                {
                  m_selectDevice_cb.SelectedItem = dev;
                });
              }
              else
              {
                m_selectDevice_cb.SelectedItem = dev;
              }

              this.m_selectDevice_cb.SelectedIndexChanged += new System.EventHandler(this.OutputDevice_SelectedIndexChanged);
            }
          }
        }
      }
    }

    #endregion

    #region Volume : Int32

    /// <summary>
    /// Slider-scale volume, 0 to 100, kept so the slider can be restored when the parent changes.
    /// </summary>
    internal int currentVolume;

    /// <summary>
    /// DirectSound volume in hundredths of a decibel, -10000 for 0 and 0 for 100; the playback
    /// thread writes it to the buffer when it differs from the last applied value.
    /// </summary>
    internal int volumeGain;

    /// <summary>
    /// Volume (0-100).
    /// </summary>
    ///
    [DefaultValue(DefaultVolume)]
    [Category("AudioOutput")]
    [Description("Volume (0-100).")]
    public int Volume
    {
      get
      {
        return currentVolume;
      }

      set
      {
        // Out-of-range values are clamped before the gain is derived, e.g. 150 becomes 100 and -5
        // becomes 0.
        if (value < 0)
        {
          value = 0;
        }
        else if (value > 100)
        {
          value = 100;
        }

        currentVolume = value;
        volumeGain = ToDecibels(value);

        if (Parent != null)
        {
          // From another thread the slider update is marshaled, and the return stops the same
          // update from running again on the calling thread.
          if (InvokeRequired)
          {
            Invoke((Action)delegate
            {
              m_volume_tb.Value = value;
              UpdateVolumeAndBalanceLabels();
            });
            return;
          }

          m_volume_tb.Value = value;
          UpdateVolumeAndBalanceLabels();
        }
      }
    }

    #endregion

    #region Balance : Int32

    /// <summary>
    /// Slider-scale balance from -100 (left) to 100 (right), restored to the slider when the parent
    /// changes.
    /// </summary>
    internal int currentBalance;

    /// <summary>
    /// Pan value from ToLinearGain, -10000 for full left to 10000 for full right; the playback
    /// thread applies it when it changes.
    /// </summary>
    internal int balanceGain;

    /// <summary>
    /// Audio playback balance.
    /// </summary>
    ///
    [DefaultValue(DefaultBalance)]
    [Category("AudioOutput")]
    [Description("Audio playback balance.")]
    public int Balance
    {
      get
      {
        return currentBalance;
      }

      set
      {
        // Clamping keeps the pan within range, e.g. -250 becomes -100, giving a pan of -10000.
        if (value < -100)
        {
          value = -100;
        }
        else if (value > 100)
        {
          value = 100;
        }

        currentBalance = value;
        balanceGain = ToLinearGain(value);

        if (Parent != null)
        {
          if (InvokeRequired)
          {
            Invoke((Action)delegate
            {
              m_balance_tb.Value = value;
              UpdateVolumeAndBalanceLabels();
            });
            return;
          }

          m_balance_tb.Value = value;
          UpdateVolumeAndBalanceLabels();
        }
      }
    }

    #endregion

    #endregion Properties

    #region Public methods

    #region CTOR

    /// <summary>
    /// Runs once per application domain before the first AudioOutput is created; the error text is
    /// discarded and only the success flag is kept.
    /// </summary>
    static AudioOutput()
    {
      string errorText;
      directXInitialized = Arction.DirectXInit.DirectXInit.InitDirectX(out errorText);
    }

    /// <summary>
    /// Construct AudioOutput.
    /// </summary>
    ///
    public AudioOutput()
      : this("")
    { }

    /// <summary>
    /// Construct AudioOutput.
    /// </summary>
    //
    public AudioOutput(string licenseKey)
    {
      // LicenseKey runs first, so licenseValid is settled before the rest of construction; the
      // parameterless constructor passes its key through the same validation.
      LicenseKey = licenseKey;

      //Setup sound class defaults
      //----------------------------------------------------------

      m_sampleS16 = null;
      m_sampleU8 = null;
      m_directSound = null;
      m_playbackThread = null;

      m_samplesPendingCount = 0;
      m_maxValue = 0;
      m_minValue = 0;
      m_bytesPerSample = 0;

      m_maxValue = 0;
      m_minValue = 0;
      m_bytesPerSample = 0;

      // Lock shared by AddSamples, which fills the sample arrays, and the playback thread, which
      // copies them out and resets m_samplesPendingCount.
      m_mutex = new object();

      m_soundbuffer = null;

      // Field defaults are set directly, without the property setters, before InitializeComponent
      // creates the controls.
      currentBitsPerSample = DefaultBitsPerSample;
      outputEnabled = DefaultIsOutputEnabled;
      stereo = DefaultIsStereo;
      currentPlaybackDevice = DefaultPlaybackDevice;
      currentBalance = DefaultBalance;
      balanceGain = ToLinearGain(DefaultBalance);
      currentSamplesPerSecond = DefaultSamplesPerSecond;
      currentVolume = DefaultVolume;
      volumeGain = ToDecibels(DefaultVolume);
      stopRequested = !DefaultIsOutputEnabled;

      //------------------------------------------------------------
      InitializeComponent();

      // After InitializeComponent the labels are refreshed from the slider values, and the fields
      // below are re-read from the controls, so the designer's initial values win over the
      // defaults.
      UpdateVolumeAndBalanceLabels();

      // The designer leaves the checkbox unchecked and the sliders at volume 100 and balance 0, so
      // these reads reproduce the defaults unless the designer values change.
      stopRequested = !m_isOutputEnabled_chk.Checked;

      this.currentBalance = this.m_balance_tb.Value;
      this.balanceGain = ToLinearGain(m_balance_tb.Value);
      this.currentVolume = this.m_volume_tb.Value;
      this.volumeGain = ToDecibels(m_volume_tb.Value);
      // The combo box is filled with the devices enumerated now, the handler is detached while
      // index 0 is selected, and the first device becomes current. With no devices the list stays
      // empty and currentPlaybackDevice stays null, so playback cannot start.
      this.m_selectDevice_cb.Items.Clear();
      List<PlaybackDeviceInfo> devInfos = GetPlaybackDevices();
      if (devInfos.Count > 0)
      {
        this.m_selectDevice_cb.SelectedIndexChanged -= new System.EventHandler(this.OutputDevice_SelectedIndexChanged);

        foreach (PlaybackDeviceInfo devInfo in devInfos)
          this.m_selectDevice_cb.Items.Add(devInfo);
        this.m_selectDevice_cb.SelectedIndex = 0;

        this.m_selectDevice_cb.SelectedIndexChanged += new System.EventHandler(this.OutputDevice_SelectedIndexChanged);

        currentPlaybackDevice = devInfos[0];
      }
    }

    #endregion

    #region Events

    /// <summary>
    /// Output started.
    /// </summary>
    ///
    [field: NonSerialized]
    public event StartedEventHandler Started;

    /// <summary>
    /// Output stopped.
    /// </summary>
    ///
    [field: NonSerialized]
    public event StoppedEventHandler Stopped;

    #endregion

    #region ~CTOR

    /// <summary>
    /// Instance finalizer with thread killing support:
    /// </summary>
    ///
    ~AudioOutput()
    {
      //Setup termination description before other threads actually terminate:
      Started = null;
      // Clearing both events leaves no handlers for the playback thread to call when it finishes;
      // setting stopRequested then lets that thread end.
      Stopped = null;

      //Kill playback thread
      stopRequested = true;
    }

    #endregion

    #region AddSamples

    /// <summary>
    /// Add samples for playback.
    /// </summary>
    ///
    public void AddSamples(double[][] samples)
    {
      // Input is dropped without a valid license or while disabled; nothing is queued for later.
      if (!licenseValid)
        return;

      if (outputEnabled == false)
        return;

      lock (m_mutex)
      {
        // Set after a failed start or on disposal: pending samples are discarded and the new block
        // is ignored.
        if (stopRequested)
        {
          m_samplesPendingCount = 0;
          return;
        }

        //Thread is not running yet
        if (m_playbackThread == null)
        {
          //Setup playback thread execution first
          DisposeDirectSound();
          // Leftover DirectSound objects are released first, then StartPlaybackThread runs on the
          // control's UI thread; Invoke blocks until it returns, so init_result is final when
          // read.
          bool init_result = true;
          Invoke((Action)delegate
          {
            init_result = StartPlaybackThread();
          });

          // A failed setup still starts the thread: with stopRequested set it skips both loops,
          // disposes, clears m_playbackThread and raises Started and Stopped, while this call
          // returns without queuing samples.
          stopRequested = !init_result;

          //Start playback thread
          m_playbackThread = new System.Threading.Thread(new System.Threading.ThreadStart(PlaybackThread));
          m_playbackThread.Name = "AudioOutput-thread";
          m_playbackThread.Start();

          //Failed to start playback thread
          if (stopRequested)
            return;
        }

        //-------------------------------------------------------
        //Take out samples for playing

        int numOfSamples = samples[0].Length;

        //Used by following 'for' loops
        double val = 0.0;

        // New samples are appended after those not yet drained, so bufIndex starts at the pending
        // count; in stereo each frame is stored as channel 0, then channel 1.
        int bufIndex = m_samplesPendingCount;
        if (currentBitsPerSample == 8)
        {
          for (int j = 0; j < numOfSamples; j++)
          {
            //Channel 0
            #region Channel 0

            val = samples[0][j];
            // No scaling is applied, so input must already be in sample units: values are clamped
            // to 0..255 and otherwise rounded half away from zero, e.g. 127.6 becomes 128, 300
            // becomes 255 and -4 becomes 0.
            if (val > m_maxValue)
              m_sampleU8[bufIndex] = (byte)m_maxValue;
            else if (val < m_minValue)
              m_sampleU8[bufIndex] = (byte)m_minValue;
            else
            {
              m_sampleU8[bufIndex] = (val > 0.0) ?
                (byte)(val + 0.5) :
                (byte)(val - 0.5);
            }
            bufIndex++;

            #endregion Channel 0

            //Channel 1
            #region Channel 1

            if (stereo)
            {
              // Stereo requires samples[1] to hold at least samples[0].Length values, because the
              // loop count comes from channel 0 alone.
              val = samples[1][j];
              if (val > m_maxValue)
                m_sampleU8[bufIndex] = (byte)m_maxValue;
              else if (val < m_minValue)
                m_sampleU8[bufIndex] = (byte)m_minValue;
              else
              {
                m_sampleU8[bufIndex] = (val > 0.0) ?
                  (byte)(val + 0.5) :
                  (byte)(val - 0.5);
              }
              bufIndex++;
            }

            #endregion Channel 1
          }
        }
        else //16-bits per sample
        {
          for (int j = 0; j < numOfSamples; j++)
          {
            //Channel 0
            #region Channel 0

            val = samples[0][j];
            // Values are clamped to -32768..32767 and otherwise rounded half away from zero, e.g.
            // -2.5 becomes -3, 0.7 becomes 1 and 40000 becomes 32767.
            if (val > m_maxValue)
              m_sampleS16[bufIndex] = (short)m_maxValue;
            else if (val < m_minValue)
              m_sampleS16[bufIndex] = (short)m_minValue;
            else
            {
              m_sampleS16[bufIndex] = (val > 0.0) ?
                (short)(val + 0.5) :
                (short)(val - 0.5);
            }
            bufIndex++;

            #endregion Channel 0

            //Channel 1
            #region Channel 1

            if (stereo)
            {
              val = samples[1][j];
              if (val > m_maxValue)
                m_sampleS16[bufIndex] = (short)m_maxValue;
              else if (val < m_minValue)
                m_sampleS16[bufIndex] = (short)m_minValue;
              else
              {
                m_sampleS16[bufIndex] = (val > 0.0) ?
                  (short)(val + 0.5) :
                  (short)(val - 0.5);
              }
              bufIndex++;
            }

            #endregion Channel 1
          }
        }

        // The count is in interleaved values, not frames: 1000 stereo frames add 2000.
        if (stereo)
          m_samplesPendingCount += numOfSamples * 2;
        else
          m_samplesPendingCount += numOfSamples;

      } //-lock (m_mutex)
    }


    #endregion AddSamples

    #region StartPlaybackThread

    /// <summary>
    /// Creates the DirectSound device and the looping secondary buffer for the current format and
    /// allocates the matching sample array. It returns false with everything null when no device is
    /// selected or any step throws, and AddSamples calls it through Invoke.
    /// </summary>
    private bool StartPlaybackThread()
    {
      m_sampleU8 = null;
      m_sampleS16 = null;
      m_directSound = null;
      m_samplesPendingCount = 0;

      m_soundbuffer = null;

      // Without a selected device nothing is created; AddSamples then sets stopRequested.
      if (currentPlaybackDevice == null)
        return false;

      // These limits drive the clamping in AddSamples, and m_bytesPerSample converts sample counts
      // to byte offsets in the playback thread; any width other than 8 is treated as 16 and the
      // field is normalized to match.
      if (currentBitsPerSample == 8)
      {
        m_maxValue = 255;
        m_minValue = 0;
        m_bytesPerSample = 1;

        System.Diagnostics.Debug.Assert(System.Runtime.InteropServices.Marshal.SizeOf(typeof(byte)) == 1);
      }
      else //currentBitsPerSample == 16
      {
        currentBitsPerSample = 16;
        m_maxValue = 32767;
        m_minValue = -32768;
        m_bytesPerSample = 2;
      }

      try
      {
        //Create DirectSound
        //--------------------------------------------------------

        IntPtr m_hWnd = Application.OpenForms[0].Handle;

        // Application.OpenForms[0] supplies the window handle for the Priority cooperative level;
        // when no form is open it throws, which lands in the catch and returns false.
        SharpDX.DirectSound.DirectSound directSound = new SharpDX.DirectSound.DirectSound(currentPlaybackDevice.DriverGuid);
        directSound.SetCooperativeLevel(m_hWnd, SharpDX.DirectSound.CooperativeLevel.Priority);

        //--------------------------------------------------------

        //Setup standart format PCM stereo audio stream
        SharpDX.Multimedia.WaveFormat fmt;
        int nChannels = stereo ? 2 : 1;
        int wBitsPerSample = currentBitsPerSample; //8 or 16
        // For 16-bit stereo at 44100 Hz: nBlockAlign = 2 * 16 / 8 = 4 bytes per frame and
        // nAvgBytesPerSec = 4 * 44100 = 176400.
        int nBlockAlign = (nChannels * wBitsPerSample) / 8;
        int nAvgBytesPerSec = nBlockAlign * currentSamplesPerSecond;

        //PCM format
        fmt = SharpDX.Multimedia.WaveFormat.CreateCustomFormat(SharpDX.Multimedia.WaveFormatEncoding.Pcm, currentSamplesPerSecond, nChannels, nAvgBytesPerSec, nBlockAlign, wBitsPerSample);

        //Setup DirectSound secondary buffer as circular (ring) buffer :
        SharpDX.DirectSound.SoundBufferDescription dsbdesc = new SharpDX.DirectSound.SoundBufferDescription();
        dsbdesc.Format = fmt;
        // GlobalFocus keeps the buffer audible when another application has focus; ControlVolume
        // and ControlPan allow the playback thread to set Volume and Pan.
        dsbdesc.Flags = SharpDX.DirectSound.BufferFlags.GlobalFocus;
        dsbdesc.Flags |= SharpDX.DirectSound.BufferFlags.ControlVolume;
        dsbdesc.Flags |= SharpDX.DirectSound.BufferFlags.ControlPan;
        // Two seconds of audio, e.g. 176400 * 2 = 352800 bytes for 16-bit stereo at 44100 Hz.
        dsbdesc.BufferBytes = (fmt.AverageBytesPerSecond * 2); //2 seconds buffer

        if (currentBitsPerSample == 8)
        {
          // These arrays are the capacity AddSamples writes into between drains, sized from the
          // buffer's byte count, e.g. 352800 shorts in the 16-bit stereo example.
          m_sampleU8 = new byte[dsbdesc.BufferBytes * 2];
          m_sampleS16 = null;
        }
        else //16-bits per sample
        {
          m_sampleU8 = null;
          m_sampleS16 = new short[dsbdesc.BufferBytes];
        }

        m_directSound = directSound;
        m_soundbuffer = new SharpDX.DirectSound.SecondarySoundBuffer(directSound, dsbdesc);

        //Clear the DirectSound buffer
        byte[] zero_fillbyte_array = new byte[dsbdesc.BufferBytes];
        // Writing a zero-filled array over the whole buffer replaces whatever it held before
        // looping play starts.
        m_soundbuffer.Write(zero_fillbyte_array, 0, SharpDX.DirectSound.LockFlags.None);
      }
      catch
      {
        // Any failure, including no open form or a device that cannot be opened, resets all format
        // state and reports false.
        m_sampleU8 = null;
        m_sampleS16 = null;
        m_directSound = null;
        m_soundbuffer = null;
        m_maxValue = 0;
        m_minValue = 0;
        m_bytesPerSample = 0;

        return false;
      }

      return true;
    }

    #endregion StartPlaybackThread

    #region PlaybackThread

    /// <summary>
    /// Playback thread.
    /// </summary>
    ///
    private void PlaybackThread()
    {
      // Started is raised with the rate, bit depth and channel count before stopRequested is
      // checked, so listeners get it even when setup failed.
      GeneratorHelpers.InvokeIfRequired(this, false, this.Started, new object[] { new StartedEventArgs(currentSamplesPerSecond, currentBitsPerSample, stereo ? 2 : 1) });

      int dsBuffer_SamplesCount = 0;
      int writeOffset = 0;

      Array samples = null;
      int numOfSamples = 0;

      int pan = 0;
      int attenuation = 0;

      //Determine the size of regular buffer
      //----------------------------------------------------

      //Skip buffer setup if output is disabled
      if (!stopRequested)
      {
        // The threshold is counted in sample values, not frames, and equals a tenth of the ring:
        // 352800 / 10 / 2 = 17640 shorts, 0.2 s of 16-bit stereo at 44100 Hz.
        dsBuffer_SamplesCount = m_soundbuffer.Capabilities.BufferBytes / 10 / m_bytesPerSample;

        writeOffset = 0;
        numOfSamples = 0;

        // The working copy starts at twice the threshold and is reallocated larger whenever more
        // values are pending.
        if (currentBitsPerSample == 8)
          samples = new byte[dsBuffer_SamplesCount * 2];
        else
          samples = new short[dsBuffer_SamplesCount * 2];
      }

      //----------------------------------------------------
      //Waiting for some significant amount of sound samples to accumulate

      while (!stopRequested)
      {
        // Polls every millisecond until at least the threshold is pending or a stop is requested.
        if (m_samplesPendingCount >= dsBuffer_SamplesCount)
          break;

        System.Threading.Thread.Sleep(1);
      }


      if (!stopRequested)
      {
        //Copy amount of samples available
        lock (m_mutex)
        {
          // Pending data is copied out and the count is reset under the lock, so AddSamples can
          // refill the shared array from index 0 while this thread writes the copy to DirectSound.
          if (currentBitsPerSample == 8)
          {
            if (samples.Length < m_samplesPendingCount)
              samples = new byte[m_samplesPendingCount];
            Array.Copy(m_sampleU8, samples, m_samplesPendingCount);
          }
          else
          {
            if (samples.Length < m_samplesPendingCount)
              samples = new short[m_samplesPendingCount];
            Array.Copy(m_sampleS16, samples, m_samplesPendingCount);
          }

          numOfSamples = m_samplesPendingCount;
          m_samplesPendingCount = 0;
        }

        //Put some data in advance
        if (currentBitsPerSample == 8)
          m_soundbuffer.Write(samples as byte[], 0, numOfSamples, writeOffset, SharpDX.DirectSound.LockFlags.None);
        else
          m_soundbuffer.Write(samples as short[], 0, numOfSamples, writeOffset, SharpDX.DirectSound.LockFlags.None);

        // The offset advances in bytes and wraps at the ring size, e.g. 17640 shorts * 2 = 35280
        // bytes after the first write.
        writeOffset = (writeOffset + numOfSamples * m_bytesPerSample) % m_soundbuffer.Capabilities.BufferBytes;

        //Start playback immediately
        pan = m_soundbuffer.Pan;
        // Recording the buffer's current pan and volume lets the loop write Pan and Volume only
        // when the gains change.
        attenuation = m_soundbuffer.Volume;

        // With looping play the cursor wraps around the ring continuously, so this thread has to
        // keep writing ahead of it or earlier audio is heard again.
        m_soundbuffer.Play(0, SharpDX.DirectSound.PlayFlags.Looping);
      }

      //Repeat until terminate flag is set

      while (!stopRequested)
      {
        // Later drains start at half the startup threshold, e.g. 8820 shorts, 0.1 s of 16-bit
        // stereo at 44100 Hz.
        if (m_samplesPendingCount >= (dsBuffer_SamplesCount * 0.5))
        {
          //Copy amount of samples available
          lock (m_mutex)
          {
            if (currentBitsPerSample == 8)
            {
              if (samples.Length < m_samplesPendingCount)
                samples = new byte[m_samplesPendingCount];
              Array.Copy(m_sampleU8, samples, m_samplesPendingCount);
            }
            else
            {
              if (samples.Length < m_samplesPendingCount)
                samples = new short[m_samplesPendingCount];
              Array.Copy(m_sampleS16, samples, m_samplesPendingCount);
            }

            numOfSamples = m_samplesPendingCount;
            m_samplesPendingCount = 0;
          }

          #region Adjust sound balance, volume, etc, if necessary

          // Gains set from the UI or from other threads are picked up here once per drain and
          // pushed only when changed.
          if (balanceGain != pan)
          {
            pan = balanceGain;
            m_soundbuffer.Pan = pan;
          }

          if (volumeGain != attenuation)
          {
            attenuation = volumeGain;
            m_soundbuffer.Volume = attenuation;
          }

          #endregion

          SharpDX.DataStream r1Stream = null;
          // A region that runs past the ring end is locked as two parts: the call returns the
          // first, and the out argument gets the second, which is null when the region does not
          // wrap.
          SharpDX.DataStream r2Stream = m_soundbuffer.Lock(writeOffset, numOfSamples * m_bytesPerSample, SharpDX.DirectSound.LockFlags.None, out r1Stream);

          if (r1Stream == null)
          {
            if (currentBitsPerSample == 8)
              r2Stream.WriteRange(samples as byte[], 0, numOfSamples);
            else
              r2Stream.WriteRange(samples as short[], 0, numOfSamples);
          }
          else
          {
            // Part lengths are converted from bytes to samples, e.g. a 4000-byte first part at 16
            // bits holds 2000 shorts, and the remainder is written at the start of the ring.
            int len1 = (int)r2Stream.Length / m_bytesPerSample;
            int len2 = (int)r1Stream.Length / m_bytesPerSample;

            if (currentBitsPerSample == 8)
            {
              r2Stream.WriteRange(samples as byte[], 0, len1);
              r1Stream.WriteRange(samples as byte[], len1, len2);
            }
            else
            {
              r2Stream.WriteRange(samples as short[], 0, len1);
              r1Stream.WriteRange(samples as short[], len1, len2);
            }
          }

          //Update write pointer to original position and increment writeOffset
          writeOffset = (writeOffset + numOfSamples * m_bytesPerSample) % m_soundbuffer.Capabilities.BufferBytes;
          // Both parts go back to Unlock, with the second still null when there was no wrap.
          m_soundbuffer.Unlock(r2Stream, r1Stream);
        }

        // The 1 ms sleep keeps the polling loop from spinning between drains.
        System.Threading.Thread.Sleep(1);
      }

      #region !!! Termination !!!

      //Terminate playback
      DisposeDirectSound();

      // Clearing m_playbackThread lets the next AddSamples after re-enabling build a new buffer
      // and start a new thread.
      m_playbackThread = null;

      // Stopped carries no arguments and is raised after DirectSound has been released.
      GeneratorHelpers.InvokeIfRequired(this, false, this.Stopped, new object[0]);
      #endregion
    }

    #endregion PlaybackThread

    #region DisposeDirectSound

    /// <summary>
    /// Stops and disposes the secondary buffer, then the device, each in its own try, so an
    /// exception from the first does not skip the second; both fields end up null and exceptions
    /// are swallowed.
    /// </summary>
    private void DisposeDirectSound()
    {
      try
      {
        if (m_soundbuffer != null)
        {
          m_soundbuffer.Stop();
          m_soundbuffer.Dispose();
          m_soundbuffer = null;
        }
      }
      catch
      {
        m_soundbuffer = null;
      }

      try
      {
        if (m_directSound != null)
        {
          m_directSound.Dispose();
          m_directSound = null;
        }
      }
      catch
      {
        m_directSound = null;
      }
    }

    #endregion DisposeDirectSound

    #region Start / Stop

    /// <summary>
    /// Start sound playback.
    /// </summary>
    ///
    public void Start()
    {
      // Has the same effect as setting IsOutputEnabled, including the license exception; sound
      // starts with the next AddSamples call.
      this.IsOutputEnabled = true;
    }

    /// <summary>
    /// Stop sound playback.
    /// </summary>
    ///
    public void StopRequest()
    {
      // Only requests the stop; the playback thread finishes its current pass, then releases
      // DirectSound and raises Stopped.
      this.IsOutputEnabled = false;
    }

    #endregion

    #region GetPlaybackDevices

    /// <summary>
    /// Build and return list of playback devices
    /// </summary>
    ///
    public static List<PlaybackDeviceInfo> GetPlaybackDevices()
    {
      // Devices are enumerated on every call, and each call creates new PlaybackDeviceInfo
      // objects; entries from separate calls match only through Equals on DriverGuid.
      List<SharpDX.DirectSound.DeviceInformation> dslist = SharpDX.DirectSound.DirectSound.GetDevices();

      List<PlaybackDeviceInfo> pinfos = new List<PlaybackDeviceInfo>(dslist.Count);

      foreach (SharpDX.DirectSound.DeviceInformation dev in dslist)
      {
        pinfos.Add(new PlaybackDeviceInfo(dev.Description, dev.DriverGuid, dev.ModuleName));
      }

      return pinfos;
    }

    #endregion

    #endregion Public methods

    #endregion Public members

    #region Private methods

    #region DirectSoundAttenuation calculator methods

    /// <summary>
    /// Convert balance value (-100...100) to DirectSound pan value (-10000...10000).
    /// </summary>
    //
    internal static int ToLinearGain(int balanceValue)
    {
      int attenuation = 0;

      if (balanceValue < 0)
      {
        // Squaring keeps the sign and maps -100..100 onto -10000..10000 with finer steps near the
        // center, e.g. 10 gives 100 and -50 gives -2500.
        attenuation = -(balanceValue * balanceValue);
      }
      else if (balanceValue > 0)
      {
        attenuation = balanceValue * balanceValue;
      }

      return attenuation;
    }

    /// <summary>
    /// Convert volume value (0..100) to DirectSound (2000*log10(0..1)) volume value.
    /// </summary>
    ///
    internal static int ToDecibels(int balanceValue)
    {
      //"DirectSound Volume"
      //Allowed range are values between 0 and -10000 
      //(no attenuation and full attenuation, respectively)
      //where units are in 100th's of decibels.
      int attenuation = -10000;
      // Values of 0 or less keep -10000. Otherwise, e.g. 10 gives 2000 * log10(0.1) - 0.5 =
      // -2000.5, truncated to -2000; subtracting 0.5 before the cast rounds the negative result to
      // the nearest integer.
      if (balanceValue > 0.0)
      {
        attenuation = (int)((2000.0) * Math.Log10(balanceValue / 100.0) - 0.5);
      }
      return attenuation;
    }


    #endregion

    #region Pre-made designer code

    /// <summary>
    /// Controls created by InitializeComponent; the handlers above listen to the checkbox, the
    /// combo box selection and the sliders' Scroll events.
    /// </summary>
    private System.Windows.Forms.CheckBox m_isOutputEnabled_chk;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.ComboBox m_selectDevice_cb;
    private System.Windows.Forms.Panel panel2;
    private System.Windows.Forms.Label m_volume_lbl;
    private System.Windows.Forms.TrackBar m_volume_tb;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Panel panel3;
    private System.Windows.Forms.Label m_balance_lbl;
    private System.Windows.Forms.TrackBar m_balance_tb;
    private System.Windows.Forms.Label label4;

    /// <summary>
    /// Lays out a docked flow panel with the enable checkbox and three panels for device, volume
    /// (0..100, starting at 100) and balance (-100..100, starting at 0), and hooks ParentChanged.
    /// </summary>
    private void InitializeComponent()
    {
      this.m_isOutputEnabled_chk = new System.Windows.Forms.CheckBox();
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      this.panel1 = new System.Windows.Forms.Panel();
      this.m_selectDevice_cb = new System.Windows.Forms.ComboBox();
      this.label2 = new System.Windows.Forms.Label();
      this.panel2 = new System.Windows.Forms.Panel();
      this.m_volume_lbl = new System.Windows.Forms.Label();
      this.m_volume_tb = new System.Windows.Forms.TrackBar();
      this.label3 = new System.Windows.Forms.Label();
      this.panel3 = new System.Windows.Forms.Panel();
      this.m_balance_lbl = new System.Windows.Forms.Label();
      this.m_balance_tb = new System.Windows.Forms.TrackBar();
      this.label4 = new System.Windows.Forms.Label();
      this.flowLayoutPanel1.SuspendLayout();
      this.panel1.SuspendLayout();
      this.panel2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_volume_tb)).BeginInit();
      this.panel3.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.m_balance_tb)).BeginInit();
      this.SuspendLayout();
      // 
      // m_isOutputEnabled_chk
      // 
      this.m_isOutputEnabled_chk.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_isOutputEnabled_chk.Location = new System.Drawing.Point(3, 3);
      this.m_isOutputEnabled_chk.Name = "m_isOutputEnabled_chk";
      this.m_isOutputEnabled_chk.Size = new System.Drawing.Size(65, 23);
      this.m_isOutputEnabled_chk.TabIndex = 0;
      this.m_isOutputEnabled_chk.Text = "Enable";
      this.m_isOutputEnabled_chk.UseVisualStyleBackColor = true;
      this.m_isOutputEnabled_chk.CheckedChanged += new System.EventHandler(this.Control_CheckedChanged);
      // 
      // flowLayoutPanel1
      // 
      this.flowLayoutPanel1.Controls.Add(this.m_isOutputEnabled_chk);
      this.flowLayoutPanel1.Controls.Add(this.panel1);
      this.flowLayoutPanel1.Controls.Add(this.panel2);
      this.flowLayoutPanel1.Controls.Add(this.panel3);
      this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      this.flowLayoutPanel1.Size = new System.Drawing.Size(760, 29);
      this.flowLayoutPanel1.TabIndex = 6;
      this.flowLayoutPanel1.WrapContents = false;
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.m_selectDevice_cb);
      this.panel1.Controls.Add(this.label2);
      this.panel1.Location = new System.Drawing.Point(74, 3);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(252, 21);
      this.panel1.TabIndex = 7;
      // 
      // m_selectDevice_cb
      // 
      this.m_selectDevice_cb.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_selectDevice_cb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.m_selectDevice_cb.FormattingEnabled = true;
      this.m_selectDevice_cb.Location = new System.Drawing.Point(89, 0);
      this.m_selectDevice_cb.Name = "m_selectDevice_cb";
      this.m_selectDevice_cb.Size = new System.Drawing.Size(163, 21);
      this.m_selectDevice_cb.TabIndex = 9;
      this.m_selectDevice_cb.SelectedIndexChanged += new System.EventHandler(this.OutputDevice_SelectedIndexChanged);
      // 
      // label2
      // 
      this.label2.Dock = System.Windows.Forms.DockStyle.Left;
      this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
      this.label2.Location = new System.Drawing.Point(0, 0);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(89, 21);
      this.label2.TabIndex = 8;
      this.label2.Text = " Device:";
      this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // panel2
      // 
      this.panel2.Controls.Add(this.m_volume_lbl);
      this.panel2.Controls.Add(this.m_volume_tb);
      this.panel2.Controls.Add(this.label3);
      this.panel2.Location = new System.Drawing.Point(332, 3);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(192, 23);
      this.panel2.TabIndex = 7;
      // 
      // m_volume_lbl
      // 
      this.m_volume_lbl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_volume_lbl.Location = new System.Drawing.Point(156, 0);
      this.m_volume_lbl.Name = "m_volume_lbl";
      this.m_volume_lbl.Size = new System.Drawing.Size(36, 23);
      this.m_volume_lbl.TabIndex = 32;
      this.m_volume_lbl.Text = "100%";
      this.m_volume_lbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // m_volume_tb
      // 
      this.m_volume_tb.AutoSize = false;
      this.m_volume_tb.Dock = System.Windows.Forms.DockStyle.Left;
      this.m_volume_tb.Location = new System.Drawing.Point(49, 0);
      this.m_volume_tb.Maximum = 100;
      this.m_volume_tb.Name = "m_volume_tb";
      this.m_volume_tb.Size = new System.Drawing.Size(107, 23);
      this.m_volume_tb.TabIndex = 31;
      this.m_volume_tb.TickStyle = System.Windows.Forms.TickStyle.None;
      this.m_volume_tb.Value = 100;
      this.m_volume_tb.Scroll += new System.EventHandler(this.Volume_Changed);
      // 
      // label3
      // 
      this.label3.Dock = System.Windows.Forms.DockStyle.Left;
      this.label3.Location = new System.Drawing.Point(0, 0);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(49, 23);
      this.label3.TabIndex = 29;
      this.label3.Text = "Volume:";
      this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // panel3
      // 
      this.panel3.Controls.Add(this.m_balance_lbl);
      this.panel3.Controls.Add(this.m_balance_tb);
      this.panel3.Controls.Add(this.label4);
      this.panel3.Location = new System.Drawing.Point(530, 3);
      this.panel3.Name = "panel3";
      this.panel3.Size = new System.Drawing.Size(220, 23);
      this.panel3.TabIndex = 8;
      // 
      // m_balance_lbl
      // 
      this.m_balance_lbl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_balance_lbl.Location = new System.Drawing.Point(156, 0);
      this.m_balance_lbl.Name = "m_balance_lbl";
      this.m_balance_lbl.Size = new System.Drawing.Size(64, 23);
      this.m_balance_lbl.TabIndex = 32;
      this.m_balance_lbl.Text = "Center";
      this.m_balance_lbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // m_balance_tb
      // 
      this.m_balance_tb.AutoSize = false;
      this.m_balance_tb.Dock = System.Windows.Forms.DockStyle.Left;
      this.m_balance_tb.Location = new System.Drawing.Point(49, 0);
      this.m_balance_tb.Maximum = 100;
      this.m_balance_tb.Minimum = -100;
      this.m_balance_tb.Name = "m_balance_tb";
      this.m_balance_tb.Size = new System.Drawing.Size(107, 23);
      this.m_balance_tb.TabIndex = 31;
      this.m_balance_tb.TickStyle = System.Windows.Forms.TickStyle.None;
      this.m_balance_tb.Scroll += new System.EventHandler(this.Balance_Changed);
      // 
      // label4
      // 
      this.label4.Dock = System.Windows.Forms.DockStyle.Left;
      this.label4.Location = new System.Drawing.Point(0, 0);
      this.label4.Name = "label4";
      this.label4.Size = new System.Drawing.Size(49, 23);
      this.label4.TabIndex = 29;
      this.label4.Text = "Balance:";
      this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // AudioOutput
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.flowLayoutPanel1);
      this.Name = "AudioOutput";
      this.Size = new System.Drawing.Size(760, 29);
      this.ParentChanged += new EventHandler(this.AudioOutput_ParentChanged);
      this.flowLayoutPanel1.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
      this.panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.m_volume_tb)).EndInit();
      this.panel3.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.m_balance_tb)).EndInit();
      this.ResumeLayout(false);
    }

    #endregion Pre-made designer code

    #endregion Private methods
  }

  #region Class PlaybackDeviceInfo

  #region Doc-comments

  /// <summary>
  /// Information about a playback device.
  /// </summary>
  /// 
  #endregion
  public class PlaybackDeviceInfo
  {
    #region Doc-comments

    /// <summary>
    /// Description.
    /// </summary>
    /// 
    #endregion
    public readonly string Description;

    #region Doc-comments

    /// <summary>
    /// Driver Guid.
    /// </summary>
    /// 
    #endregion
    public readonly Guid DriverGuid;

    #region Doc-comments

    /// <summary>
    /// Module name
    /// </summary>
    /// 
    #endregion
    public readonly string ModuleName;

    #region Private constructor

    /// <summary>
    /// Being private, this constructor leaves the public three-argument one as the only way to
    /// create entries from outside the class.
    /// </summary>
    private PlaybackDeviceInfo()
    {
      this.Description = "";
      this.DriverGuid = Guid.Empty;
      this.ModuleName = "";
    }

    #endregion Private constructor

    #region Public constructor

    #region Doc-comments

    /// <summary>
    /// Constructor.
    /// </summary>
    /// 
    #endregion
    public PlaybackDeviceInfo(string description, Guid driverId, string moduleName)
    {
      // The fields are readonly, so an entry cannot change after construction.
      this.Description = description;
      this.DriverGuid = driverId;
      this.ModuleName = moduleName;
    }

    #endregion Public constructor

    #region Public methods

    #region Doc-comments

    /// <summary>
    /// ToString override.
    /// </summary>
    /// 
    #endregion
    public override string ToString()
    {
      // The combo box uses this text to list each device.
      return this.Description;
    }

    #region Doc-comments

    /// <summary>
    /// Equals override.
    /// </summary>
    /// 
    #endregion
    public override bool Equals(object obj)
    {
      // Equality compares only DriverGuid, ignoring Description and ModuleName, so entries from
      // separate enumerations of the same device compare equal.
      var pdev = obj as PlaybackDeviceInfo;
      if (pdev != null && pdev.DriverGuid == this.DriverGuid)
      {
        return true;
      }

      return false;
    }

    #endregion Public methods
  }

  #endregion

}
