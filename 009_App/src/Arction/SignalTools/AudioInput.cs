using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;
using SharpDX;
using SharpDX.Multimedia;
using SharpDX.DirectSound;
using App.TriangleEditors;

namespace Arction.SignalTools
{
	/// <summary>
	/// Control for recording input data with the most common audio capture device.
	/// 
	/// To use this control for with new Signal Tools v6.0 (SharpDX version), please
	/// download SharpDX from http://www.sharpdx.org/ and make new reference to newly downloaded SharpDX.dll in your project.
	/// 
	/// Do not include this .DLL with your Signal Tools releases, as it exists within our .DLLs as a private component.
	/// Add just project reference to your installation directory and create new reference to your private copied SharpDX.dll!
	/// </summary>
	public sealed class AudioInput : UserControl
	{
		#region BASE BLOCK

		#region FIELDS

		/// <summary>
		/// Holds the key as returned by the license check, not necessarily the string that was
		/// passed in.
		/// </summary>
		private string fieldLicenseKey;

		#endregion

		#region CONSTRUCTOR

		/// <summary>
		/// Create new instance of this class.
		/// </summary>
		public AudioInput()
			: this("")
		{

		}

		/// <summary>
		/// Create new instance of this class.
		/// </summary>
		/// <param name="licenseKey">License key string in normal or encrypted format.</param>
		public AudioInput(string licenseKey)
		{
			// Runs before the child controls exist, so the license state is set even if device
			// loading fails.
			LicenseKey = licenseKey;

			this.bufferInput = null;
			this.captureDevice = null;
			this.usedThread = null;

			// A single feeder is kept for the control's lifetime and restarted for each capture
			// run.
			this.embedder = new SampleFeeder();

			this.isStereo = true;
			this.threadInvoking = false;
			this.volume = DefaultVolume;
			this.samplesPerSecond = DefaultSamplesPerSecond;
			this.bitsPerSample = DefaultBitsPerSample;
			this.recordingDevice = DefaultRecordingDevice;
			this.isStopped = true;

			dataGeneratedInternal = null;
			startedInternal = null;
			stoppedInternal = null;

			// Builds the child controls, then fills and selects the device list; every UI field
			// used below depends on this call.
			LoadDevices();
		}

		#endregion

		/// <summary>
		/// Start signal tools.
		/// </summary>
		public void Start()
		{
			this.IsInputEnabled = true;
		}

		/// <summary>
		/// Stop signal tools.
		/// </summary>
		public void StopRequest()
		{
			this.IsInputEnabled = false;
		}

		/// <summary>
		/// Dispose this object.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Clearing the handlers and setting isStopped makes a running capture loop leave its
			// while loop and raise no further data events.
			if (disposing)
			{
				if (components != null) components.Dispose();

				dataGeneratedInternal = null;
				startedInternal = null;
				stoppedInternal = null;
				this.isStopped = true;
			}

			base.Dispose(disposing);
		}

		#region PUBLIC PROPERTIES

		/// <summary>
		/// Volume (0-100).
		/// </summary>
		[Category("AudioInput"), DefaultValue(DefaultVolume), Description("Volume (0-100).")]
		public int Volume
		{
			get
			{
				return this.volume;
			}
			set
			{
				// While a capture thread exists the stored volume keeps its value and only the
				// track bar and label below change. Otherwise the input is clamped to 0..100, so
				// 150 becomes 100 and -5 becomes 0.
				if (this.usedThread == null)
				{
					if (value > DefaultVolume)
					{
						this.volume = DefaultVolume;
					}
					else if (value < 0)
					{
						this.volume = 0;
					}
					else
					{
						this.volume = value;
					}
				}

				// Clamped separately because the track bar would reject a value outside its 0..100
				// range.
				int shownVolume = Math.Min(Math.Max(value, 0), DefaultVolume);

				if (this.Parent != null)
				{
					if (this.InvokeRequired)
					{
						this.Invoke(new Action(() =>
						{
							this.trackBar.Value = shownVolume;
							this.lblCurrentVolume.Txt = shownVolume.ToString();
						}));
					}
					else
					{
						this.trackBar.Value = shownVolume;
						this.lblCurrentVolume.Txt = shownVolume.ToString();
					}
				}
			}
		}

		/// <summary>
		/// While capture runs, the volume changes only through this handler. The loop reads it
		/// about every 10 ms and turns it into a gain, so 75 gives 0.75.
		/// </summary>
		private void OnVolumeValueChange(object sender, EventArgs e)
		{
			this.volume = this.trackBar.Value;

			this.lblCurrentVolume.Txt = this.volume.ToString();
		}

		/// <summary>
		/// Is audio stereo or mono.
		/// </summary>
		[Category("AudioInput"), DefaultValue(true), Description("Is audio stereo or mono.")]
		public bool IsStereo
		{
			get
			{
				return this.isStereo;
			}
			set
			{
				// Channel count is fixed into the capture format in InitDevices, so it cannot
				// change while a thread exists.
				if (this.usedThread == null)
				{
					this.isStereo = value;
				}
			}
		}

		/// <summary>
		/// Are events automatically synchronized to the main UI thread.
		/// </summary>
		[Category("AudioInput"), DefaultValue(false), Description("Are events automatically synchronized to the main UI thread.")]
		public bool ThreadInvoking
		{
			get
			{
				return this.threadInvoking;
			}
			set
			{
				this.threadInvoking = value;
			}
		}

		/// <summary>
		/// Sampling frequency, i.e. how many samples are generated per second.
		/// </summary>
		[Category("AudioInput"), DefaultValue(DefaultSamplesPerSecond), Description("Sampling frequency, i.e. how many samples are generated per second.")]
		public int SamplesPerSecond
		{
			get
			{
				return this.samplesPerSecond;
			}
			set
			{
				// Negative rates are stored as 0. Zero itself is accepted here and only fails
				// later, when the capture buffer is created.
				if (this.usedThread == null)
				{
					if (value < 0)
					{
						this.samplesPerSecond = 0;
					}
					else
					{
						this.samplesPerSecond = value;
					}
				}
			}
		}

		/// <summary>
		/// Bits per sample, i.e. how many bits are allocated per one sample.
		/// </summary>
		[Category("AudioInput"), DefaultValue(DefaultBitsPerSample), Description("Bits per sample, i.e. how many bits are allocated per one sample.")]
		public int BitsPerSample
		{
			get
			{
				return this.bitsPerSample;
			}
			set
			{
				if (this.usedThread == null)
				{
					// Only 8 and 16 are accepted; any other value quietly falls back to 16.
					if (value == 8 || value == 16)
					{
						this.bitsPerSample = value;
					}
					else
					{
						this.bitsPerSample = DefaultBitsPerSample;
					}
				}
			}
		}

		/// <summary>
		/// Windows recording device used for audio playback.
		/// </summary>
		[Category("AudioInput"), DefaultValue(DefaultRecordingDevice), Description("Windows recording device used for audio playback.")]
		public RecordingDeviceInfo RecordingDevice
		{
			get
			{
				return this.recordingDevice;
			}
			set
			{
				// The device is fixed once capture has begun.
				if (this.usedThread != null) return;

				bool found = false;

				Guid g = Guid.Empty;
				// A null value matches a listed device only if that device's driver GUID is
				// Guid.Empty.
				if (value != null) g = value.DriverGuid;

				// Matching is done by DriverGuid against a fresh enumeration, so the stored item
				// is always one from the current list.
				List<RecordingDeviceInfo> list = AudioInput.GetRecordingDevices();

				foreach (RecordingDeviceInfo item in list)
				{
					if (item.DriverGuid == g)
					{
						this.recordingDevice = item;
						if (this.InvokeRequired)
						{
							if (this.Parent != null)
							{
								this.Invoke(new Action(() =>
								{
									this.comboBox.SelectedItem = item;
								}));
							}
						}
						else
						{
							this.comboBox.SelectedItem = value;
						}
						found = true;
						break;
					}
				}

				// With no match the device becomes null, and InitDevices then returns false, so
				// starting captures nothing.
				if (!found)
				{
					this.recordingDevice = DefaultRecordingDevice;
				}
			}
		}

		/// <summary>
		/// State of this instance (enabled or not).
		/// </summary>
		[Category("AudioInput"), DefaultValue(false), Description("State of this instance (enabled or not).")]
		public bool IsInputEnabled
		{
			get
			{
				// Reports whether a capture thread exists, not the value last requested. It stays
				// true until the thread ends and clears usedThread.
				return (this.usedThread != null);
			}
			set
			{
				if (value)
				{
					// Enabling without a valid license throws; disabling is always allowed.
					if (licenseValid)
					{
						if (this.usedThread == null)
						{
							this.isStopped = false;
							this.StartCaptureThread();
						}
					}
					else
					{
						throw new App.TriangleEditors.LicenseException();
					}
				}
				else
				{
					// Only asks the loop to stop. The thread ends on its own time, so
					// IsInputEnabled can still read true just after this.
					this.isStopped = true;
				}

				if (this.Parent != null)
				{
					// Detached so that setting Checked does not re-enter this setter through
					// OnCheckEnabledChange.
					this.checkBox.CheckedChanged -= OnCheckEnabledChange;

					if (this.InvokeRequired)
					{
						this.Invoke(new Action(() =>
						{
							this.checkBox.Checked = value;
						}));
					}
					else
					{
						this.checkBox.Checked = value;
					}

					this.checkBox.CheckedChanged += OnCheckEnabledChange;
				}
			}
		}

		/// <summary>
		/// License key string in normal or encrypted format.
		/// </summary>
		[Category("AudioInput"), DefaultValue(""), Description("License key string in normal or encrypted format.")]
		public string LicenseKey
		{
			get
			{
				return this.fieldLicenseKey;
			}
			set
			{
				string key;

				// Validity is decided only by this call; the stored key is whatever it hands back
				// in its out parameter.
				if (GeneratorHelpers.ValidateLicense(this, value, out key))
				{
					this.licenseValid = true;
				}
				else
				{
					this.licenseValid = false;
				}

				this.fieldLicenseKey = key;
			}
		}

		#endregion

		#region PUBLIC METHODS

		/// <summary>
		/// Get list of supported recording devices.
		/// </summary>
		public static List<RecordingDeviceInfo> GetRecordingDevices()
		{
			// Get a list of the devices
			List<DeviceInformation> deviceCollection = DirectSoundCapture.GetDevices();

			// Each entry copies description, driver GUID and module name; an empty device list
			// gives an empty result, never null.
			var list = new List<RecordingDeviceInfo>(deviceCollection.Count);

			foreach (var deviceInfo in deviceCollection)
			{
				list.Add(new RecordingDeviceInfo(deviceInfo.Description, deviceInfo.DriverGuid, deviceInfo.ModuleName));
			}

			return list;
		}

		#endregion

		#endregion

		#region INPUT BLOCK

		#region INTERNAL FIELDS

		[NonSerialized()]
		private CaptureBuffer bufferInput;

		[NonSerialized()]
		private DirectSoundCapture captureDevice;

		/// <summary>
		/// Is capturing stopped or requested to stop.
		/// </summary>
		[NonSerialized()]
		internal volatile bool isStopped;

		/// <summary>
		/// Does this component have a valid license.
		/// </summary>
		[NonSerialized()]
		internal bool licenseValid;

		/// <summary>
		/// Is stereo or not.
		/// </summary>
		internal bool isStereo;

		/// <summary>
		/// Automatically synchronize events to the UI thread.
		/// </summary>
		internal bool threadInvoking;

		/// <summary>
		/// How many bits is per one sample, i.e. how accurate the amplitude of one sample can be.
		/// </summary>
		internal int bitsPerSample;

		/// <summary>
		/// Sampling frequency.
		/// </summary>
		internal int samplesPerSecond;

		/// <summary>
		/// Thread that runs the capture loop.
		/// </summary>
		[NonSerialized()]
		internal Thread usedThread;

		/// <summary>
		/// Volume (0-100).
		/// </summary>
		internal int volume;

		/// <summary>
		/// Recording device used for audio input.
		/// </summary>
		internal RecordingDeviceInfo recordingDevice;

		#endregion

		#region INTERNAL CONSTANTS

		internal const int DefaultBitsPerSample = 16;
		internal const int DefaultSamplesPerSecond = 44100;
		internal const bool DefaultIsStereo = true;
		internal const RecordingDeviceInfo DefaultRecordingDevice = null;
		internal const bool DefaultThreadInvoking = false;
		internal const int DefaultVolume = 100;

		#endregion

		#region INTERNAL METHODS

		/// <summary>
		/// Create the child controls and fill the list of recording devices.
		/// </summary>
		internal void LoadDevices()
		{
			InitializeComponent();

			// Takes the starting volume from the designer value of the track bar, which is 100.
			this.volume = this.trackBar.Value;
			this.isStopped = !this.checkBox.Checked;

			this.comboBox.Items.Clear();

			List<RecordingDeviceInfo> devices = GetRecordingDevices();

			if (devices.Count > 0)
			{
				foreach (RecordingDeviceInfo device in devices)
				{
					this.comboBox.Items.Add(device);
				}

				// Goes through the property setter so the first device is also shown as selected
				// in the combo box.
				this.RecordingDevice = devices[0];
			}
		}

		internal void StartCaptureThread()
		{
			if (usedThread == null)
			{
				// Only one capture thread is created; a second request while one exists is
				// ignored. The stop flag is cleared before the thread starts, so a stop requested
				// while the thread initialises the devices is kept.
				isStopped = false;
				usedThread = new Thread(this.runForParent);
				usedThread.Name = "MyAudioInput";
				usedThread.Start();
			}
		}

		/// <summary>
		/// Capture loop run by the capture thread.
		/// </summary>
		private void runForParent()
		{
			// Fire the started event.
			// Beware that this event is fired in a separate thread from
			// the main UI thread!
			StartedEventHandler _my = this.startedInternal;
			// Started is raised before the devices are opened, so it can fire even for a run that
			// then fails to initialise.
			GeneratorHelpers.InvokeIfRequired(this, this.threadInvoking,
				_my, new object[] {
						new StartedEventArgs(this.samplesPerSecond,
							this.bitsPerSample, this.isStereo == true ? 2 : 1)});

			//Internal initialization.
			this.cleanInputFields();

			// Set inside Invoke, which blocks until the UI thread has run InitDevices, so the
			// value is final before it is read below.
			bool status = false;

			// Initialize the devices at the main UI thread.
			this.Invoke(new Action(() =>
			{
				status = this.InitDevices() && !this.isStopped;
				this.checkBox.CheckedChanged -= OnCheckEnabledChange;
				this.checkBox.Checked = status;
				this.checkBox.CheckedChanged += OnCheckEnabledChange;
			}));

			object syncObject = null;
			int readPos = 0;
			int numOfBytes = 0;
			bool pending = false;
			int prevbufferVal = this.volume;

			if (status)
			{
				syncObject = this.embedder.syncLock;
				this.embedder.DataReady += new DataGeneratedEventHandler(OnDataInput);
				// Gain is volume / 100, so a volume of 100 passes samples through unchanged.
				this.embedder.gain = prevbufferVal / 100f;

				// The feeder's buffer is sized to the capture buffer in shorts. With the default
				// format that is 352800 bytes, giving 176400 shorts.
				if (!this.embedder.StartFeeding(this.bufferInput.Capabilities.BufferBytes))
				{
					// If the feeder cannot be started, stop capturing.
					isStopped = true;
					status = false;
				}

				if (status)
				{
					this.bufferInput.Start(true);
				}

				while (!isStopped)
				{
					int currentCapturePosition = this.bufferInput.CurrentRealPosition;

					// Capture position has wrapped past the buffer end. With a 352800-byte buffer,
					// readPos 350000 and capture 2000, 4800 bytes are new.
					if (currentCapturePosition < readPos)
					{
						int delta = this.bufferInput.Capabilities.BufferBytes - readPos + currentCapturePosition;

						// Bytes are divided into a count of samples (halved for 16 bits). bytesPending
						// therefore counts shorts, and the feeder reads it the same way.
						numOfBytes = delta / (this.bitsPerSample / 8);

						pending = true;
					}
					else if (currentCapturePosition > readPos)
					{
						numOfBytes = (currentCapturePosition - readPos) / (this.bitsPerSample / 8);
						pending = true;
					}

					// Volume is read once per pass so that the gain changes only when the value
					// actually differs.
					int bufferval = this.volume;
					if (bufferval != prevbufferVal)
					{
						prevbufferVal = bufferval;
						this.embedder.gain = bufferval / 100f;
					}

					if (pending)
					{
						// Shared with the feeder loop so that appending samples and draining them
						// never overlap.
						lock (syncObject) 
						{
							if (this.bitsPerSample == 8)
							{
								// 8-bit PCM is unsigned and centred at 128; it is shifted to the 16-bit scale.
								byte[] bytes = new byte[numOfBytes];
								this.bufferInput.Read<byte>(bytes, 0, numOfBytes, readPos, LockFlags.None);
								for (int i = 0; i < numOfBytes; i++)
									embedder.sampleBuffer[embedder.bytesPending + i] = (short)((bytes[i] - 128) << 8);
							}
							else
								this.bufferInput.Read<short>(embedder.sampleBuffer, embedder.bytesPending, numOfBytes, readPos, LockFlags.None);

							embedder.bytesPending += numOfBytes;
						}
						pending = false;
					}

					// Advanced even when nothing was pending, so equal positions read nothing.
					readPos = currentCapturePosition;
					// Sleep for a while...
					Thread.Sleep(10);
				}

				// The feeder's handler is detached before it is told to stop, so no data event
				// reaches this control after capture ends.
				this.bufferInput.Stop();
				this.embedder.DataReady -= new DataGeneratedEventHandler(OnDataInput);

				this.embedder.StopFeeding();
			}

			this.cleanInputFields();

			// Cleared before the checkbox update and Stopped, so IsInputEnabled already reads
			// false in Stopped handlers and a new Start can create a thread.
			this.usedThread = null;

			//Update status

			try
			{
				this.checkBox.CheckedChanged -= OnCheckEnabledChange;

				if (this.InvokeRequired)
				{
					this.Invoke(new Action(() =>
					{
						this.checkBox.Checked = false;
					}));
				}
				else
				{
					this.checkBox.Checked = false;
				}

				this.checkBox.CheckedChanged += OnCheckEnabledChange;
			}
			catch { }

			// Fire the stopped event.
			// Beware that this event is fired in a separate thread from
			// the main UI thread!
			GeneratorHelpers.InvokeIfRequired(this, this.threadInvoking, this.stoppedInternal, new object[0]);
		}

		/// <summary>
		/// Clean all utilized audio objects.
		/// </summary>
		private void cleanInputFields()
		{
			#region Clean up

			// Each release is wrapped separately, so the fields end up null even if Stop or
			// Dispose throws.
			try
			{
				if (this.bufferInput != null)
				{
					this.bufferInput.Stop();

					// terminate the sound device
					this.bufferInput.Dispose();
					this.bufferInput = null;
				}
			}
			catch
			{
				this.bufferInput = null;
			}

			try
			{
				// Close the device.
				if (this.captureDevice != null)
				{
					this.captureDevice.Dispose();
					this.captureDevice = null;
				}
			}
			catch
			{
				this.captureDevice = null;
			}
			#endregion
		}

		/// <summary>
		/// Initialize all utilized audio objects. Returns true if initialisation was successfull.
		/// </summary>
		private bool InitDevices()
		{
			this.bufferInput = null;
			this.captureDevice = null; 
			
			// With no device selected, start fails without touching DirectSound.
			if (this.recordingDevice == null) return false;

			try
			{
				captureDevice = new DirectSoundCapture(this.recordingDevice.DriverGuid);

				int channels = this.isStereo ? 2 : 1;

				// One frame is the bytes of all channels: 16-bit stereo gives 4, so 44100 Hz makes
				// 176400 bytes per second.
				int blockAlign = channels * this.bitsPerSample / 8;
				int averageBytesPerSecond = blockAlign * this.samplesPerSecond;

				// Set the format of the capture buffer
				WaveFormat captureFormat = WaveFormat.CreateCustomFormat(WaveFormatEncoding.Pcm, this.samplesPerSecond, channels, averageBytesPerSecond, blockAlign, this.bitsPerSample);

				CaptureBufferDescription captureBufferDescription = new CaptureBufferDescription();

				// The buffer holds two seconds of audio, the window the loop has to read in before
				// old data is overwritten.
				captureBufferDescription.BufferBytes = captureFormat.AverageBytesPerSecond * 2;
				captureBufferDescription.Format = captureFormat;
				
				// Create the capture buffer
				this.bufferInput = new CaptureBuffer(this.captureDevice, captureBufferDescription);
			}
			catch
			{
				// Any DirectSound failure leaves both fields null and reports false, so the loop
				// is skipped.
				this.bufferInput = null;
				this.captureDevice = null;

				return false;
			}
			return true;
		}

		#endregion

		#endregion

		#region EVENTS

		void OnCheckEnabledChange(object sender, EventArgs e)
		{
			// Keeps the property and the checkbox in step; the property detaches this handler
			// while it sets Checked.
			if (this.checkBox.Checked)
			{
				this.IsInputEnabled = true;
			}
			else
			{
				this.IsInputEnabled = false;
			}
		}

		private void OnSelectedItemChange(object sender, EventArgs e)
		{
			RecordingDeviceInfo item = this.comboBox.SelectedItem as RecordingDeviceInfo;
			if (item == null)
			{
				// No selection leaves the device null, so capture cannot start.
				this.recordingDevice = null;
				return;
			}

			this.recordingDevice = item;
		}

		private void OnParentChange(object sender, EventArgs e)
		{
			if (this.Parent != null)
			{
				// The track bar and label only show the stored volume once the control has a
				// parent.
				this.trackBar.Value = this.volume;
				this.lblCurrentVolume.Txt = this.volume.ToString();
			}
		}

		#endregion

		#region EVENTS+SENDING

		#region FIELDS, PROPERTY, DESTRUCTOR AND CONSTRUCTOR

		[field: NonSerialized()]
		private DataGeneratedEventHandler dataGeneratedInternal = null;

		/// <summary>
		/// Signal tools has generated new samples event.
		/// </summary>
		public event DataGeneratedEventHandler DataGenerated
		{
			// Lock-free add: the combined delegate is retried until no other thread has changed
			// the field in between.
			add
			{
				DataGeneratedEventHandler _old;
				DataGeneratedEventHandler _tmp = this.dataGeneratedInternal;
				do
				{
					_old = _tmp;
					DataGeneratedEventHandler _new = (DataGeneratedEventHandler)System.Delegate.Combine(_old, value);

					_tmp = System.Threading.Interlocked.CompareExchange(ref this.dataGeneratedInternal, _new, _old);
				} while ((object)_tmp != _old);
			}
			remove
			{
				DataGeneratedEventHandler _old;
				DataGeneratedEventHandler _tmp = this.dataGeneratedInternal;
				do
				{
					_old = _tmp;
					DataGeneratedEventHandler _new = (DataGeneratedEventHandler)System.Delegate.Remove(_old, value);
					_tmp = System.Threading.Interlocked.CompareExchange(ref this.dataGeneratedInternal, _new, _old);
				} while ((object)_tmp != _old);
			}
		}

		[field: NonSerialized()]
		private StartedEventHandler startedInternal = null;

		/// <summary>
		/// Signal tools starting event.
		/// </summary>
		public event StartedEventHandler Started
		{
			add
			{
				StartedEventHandler _old;
				StartedEventHandler _tmp = this.startedInternal;
				do
				{
					_old = _tmp;
					StartedEventHandler _new = (StartedEventHandler)System.Delegate.Combine(_old, value);
					_tmp = System.Threading.Interlocked.CompareExchange(ref this.startedInternal, _new, _old);
				} while ((object)_tmp != _old);
			}
			remove
			{
				StartedEventHandler _old;
				StartedEventHandler _tmp = this.startedInternal;
				do
				{
					_old = _tmp;
					StartedEventHandler _new = (StartedEventHandler)System.Delegate.Remove(_old, value);
					_tmp = System.Threading.Interlocked.CompareExchange(ref this.startedInternal, _new, _old);
				} while ((object)_tmp != _old);
			}
		}

		[field: NonSerialized()]
		private StoppedEventHandler stoppedInternal;

		/// <summary>
		/// Signal tools stopped event.
		/// </summary>
		public event StoppedEventHandler Stopped
		{
			add
			{
				StoppedEventHandler _old;
				StoppedEventHandler _tmp = this.stoppedInternal;
				do
				{
					_old = _tmp;
					StoppedEventHandler _new = (StoppedEventHandler)System.Delegate.Combine(_old, value);
					_tmp = System.Threading.Interlocked.CompareExchange(ref this.stoppedInternal, _new, _old);
				} while ((object)_tmp != _old);
			}
			remove
			{
				StoppedEventHandler _old;
				StoppedEventHandler _tmp = this.stoppedInternal;
				do
				{
					_old = _tmp;
					StoppedEventHandler _new = (StoppedEventHandler)System.Delegate.Remove(_old, value);
					_tmp = System.Threading.Interlocked.CompareExchange(ref this.stoppedInternal, _new, _old);
				} while ((object)_tmp != _old);
			}
		}

		/// <summary>
		/// Runs the same clean-up as Dispose in case the control is never disposed.
		/// </summary>
		~AudioInput()
		{
			dataGeneratedInternal = null;
			startedInternal = null;
			stoppedInternal = null;
			this.isStopped = true;
		}

		#endregion

		#region ACTUAL EVENT MONITORING 
		private void OnDataInput(DataGeneratedEventArgs info)
		{
			// GeneratorHelpers.InvokeIfRequired delivers the block, given threadInvoking; the handler is read at
			// call time, so handlers removed later get no further blocks.
			GeneratorHelpers.InvokeIfRequired(this, this.threadInvoking, this.dataGeneratedInternal, new object[] { info });
		}

		#endregion

		#endregion

		#region NEW EVENT TYPES

		#region DELEGATES

		/// <summary>
		/// Event, when new samples from external source become available for processing.
		/// </summary>
		/// <param name="samplesLeftRight">Actual samples, arranged in 2x2 double[2][N] array, where N is the largest index of input data.</param>
		/// <param name="status">Is there any problem with current samples.</param>
		public delegate void OnNewSamplesEventHandler(double[][] samplesLeftRight, AudioInput.OnNewSamplesStatus status);

		#endregion

		#region ENUMS

		/// <summary>
		/// Out of range status.
		/// </summary>
		public enum OnNewSamplesStatus
		{
			/// <summary>
			/// Everything is in good order.
			/// </summary>
			Ok = 0,
			/// <summary>
			/// An unknown error occurred.
			/// </summary>
			UnknownError = 1
		}

		#endregion

		#endregion

		[NonSerialized()]
		SampleFeeder embedder;

		#region DESIGNER

		private System.ComponentModel.IContainer components = null;
		private CheckBox checkBox;
		private Panel panel1;
		private UserControlLabel userControlLabel1;
		private Panel panel2;
		private ComboBox comboBox;
		private Panel panel3;
		private UserControlLabel userControlLabel2;
		private TrackBar trackBar;
		private Panel panel5;
		private Panel panel6;
		private UserControlLabel lblCurrentVolume;

		private void InitializeComponent()
		{
			this.checkBox = new CheckBox();
			this.panel1 = new Panel();
			this.panel2 = new Panel();
			this.comboBox = new ComboBox();
			this.panel3 = new Panel();
			this.trackBar = new TrackBar();
			this.panel5 = new Panel();
			this.panel6 = new Panel();
			this.lblCurrentVolume = new UserControlLabel();
			this.userControlLabel2 = new UserControlLabel();
			this.userControlLabel1 = new UserControlLabel();
			((System.ComponentModel.ISupportInitialize)(this.trackBar)).BeginInit();
			this.SuspendLayout();
			// 
			// checkBox
			// 
			this.checkBox.AutoSize = true;
			this.checkBox.Dock = DockStyle.Left;
			this.checkBox.Location = new System.Drawing.Point(0, 0);
			this.checkBox.Name = "checkBox";
			this.checkBox.Size = new System.Drawing.Size(65, 23);
			this.checkBox.TabIndex = 0;
			this.checkBox.Text = "Enabled";
			this.checkBox.UseVisualStyleBackColor = true;
			this.checkBox.CheckedChanged += new System.EventHandler(this.OnCheckEnabledChange);
			// 
			// panel1
			// 
			this.panel1.Dock = DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(65, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(8, 23);
			this.panel1.TabIndex = 16;
			// 
			// panel2
			// 
			this.panel2.Dock = DockStyle.Left;
			this.panel2.Location = new System.Drawing.Point(167, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(8, 23);
			this.panel2.TabIndex = 18;
			this.panel2.Visible = false;
			// 
			// comboBox
			// 
			this.comboBox.Dock = DockStyle.Left;
			this.comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboBox.FormattingEnabled = true;

			this.comboBox.Location = new System.Drawing.Point(175, 0);
			this.comboBox.Name = "comboBox";
			this.comboBox.Size = new System.Drawing.Size(192, 21);
			this.comboBox.TabIndex = 19;
			this.comboBox.SelectedIndexChanged += new System.EventHandler(this.OnSelectedItemChange);
			// 
			// panel3
			// 
			this.panel3.Dock = DockStyle.Left;
			this.panel3.Location = new System.Drawing.Point(367, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(8, 23);
			this.panel3.TabIndex = 20;
			// 
			// trackBar
			// 
			this.trackBar.Dock = DockStyle.Left;
			this.trackBar.Location = new System.Drawing.Point(428, 0);
			this.trackBar.Maximum = DefaultVolume;
			this.trackBar.Name = "trackBar1";
			this.trackBar.Size = new System.Drawing.Size(104, 23);
			this.trackBar.TabIndex = 23;
			this.trackBar.TickStyle = TickStyle.None;
			this.trackBar.Value = DefaultVolume;
			this.trackBar.Scroll += OnVolumeValueChange;

			// 
			// panel5
			// 
			this.panel5.Dock = DockStyle.Left;
			this.panel5.Location = new System.Drawing.Point(420, 0);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(8, 23);
			this.panel5.TabIndex = 22;
			this.panel5.Visible = false;
			// 
			// panel6
			// 
			this.panel6.Dock = DockStyle.Left;
			this.panel6.Location = new System.Drawing.Point(532, 0);
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size(8, 23);
			this.panel6.TabIndex = 25;
			this.panel6.Visible = false;
			// 
			// lblCurrentVolume
			// 
			this.lblCurrentVolume.Dock = DockStyle.Left;
			this.lblCurrentVolume.Location = new System.Drawing.Point(540, 0);
			this.lblCurrentVolume.Name = "lblCurrentVolume";
			this.lblCurrentVolume.Size = new System.Drawing.Size(25, 23);
			this.lblCurrentVolume.TabIndex = 26;
			this.lblCurrentVolume.Txt = "100";
			// 
			// userControlLabel2
			// 
			this.userControlLabel2.Dock = DockStyle.Left;
			this.userControlLabel2.Location = new System.Drawing.Point(375, 0);
			this.userControlLabel2.Name = "userControlLabel2";
			this.userControlLabel2.Size = new System.Drawing.Size(45, 23);
			this.userControlLabel2.TabIndex = 21;
			this.userControlLabel2.Txt = "Volume:";
			// 
			// userControlLabel1
			// 
			this.userControlLabel1.Dock = DockStyle.Left;
			this.userControlLabel1.Location = new System.Drawing.Point(73, 0);
			this.userControlLabel1.Name = "userControlLabel1";
			this.userControlLabel1.Size = new System.Drawing.Size(94, 23);
			this.userControlLabel1.TabIndex = 17;
			this.userControlLabel1.Txt = "Recording device:";
			// 
			// UserControlAudioInput
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.lblCurrentVolume);
			this.Controls.Add(this.panel6);
			this.Controls.Add(this.trackBar);
			this.Controls.Add(this.panel5);
			this.Controls.Add(this.userControlLabel2);
			this.Controls.Add(this.panel3);
			this.Controls.Add(this.comboBox);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.userControlLabel1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.checkBox);
			this.Name = "UserControlAudioInput";
			this.Size = new System.Drawing.Size(565, 23);
			this.ParentChanged += new System.EventHandler(this.OnParentChange);
			((System.ComponentModel.ISupportInitialize)(this.trackBar)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
