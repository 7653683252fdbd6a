using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using App.TriangleEditors;
using Arction.WPF.SignalTools;

namespace Arction.SignalTools
{
	/// <summary>
	/// Signal generator generates signal on-the-fly. Timing is based on computer's clock.
	/// </summary>
	[Serializable]
	[Description("Signal generator generates signal on-the-fly. Timing is based on computer's clock.")]
	public sealed class SignalGenerator : UserControl
	{
		/// <summary>
		/// Defaults used by the constructor and by the designer DefaultValue attributes; the factor
		/// multiplies every output sample, the output interval is in milliseconds and the sampling
		/// frequency is in samples per second.
		/// </summary>
		internal const double           DefaultFactor             = 1;
		internal const int              DefaultOutputInterval     = 40;
		internal const bool             DefaultThreadInvoking     = false;
		internal const ThreadType       DefaultThreadType         = ThreadType.Thread;
		internal const int              DefaultSamplingFrequency  = 10000;
		internal const bool             DefaultGeneratorEnabled   = false;

		/// <summary>
		/// Owns the GUI updater timer, so disposing this container in Dispose stops and releases
		/// that timer together with the control.
		/// </summary>
		IContainer m_ownedComponentsContainer;

		#region --- GUI components ---

		private TableLayoutPanel tableLayoutPanelComponents;
		private ToolStrip toolStrip1;
		private ToolStripLabel toolStripLabel1;
		private ToolStripLabel toolStripLabelFactor;
		private ToolStripComboBox toolStripComboBoxFactor;
		private ToolStripButton toolStripButtonStart;
		private ToolStripButton toolStripButtonStop;
		private ToolStripLabel toolStripLabel2;
		private ToolStripComboBox toolStripComboBoxOutputInterval;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripComboBox toolStripComboBoxSampFreq;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripSeparator toolStripSeparator3;
		private TabControl tabControlWaveForm;
		private TabPage tabPageSine;
		private TabPage tabPageSquare;
		private TabPage tabPageTriangle;
		private TabPage tabPageNoise;
		private TabPage tabPageSineFreqSweeps;
		private TabPage tabPageSineAmpSweeps;
		private TabPage tabPageAll;
		private SineListEditor userControlSineTable;
		private SquareListEditor userControlSquareTable;
		private TriangleListEditor userControlTriangleTable;
		private NoiseComponentListEditor userControlNoiseTable;
		private FrequencySweepListControl userControlFrequencySweepTable;
		private AmplitudeSweepListControl userControlAmplitudeSweepTable;
		private System.Windows.Forms.Timer timerGuiUpdater;

		#endregion
		
		/// <summary>
		/// True while UpdateUIFromWaveFormComponents pushes the lists into the tables;
		/// OnEvent_Timer_GuiUpdater_Tick checks it so the lists are not rebuilt from tables that
		/// are only half loaded.
		/// </summary>
		bool m_bUpdatingUIFromWaveFormComponents;
        /// <summary>
        /// Last seen list counts for each component kind; OnTickEvent_Timer_GuiUpdater compares the
        /// current list counts against them to detect components added or removed outside the
        /// tables.
        /// </summary>
        int m_iNoiseCount;
        int m_iSineCount;
        int m_iSquareCount;
		int m_iTriangleCount;
		int m_iFrequencySineSweepCount;
		int m_iAmplitudeSineSweepCount;

		/// <summary>
		/// Number of worker threads one block is split across when multi-core processing is on; the
		/// constructor takes the processor count and lowers it to the affinity count when that is
		/// smaller.
		/// </summary>
		int      m_iCoreCount;
		/// <summary>
		/// Timer-mode state: samples already emitted, the start and last-output times in DateTime
		/// ticks (100 ns units), the output interval in ticks and the sample period in seconds.
		/// _StartGeneratingTimer sets them and OnEventThread_GeneratingData advances them.
		/// </summary>
		long     m_i64SamplesOutputtedTimerMode;
		long     m_i64StartTicksTimerMode;
		long     m_i64OutputIntervalTicksTimerMode;
		long     m_i64TicksLastOutputtedTimerMode;
		long     m_i64TicksNowTimerMode;
		double   m_dSampleIntervalTimerMode;
		double   m_dTimeTimerMode;

		/// <summary>
		/// Holds the running Thread, the running WinForms Timer, or a plain marker object for a
		/// slave; null means stopped, which is what both Running and IsGeneratorEnabled report.
		/// </summary>
		object   m_generatingTimerOrThread;
		/// <summary>
		/// Event backing fields, changed lock-free by the custom add and remove accessors below and
		/// cleared on Dispose.
		/// </summary>
		[NonSerialized]DataGeneratedEventHandler m_dataGeneratedEvent;
		[NonSerialized]StartedEventHandler       m_startedEvent;
		[NonSerialized]StoppedEventHandler       m_stoppedEvent;
		/// <summary>
		/// Generators that chose this instance as their master; their samples are computed in the
		/// same pass and placed after this generator's array in each DataGenerated payload, in list
		/// order.
		/// </summary>
		internal List<SignalGenerator> m_listSlaves;

		/// <summary>
		/// Gates starting: IsGeneratorEnabled throws and StartGeneration returns without starting
		/// while it is false. The LicenseKey setter decides its value from the validation result.
		/// </summary>
		[NonSerialized]internal bool   isLicensed;
		/// <summary>
		/// Lock taken by the snapshot step of _ComputeNextWaveformSamples, by
		/// CreateWaveformCompsFromUI and by UpdateUIFromWaveFormComponents, so the component lists
		/// are not cleared and refilled while another thread copies from them.
		/// </summary>
		[NonSerialized]internal object syncRoot;

		/// <summary>
		/// Set through MasterGenerator; while it is non-null this instance computes samples only
		/// when its master calls it.
		/// </summary>
		internal SignalGenerator m_masterGenerator;
		/// <summary>
		/// Multiplies the summed value of every sample in _GenerateWaveformSamples; each worker
		/// reads it once at the start of its chunk.
		/// </summary>
		internal double  m_dFactor;
		internal string  m_strGeneratorName;
		internal bool    m_bMultiCoreProcessing;
		/// <summary>
		/// Milliseconds between output blocks, kept within 0..5000 by the OutputInterval setter.
		/// </summary>
		internal uint    m_uiOutputInterval;
		/// <summary>
		/// Samples per second. The SamplingFrequency setter accepts only positive values, so the
		/// 1/frequency divisions during generation do not see zero through that property.
		/// </summary>
		internal uint    m_uiSamplingFrequency;
		internal bool    m_bThreadInvoking;
		internal ThreadType m_threadType;

		// noise
		internal List<RandomNoiseComponent>              m_listWaveFormRandomNoiseComponents;
		// square
		internal List<SquareComponent>                   m_listWaveFormSquareComponents;
		// sine
		internal List<SineComponent>                     m_listWaveFormSineComponents;
		// triangle
		internal List<TriangleComponent>                 m_listWaveFormTriangleComponents;
		// frequency sweep
		internal List<FrequencySineSweepComponent>       m_listFrequencySweepSineComponents;
		// amplitude sweep
		internal List<AmplitudeSineSweepComponent>       m_listAmplitudeSweepSineComponents;

		/// <summary>
		/// Volatile stop flag polled by the generator thread on each loop pass and by the output
		/// timer on each tick; setting it asks generation to end at its next pass. It starts true,
		/// and StartGeneration lowers it.
		/// </summary>
		[NonSerialized]volatile bool m_bRequestStopGeneratingTimerOrThread;
		/// <summary>
		/// Holds the string that license validation hands back, which need not be the key that was
		/// passed in.
		/// </summary>
		private string m_strLicenseKey;


		#region --- public methods ---

		/// <summary>
		/// Constructor.
		/// </summary>
		public SignalGenerator()
			: this("")
		{
		}


		/// <summary>
		/// Constructor with license key.
		/// </summary>
		/// <param name="licenseKey">License key string.</param>
		public SignalGenerator(string licenseKey)
		{
			 // Overwritten a few lines further on by the LicenseKey setter, which sets it from the
			 // validation result. InitializeComponent in between also creates the six component
			 // lists and starts the GUI timer.
			 isLicensed                = true;
			// constructor
			InitializeComponent();
			
			// ** license **
			LicenseKey                = licenseKey;

			// default settings
			m_dFactor                 = DefaultFactor;
			// Empty name. Multi-core processing starts on, so each block is split over
			// m_iCoreCount workers unless MultiCoreProcessing is turned off.
			m_strGeneratorName        = "";
			m_bMultiCoreProcessing    = true;
			m_uiOutputInterval        = DefaultOutputInterval;
			m_uiSamplingFrequency     = DefaultSamplingFrequency;
			m_bThreadInvoking         = DefaultThreadInvoking;
			m_threadType              = DefaultThreadType;

			// generating
			m_generatingTimerOrThread  = null;
			// A null master means this instance starts out stand-alone and drives its own
			// generation.
			m_masterGenerator          = null;

			// how many cores does this computer have
			m_iCoreCount               = System.Environment.ProcessorCount;
			// but how many of them are reserved for this app
			int iCoreCountReservedForThisApp = GetAssignedProcessorCount();
			// A zero affinity count is not used. GetAssignedProcessorCount returns 0 when the mask
			// does not read as a positive long. Example: mask 0b0101 gives 2, so on an 8-core
			// machine 2 workers are used.
			if(0 < iCoreCountReservedForThisApp  &&  iCoreCountReservedForThisApp < m_iCoreCount)
			{
				m_iCoreCount = iCoreCountReservedForThisApp;
			}
			// The WinForms GUI timer started inside InitializeComponent ticks only when the
			// message loop runs. It therefore cannot fire before this constructor finishes and
			// this lock exists.
			syncRoot = new object();
			m_i64SamplesOutputtedTimerMode        = 0;
			// Must exist before MasterGenerator, StartGeneration or any generation path reads it.
			m_listSlaves           = new List<SignalGenerator>();
			// create components
			m_iNoiseCount    = 0;
            m_iSineCount     = 0;
            m_iSquareCount   = 0;
			m_iTriangleCount = 0;
			m_iFrequencySineSweepCount = 0;
			m_iAmplitudeSineSweepCount = 0;
			m_bUpdatingUIFromWaveFormComponents = false;
			// Nothing counts as running until StartGeneration lowers this flag.
			m_bRequestStopGeneratingTimerOrThread = true;
		}


		/// <summary>
		/// The master generator whose slave this generator is.
		/// </summary>
		[Description("The master generator whose slave this generator is.")]
		[Category("SignalGenerator")]
		public SignalGenerator MasterGenerator
		{
			get
			{
				return m_masterGenerator;
			}
			set
			{
				// Assigning the instance to itself just clears the master field and returns
				// without touching the buttons.
				if(value == this)
				{
					m_masterGenerator = null;
					return;
				}
				if(value != null)
				{
					// A generator that has slaves cannot become a slave, so chains stay one level
					// deep: a master computes its own samples plus those of its direct slaves.
					if(m_listSlaves.Count > 0)
					{
						throw new Exception("Must not set MasterControl because this instance has slaves.");
					}
			// because no generation this instance will have no other gui event than enabling the Start button

					if(m_masterGenerator != null && m_masterGenerator != value)
					{
						// Unregisters from the previous master so that master stops computing
						// samples for this instance.
						m_masterGenerator._RemoveSlave(this);
					}
					m_masterGenerator = value;
					// _AddSlave ignores duplicates, so assigning the same master again keeps a
					// single entry and a single output array.
					m_masterGenerator._AddSlave(this);

					// A slave's own Start and Stop buttons are disabled because its generation
					// follows the master.
					SetUIenabledStart(false);
					SetUIenabledStop(false);
				}
				else
				{
					// Leaving a master unregisters this instance and turns it back into a
					// stand-alone generator with working buttons.
					if(m_masterGenerator != null)
					{
						m_masterGenerator._RemoveSlave(this);
						m_masterGenerator = null;
					}
			// because this instance becomes master it can do any generator specific change its control image
					SetUIenabledStart(true);
					SetUIenabledStop(true);
				}
			}
		}

		/// <summary>
		/// Sampling frequency. The count of output points calculated per second.
		/// </summary>
		[DefaultValue(DefaultSamplingFrequency)]
		[Description("Sampling frequency. The count of output points calculated per second.")]
		[Category("SignalGenerator")]
		public int SamplingFrequency
		{
			get
			{
				return (int)m_uiSamplingFrequency;
			}
			set
			{
				// Zero and negative values are ignored, leaving both the previous frequency and
				// the combo text unchanged.
				if(value > 0)
				{
					// A running thread keeps the frequency it read at start. Timer mode reads this
					// field on each tick to count due samples, while its sample period stays as
					// computed at start.
					m_uiSamplingFrequency = (uint)value;
					toolStripComboBoxSampFreq.Text = value.ToString();
				}
			}
		}

		/// <summary>
		/// Thread type. Timer / auxliary thread operation.
		/// </summary>
		[DefaultValue(DefaultThreadType)]
		[Description("Thread type. Timer / auxliary thread operation.")]
		[Category("SignalGenerator")]
		public ThreadType ThreadType
		{
			get
			{
				return m_threadType;
			}
			set
			{
				// Only changeable while stopped, because StartGeneration picks the thread or the
				// timer path from this value.
				if(this.Running == false)
				{
					m_threadType = value;
				}
				else
				{
					throw new Exception("You must stop signal generator before setting ThreadType property.");
				}
			}
		}
		
		/// <summary>
		/// Output interval in milliseconds.
		/// </summary>
		[DefaultValue(DefaultOutputInterval)]
		[Description("Output interval in milliseconds.")]
		[Category("SignalGenerator")]
		public int OutputInterval
		{
			get
			{
				return (int)m_uiOutputInterval;
			}
			set
			{
				// Clamped to 0..5000 ms; for example -3 becomes 0 and 7000 becomes 5000.
				// Generation already running keeps the interval it converted to ticks at its
				// start.
				if(value < 0)
				{
					value = 0;
				}
				else if(value > 5000)
				{
					value = 5000;
				}
				m_uiOutputInterval = (uint)value;
				SetUIoutputIntervalText(value.ToString());
			}
		}

		/// <summary>
		/// General factor for output signal. Allows using millivolt (1E-3) range etc.
		/// </summary>
		[DefaultValue(DefaultFactor)]
		[Description("General factor for output signal. Allows using millivolt (1E-3) range etc.")]
		[Category("SignalGenerator")]
		public double Factor
		{
			get
			{
				return m_dFactor;
			}
			set
			{
				m_dFactor = value;
				// The combo is only synchronized when the value's string form matches a preset
				// item; for example 0.001 matches "0.001", but 0.5 leaves the combo text as it
				// was. ToString uses the current culture, so matching depends on its decimal
				// separator.
				int index = toolStripComboBoxFactor.Items.IndexOf(value.ToString());
				if (index >= 0)
				{
					toolStripComboBoxFactor.SelectedIndex = index;
					toolStripComboBoxFactor.Text          = value.ToString();
				}
				m_dFactor = value;
			}
		}


		/// <summary>
		/// Waveform sine components.
		/// </summary>
		[Description("Waveform sine components.")]
		[Category("SignalGenerator")]
		public List<SineComponent> WaveFormSines
		{
			get
			{
				return m_listWaveFormSineComponents;
			}
			set
			{
				// The list is stored as given, without copying and without taking the lock.
				// CreateWaveformCompsFromUI clears and refills whichever list is current, so the
				// contents of a caller's list are replaced at the next table change.
				m_listWaveFormSineComponents = value;
			}
		}
		/// <summary>
		/// Waveform square components.
		/// </summary>
		[Description("Waveform square components.")]
		[Category("SignalGenerator")]
		public List<SquareComponent> WaveFormSquares
		{
			get
			{
				return m_listWaveFormSquareComponents;
			}
			set
			{
				// Same sharing rules as WaveFormSines: stored as given and refilled from the table
				// on the next rebuild.
				m_listWaveFormSquareComponents = value;
			}
		}
		/// <summary>
		/// Waveform triangle components.
		/// </summary>
		[Description("Waveform triangle components.")]
		[Category("SignalGenerator")]
		public List<TriangleComponent> WaveFormTriangles
		{
			get
			{
				return m_listWaveFormTriangleComponents;
			}
			set
			{
				// Same sharing rules as WaveFormSines.
				m_listWaveFormTriangleComponents = value;
			}
		}
		/// <summary>
		/// Waveform random noise components.
		/// </summary>
		[Description("Waveform random noise components.")]
		[Category("SignalGenerator")]
		public List<RandomNoiseComponent> WaveFormRandomNoises
		{
			get
			{
				return m_listWaveFormRandomNoiseComponents;
			}
			set
			{
				// Same sharing rules as WaveFormSines.
				m_listWaveFormRandomNoiseComponents = value;
			}
		}
		/// <summary>
		/// Waveform, frequency sine sweep components.
		/// </summary>
		[Description("Waveform, frequency sine sweep components.")]
		[Category("SignalGenerator")]
		public List<FrequencySineSweepComponent> WaveFormFrequencySineSweeps
		{
			get
			{
				return m_listFrequencySweepSineComponents;
			}
			set
			{
				// Same sharing rules as WaveFormSines.
				m_listFrequencySweepSineComponents = value;
			}
		}
		/// <summary>
		/// Waveform, amplitude sine sweep components.
		/// </summary>
		[Description("Waveform, amplitude sine sweep components.")]
		[Category("SignalGenerator")]
		public List<AmplitudeSineSweepComponent> WaveFormAmplitudeSineSweeps
		{
			get
			{
				return m_listAmplitudeSweepSineComponents;
			}
			set
			{
				// Same sharing rules as WaveFormSines.
				m_listAmplitudeSweepSineComponents = value;
			}
		}


		/// <summary>
		/// Gets the state of this generator (running or not).
		/// </summary>
		[Description("Gets the state of this generator (running or not).")]
		[Category("SignalGenerator")]
		public bool Running
		{
			get
			{
				// Also true for a started slave, which holds a marker object even though it runs
				// no thread or timer.
				return m_generatingTimerOrThread != null;
			}
		}


		/// <summary>
		/// Multicore processing.
		/// </summary>
		[Description("Multicore processing.")]
		[Category("SignalGenerator")]
		[DefaultValue(true)]
		public bool MultiCoreProcessing
		{
			get
			{
				return m_bMultiCoreProcessing;
			}
			set
			{
				// GetCoreCoutToBeUsed reads this for every block, so a change takes effect on the
				// next block without restarting.
				m_bMultiCoreProcessing = value;
			}
		}

		/// <summary>
		/// Gets or set selected page in signal generator UI.
		/// </summary>
		[Category("SignalGenerator")]
		[Description("Gets or set selected page in signal generator UI.")]
		public SelectedPage SelectedPage
		{
			get
			{
				// A plain cast between the tab index and the enum value, with no range check in
				// either direction.
				return (SelectedPage)tabControlWaveForm.SelectedIndex;
			}
			set
			{
				tabControlWaveForm.SelectedIndex = (int)value;
			}
		}

		/// <summary>
		/// Gets or sets selected page index in UI.
		/// </summary>
		[Description("Gets or sets selected page index in UI.")]
		[Category("SignalGenerator")]
		public int SelectedPageIndex
		{
			get
			{
				return tabControlWaveForm.SelectedIndex;
			}
			set
			{
				// Changing the index raises the tab control's SelectedIndexChanged, so
				// OnEvent_TableType_Changed reparents the tables just as a click would.
				tabControlWaveForm.SelectedIndex = value;
			}
		}


		/// <summary>
		/// Set this property to "true" if you want SignalGenerator instance to automatically synchronize GUI changes when
		/// new samples aregenerated (ThreadType is "Thread"). By setting it to "false" you need to do
		/// synchronization yourself.
		/// Note! If ThreadType is "Timer" value of this property has no effect.
		/// </summary>
		[DefaultValue(DefaultThreadInvoking)]
		[Category("SignalGenerator")]
		[Description("Set this property to \"true\" if you want SignalGenerator instance to automatically synchronize GUI changes when new samples aregenerated (ThreadType is \"Thread\"). By setting it to \"false\" you need to do synchronization yourself. Note! If ThreadType is \"Timer\" value of this property has no effect.")]
		public bool ThreadInvoking
		{
			get
			{
				return m_bThreadInvoking;
			}
			set
			{
				// Ignored while generation runs; the thread path passes this flag to every
				// GeneratorHelpers.InvokeIfRequired call.
				if(m_generatingTimerOrThread == null)
				{
					m_bThreadInvoking = value;
				}
			}
		}


		/// <summary>
		/// Is data generation enabled.
		/// </summary>
		[DefaultValue(false)]
		[Category("SignalGenerator")]
		[Description("")]
		public bool IsGeneratorEnabled
		{
			get
			{
				return m_generatingTimerOrThread != null;
			}
			set
			{
				if(value == true)
				{
					// Starting through this property fails loudly when unlicensed, whereas a
					// direct StartGeneration call just returns.
					if(isLicensed == false)
					{
						// sending data generated events is not licensed
						throw new App.TriangleEditors.LicenseException();
					}

					// StartGeneration returns at once if something is already running, so repeated
					// Start calls do not create a second thread or timer.
					this.StartGeneration();
				}
				else
				{
					// Only raises the stop flag. The thread or timer notices it on its next pass,
					// then clears the running state and raises Stopped, so Running can still read
					// true briefly after this returns.
					m_bRequestStopGeneratingTimerOrThread = true;
				}
			}
		}

		#endregion --- class properties ---


		#region --- private functions and events ---


		#region --- other ---

		/// <summary>
		/// Called at the end of InitializeComponent. It creates the six component lists before any
		/// table event can fire, hooks each table's change event and starts the one-second GUI
		/// timer.
		/// </summary>
		private void _UserControlsSetChangedEvents()
		{
			this.m_listWaveFormRandomNoiseComponents     = new List<RandomNoiseComponent>();
			this.m_listWaveFormSineComponents            = new List<SineComponent>();
			this.m_listWaveFormSquareComponents          = new List<SquareComponent>();
			this.m_listWaveFormTriangleComponents        = new List<TriangleComponent>();
			this.m_listFrequencySweepSineComponents      = new List<FrequencySineSweepComponent>();
			this.m_listAmplitudeSweepSineComponents      = new List<AmplitudeSineSweepComponent>();

			// Every table's change handler rebuilds all six lists, not only the kind that changed.
			this.userControlSineTable.SineListChanged                  += new SineListEditor.SineListChangedHandler(OnEvent_UserControlSine_Changed);
			this.userControlSquareTable.SquareListChanged              += new SquareListEditor.SquareListChangedHandler(OnEvent_UserControlSquare_Changed);
			this.userControlTriangleTable.ListChanged                  += new TriangleListEditor.ListChangedHandler(OnEvent_UserControlTriangle_Changed);
			this.userControlNoiseTable.ListChanged                     += new NoiseComponentListEditor.ListChangedHandler(OnEvent_UserControlRandomNoise_Changed);
			this.userControlFrequencySweepTable.ListChanged            += new FrequencySweepListControl.FrequencyListChangedHandler(OnEvent_UserControlSineSweep_Changed);
			this.userControlAmplitudeSweepTable.ListChanged            += new AmplitudeSweepListControl.AmplitudeListChangedHandler(OnEvent_UserControlAmplitudeSweep_Changed);

			// This timer belongs to the owned container and is released with it in Dispose.
			this.timerGuiUpdater.Start();
		}

		/// <summary>
		/// Starts data generation.
		/// </summary>
		public void Start()
		{
			// Goes through IsGeneratorEnabled so that the license check and its exception apply.
			this.IsGeneratorEnabled = true;
		}

		/// <summary>
		/// Requests data generation to stop.
		/// </summary>
		public void StopRequest()
		{
			// Only raises the stop flag; unlike the Stop button it does not call StopGeneration on
			// slaves.
			this.IsGeneratorEnabled = false;
		}
		#endregion


		#region --- event handlers: UI tables ---

		/// <summary>
		/// Each table handler ignores its arguments and rebuilds every list from every table under
		/// the lock.
		/// </summary>
		private void OnEvent_UserControlSine_Changed(SineListEditor sender, List<SineComponent> listComps)
		{
			CreateWaveformCompsFromUI();
		}
		private void OnEvent_UserControlSquare_Changed(SquareListEditor sender, List<SquareComponent> listComps)
		{
			CreateWaveformCompsFromUI();
		}
		private void OnEvent_UserControlTriangle_Changed(TriangleListEditor sender, List<TriangleComponent> listComps)
		{
			CreateWaveformCompsFromUI();
		}
		private void OnEvent_UserControlRandomNoise_Changed(NoiseComponentListEditor sender, List<RandomNoiseComponent> listComps)
		{
			CreateWaveformCompsFromUI();
		}
		private void OnEvent_UserControlSineSweep_Changed(FrequencySweepListControl sender, List<FrequencySineSweepComponent> listComps)
		{
			CreateWaveformCompsFromUI();
		}
		private void OnEvent_UserControlAmplitudeSweep_Changed(AmplitudeSweepListControl sender, List<AmplitudeSineSweepComponent> listComps)
		{
			CreateWaveformCompsFromUI();
		}
		#endregion


		#region --- other events ---
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				// Only the GUI timer lives in this container. A generation thread or output timer
				// ends through the stop flag raised below, at its next pass.
				if(m_ownedComponentsContainer != null)
				{
					m_ownedComponentsContainer.Dispose();
					m_ownedComponentsContainer = null;
				}
				// release event handlers
				m_dataGeneratedEvent = null;
				m_startedEvent       = null;
				m_stoppedEvent       = null;
				// stop generating data if still running
				m_bRequestStopGeneratingTimerOrThread = true;
			}
			base.Dispose(disposing);
		}
		#endregion

		/// <summary>
		/// Sets parent by using Win32 API SetParent function.
		/// </summary>
		public void SetParentWindow(IntPtr hwnd)
		{
			// Reading Handle forces the window to be created if it does not exist yet; the
			// returned previous parent is discarded.
			SetParent(this.Handle,hwnd);
		}


		/// <summary>
		/// Returns result of this.Parent.Handle but if this.Parent is null returns IntPtr.Zero.
		/// </summary>
		public IntPtr GetParentWindow()
		{
			// Returns IntPtr.Zero when the control has no WinForms parent.
			if(Parent == null)
			{
				return IntPtr.Zero;
			}
			else
			{
				return Parent.Handle;
			}
		}
		/// <summary>
		/// Platform call to the Win32 SetParent function, used only by SetParentWindow.
		/// </summary>
		[DllImport("User32.dll")]
		internal static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);


		/// <summary>
		/// Builds the toolbar (start, stop, sampling frequency, output interval and factor combos),
		/// the seven tabs with one table each (ALL starts empty) and the one-second GUI timer. It
		/// ends with _UserControlsSetChangedEvents, which must come last because it hooks events on
		/// the tables created here.
		/// </summary>
		private void InitializeComponent()
		{
			m_ownedComponentsContainer = new Container();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonStart = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonStop = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
			this.toolStripComboBoxSampFreq = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
			this.toolStripComboBoxOutputInterval = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripLabelFactor = new System.Windows.Forms.ToolStripLabel();
			this.toolStripComboBoxFactor = new System.Windows.Forms.ToolStripComboBox();
			this.tableLayoutPanelComponents = new System.Windows.Forms.TableLayoutPanel();
			this.tabControlWaveForm = new System.Windows.Forms.TabControl();
			this.tabPageSine = new System.Windows.Forms.TabPage();
			this.userControlSineTable = new App.TriangleEditors.SineListEditor();
			this.tabPageSquare = new System.Windows.Forms.TabPage();
			this.userControlSquareTable = new App.TriangleEditors.SquareListEditor();
			this.tabPageTriangle = new System.Windows.Forms.TabPage();
			this.userControlTriangleTable = new App.TriangleEditors.TriangleListEditor();
			this.tabPageNoise = new System.Windows.Forms.TabPage();
			this.userControlNoiseTable = new App.TriangleEditors.NoiseComponentListEditor();
			this.tabPageSineFreqSweeps = new System.Windows.Forms.TabPage();
			this.userControlFrequencySweepTable = new App.TriangleEditors.FrequencySweepListControl();
			this.tabPageSineAmpSweeps = new System.Windows.Forms.TabPage();
			this.userControlAmplitudeSweepTable = new App.TriangleEditors.AmplitudeSweepListControl();
			this.tabPageAll = new System.Windows.Forms.TabPage();
			this.timerGuiUpdater = new System.Windows.Forms.Timer(m_ownedComponentsContainer);
			this.toolStrip1.SuspendLayout();
			this.tabControlWaveForm.SuspendLayout();
			this.tabPageSine.SuspendLayout();
			this.tabPageSquare.SuspendLayout();
			this.tabPageTriangle.SuspendLayout();
			this.tabPageNoise.SuspendLayout();
			this.tabPageSineFreqSweeps.SuspendLayout();
			this.tabPageSineAmpSweeps.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonStart,
            this.toolStripButtonStop,
            this.toolStripSeparator1,
            this.toolStripLabel1,
            this.toolStripComboBoxSampFreq,
            this.toolStripSeparator2,
            this.toolStripLabel2,
            this.toolStripComboBoxOutputInterval,
            this.toolStripSeparator3,
            this.toolStripLabelFactor,
            this.toolStripComboBoxFactor});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(834, 25);
			this.toolStrip1.TabIndex = 22;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// toolStripButtonStart
			// 
			this.toolStripButtonStart.AutoSize = false;
			this.toolStripButtonStart.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripButtonStart.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.toolStripButtonStart.ForeColor = System.Drawing.Color.Green;
			this.toolStripButtonStart.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonStart.Name = "toolStripButtonStart";
			this.toolStripButtonStart.Size = new System.Drawing.Size(100, 22);
			this.toolStripButtonStart.Text = "STOP";
			this.toolStripButtonStart.Click += new System.EventHandler(this.OnEvent_Button_Start_Click);
			// 
			// toolStripButtonStop
			// 
			this.toolStripButtonStop.AutoSize = false;
			this.toolStripButtonStop.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.toolStripButtonStop.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.toolStripButtonStop.ForeColor = System.Drawing.Color.FromArgb(((byte)(192)), ((byte)(0)), ((byte)(0)));
			this.toolStripButtonStop.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonStop.Name = "toolStripButtonStop";
			this.toolStripButtonStop.Size = new System.Drawing.Size(100, 22);
			this.toolStripButtonStop.Text = "STOP";
			this.toolStripButtonStop.Click += new System.EventHandler(this.OnEvent_Button_Stop);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripLabel1
			// 
			this.toolStripLabel1.Name = "toolStripLabel1";
			this.toolStripLabel1.Size = new System.Drawing.Size(138, 22);
			this.toolStripLabel1.Text = "sampling frequency, Hz";
			// 
			// toolStripComboBoxSampFreq
			// 
			this.toolStripComboBoxSampFreq.AutoSize = false;
			this.toolStripComboBoxSampFreq.Items.AddRange(new object[] {
            "1000",
            "2000",
            "5000",
            "10000",
            "20000",
            "50000",
            "100000",
            "200000",
            "500000"});
			this.toolStripComboBoxSampFreq.Name = "toolStripComboBoxSampFreq";
			this.toolStripComboBoxSampFreq.Size = new System.Drawing.Size(100, 23);
			this.toolStripComboBoxSampFreq.SelectedIndexChanged += new System.EventHandler(this.OnEvent_SamplingFrequency_Changed);
			this.toolStripComboBoxSampFreq.Leave += new System.EventHandler(this.OnLeave_ToolStripComboBoxSampFreq);
			this.toolStripComboBoxSampFreq.Validated += new System.EventHandler(this.OnValidated_ToolStripComboBoxSampFreq);
			this.toolStripComboBoxSampFreq.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress_ToolStripComboBoxSampFreq);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripLabel2
			// 
			this.toolStripLabel2.Name = "toolStripLabel2";
			this.toolStripLabel2.Size = new System.Drawing.Size(114, 22);
			this.toolStripLabel2.Text = "output interval, ms";
			// 
			// toolStripComboBoxOutputInterval
			// 
			this.toolStripComboBoxOutputInterval.AutoSize = false;
			this.toolStripComboBoxOutputInterval.Items.AddRange(new object[] {
            "0",
            "1",
            "5",
            "10",
            "20",
            "40",
            "100",
            "500",
            "1000",
            "2000"});
			this.toolStripComboBoxOutputInterval.Name = "toolStripComboBoxOutputInterval";
			this.toolStripComboBoxOutputInterval.Size = new System.Drawing.Size(50, 23);
			this.toolStripComboBoxOutputInterval.SelectedIndexChanged += new System.EventHandler(this.OnEvent_ToolStripComboBoxInterval);
			this.toolStripComboBoxOutputInterval.Leave += new System.EventHandler(this.OnLeave_ToolStripComboBoxOutputInterval);
			this.toolStripComboBoxOutputInterval.Validated += new System.EventHandler(this.OnValidated_ToolStripComboBoxOutputInterval);
			this.toolStripComboBoxOutputInterval.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress_ToolStripComboBoxOutputInterval);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripLabelFactor
			// 
			this.toolStripLabelFactor.Name = "toolStripLabelFactor";
			this.toolStripLabelFactor.Size = new System.Drawing.Size(40, 22);
			this.toolStripLabelFactor.Text = "factor";
			// 
			// toolStripComboBoxFactor
			// 
			this.toolStripComboBoxFactor.AutoSize = false;
			this.toolStripComboBoxFactor.Items.AddRange(new object[] {
            "0.000000000001",
            "0.000000001",
            "0.000001",
            "0.001",
            "1",
            "1000",
            "1000000"});
			this.toolStripComboBoxFactor.Name = "toolStripComboBoxFactor";
			this.toolStripComboBoxFactor.Size = new System.Drawing.Size(50, 23);
			this.toolStripComboBoxFactor.Text = "1";
			this.toolStripComboBoxFactor.SelectedIndexChanged += new System.EventHandler(this.OnEvent_Factor_Changed);
			this.toolStripComboBoxFactor.Leave += new System.EventHandler(this.OnLeave_FactorComboBox);
			this.toolStripComboBoxFactor.Validated += new System.EventHandler(this.OnValidated_FactorComboBox);
			this.toolStripComboBoxFactor.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.OnKeyPress_FactorComboBox);
			// 
			// tableLayoutPanelComponents
			// 
			this.tableLayoutPanelComponents.AutoSize = true;
			this.tableLayoutPanelComponents.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanelComponents.ColumnCount = 1;
			this.tableLayoutPanelComponents.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanelComponents.Location = new System.Drawing.Point(3, 208);
			this.tableLayoutPanelComponents.Name = "tableLayoutPanelComponents";
			this.tableLayoutPanelComponents.RowCount = 4;
			this.tableLayoutPanelComponents.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanelComponents.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanelComponents.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanelComponents.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this.tableLayoutPanelComponents.Size = new System.Drawing.Size(0, 0);
			this.tableLayoutPanelComponents.TabIndex = 27;
			// 
			// tabControlWaveForm
			// 
			this.tabControlWaveForm.Controls.Add(this.tabPageSine);
			this.tabControlWaveForm.Controls.Add(this.tabPageSquare);
			this.tabControlWaveForm.Controls.Add(this.tabPageTriangle);
			this.tabControlWaveForm.Controls.Add(this.tabPageNoise);
			this.tabControlWaveForm.Controls.Add(this.tabPageSineFreqSweeps);
			this.tabControlWaveForm.Controls.Add(this.tabPageSineAmpSweeps);
			this.tabControlWaveForm.Controls.Add(this.tabPageAll);
			this.tabControlWaveForm.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControlWaveForm.Location = new System.Drawing.Point(0, 25);
			this.tabControlWaveForm.Name = "tabControlWaveForm";
			this.tabControlWaveForm.SelectedIndex = 0;
			this.tabControlWaveForm.Size = new System.Drawing.Size(834, 195);
			this.tabControlWaveForm.TabIndex = 29;
			this.tabControlWaveForm.SelectedIndexChanged += new System.EventHandler(this.OnEvent_TableType_Changed);
			this.tabControlWaveForm.SizeChanged += new System.EventHandler(this.OnEvent_TableControl_Resized);
			// 
			// tabPageSine
			// 
			this.tabPageSine.Controls.Add(this.userControlSineTable);
			this.tabPageSine.Location = new System.Drawing.Point(4, 22);
			this.tabPageSine.Name = "tabPageSine";
			this.tabPageSine.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageSine.Size = new System.Drawing.Size(826, 169);
			this.tabPageSine.TabIndex = 1;
			this.tabPageSine.Text = "SINE";
			this.tabPageSine.UseVisualStyleBackColor = true;
			// 
			// userControlSineTable
			// 
			this.userControlSineTable.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.userControlSineTable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.userControlSineTable.Location = new System.Drawing.Point(3, 3);
			this.userControlSineTable.Margin = new System.Windows.Forms.Padding(0);
			this.userControlSineTable.Name = "userControlSineTable";
			this.userControlSineTable.Size = new System.Drawing.Size(820, 163);
			this.userControlSineTable.TabIndex = 0;
			// 
			// tabPageSquare
			// 
			this.tabPageSquare.Controls.Add(this.userControlSquareTable);
			this.tabPageSquare.Location = new System.Drawing.Point(4, 22);
			this.tabPageSquare.Name = "tabPageSquare";
			this.tabPageSquare.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageSquare.Size = new System.Drawing.Size(826, 169);
			this.tabPageSquare.TabIndex = 1;
			this.tabPageSquare.Text = "SQUARE";
			this.tabPageSquare.UseVisualStyleBackColor = true;
			// 
			// userControlSquareTable
			// 
			this.userControlSquareTable.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.userControlSquareTable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.userControlSquareTable.Location = new System.Drawing.Point(3, 3);
			this.userControlSquareTable.Margin = new System.Windows.Forms.Padding(0);
			this.userControlSquareTable.Name = "userControlSquareTable";
			this.userControlSquareTable.Size = new System.Drawing.Size(820, 163);
			this.userControlSquareTable.TabIndex = 2;
			// 
			// tabPageTriangle
			// 
			this.tabPageTriangle.Controls.Add(this.userControlTriangleTable);
			this.tabPageTriangle.Location = new System.Drawing.Point(4, 22);
			this.tabPageTriangle.Name = "tabPageTriangle";
			this.tabPageTriangle.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageTriangle.Size = new System.Drawing.Size(826, 169);
			this.tabPageTriangle.TabIndex = 3;
			this.tabPageTriangle.Text = "TRIANGLE";
			this.tabPageTriangle.UseVisualStyleBackColor = true;
			// 
			// userControlTriangleTable
			// 
			this.userControlTriangleTable.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.userControlTriangleTable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.userControlTriangleTable.Location = new System.Drawing.Point(3, 3);
			this.userControlTriangleTable.Margin = new System.Windows.Forms.Padding(0);
			this.userControlTriangleTable.Name = "userControlTriangleTable";
			this.userControlTriangleTable.Size = new System.Drawing.Size(820, 163);
			this.userControlTriangleTable.TabIndex = 0;
			// 
			// tabPageNoise
			// 
			this.tabPageNoise.Controls.Add(this.userControlNoiseTable);
			this.tabPageNoise.Location = new System.Drawing.Point(4, 22);
			this.tabPageNoise.Name = "tabPageNoise";
			this.tabPageNoise.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageNoise.Size = new System.Drawing.Size(826, 169);
			this.tabPageNoise.TabIndex = 4;
			this.tabPageNoise.Text = "NOISE";
			this.tabPageNoise.UseVisualStyleBackColor = true;
			// 
			// userControlNoiseTable
			// 
			this.userControlNoiseTable.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.userControlNoiseTable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.userControlNoiseTable.Location = new System.Drawing.Point(3, 3);
			this.userControlNoiseTable.Margin = new System.Windows.Forms.Padding(0);
			this.userControlNoiseTable.Name = "userControlNoiseTable";
			this.userControlNoiseTable.Size = new System.Drawing.Size(820, 163);
			this.userControlNoiseTable.TabIndex = 0;
			// 
			// tabPageSineFreqSweeps
			// 
			this.tabPageSineFreqSweeps.Controls.Add(this.userControlFrequencySweepTable);
			this.tabPageSineFreqSweeps.Location = new System.Drawing.Point(4, 22);
			this.tabPageSineFreqSweeps.Name = "tabPageSineFreqSweeps";
			this.tabPageSineFreqSweeps.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageSineFreqSweeps.Size = new System.Drawing.Size(826, 169);
			this.tabPageSineFreqSweeps.TabIndex = 5;
			this.tabPageSineFreqSweeps.Text = "SINE FREQ SWEEPS";
			this.tabPageSineFreqSweeps.UseVisualStyleBackColor = true;
			// 
			// userControlFrequencySweepTable
			// 
			this.userControlFrequencySweepTable.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.userControlFrequencySweepTable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.userControlFrequencySweepTable.Location = new System.Drawing.Point(3, 3);
			this.userControlFrequencySweepTable.Name = "userControlFrequencySweepTable";
			this.userControlFrequencySweepTable.Size = new System.Drawing.Size(820, 163);
			this.userControlFrequencySweepTable.TabIndex = 0;
			// 
			// tabPageSineAmpSweeps
			// 
			this.tabPageSineAmpSweeps.Controls.Add(this.userControlAmplitudeSweepTable);
			this.tabPageSineAmpSweeps.Location = new System.Drawing.Point(4, 22);
			this.tabPageSineAmpSweeps.Name = "tabPageSineAmpSweeps";
			this.tabPageSineAmpSweeps.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageSineAmpSweeps.Size = new System.Drawing.Size(826, 169);
			this.tabPageSineAmpSweeps.TabIndex = 6;
			this.tabPageSineAmpSweeps.Text = "SINE AMP SWEEPS";
			this.tabPageSineAmpSweeps.UseVisualStyleBackColor = true;
			// 
			// userControlAmplitudeSweepTable
			// 
			this.userControlAmplitudeSweepTable.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.userControlAmplitudeSweepTable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.userControlAmplitudeSweepTable.Location = new System.Drawing.Point(3, 3);
			this.userControlAmplitudeSweepTable.Name = "userControlAmplitudeSweepTable";
			this.userControlAmplitudeSweepTable.Size = new System.Drawing.Size(820, 163);
			this.userControlAmplitudeSweepTable.TabIndex = 0;
			// 
			// tabPageAll
			// 
			this.tabPageAll.Location = new System.Drawing.Point(4, 22);
			this.tabPageAll.Name = "tabPageAll";
			this.tabPageAll.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageAll.Size = new System.Drawing.Size(826, 169);
			this.tabPageAll.TabIndex = 0;
			this.tabPageAll.Text = "ALL";
			this.tabPageAll.UseVisualStyleBackColor = true;
			// 
			// timerGuiUpdater
			// 
			this.timerGuiUpdater.Interval = 1000;
			this.timerGuiUpdater.Tick += new System.EventHandler(this.OnTickEvent_Timer_GuiUpdater);
			// 
			// SignalGenerator
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tabControlWaveForm);
			this.Controls.Add(this.toolStrip1);
			this.Controls.Add(this.tableLayoutPanelComponents);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "SignalGenerator";
			this.Size = new System.Drawing.Size(834, 220);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.tabControlWaveForm.ResumeLayout(false);
			this.tabPageSine.ResumeLayout(false);
			this.tabPageSquare.ResumeLayout(false);
			this.tabPageTriangle.ResumeLayout(false);
			this.tabPageNoise.ResumeLayout(false);
			this.tabPageSineFreqSweeps.ResumeLayout(false);
			this.tabPageSineAmpSweeps.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

			this._UserControlsSetChangedEvents();
		}




		#region --- events ---
		/// <summary>
		/// Delegate for data generated event. This event is generated when data is generated.
		/// </summary>
		public event DataGeneratedEventHandler DataGenerated
		{
			// Lock-free add: combines the new handler onto the current delegate and publishes the
			// result with CompareExchange. If another thread changed the field in between, the
			// exchange returns a different delegate and the loop retries from it.
			add
			{
				DataGeneratedEventHandler handler = m_dataGeneratedEvent;
				DataGeneratedEventHandler nextHandler;
				do
				{
					nextHandler = handler;
					DataGeneratedEventHandler newHandler = (DataGeneratedEventHandler)Delegate.Combine(nextHandler, value);
					handler = System.Threading.Interlocked.CompareExchange<DataGeneratedEventHandler>(
						ref m_dataGeneratedEvent, 
						newHandler,        // new value
						nextHandler);      // comparand
				} while(handler != nextHandler);
			}
			// Lock-free remove with the same compare-and-swap retry as add; removing a handler
			// that is not attached leaves the delegate as it was.
			remove
			{
				DataGeneratedEventHandler handler = m_dataGeneratedEvent;
				DataGeneratedEventHandler nextHandler;
				do
				{
					nextHandler = handler;
					DataGeneratedEventHandler newHandler = (DataGeneratedEventHandler)Delegate.Remove(nextHandler, value);
					handler = System.Threading.Interlocked.CompareExchange<DataGeneratedEventHandler>(
						ref m_dataGeneratedEvent,
						newHandler,        // new value
						nextHandler);      // comparand
				} while(handler != nextHandler);
			}
		}

		/// <summary>
		/// Delegate for started event. This event is generated when data generation begins.
		/// </summary>
		public event StartedEventHandler Started
		{
			// Same compare-and-swap pattern as DataGenerated, applied to the Started delegate.
			add
			{
				StartedEventHandler handler = m_startedEvent;
				StartedEventHandler nextHandler;
				do
				{
					nextHandler = handler;
					StartedEventHandler newHandler = (StartedEventHandler)Delegate.Combine(nextHandler, value);
					handler = System.Threading.Interlocked.CompareExchange<StartedEventHandler>(
						ref m_startedEvent,
						newHandler,        // new value
						nextHandler);      // comparand
				} while(handler != nextHandler);
			}
			// Same compare-and-swap removal as DataGenerated.
			remove
			{
				StartedEventHandler handler = m_startedEvent;
				StartedEventHandler nextHandler;
				do
				{
					nextHandler = handler;
					StartedEventHandler newHandler = (StartedEventHandler)Delegate.Remove(nextHandler, value);
					handler = System.Threading.Interlocked.CompareExchange<StartedEventHandler>(
						ref m_startedEvent,
						newHandler,        // new value
						nextHandler);      // comparand
				} while(handler != nextHandler);
			}
		}

		/// <summary>
		/// Delegate for stopped event. This event is generated when data generation stops.
		/// </summary>
		public event StoppedEventHandler Stopped
		{
			// Same compare-and-swap pattern as DataGenerated, applied to the Stopped delegate.
			add
			{
				StoppedEventHandler handler = m_stoppedEvent;
				StoppedEventHandler nextHandler;
				do
				{
					nextHandler = handler;
					StoppedEventHandler newHandler = (StoppedEventHandler)Delegate.Combine(nextHandler, value);
					handler = System.Threading.Interlocked.CompareExchange<StoppedEventHandler>(
						ref m_stoppedEvent,
						newHandler,        // new value
						nextHandler);      // comparand
				} while(handler != nextHandler);
			}
			// Same compare-and-swap removal as DataGenerated.
			remove
			{
				StoppedEventHandler handler = m_stoppedEvent;
				StoppedEventHandler nextHandler;
				do
				{
					nextHandler = handler;
					StoppedEventHandler newHandler = (StoppedEventHandler)Delegate.Remove(nextHandler, value);
					handler = System.Threading.Interlocked.CompareExchange<StoppedEventHandler>(
						ref m_stoppedEvent,
						newHandler,        // new value
						nextHandler);      // comparand
				} while(handler != nextHandler);
			}
		}
		#endregion
		#endregion


		#region --- licensing ---
		/// <summary>
		/// License key string.
		/// </summary>
		[Description("License key string.")]
		public string LicenseKey
		{
			get
			{
				return m_strLicenseKey;
			}
			set
			{
				string rightNameString;
				// GeneratorHelpers.ValidateLicense decides isLicensed. Whatever string it outputs
				// is stored and returned by the getter, whatever the outcome.
				if(GeneratorHelpers.ValidateLicense(this, value, out rightNameString) == true)
				{
					isLicensed    = true;
				}
				else
				{
					isLicensed    = false;
				}
				m_strLicenseKey    = rightNameString;
			}
		}
		#endregion


		/// <summary>
		/// Gets an informative represenation of this instance.
		/// </summary>
		public override string ToString()
		{
			// Returns a fixed string that does not depend on settings or state.
			return "arction.lib.waveform.SignalGenerator";
		}


		#region --- other ---
		internal void _AddSlave(SignalGenerator slaveGenerator)
		{
			// Duplicate registrations are ignored, so each slave gets exactly one output array per
			// block.
			if(m_listSlaves.Contains(slaveGenerator) == false)
			{
				m_listSlaves.Add(slaveGenerator);
			}
		}

		internal void _RemoveSlave(SignalGenerator slaveGenerator)
		{
			// List.Remove does nothing when the slave is not registered.
			m_listSlaves.Remove(slaveGenerator);
		}

		private int GetCoreCoutToBeUsed()
		{
			// Off means one worker, so SplitRanges returns a single range covering the whole
			// block.
			if(m_bMultiCoreProcessing == true)
			{
				return m_iCoreCount;
			}
			// one core
			return 1;
		}

		// Returns the number of processors that the process has been configured to run on. 
		static int GetAssignedProcessorCount()
		{
			// Counts the set bits of the affinity mask; for example 0xF0 gives 4. The loop runs
			// only while the mask is positive as a long, so a mask with the top bit set counts as
			// 0, and the constructor then keeps the processor count.
			long vector    = (long)Process.GetCurrentProcess().ProcessorAffinity;
			int  assigned  = 0;

			while (0 < vector)
			{
				if ((vector & 1) != 0) {
					assigned++;
				}
				vector >>= 1;
			}
			return assigned;
		}

		/// <summary>
		/// Counts enabled components across all six lists through their Enabled property, treating
		/// null lists as empty and taking no lock. Both start helpers use it to refuse to start
		/// when nothing is enabled.
		/// </summary>
		private int GetActiveComponentCount()
		{
			int count = 0;
			
			// sine
			List<SineComponent> listSines = m_listWaveFormSineComponents;
			if(listSines != null)
			{
				foreach(SineComponent comp in listSines)
				{
					if(comp.Enabled == true)
					{
						count++;
					}
				}
			}

			// square
			List<SquareComponent> listSquares = m_listWaveFormSquareComponents;
			if(listSquares != null)
			{
				foreach(SquareComponent comp in listSquares)
				{
					if(comp.Enabled == true)
					{
						count++;
					}
				}
			}

			// triangle
			List<TriangleComponent> listTriangles = m_listWaveFormTriangleComponents;
			if(listTriangles != null)
			{
				foreach(TriangleComponent comp in listTriangles)
				{
					if(comp.Enabled == true)
					{
						count++;
					}
				}
			}

			// noise
			List<RandomNoiseComponent> listNoises = m_listWaveFormRandomNoiseComponents;
			if(listNoises != null)
			{
				foreach(RandomNoiseComponent comp in listNoises)
				{
					if(comp.Enabled == true)
					{
						count++;
					}
				}
			}

			// frequency sweep sine
			List<FrequencySineSweepComponent> listFreqSweeps = m_listFrequencySweepSineComponents;
			if(listFreqSweeps != null)
			{
				foreach(FrequencySineSweepComponent comp in listFreqSweeps)
				{
					if(comp.Enabled == true)
					{
						count++;
					}
				}
			}
			// amplitude sweep sine
			List<AmplitudeSineSweepComponent> listSweepAmplitudes = m_listAmplitudeSweepSineComponents;
			if(listSweepAmplitudes != null)
			{
				foreach(AmplitudeSineSweepComponent comp in listSweepAmplitudes)
				{
					if(comp.Enabled == true)
					{
						count++;
					}
				}
			}

			return count;
		}
		#endregion


		#region --- start/stop ---
		internal void StartGeneration()
		{
			//return immediately in trial version
			if(isLicensed == false)
			{
				// The unlicensed case returns silently here; the public Start path has already
				// thrown before reaching this.
				return;
			}
			// Already running: a second start would create a second thread or timer writing the
			// same state.
			if(m_generatingTimerOrThread != null)
			{
				// already generating
				return;
			}

			// Lowered before the thread or timer starts, so their first pass does not see a
			// leftover stop request.
			m_bRequestStopGeneratingTimerOrThread = false;
			// A slave only records that it is running; its samples come from the master's thread
			// or timer.
			if(m_masterGenerator != null)
			{
				// because no background generation is done with this instance there is no need for timer or thread
				m_generatingTimerOrThread = new object();
				return;
			}

			// update slave's generation parameters to match this generator ones
			foreach(SignalGenerator slave in m_listSlaves)
			{
				// Slaves take the master's sampling frequency and output interval so all arrays in
				// a payload share one time base; their own StartGeneration then only sets the
				// marker, because they have a master.
				slave.m_uiSamplingFrequency = m_uiSamplingFrequency;
				slave.m_uiOutputInterval    = m_uiOutputInterval;
				slave.StartGeneration();
			}

			// When the chosen helper finds no enabled component it returns false and starts
			// nothing, so Running stays false for this instance even though slaves were already
			// marked running.
			if(m_threadType == ThreadType.Thread)
			{
				_StartGeneratingThread();
			}
			else
			{
				_StartGeneratingTimer();
			}
		}

		/// <summary>
		/// No already-running check here because StartGeneration has made it; the component check
		/// stops an empty thread from spinning.
		/// </summary>
		private bool _StartGeneratingThread()
		{
			// any components?
			if(this.GetActiveComponentCount() < 1)
			{
				// no components
				return false;
			}


			// A new Thread is a foreground thread by default, so it keeps the process alive until
			// the stop flag ends its loop.
			System.Threading.Thread th  = new System.Threading.Thread(this._GeneratingThreadFunction);
			th.Name                     = "SignalGenerator";
			// Stored before Start so Running already reads true when the thread begins.
			m_generatingTimerOrThread   = th;
			th.Start();
			return true;
		}

		private bool _StartGeneratingTimer()
		{
			if(m_generatingTimerOrThread != null)
			{
				// already started
				return false;
			}

			// any components?
			if(this.GetActiveComponentCount() < 1)
			{
				// no components
				return false;
			}

			// Baseline for every later sample count; timing follows the wall clock, so sample
			// counts track real elapsed time, not the number of ticks.
			m_i64StartTicksTimerMode            = System.DateTime.Now.Ticks;
			// Milliseconds to ticks: 40 ms becomes 400000 ticks of 100 ns.
			m_i64OutputIntervalTicksTimerMode   = TimeSpan.FromMilliseconds(m_uiOutputInterval).Ticks;
			m_i64TicksLastOutputtedTimerMode    = m_i64StartTicksTimerMode;
			// Sample period in seconds, for example 1/10000 = 0.0001 s at 10000 Hz.
			m_dSampleIntervalTimerMode          = 1.0 / m_uiSamplingFrequency;
			m_i64SamplesOutputtedTimerMode      = 0;
			// The first sample is stamped one period after start, matching the +1 offset in the
			// sample time stamps.
			m_dTimeTimerMode                    = m_dSampleIntervalTimerMode;

			// start timer
			System.Windows.Forms.Timer outputTimer  = new System.Windows.Forms.Timer();
			// The tick still emits a block only once more than the output interval has passed, so
			// with 0 ms each tick that follows a clock advance produces a block.
			if(m_uiOutputInterval < 1)
			{
				// zero interval chosen but minumum interval value is 1 ms for System.Windows.Forms.Timer
				outputTimer.Interval                = 1;
			}
			else
			{
				// other interval
				outputTimer.Interval                = (int)m_uiOutputInterval;
			}
			// The first tick goes to OnDataGeneratorEvent_Tick, which raises Started and then
			// swaps itself for OnEventThread_GeneratingData.
			outputTimer.Tick                        += this.OnDataGeneratorEvent_Tick;
			m_generatingTimerOrThread               = outputTimer;
			// A WinForms timer ticks on the thread whose message loop created it, so in this mode
			// samples are computed and events raised on the UI thread.
			outputTimer.Start();
			return true;
		}


		internal void StopGeneration()
		{
			// A slave only clears its marker; its master keeps generating for it until the master
			// itself stops.
			if(m_masterGenerator != null)
			{
				// because generation is done by master instance this intance has only minor generation state information
				m_generatingTimerOrThread = null;
				return;
			}

			// disable also generation of slaves
			foreach(SignalGenerator slave in m_listSlaves)
			{
				// Slaves have a master, so this call only clears their marker objects.
				slave.StopGeneration();
			}

			// Only requests the stop; the thread or timer clears m_generatingTimerOrThread and
			// raises Stopped when it next sees the flag.
			m_bRequestStopGeneratingTimerOrThread = true;
		}


		/// <summary>
		/// This function is called by new thread spawned when SignalGenerator is instructed
		/// to continuosly generate data.
		/// </summary>
		private void _GeneratingThreadFunction()
		{
			// Started is raised with the sampling frequency, 32 and the number of output arrays,
			// which is this generator plus its slaves.
			if(m_masterGenerator == null)
			{
				GeneratorHelpers.InvokeIfRequired(this, m_bThreadInvoking, m_startedEvent, new object[] { new StartedEventArgs(m_uiSamplingFrequency, 32, m_listSlaves.Count + 1) });
			}

			// Baseline for converting elapsed wall-clock time into a sample index.
			long   iStartTick         = System.DateTime.Now.Ticks;
			// Holds the output interval in DateTime ticks, for example 400000 for 40 ms, read once
			// so later property changes do not affect this run.
			long   iStartPointCount   = TimeSpan.FromMilliseconds(m_uiOutputInterval).Ticks;
			long   iLastTick          = iStartTick;
			double d64Frequency       = m_uiSamplingFrequency;
			// Sample period in seconds, fixed for the whole run.
			double dSampleInterval    = 1 / d64Frequency;

			// Index of the last sample already emitted; each block continues from here so no
			// sample is produced twice.
			long   iLastSampleNumber  = 0;

			// Polls the stop flag on each pass; the volatile field makes a stop from another
			// thread visible here.
			while(m_bRequestStopGeneratingTimerOrThread == false)
			{
				try
				{
					// start of actual data generation
					long iTick = System.DateTime.Now.Ticks;
					// A block is emitted only when strictly more than the output interval has
					// passed since the previous block.
					if(iTick - iLastTick > iStartPointCount)
					{	
						// Sample index the wall clock has reached, truncated: 0.25 s elapsed at
						// 10000 Hz gives 2500.
						long iSampleNumber         = (long)(TimeSpan.FromTicks(iTick - iStartTick).TotalSeconds * d64Frequency);
						// New samples since the last block: 2500 - 2100 gives 400; a result of 0
						// or less yields empty arrays.
						int  iThisSampleCount      = (int)(iSampleNumber - iLastSampleNumber);
						// Time stamp of the block's first sample: (2100 + 1) * 0.0001 = 0.2101 s,
						// matching how workers stamp each sample.
						double dTimeStamp          = (iLastSampleNumber + 1) * dSampleInterval;

						// One array per generator: index 0 for this instance, then one per slave
						// in list order.
						int iWaveformArrayCount    = 1 + m_listSlaves.Count;
						double[][] waveformArrays  = new double[iWaveformArrayCount][];
						int iEntryInClassInstancesArray    = 0;

						// Reset before each call because _ComputeNextWaveformSamples advances the
						// counter by the block length; starting every generator from the same
						// index keeps all arrays aligned in time.
						iSampleNumber         = iLastSampleNumber;
						waveformArrays[iEntryInClassInstancesArray++] = this._ComputeNextWaveformSamples(iThisSampleCount, ref iSampleNumber, dSampleInterval);
						foreach(SignalGenerator slave in m_listSlaves)
						{
							iSampleNumber    = iLastSampleNumber;
							waveformArrays[iEntryInClassInstancesArray++] = slave._ComputeNextWaveformSamples(iThisSampleCount, ref iSampleNumber, dSampleInterval);
						}
						// Now equal to the old index plus the block length, so the next block
						// starts right after this one.
						iLastSampleNumber  = iSampleNumber;
			
						// Only a master raises DataGenerated, and the payload already holds the
						// slaves' arrays.
						if(m_masterGenerator == null)
						{	// master is generating data
							GeneratorHelpers.InvokeIfRequired(this, m_bThreadInvoking, m_dataGeneratedEvent, new object[] { new DataGeneratedEventArgs(waveformArrays, dTimeStamp, DataGeneratedStatus.Ok) });
						}
						// Measured from the time the block was due, not from when its computation
						// ended.
						iLastTick = iTick;
					}

					// Sleeping 1 ms between polls keeps the loop from spinning; the real wake-up
					// granularity depends on the operating system timer.
					System.Threading.Thread.Sleep(1);
				}
				catch(System.Threading.ThreadAbortException)
				{
					// call ResetAbort() to abort abort and the thread closes gracefully
					System.Threading.Thread.ResetAbort();
					// must stop generating because SignalGenerator is disposing and showing gui controls leads to exception in this thread
					m_bRequestStopGeneratingTimerOrThread = true;
				}
				catch
				{
					// must stop generating because SignalGenerator is disposing and showing gui controls leads to exception in this thread
					m_bRequestStopGeneratingTimerOrThread = true;
				}
			}
			// stop generation
			m_generatingTimerOrThread = null;

			// raise data stopped event
			if(m_masterGenerator == null)
			{
				// Raised after the running state has been cleared, so handlers already see Running
				// as false.
				GeneratorHelpers.InvokeIfRequired(this, m_bThreadInvoking, m_stoppedEvent, new object[0]);
			}
		}



		/// <summary>
		/// Waits until all worker threads have signalled their wait handles.
		/// </summary>
		private void _WaitUntilAllSlaveThreadsDone(object threadCountAndWaitHandlesObject)
		{
			// Runs on its own MTA thread because WaitHandle.WaitAll on several handles is not
			// supported on an STA thread such as the UI thread.
			ManualResetEvent[] threadWaitHandles = (ManualResetEvent[])threadCountAndWaitHandlesObject;

			// wait until all threads have stopped
			WaitHandle.WaitAll(threadWaitHandles);
		}
		#endregion


		/// <summary>
		/// Generate block of samples.
		/// </summary>
		/// <param name="sampleCount">Sample count to generate.</param>
		/// <param name="iCumulativeSampleNumber">Number of samples generated before this block, advanced by sampleCount.</param>
		/// <param name="dSampleInterval">Interval between samples in seconds.</param>
		/// <returns>Array containing generated data.</returns>
		private double[] _ComputeNextWaveformSamples(int sampleCount, ref long iCumulativeSampleNumber, double dSampleInterval)
		{
			// count how many components are enabled
			if(sampleCount <= 0)
			{
				// Zero or negative counts, for example when the clock reading moves backwards,
				// return an empty array and leave the caller's counter unchanged, so no samples
				// are skipped.
				return new double[0];
			}
			double[] data;
			try
			{
				data = new double[sampleCount];
			}
			catch(OutOfMemoryException)
			{
				// After OutOfMemoryException a full collection is forced and the allocation is
				// tried once more; a second failure propagates to the caller.
				GC.Collect();
				data = new double[sampleCount];
			}
			
			// get enabled components as local variables	
			List<SineComponent>               listWaveSins;
			int                               iWaveSinComponentCount;
			SineComponent[]                   waveFormSinComponents;

			List<SquareComponent>             listWaveSquares;
			int                               iWaveSquareComponentCount;
			SquareComponent[]                 waveFormSquareComponents;

			List<TriangleComponent>           listWaveTriangles;
			int                               iWaveTriangleComponentCount;
			TriangleComponent[]               waveFormTriangleComponents;

			List<RandomNoiseComponent>        listRandomNoises;
			int                               iRandomNoiseComponentCount;
			RandomNoiseComponent[]            waveFormRandomNoiseComponents;

			List<FrequencySineSweepComponent> listFrequencySweepSines;
			int                               iFrequencySweepComponentCount;
			FrequencySineSweepComponent[]     waveFormFrequencySweepComponents;
			
			List<AmplitudeSineSweepComponent> listAmplitudeSweepSins;
			int                               iAmplitudeSweepComponentCount;
			AmplitudeSineSweepComponent[]     waveFormAmplitudeSweepSinComponents;

			// avoid using the same wave form components while a) UI may add/remove values in the main thread or b) this generator has slaves and
			// multiple threads work with wave form components.
			bool bLockUsed = false;
			try
			{
				// With the ref flag, Enter sets bLockUsed only when the lock is actually taken, so
				// the finally block releases only a lock it holds.
				System.Threading.Monitor.Enter(this.syncRoot, ref bLockUsed);

				// sine components
				listWaveSins                = m_listWaveFormSineComponents;
				// Two passes over each list: count the enabled components, then copy them into an
				// array of exactly that size. The arrays are shared by all workers; the component
				// objects themselves are not copied.
				iWaveSinComponentCount      = 0;
				foreach(SineComponent sin in listWaveSins)
				{
					if(sin.m_bEnabled == true)
					{
						iWaveSinComponentCount++;
					}
				}
				waveFormSinComponents       = new SineComponent[iWaveSinComponentCount];
				iWaveSinComponentCount      = 0;
				foreach(SineComponent sin in listWaveSins)
				{
					if(sin.m_bEnabled == true)
					{
						waveFormSinComponents[iWaveSinComponentCount++] = sin;
					}
				}

				// square components
				listWaveSquares              = m_listWaveFormSquareComponents;
				iWaveSquareComponentCount    = 0;
				foreach(SquareComponent square in listWaveSquares)
				{
					if(square.m_bEnabled == true)
					{
						iWaveSquareComponentCount++;
					}
				}
				waveFormSquareComponents     = new SquareComponent[iWaveSquareComponentCount];
				iWaveSquareComponentCount    = 0;
				foreach(SquareComponent square in listWaveSquares)
				{
					if(square.m_bEnabled == true)
					{
						waveFormSquareComponents[iWaveSquareComponentCount++] = square;
					}
				}

				// triangle components
				listWaveTriangles              = m_listWaveFormTriangleComponents;
				iWaveTriangleComponentCount    = 0;
				foreach(TriangleComponent triangle in listWaveTriangles)
				{
					if(triangle.m_bEnabled == true)
					{
						iWaveTriangleComponentCount++;
					}
				}
				waveFormTriangleComponents     = new TriangleComponent[iWaveTriangleComponentCount];
				iWaveTriangleComponentCount    = 0;
				foreach(TriangleComponent triangle in listWaveTriangles)
				{
					if(triangle.m_bEnabled == true)
					{
						waveFormTriangleComponents[iWaveTriangleComponentCount++] = triangle;
					}
				}

				// noise components
				listRandomNoises              = m_listWaveFormRandomNoiseComponents;
				iRandomNoiseComponentCount    = 0;
				foreach(RandomNoiseComponent noise in listRandomNoises)
				{
					if(noise.m_bEnabled == true)
					{
						iRandomNoiseComponentCount++;
					}
				}
				waveFormRandomNoiseComponents     = new RandomNoiseComponent[iRandomNoiseComponentCount];
				iRandomNoiseComponentCount        = 0;
				foreach(RandomNoiseComponent noise in listRandomNoises)
				{
					if(noise.m_bEnabled == true)
					{
						waveFormRandomNoiseComponents[iRandomNoiseComponentCount++] = noise;
					}
				}

				// frequency sweep components
				listFrequencySweepSines              = m_listFrequencySweepSineComponents;
				iFrequencySweepComponentCount        = 0;
				foreach(FrequencySineSweepComponent comp in listFrequencySweepSines)
				{
					if(comp.m_bEnabled == true)
					{
						iFrequencySweepComponentCount++;
					}
				}
				waveFormFrequencySweepComponents     = new FrequencySineSweepComponent[iFrequencySweepComponentCount];
				iFrequencySweepComponentCount        = 0;
				foreach(FrequencySineSweepComponent comp in listFrequencySweepSines)
				{
					if(comp.m_bEnabled == true)
					{
						waveFormFrequencySweepComponents[iFrequencySweepComponentCount++] = comp;
					}
				}

				// amplitude sweep components
				listAmplitudeSweepSins              = m_listAmplitudeSweepSineComponents;
				iAmplitudeSweepComponentCount       = 0;
				foreach(AmplitudeSineSweepComponent comp in listAmplitudeSweepSins)
				{
					if(comp.m_bEnabled == true)
					{
						iAmplitudeSweepComponentCount++;
					}
				}
				waveFormAmplitudeSweepSinComponents     = new AmplitudeSineSweepComponent[iAmplitudeSweepComponentCount];
				iAmplitudeSweepComponentCount           = 0;
				foreach(AmplitudeSineSweepComponent comp in listAmplitudeSweepSins)
				{
					if(comp.m_bEnabled == true)
					{
						waveFormAmplitudeSweepSinComponents[iAmplitudeSweepComponentCount++] = comp;
					}
				}
			
				// prepare to launch threads
				SampleRange[] loaders           = SplitRanges(sampleCount, GetCoreCoutToBeUsed());
				// One range per worker; for example 400 samples on 4 cores gives 4 ranges of 100,
				// and 3 samples on 4 cores gives 3 ranges of 1.
				int iLoaderCount                = loaders.Length;

				// One handle per worker, each set by _GenerateWaveformSamples when its chunk is
				// written.
				ManualResetEvent[] threadWaitHandles  = new ManualResetEvent[iLoaderCount];
				// initialize handles
				for(int t = 0; t < iLoaderCount; t++)
				{
					threadWaitHandles[t]  = new ManualResetEvent(false);
				}

				// Waiter thread that blocks on all worker handles; joining it below is how this
				// method waits for every chunk.
				Thread launcherThread            = null;
				// launch thread which wait until calculation is ready
				launcherThread                   = new Thread(this._WaitUntilAllSlaveThreadsDone);
				// MTA is needed for WaitHandle.WaitAll with several handles.
				launcherThread.SetApartmentState(ApartmentState.MTA);
				launcherThread.Name              = "SignalGenerator child workload";
				// The handles array must be filled before this start, since the waiter reads it
				// right away.
				launcherThread.Start(threadWaitHandles);

				// last will be called
				ChunkWorkItem[] workerStates       = new ChunkWorkItem[iLoaderCount];
				// Write position for each worker; it ends up equal to loaders[i].Offset because
				// both sum the same range lengths.
				int iTargetOffset                  = 0;
				for(int workerIndex = 0; workerIndex < iLoaderCount; workerIndex++)
				{
					// Absolute sample index of the worker's first sample: counter 2100 plus range
					// offset 100 gives 2200.
					workerStates[workerIndex].TimeStampCountFromStart                    = iCumulativeSampleNumber + loaders[workerIndex].Offset;
					workerStates[workerIndex].TimeStampCount                             = loaders[workerIndex].FractionOfTotalLoad;
					workerStates[workerIndex].OffsetInMainDataArrayWhereToWrite          = iTargetOffset;
					workerStates[workerIndex].SampleInterval                             = dSampleInterval;

					workerStates[workerIndex].WaveFormSinComponents                      = waveFormSinComponents;
					workerStates[workerIndex].WaveFormSquareComponents                   = waveFormSquareComponents;
					workerStates[workerIndex].WaveFormTriangleComponents                 = waveFormTriangleComponents;
					workerStates[workerIndex].WaveFormRandomNoiseComponents              = waveFormRandomNoiseComponents;
					workerStates[workerIndex].WaveFormFrequencySweepComponents           = waveFormFrequencySweepComponents;
					workerStates[workerIndex].WaveFormAmplitudeSweepSinComponents        = waveFormAmplitudeSweepSinComponents;

					workerStates[workerIndex].SineComponentCount                         = iWaveSinComponentCount;
					workerStates[workerIndex].SquareComponentCount                       = iWaveSquareComponentCount;
					workerStates[workerIndex].TriangleComponentCount                     = iWaveTriangleComponentCount;
					workerStates[workerIndex].RandomNoiseComponentCount                  = iRandomNoiseComponentCount;
					
					workerStates[workerIndex].FrequencySweepComponentCount               = iFrequencySweepComponentCount;
					workerStates[workerIndex].AmplitudeSweepComponentCount               = iAmplitudeSweepComponentCount;

					// All workers write disjoint slices of the same result array, so no locking is
					// needed on the writes.
					workerStates[workerIndex].DataArrayToWriteResult                     = data;

					// The worker sets this handle when done, which eventually releases the waiter
					// thread.
					workerStates[workerIndex].WaitHandle                                 = threadWaitHandles[workerIndex];
						
					// launch thread
					ThreadPool.QueueUserWorkItem(this._GenerateWaveformSamples, workerStates[workerIndex]);

					// next target offset
					iTargetOffset                  += loaders[workerIndex].FractionOfTotalLoad;
				}
				
				// wait for calc to go ready
				launcherThread.Join();

				// Advanced only after every worker has finished. The lock is held for the whole
				// computation, so a table edit on the UI thread waits until this block is done.
				iCumulativeSampleNumber     = iCumulativeSampleNumber + sampleCount;
			}
			finally
			{
				if(bLockUsed == true)
				{
					System.Threading.Monitor.Exit(this.syncRoot);
				}
			}

			// Returned after the lock is released; each element holds the summed and scaled value
			// of one sample.
			return data;
		}



		/// <summary>
		/// This static function returns ranges required to distribute threads evenly so
		/// that at most maxThreadCount ranges are returned.
		/// </summary>
		/// <param name="count">How many calculations is in hand.</param>
		/// <param name="maxThreadCount">Maximum target thread count to divide calculation to.</param>
		/// <returns>Fractions of total load with information how to handle them.</returns>
		internal static SampleRange[] SplitRanges(int count, int maxThreadCount)
		{
			// how many threads to launch: either maxThreadCount or count if it is less than maxThreadCount
			int threadLoaderCount      = maxThreadCount;
			// Never more ranges than samples, so each range gets at least one sample. Callers pass
			// count of 1 or more; _ComputeNextWaveformSamples returns early otherwise.
			if(count < threadLoaderCount)
			{
				threadLoaderCount  = count;
			}

			// how much load per thread: loadPerThread threads each with extra load of 1
			int iLoadPerThread          = count / threadLoaderCount;
			// The remainder goes one sample each to the first ranges: count 10, max 4 gives 2 per
			// range and 2 left over, so sizes 3, 3, 2, 2 at offsets 0, 3, 6, 8.
			int iExtraLoadAddedToThreads  = count - threadLoaderCount * iLoadPerThread;

			// prepare array to be returned
			SampleRange[] fractions = new SampleRange[threadLoaderCount];

			int iOffset = 0;
			for(int i = 0; i < threadLoaderCount; i++)
			{
				// Base share of the load for each range.
				fractions[i].FractionOfTotalLoad   = iLoadPerThread;

				if(iExtraLoadAddedToThreads > 0)
				{
					// Extra sample from the remainder, given while any remains.
					fractions[i].FractionOfTotalLoad++;
					iExtraLoadAddedToThreads--;
				}
				// Ranges are contiguous; each starts where the previous one ended.
				fractions[i].Offset            = iOffset;
				iOffset                       += fractions[i].FractionOfTotalLoad;
			}

			return fractions;
		}


		#region --- thread processes ---
		/// <summary>
		/// This function is run in a own working thread each.
		/// </summary>
		private void _GenerateWaveformSamples(object workerState)
		{
			// Thread-pool entry point. It sums all enabled components for each sample of its chunk
			// and writes the results into the shared array at its own offset.
			ChunkWorkItem state                                      = (ChunkWorkItem)workerState;
			int       iOffsetInMainDataArrayWhereToWrite             = state.OffsetInMainDataArrayWhereToWrite;
			long      iOffsetInDataTimeStampCountFromStart           = state.TimeStampCountFromStart;
			double    dSampleInterval                                = state.SampleInterval;
			
			SineComponent[]                waveFormSinComponents     = state.WaveFormSinComponents;
			SquareComponent[]              waveFormSquareComponents  = state.WaveFormSquareComponents;
			TriangleComponent[]            waveFormTriangleComponents= state.WaveFormTriangleComponents;
			RandomNoiseComponent[]         waveFormRandomNoiseComponents  = state.WaveFormRandomNoiseComponents;
			
			FrequencySineSweepComponent[]  waveFormSineSweepComponents= state.WaveFormFrequencySweepComponents;
			AmplitudeSineSweepComponent[]  waveFormSineSweepAmplitudeComponents = state.WaveFormAmplitudeSweepSinComponents;
			SineComponent                  sinComponent;
			SquareComponent                squareComponent;
			TriangleComponent              triangleComponent;
			RandomNoiseComponent           noiseComponent;
			FrequencySineSweepComponent    freqSweepComponent;
			AmplitudeSineSweepComponent    sineAmplitudeSweepComponent;

			int       iComponentCountSin                             = state.SineComponentCount;
			int       iComponentCountSquare                          = state.SquareComponentCount;
			int       iComponentCountTriangle                        = state.TriangleComponentCount;
			int       iComponentCountRandomNoise                     = state.RandomNoiseComponentCount;
			int       iSineSweepComponentCount                       = state.FrequencySweepComponentCount;
			int       iSineSweepAmplitudeComponentCount              = state.AmplitudeSweepComponentCount;

			double[]  dataArrayToWriteResult                         = state.DataArrayToWriteResult; 
			int       iTimeStampCount                                = state.TimeStampCount;

			double dTimeStamp;
			// calculated current time stamp value 
			double yValue;

			// One Random per worker and only when noise is present; System.Random is not safe for
			// concurrent use, so workers do not share one.
			System.Random random = null;
			if(iComponentCountRandomNoise > 0)
			{
				random = new Random();
			}

			// avoid having to calculate this for all samples
			double factor = this.m_dFactor;

			// calculate time stamps
			for (int arrayIndex = 0; arrayIndex < iTimeStampCount; arrayIndex++)
			{
				// Absolute time of the sample: start index 2200 and arrayIndex 0 give (2200 + 0 +
				// 1) * 0.0001 = 0.2201 s.
				dTimeStamp  = (iOffsetInDataTimeStampCountFromStart + arrayIndex + 1) * dSampleInterval;
			
				// Each enabled component adds its value to this running sum.
				yValue                   = 0;
				
				// calculate sine values
				for (int i = 0; i < iComponentCountSin; i++)
				{
					sinComponent = waveFormSinComponents[i];
					// Offset plus A·sin(2πf(t − delay)), with the delay converted from ms to s; at
					// 50 Hz a 5 ms delay shifts the wave by a quarter period.
					yValue      += (sinComponent.m_dOffset +
						sinComponent.m_dAmplitude * (Math.Sin(2.0 * Math.PI * sinComponent.m_dFrequency * (dTimeStamp - sinComponent.m_dDelayMs / 1000.0))));
				}
				
				// calculate noise values
				for (int i = 0; i < iComponentCountRandomNoise; i++)
				{
					noiseComponent          = waveFormRandomNoiseComponents[i];
					// Each noise component draws its value with this worker's Random instance.
					yValue                 += noiseComponent.GetRandomNoiseValue(random);
				}
				
				// calculate square values
				for (int i = 0; i < iComponentCountSquare; i++)
				{
					squareComponent = waveFormSquareComponents[i];
					// Position inside one period after the delay. The % operator on doubles keeps
					// the sign of the dividend, so times before the delay give negative positions,
					// which count as the high part.
					double squareLocation = (dTimeStamp - squareComponent.m_dDelayMs / 1000.0) % (1.0 / squareComponent.m_dFrequency);
					// Symmetry is the high fraction of the period: at 10 Hz with symmetry 0.3 the
					// output is high for the first 0.03 s of each 0.1 s period.
					if (squareLocation < squareComponent.m_dSymmetry / squareComponent.m_dFrequency)
					{
						// Math.Abs makes the high level lie above the offset and the low level
						// below it, whatever the sign of the amplitude.
						yValue += squareComponent.m_dOffset + Math.Abs(squareComponent.m_dAmplitude);
					}
					else 
					{
						yValue += squareComponent.m_dOffset - Math.Abs(squareComponent.m_dAmplitude);
					}				
				}
				
				// calculate triangle values
				for (int i = 0; i < iComponentCountTriangle; i++)
				{
					triangleComponent = waveFormTriangleComponents[i];
					// Period in seconds.
					double triangleWholeLength = 1.0 / triangleComponent.m_dFrequency;
					// Position inside the period after the delay, using the same signed % as the
					// square wave.
					double triangleIndividualLocation = (dTimeStamp - triangleComponent.m_dDelayMs / 1000.0) % (triangleWholeLength);
					// Half of the symmetry share of the period; it is the length of the rising
					// parts at the start and at the end of the period.
					double dWidthLeftAndRight = (triangleComponent.m_dSymmetry * triangleWholeLength) / 2.0;
				
					double yStart, yEnd, xStart, xEnd;
					// Three straight segments on a position shifted to -T/2..T/2: rise 0→A up to
					// w, fall A→-A up to T-w, then rise -A→0. With T = 1 and symmetry 0.5, w =
					// 0.25: peak at 0.25, trough at 0.75.
					if (triangleIndividualLocation <= dWidthLeftAndRight)
					{	
						yStart = triangleComponent.m_dAmplitude;
						yEnd = 0.0;
						xStart = -triangleWholeLength / 2.0 + dWidthLeftAndRight;
						xEnd = -triangleWholeLength / 2.0;						
					}
					else if (triangleIndividualLocation <= triangleWholeLength - dWidthLeftAndRight)
					{
						yStart = triangleComponent.m_dAmplitude;
						yEnd = -triangleComponent.m_dAmplitude;
						xStart = -triangleWholeLength / 2.0 + dWidthLeftAndRight;
						xEnd = +triangleWholeLength / 2.0 - dWidthLeftAndRight;						
					}
					else
					{
						yStart = 0.0;
						yEnd = -triangleComponent.m_dAmplitude;
						xStart = +triangleWholeLength / 2.0;
						xEnd = +triangleWholeLength / 2.0 - dWidthLeftAndRight;						
					}
					
					double triangleSegmentAmplitude;
					// Position shifted by half a period so it lines up with the xStart and xEnd
					// values chosen above.
					double pos = triangleIndividualLocation - triangleWholeLength / 2.0;
					// A segment of zero width occurs when symmetry is 0 (first and last segment)
					// or 1 (middle segment); its value is taken as 0 instead of dividing by zero.
					if ((xEnd - xStart) == 0)
					{
						triangleSegmentAmplitude = 0;
					}
					else
					{
						// Straight-line interpolation between (xStart, yStart) and (xEnd, yEnd) at
						// the shifted position.
						triangleSegmentAmplitude = (yEnd - yStart) / (xEnd - xStart) * (pos - xStart) + yStart;
					}
					
					yValue += triangleSegmentAmplitude + triangleComponent.m_dOffset;
				}
								
				// calculate sine sweep values
				for (int i = 0; i < iSineSweepComponentCount; i++)
				{
					freqSweepComponent = waveFormSineSweepComponents[i];

					// Sweep duration converted from ms to seconds.
					double dDuration      = freqSweepComponent.m_dDurationMs / 1000.0;
					// Time folded into the current sweep, so the sweep restarts every duration.
					double dRelativeTime  = dTimeStamp % dDuration;
					double dFreqFrom      = freqSweepComponent.m_dFrequencyFrom;
					double dFreqTo        = freqSweepComponent.m_dFrequencyTo;

					// Phase π(f1−f0)/D·t² + 2πf0·t gives the instantaneous frequency f0 +
					// (f1−f0)·t/D, a linear sweep: 100→200 Hz over 1 s is at 150 Hz at t = 0.5 s.
					yValue                += freqSweepComponent.m_dOffset + freqSweepComponent.m_dAmplitude * 
						(Math.Sin(Math.PI * (dFreqTo - dFreqFrom) / dDuration * dRelativeTime * dRelativeTime +
						2.0 * Math.PI * dFreqFrom * dRelativeTime));
				}
				
				// calculate sine sweep amplitude values
				for (int i = 0; i < iSineSweepAmplitudeComponentCount; i++)
				{
					sineAmplitudeSweepComponent = waveFormSineSweepAmplitudeComponents[i];

					double dDuration      = sineAmplitudeSweepComponent.m_dDurationMs / 1000.0;
					double dRelativeTime  = dTimeStamp % dDuration;
					double dAmplitudeFrom = sineAmplitudeSweepComponent.m_dAmplitudeFrom;
					double dAmplitudeTo   = sineAmplitudeSweepComponent.m_dAmplitudeTo;
					
					// Amplitude moves linearly within each sweep: from 1 to 3 over 2 s gives 1.5
					// at 0.5 s. The sine phase below uses absolute time, not the folded time.
					double dAmplitude     = dAmplitudeFrom + (dAmplitudeTo - dAmplitudeFrom) * dRelativeTime / dDuration;
					yValue                += sineAmplitudeSweepComponent.m_dOffset + dAmplitude * 
						(Math.Sin(2.0 * Math.PI * sineAmplitudeSweepComponent.m_dFrequency * dTimeStamp));

				}

				// apply general multiplier  
				dataArrayToWriteResult[iOffsetInMainDataArrayWhereToWrite + arrayIndex] = yValue * factor; 
			}
			// Setting the handle lets the waiter thread's WaitAll complete once every chunk is
			// done.
			if(state.WaitHandle != null)
			{
				state.WaitHandle.Set();
			}
		}

		/// <summary>
		/// This function is called on the first tick of the output timer.
		/// </summary>
		private void OnDataGeneratorEvent_Tick(object sender, EventArgs e)
		{
			// don't listen this event any more
			System.Windows.Forms.Timer timerOutput = (m_generatingTimerOrThread as System.Windows.Forms.Timer);
			// Acts only while the stored object is a timer, that is, while timer-mode generation
			// is active.
			if(timerOutput != null)
			{
				if(this.m_startedEvent != null)
				{
					// Raised directly, not through InvokeIfRequired, and on the UI thread because
					// the WinForms timer ticks there.
					m_startedEvent(new StartedEventArgs(m_uiSamplingFrequency, 32, m_listSlaves.Count + 1));
				}
				// first event
				OnEventThread_GeneratingData(sender, e);

				// stop watching for the first event
				timerOutput.Tick                        -= this.OnDataGeneratorEvent_Tick;
				// Later ticks go straight to generation; this first tick has already produced its
				// block.
				timerOutput.Tick                        += this.OnEventThread_GeneratingData;
			}

		}

		/// <summary>
		/// This function is called when the output timer ticks.
		/// </summary>
		private void OnEventThread_GeneratingData(object sender, EventArgs e)
		{
			// first make sure generation is wanted
			System.Windows.Forms.Timer outputTimer  = (sender as System.Windows.Forms.Timer);

			// event when generation should stop: try stopping this instance timer
			if(m_bRequestStopGeneratingTimerOrThread == true)
			{
				// The stop path stops, unhooks and disposes the timer, then clears the running
				// state.
				if(outputTimer != null)
				{
					outputTimer.Stop();
					outputTimer.Tick  -= this.OnEventThread_GeneratingData;
					outputTimer.Dispose();
				}

				m_generatingTimerOrThread   = null;

				// raise data stopped event
				if(m_masterGenerator == null)
				{
					if(m_stoppedEvent != null)
					{
						// Stopped is raised only by a master and only after Running already reads
						// false.
						m_stoppedEvent();
					}
				}
				return;
			}

			double[][] waveformArrays;
			double dTimeStamp;
			// case generation should continue normally, see if it's time to generate an event

			m_i64TicksNowTimerMode     = System.DateTime.Now.Ticks;
			// Same strictly-greater interval test as the thread loop, with the interval converted
			// to ticks at start.
			if(m_i64TicksNowTimerMode - m_i64TicksLastOutputtedTimerMode > m_i64OutputIntervalTicksTimerMode)
			{	// time to do actual data generation
				// Sample index reached by the wall clock: 1.2 s elapsed at 1000 Hz gives 1200.
				long iSampleNumber       = (long)(TimeSpan.FromTicks(m_i64TicksNowTimerMode - m_i64StartTicksTimerMode).TotalSeconds * m_uiSamplingFrequency);
				int  iThisSampleCount    = (int)(iSampleNumber - m_i64SamplesOutputtedTimerMode);

				int iWaveformArrayCount  = 1 + m_listSlaves.Count;
				waveformArrays           = new double[iWaveformArrayCount][];
				// First sample of the block stamped one period after the last emitted one.
				dTimeStamp               = (m_i64SamplesOutputtedTimerMode + 1) * m_dSampleIntervalTimerMode;
				int iEntryInClassInstancesArray  = 0;

				// Reset before each call so this generator and every slave compute the same sample
				// range.
				iSampleNumber         = m_i64SamplesOutputtedTimerMode;
				waveformArrays[iEntryInClassInstancesArray++] = this._ComputeNextWaveformSamples(iThisSampleCount, ref iSampleNumber, m_dSampleIntervalTimerMode);
				foreach(SignalGenerator slave in m_listSlaves)
				{
					iSampleNumber    = m_i64SamplesOutputtedTimerMode;
					waveformArrays[iEntryInClassInstancesArray++] = slave._ComputeNextWaveformSamples(iThisSampleCount, ref iSampleNumber, m_dSampleIntervalTimerMode);
				}
				// Advanced by the block length through the counter returned by the last call.
				m_i64SamplesOutputtedTimerMode  = iSampleNumber;

				// raise event
				if(m_dataGeneratedEvent != null)
				{
					// Raised synchronously on the UI thread; a slow handler delays the next tick.
					m_dataGeneratedEvent(new DataGeneratedEventArgs(waveformArrays, dTimeStamp, DataGeneratedStatus.Ok));
				}
				// The next block is measured from this tick's time.
				m_i64TicksLastOutputtedTimerMode  = m_i64TicksNowTimerMode;
			}
		}
		#endregion

		#region --- GUI event handling ---


		#region --- tooltrip buttons ---
		private void OnEvent_SamplingFrequency_Changed(object sender, EventArgs e)
		{
			// Picking an item in the list takes the same parsing path as leaving the box.
			OnLeave_ToolStripComboBoxSampFreq(sender, e);
		}

		private void OnLeave_ToolStripComboBoxSampFreq(object sender, System.EventArgs e)
		{
			string samplingFrequency = toolStripComboBoxSampFreq.Text;
			int sampFreq             = 0;
			try
			{
				// Parsed with the invariant culture; text that is not an integer, such as "12k",
				// is ignored and the previous frequency stays.
				sampFreq = int.Parse(samplingFrequency, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch
			{
				return;
			}
			// The property setter also ignores zero and negative values.
			SamplingFrequency = sampFreq;
		}

		private void OnValidated_ToolStripComboBoxSampFreq(object sender, System.EventArgs e)
		{
			this.OnLeave_ToolStripComboBoxSampFreq(sender, e);
		}

		private void OnKeyPress_ToolStripComboBoxSampFreq(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// The Enter key commits the typed text without leaving the box.
			if(e.KeyChar == '\r')
			{
				this.toolStripComboBoxSampFreq_Leave();
			}
		}

		private void toolStripComboBoxSampFreq_Leave()
		{
			// The arguments are not used by the parsing method, so nulls are enough.
			this.OnLeave_ToolStripComboBoxSampFreq(null, null);
		}

		private void OnLeave_ToolStripComboBoxOutputInterval(object sender, System.EventArgs e)
		{
			string outputIntervalString = this.toolStripComboBoxOutputInterval.Text;
			int    outputInterval       = 0;
			try
			{
				// Integer text only; invalid text leaves the previous interval in place.
				outputInterval =  int.Parse(outputIntervalString, System.Globalization.CultureInfo.InvariantCulture);
			}
			catch
			{
				return;
			}
			// The property clamps the value to 0..5000 ms and writes the clamped text back.
			OutputInterval = outputInterval;
		}

		private void OnValidated_ToolStripComboBoxOutputInterval(object sender, System.EventArgs e)
		{
			this.OnLeave_ToolStripComboBoxOutputInterval(sender, e);
		}

		private void OnKeyPress_ToolStripComboBoxOutputInterval(object sender, KeyPressEventArgs e)
		{
			if(e.KeyChar == '\r')
			{
				// Enter commits the typed interval.
				this.OnLeave_ToolStripComboBoxOutputInterval(null, null);
			}
		}

		private void OnEvent_TableType_Changed(object sender, System.EventArgs e)
		{
			// A control can have only one parent, so a single tab takes its table back from ALL
			// and docks it to fill the page; choosing ALL moves all six tables onto that page,
			// undocked, and lays them out.
			if(tabControlWaveForm.SelectedTab == tabPageSine)
			{
				userControlSineTable.Parent = tabPageSine;
				userControlSineTable.Dock   = DockStyle.Fill;
			}
			else if(tabControlWaveForm.SelectedTab == tabPageSquare)
			{
				userControlSquareTable.Parent = tabPageSquare;
				userControlSquareTable.Dock   = DockStyle.Fill;
			}
			else if(tabControlWaveForm.SelectedTab == tabPageTriangle)
			{
				userControlTriangleTable.Parent = tabPageTriangle;
				userControlTriangleTable.Dock   = DockStyle.Fill;
			}
			else if(tabControlWaveForm.SelectedTab == tabPageNoise)
			{
				userControlNoiseTable.Parent = tabPageNoise;
				userControlNoiseTable.Dock   = DockStyle.Fill;
			}
			else if(tabControlWaveForm.SelectedTab == tabPageSineFreqSweeps)
			{
				userControlFrequencySweepTable.Parent = tabPageSineFreqSweeps;
				userControlFrequencySweepTable.Dock   = DockStyle.Fill;
			}
			else if(tabControlWaveForm.SelectedTab == tabPageSineAmpSweeps)
			{
				userControlAmplitudeSweepTable.Parent = tabPageSineAmpSweeps;
				userControlAmplitudeSweepTable.Dock   = DockStyle.Fill;
			}
			else
			{
				// all

				// reparent to all tab
				userControlSineTable.Parent                = tabPageAll;
				// Undocked so that ArrangeWaveFormUserControlsToPanel can place each table by
				// position and size.
				userControlSineTable.Dock                  = DockStyle.None;

				userControlSquareTable.Parent              = tabPageAll;
				userControlSquareTable.Dock                = DockStyle.None;

				userControlTriangleTable.Parent            = tabPageAll;
				userControlTriangleTable.Dock              = DockStyle.None;
				
				userControlNoiseTable.Parent               = tabPageAll;
				userControlNoiseTable.Dock                 = DockStyle.None;

				userControlFrequencySweepTable.Parent      = tabPageAll;
				userControlFrequencySweepTable.Dock        = DockStyle.None;

				userControlAmplitudeSweepTable.Parent      = tabPageAll;
				userControlAmplitudeSweepTable.Dock        = DockStyle.None;

				// make all visible
				ArrangeWaveFormUserControlsToPanel();
			}
		}

		private void OnEvent_TableControl_Resized(object sender, EventArgs e)
		{
			// The layout routine acts only while the ALL tab is selected.
			ArrangeWaveFormUserControlsToPanel();
		}

		/// <summary>
		/// Rebuilds the lists from the tables first so the first block uses the current table
		/// contents, then calls Start, which throws when unlicensed.
		/// </summary>
		private void OnEvent_Button_Start_Click(object sender, EventArgs e)
		{
			// first update component tables, if they have been changed from the last change made by pressing this button
			// speed calculation requires all component changes to be known

			// update wave form components to match gui options
			CreateWaveformCompsFromUI();

			// now make computations & start animation
			this.Start();
		}

		private void OnEvent_Button_Stop(object sender, EventArgs e)
		{
			// Unlike StopRequest this also clears the slaves' running markers before raising the
			// stop flag.
			StopGeneration();
		}

		/// <summary>
		/// Toolbar state setters; MasterGenerator toggles Start and Stop through them.
		/// </summary>
		private void SetUIenabledStart(bool hasToBeEnabled)
		{
			toolStripButtonStart.Enabled = hasToBeEnabled;
		}

		private void SetUIstartButtonText(string newText)
		{
			toolStripButtonStart.Text = newText;
		}
		
		private void SetUIenabledStop(bool hasToBeEnabled)
		{
			toolStripButtonStop.Enabled = hasToBeEnabled;
		}

		private void SetUIstopButtonText(string newText)
		{
			toolStripButtonStop.Text = newText;
		}

		private void SetUIenabledSamplingRate(bool hasToBeEnabled)
		{
			toolStripComboBoxSampFreq.Enabled = hasToBeEnabled;
		}

		private void SetUIenabledOutputInterval(bool hasToBeEnabled)
		{
			toolStripComboBoxOutputInterval.Enabled = hasToBeEnabled;
		}
		
		private void SetUIoutputIntervalText(string newText)
		{
			toolStripComboBoxOutputInterval.Text = newText;
		}

		#endregion


		#region --- UI interact with factor combo box ---

		private void OnEvent_Factor_Changed(object sender, EventArgs e)
		{
			OnLeave_FactorComboBox(sender, e);
		}

		private void OnLeave_FactorComboBox(object sender, EventArgs e)
		{
			string factorText  = toolStripComboBoxFactor.Text;
			// Commas become dots, so "0,001" parses as 0.001 under the invariant culture.
			factorText = factorText.Replace(',', '.');
			double dFactor     = 0;
			try
			{
				dFactor = double.Parse(factorText, CultureInfo.InvariantCulture);
			}
			catch
			{
				return;
			}
			// Goes through the property so the combo selection follows whenever the value matches
			// a preset.
			Factor = dFactor;
		}

		private void OnValidated_FactorComboBox(object sender, EventArgs e)
		{
			this.OnLeave_FactorComboBox(sender, e);
		}

		private void OnKeyPress_FactorComboBox(object sender, KeyPressEventArgs e)
		{
			if(e.KeyChar == '\r')
			{
				OnLeave_FactorComboBox(null, null);
			}
		}

		private void OnEvent_ToolStripComboBoxInterval(object sender, System.EventArgs e)
		{
			OnLeave_ToolStripComboBoxOutputInterval(sender, e);
		}

		#endregion


		#region --- update gui ---

		private void ArrangeWaveFormUserControlsToPanel()
		{
			if(tabControlWaveForm.SelectedTab == tabPageAll)
			{
				// because multiple component UIs are shown arrange them into nice lines

				int componentTop = 0;
		
				// A sixth of the page height for each of five tables, and the sine table takes the
				// rest: height 169 gives 28 each and 169 - 140 = 29 for sine.
				int height               = tabPageAll.ClientSize.Height / 6;

				int width                = tabPageAll.ClientSize.Width;
				userControlSineTable.Location                    = new Point(0, componentTop);
				// The sine table absorbs the rounding remainder so the six tables fill the page
				// exactly.
				userControlSineTable.Size                        = new Size(width, tabPageAll.ClientSize.Height - 5 * height);
				componentTop                                    += (tabPageAll.ClientSize.Height - 5 * height);

				userControlSquareTable.Location                  = new Point(0, componentTop);
				userControlSquareTable.Size                      = new Size(width, height);
				componentTop                                    += height;

				userControlTriangleTable.Location                = new Point(0, componentTop);
				userControlTriangleTable.Size                    = new Size(width, height);
				componentTop                                    += height;

				userControlNoiseTable.Location                   = new Point(0, componentTop);
				userControlNoiseTable.Size                       = new Size(width, height);
				componentTop                                    += height;

				userControlFrequencySweepTable.Location          = new Point(0, componentTop);
				userControlFrequencySweepTable.Size              = new Size(width, height);
				componentTop                                    += height;

				userControlAmplitudeSweepTable.Location          = new Point(0, componentTop);
				userControlAmplitudeSweepTable.Size              = new Size(width, height);
				componentTop									+= height;
			}
		}

		#endregion


		#region --- update gui from components ---
		/// <summary>
		/// Updates the component tables of the UI from the waveform component lists.
		/// </summary>
		public void UpdateUIFromWaveFormComponents()
		{
			bool bLockUsed = false;
			try
			{
				// Locked so CreateWaveformCompsFromUI cannot clear the lists while they are loaded
				// into the tables.
				System.Threading.Monitor.Enter(syncRoot, ref bLockUsed);
				// used to stop changing of wave form components when UI components change
				m_bUpdatingUIFromWaveFormComponents = true;

				// sine
				userControlSineTable.LoadSineComponents(m_listWaveFormSineComponents);

				// square
				userControlSquareTable.LoadSquareComponents(m_listWaveFormSquareComponents);

				// triangle
				userControlTriangleTable.SetTriangles(m_listWaveFormTriangleComponents);

				// noise
				userControlNoiseTable.LoadComponents(m_listWaveFormRandomNoiseComponents);

				// freq sweep
				userControlFrequencySweepTable.SetComponents(m_listFrequencySweepSineComponents);

				// amplitude sweep
				userControlAmplitudeSweepTable.SetComponents(m_listAmplitudeSweepSineComponents);

				// Cleared before the lock is released, so list rebuilds can resume after the
				// reload.
				m_bUpdatingUIFromWaveFormComponents = false;
			}
			finally
			{
				if(bLockUsed == true)
				{
					System.Threading.Monitor.Exit(syncRoot);
				}
			}
		}


		/// <summary>
		/// Rebuilds the lists from the tables unless a reload into the tables is in progress.
		/// </summary>
		private void OnEvent_Timer_GuiUpdater_Tick(object sender, EventArgs e)
		{
			if(this.m_bUpdatingUIFromWaveFormComponents == false)
			{
				CreateWaveformCompsFromUI();
			}
		}

		/// <summary>
		/// Rebuilds the waveform component lists from the component tables of the UI.
		/// </summary>
		public void CreateWaveformCompsFromUI()
		{
			bool bLockUsed = false;
			try
			{
				// Locked so a generation snapshot never sees a list that is half cleared or half
				// refilled.
				System.Threading.Monitor.Enter(syncRoot, ref bLockUsed);

				// sine components
				List<SineComponent> listSineComps     = this.m_listWaveFormSineComponents;
				// Cleared in place, so anyone holding the list reference, including through
				// WaveFormSines, sees the new contents.
				listSineComps.Clear();
				foreach(SineComponent tableComp in userControlSineTable.SineComponents)
				{
					// clone: never can know which thread wants to change values
					listSineComps.Add(new SineComponent(tableComp));
				}

				// square components
				List<SquareComponent> listSquareComps  = m_listWaveFormSquareComponents;
				listSquareComps.Clear();
				foreach(SquareComponent tableComp in userControlSquareTable.SquareComponents)
				{
					// clone: never can know which thread wants to change values
					listSquareComps.Add(new SquareComponent(tableComp));
				}

				// triangle components
				List<TriangleComponent> listTriangleComps  = m_listWaveFormTriangleComponents;
				listTriangleComps.Clear();
				foreach(TriangleComponent tableComp in userControlTriangleTable.Triangles)
				{
					// clone: never can know which thread wants to change values
					listTriangleComps.Add(new TriangleComponent(tableComp));
				}

				// noise components
				List<RandomNoiseComponent> listNoises = m_listWaveFormRandomNoiseComponents;
				listNoises.Clear();
				foreach(RandomNoiseComponent tableComp in userControlNoiseTable.NoiseComponents)
				{
					// clone: never can know which thread wants to change values
					listNoises.Add(new RandomNoiseComponent(tableComp));
				}

				// frequency slide sine components
				List<FrequencySineSweepComponent> listFrequencySweepComponents  = m_listFrequencySweepSineComponents;
				listFrequencySweepComponents.Clear();
				foreach(FrequencySineSweepComponent tableComp in userControlFrequencySweepTable.Components)
				{
					// clone: never can know which thread wants to change values
					listFrequencySweepComponents.Add(new FrequencySineSweepComponent(tableComp));
				}

				// amplitude sweep sine components
				List<AmplitudeSineSweepComponent> listAmplitudeSweepSineComponents  = m_listAmplitudeSweepSineComponents;
				listAmplitudeSweepSineComponents.Clear();
				foreach(AmplitudeSineSweepComponent tableComp in userControlAmplitudeSweepTable.Components)
				{
					// clone: never can know which thread wants to change values
					listAmplitudeSweepSineComponents.Add(new AmplitudeSineSweepComponent(tableComp));
				}
			}
			finally
			{
				if(bLockUsed)
				{
					System.Threading.Monitor.Exit(syncRoot);
				}
			}
		}
		#endregion

		#region --- other events ---
		/// <summary>
		/// Runs every second on the UI thread and reads the lists without the lock. It reloads the
		/// tables when a list count changed or a component reports a change.
		/// </summary>
		private void OnTickEvent_Timer_GuiUpdater(object sender, EventArgs e)
		{
			int iComponentCount;
			bool bUpdateUI = false;

			// If number of components has changed update UI. This is required when adding components from external sources,
			// such as a script.
			// frequency sweep sine
			List<FrequencySineSweepComponent> listFreqSweeps  = m_listFrequencySweepSineComponents;
			// A different count means components were added or removed outside the tables, so the
			// tables need reloading.
			iComponentCount                                   = listFreqSweeps.Count;
			if(iComponentCount != this.m_iFrequencySineSweepCount)
			{
				this.m_iFrequencySineSweepCount               = iComponentCount;
				bUpdateUI                                     = true;
			}

			// check freq sweep component modifications: does this component wish UI update?
			for(int i = 0; i < iComponentCount; i++)
			{
				// Every component is asked on every tick, even after a change has been found,
				// because there is no early exit from the loop.
				if(listFreqSweeps[i].TakeModifiedFlag())
				{
					bUpdateUI                                     = true;
				}
			}

			// amplitude sweep sine
			List<AmplitudeSineSweepComponent> listSweepAmplitudes = m_listAmplitudeSweepSineComponents;
			iComponentCount                                       = listSweepAmplitudes.Count;
			if(iComponentCount != this.m_iAmplitudeSineSweepCount)
			{
				this.m_iAmplitudeSineSweepCount                   = iComponentCount;
				bUpdateUI                                         = true;
			}

			// check amplitude sweep component modifications: does this component wish UI update?
			for(int i = 0; i < iComponentCount; i++)
			{
				// Amplitude sweeps are asked through ConsumeModifiedFlag, noise the same way;
				// sine, square and triangle use IsModified.
				if(listSweepAmplitudes[i].ConsumeModifiedFlag())
				{
					bUpdateUI                                     = true;
				}
			}

			// noise
			List<RandomNoiseComponent> listNoises                 = m_listWaveFormRandomNoiseComponents;
			iComponentCount                                       = listNoises.Count;
			if(iComponentCount != this.m_iNoiseCount)
			{
				this.m_iNoiseCount                                = iComponentCount;
				bUpdateUI                                         = true;
			}

			// check noise component modifications: does this component wish UI update?
			for(int i = 0; i < iComponentCount; i++)
			{
				if(listNoises[i].ConsumeModifiedFlag())
				{
					bUpdateUI = true;
				}
			}
			
			// sine
			List<SineComponent> listSineComps = m_listWaveFormSineComponents;
			iComponentCount                   = listSineComps.Count;
			if(iComponentCount != this.m_iSineCount)
			{
				this.m_iSineCount             = iComponentCount;
				bUpdateUI                     = true;
			}

			// check sine component modifications: does this component wish UI update?
			for(int i = 0; i < iComponentCount; i++)
			{
				// Same per-component check as for the other kinds.
				if(listSineComps[i].IsModified())
				{
					bUpdateUI = true;
				}
			}

			// square
			List<SquareComponent> listSquareComps = m_listWaveFormSquareComponents;
			iComponentCount                       = listSquareComps.Count;
			if(iComponentCount != this.m_iSquareCount)
			{
				this.m_iSquareCount               = iComponentCount;
				bUpdateUI                         = true;
			}

			// check square component modifications: does this component wish UI update?
			for(int i = 0; i < iComponentCount; i++)
			{
				if(listSquareComps[i].IsModified())
				{
					bUpdateUI = true;
				}
			}

			// triangle
			List<TriangleComponent> listTriangleComps = m_listWaveFormTriangleComponents;
			iComponentCount                           = listTriangleComps.Count;
			if(iComponentCount != this.m_iTriangleCount)
			{
				this.m_iTriangleCount                 = iComponentCount;
				bUpdateUI                             = true;
			}

			// check triangle component modifications: does this component wish UI update?
			for(int i = 0; i < iComponentCount; i++)
			{
				if(listTriangleComps[i].IsModified())
				{
					bUpdateUI = true;
				}
			}

			// A single reload covers all kinds, whichever one triggered it.
			if(bUpdateUI == true)
			{
				this.UpdateUIFromWaveFormComponents();
			}
		}
		#endregion
		#endregion

		/// <summary>
		/// Generate block of samples.
		/// </summary>
		/// <param name="sampleCount">Sample count to generate.</param>
		/// <returns>Array of sample arrays, first for this generator and then one per slave.</returns>
		public double[][] GenerateBlock(int sampleCount)
		{
			// Builds one synchronous block starting at sample index 0 on every call, so
			// deterministic kinds repeat the same values. It uses the current frequency and checks
			// neither the license nor the running state: 1000 samples at 10000 Hz cover 0.0001 to
			// 0.1 s.
			int iWaveformArrayCount  = 1 + m_listSlaves.Count;
			double[][] waveformArrays  = new double[iWaveformArrayCount][];
			int iEntryInClassInstancesArray  = 0;
			double dSampleInterval           = 1.0 / m_uiSamplingFrequency;
			long iCumulativeSampleNumber     = 0;

			waveformArrays[iEntryInClassInstancesArray++] = this._ComputeNextWaveformSamples(sampleCount, ref iCumulativeSampleNumber, dSampleInterval);
			foreach(SignalGenerator slave in m_listSlaves)
			{
				// Each slave also starts at index 0, so all returned arrays share the same time
				// stamps.
				iCumulativeSampleNumber    = 0;
				waveformArrays[iEntryInClassInstancesArray++] = slave._ComputeNextWaveformSamples(sampleCount, ref iCumulativeSampleNumber, dSampleInterval);
			}

			return waveformArrays;
		}

		/// <summary>
		/// Callback shape that takes a block of arrays by reference together with the first
		/// sample's time stamp.
		/// </summary>
		private delegate void SampleBlockCallback(ref double[][] samples, double firstSampleTimeStamp);
	}
}
