/*
 * Wraps a signal-generation engine in a WPF element. Each setting is a dependency property, and
 * its change callback writes the new value into the engine; IsGeneratorEnabled drives the engine's
 * Start and Stop. The six waveform kinds are held in observable collections on the UI side, while
 * the engine works on its own copies. Collection handlers add or remove those copies under the
 * engine's lockObject, and editing an item rebuilds that waveform's whole engine list. Licence
 * validation runs when LicenseKey is coerced and sets the flag that gates every IsGeneratorEnabled
 * assignment. Engine events are relayed through this element's events, which consumers subscribe
 * to directly or through Connect and Disconnect.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Licensing;
using Arction.WPF.SignalTools.Internal;

namespace Arction.WPF.SignalTools
{
    /// <summary>
    /// Wraps a SignalGeneratorEngine and exposes its settings as dependency properties so they can be bound
    /// in XAML. Each property callback below pushes the new value into the engine. The waveform
    /// collections are mirrored into engine-side lists, and incremental changes to those lists are
    /// made under the engine's lockObject.
    /// </summary>
    public sealed class SignalGenerator : FrameworkElement, IDataSource
    {
        #region Fields and Dependency Properties
        /// <summary>
        /// Maps each target passed to Connect to its three handlers, stored in the fixed order
        /// data, started, stopped. Disconnect reads them back by index 0, 1 and 2, so that order
        /// must stay the same in both methods.
        /// </summary>
        private Dictionary<object, List<Delegate>> m_dataSourceMap;
        /// <summary>
        /// The engine that does the generation. Every property callback writes into it, the
        /// constructor relays its events, and the incremental collection handlers edit its
        /// component lists while holding its lockObject.
        /// </summary>
        private SignalGeneratorEngine m_signalGenerator;

        /// <summary>
        /// The six collection properties are registered without a default value, so each one reads
        /// null until the instance constructor assigns a fresh collection.
        /// </summary>
        public static readonly DependencyProperty WaveformSinesProperty;
        public static readonly DependencyProperty WaveformSquaresProperty;
        public static readonly DependencyProperty WaveformTrianglesProperty;
        public static readonly DependencyProperty WaveformRandomNoisesProperty;
        public static readonly DependencyProperty WaveformFrequencySweepSinesProperty;
        public static readonly DependencyProperty WaveformAmplitudeSweepSinesProperty;
        public static readonly DependencyProperty FactorProperty;
        /// <summary>
        /// Registered as a nullable bool, while the CLR wrapper reads and writes plain bool. Every
        /// assignment passes through IsGeneratorEnabledCoerce before the changed callback starts or
        /// stops the engine.
        /// </summary>
        public static readonly DependencyProperty IsGeneratorEnabledProperty;
        public static readonly DependencyProperty SamplingFrequencyProperty;
        public static readonly DependencyProperty MultiCoreProcessingProperty;
        public static readonly DependencyProperty GeneratorNameProperty;
        public static readonly DependencyProperty OutputIntervalProperty;
        public static readonly DependencyProperty MasterGeneratorProperty;
        public static readonly DependencyProperty ThreadTypeProperty;
        public static readonly DependencyProperty ThreadInvokingProperty;
        /// <summary>
        /// Has a coerce callback but no changed callback. Validation happens during coercion, and
        /// the stored value is whatever LicenseKeyCoerce returns.
        /// </summary>
        public static readonly DependencyProperty LicenseKeyProperty;

        /// <summary>
        /// Raised for each block of data the engine reports. It runs either on the thread that
        /// raised the engine event or through the Dispatcher when ThreadInvoking is true.
        /// </summary>
        public event DataGeneratedEventHandler DataGenerated;
        public event StartedEventHandler Started;
        public event StoppedEventHandler Stopped;

        /// <summary>
        /// Registers all sixteen dependency properties with their defaults and callbacks, taking
        /// their names from ResourceStrings.B instead of string literals. WPF does not run changed
        /// callbacks for default values, so the engine keeps its own initial settings until a
        /// property is actually assigned.
        /// </summary>
        static SignalGenerator()
        {
            WaveformFrequencySweepSinesProperty = DependencyProperty.Register(ResourceStrings.B(3591), typeof(ObservableCollection<FrequencySineSweepComponent>), typeof(SignalGenerator),
                new PropertyMetadata(new PropertyChangedCallback(WaveformFrequencySweepSinesChanged)));
            WaveformAmplitudeSweepSinesProperty = DependencyProperty.Register(ResourceStrings.B(3646), typeof(ObservableCollection<AmplitudeSineSweepComponent>), typeof(SignalGenerator),
                new PropertyMetadata(new PropertyChangedCallback(WaveformAmplitudeSweepSinesChanged)));
            WaveformSinesProperty = DependencyProperty.Register(ResourceStrings.B(3701), typeof(ObservableCollection<SineComponent>), typeof(SignalGenerator),
                new PropertyMetadata(new PropertyChangedCallback(WaveformSinesChanged)));
            WaveformSquaresProperty = DependencyProperty.Register(ResourceStrings.B(3728), typeof(ObservableCollection<SquareComponent>), typeof(SignalGenerator),
                new PropertyMetadata(new PropertyChangedCallback(WaveformSquaresChanged)));
            WaveformTrianglesProperty = DependencyProperty.Register(ResourceStrings.B(3759), typeof(ObservableCollection<TriangleComponent>), typeof(SignalGenerator),
                new PropertyMetadata(new PropertyChangedCallback(WaveformTrianglesChanged)));
            WaveformRandomNoisesProperty = DependencyProperty.Register(ResourceStrings.B(3794), typeof(ObservableCollection<RandomNoiseComponent>), typeof(SignalGenerator),
                new PropertyMetadata(new PropertyChangedCallback(WaveformRandomNoisesChanged)));
            FactorProperty = DependencyProperty.Register(ResourceStrings.B(454), typeof(double), typeof(SignalGenerator),
                new PropertyMetadata(1d, new PropertyChangedCallback(FactorChanged)));
            // The default is a boxed false rather than a null bool?, so IsGeneratorEnabled starts
            // disabled and the bool cast in the getter succeeds.
            IsGeneratorEnabledProperty = DependencyProperty.Register(ResourceStrings.B(3835), typeof(bool?), typeof(SignalGenerator),
                new PropertyMetadata(false, new PropertyChangedCallback(IsGeneratorEnabledChanged), new CoerceValueCallback(IsGeneratorEnabledCoerce)));
            SamplingFrequencyProperty = DependencyProperty.Register(ResourceStrings.B(3872), typeof(int), typeof(SignalGenerator),
                new PropertyMetadata(10000, new PropertyChangedCallback(SamplingFrequencyChanged)));
            MultiCoreProcessingProperty = DependencyProperty.Register(ResourceStrings.B(3907), typeof(bool), typeof(SignalGenerator),
                new PropertyMetadata(true, new PropertyChangedCallback(MultiCoreProcessingChanged)));
            GeneratorNameProperty = DependencyProperty.Register(ResourceStrings.B(3946), typeof(string), typeof(SignalGenerator),
                new PropertyMetadata(string.Empty, new PropertyChangedCallback(GeneratorNameChanged)));
            OutputIntervalProperty = DependencyProperty.Register(ResourceStrings.B(425), typeof(int), typeof(SignalGenerator),
                new PropertyMetadata(40, new PropertyChangedCallback(OutputIntervalChanged)));
            // The property type is SignalGenerator itself, so linking generators is done by
            // pointing one element at another; MasterGeneratorChanged then regroups their engines.
            MasterGeneratorProperty = DependencyProperty.Register(ResourceStrings.B(3973), typeof(SignalGenerator), typeof(SignalGenerator),
                new PropertyMetadata(null, new PropertyChangedCallback(MasterGeneratorChanged)));
            ThreadTypeProperty = DependencyProperty.Register(ResourceStrings.B(404), typeof(ThreadType), typeof(SignalGenerator),
                new PropertyMetadata(ThreadType.Thread, new PropertyChangedCallback(ThreadTypeChanged)));
            ThreadInvokingProperty = DependencyProperty.Register(ResourceStrings.B(375), typeof(bool), typeof(SignalGenerator),
                new PropertyMetadata(false, new PropertyChangedCallback(ThreadInvokingChanged)));
            // The changed callback is null; all the work happens in LicenseKeyCoerce, which the
            // constructor's assignment of LicenseKey triggers.
            LicenseKeyProperty = DependencyProperty.Register(ResourceStrings.B(537), typeof(string), typeof(SignalGenerator),
                new PropertyMetadata(string.Empty, null, new CoerceValueCallback(LicenseKeyCoerce)));
        }
        #endregion

        [Category("SignalGenerator")]
        [Description("License key string.")]
        public string LicenseKey
        {
            set { SetValue(LicenseKeyProperty, value); }
            get { return GetValue(LicenseKeyProperty) as string; }
        }

        [Category("SignalGenerator")]
        [Description("Generates data either by using a thread or a main UI thread synchronized timer.")]
        public ThreadType ThreadType
        {
            // Stored in the engine's threadType by ThreadTypeChanged; the default is
            // ThreadType.Thread.
            set { SetValue(ThreadTypeProperty, value); }
            get { return (ThreadType)GetValue(ThreadTypeProperty); }
        }

        [Category("SignalGenerator")]
        [Description("Sine waveform component collection.")]
        public ObservableCollection<SineComponent> WaveformSines
        {
            // Assigning a different collection runs WaveformSinesChanged, which copies its current
            // items into a new engine list.
            set { SetValue(WaveformSinesProperty, value); }
            get { return GetValue(WaveformSinesProperty) as ObservableCollection<SineComponent>; }
        }

        [Category("SignalGenerator")]
        [Description("Square waveform component collection.")]
        public ObservableCollection<SquareComponent> WaveformSquares
        {
            set { SetValue(WaveformSquaresProperty, value); }
            get { return GetValue(WaveformSquaresProperty) as ObservableCollection<SquareComponent>; }
        }

        [Category("SignalGenerator")]
        [Description("Triangle waveform component collection.")]
        public ObservableCollection<TriangleComponent> WaveformTriangles
        {
            set { SetValue(WaveformTrianglesProperty, value); }
            get { return GetValue(WaveformTrianglesProperty) as ObservableCollection<TriangleComponent>; }
        }

        [Category("SignalGenerator")]
        [Description("Random noise waveform component collection.")]
        public ObservableCollection<RandomNoiseComponent> WaveformRandomNoises
        {
            set { SetValue(WaveformRandomNoisesProperty, value); }
            get { return GetValue(WaveformRandomNoisesProperty) as ObservableCollection<RandomNoiseComponent>; }
        }

        [Category("SignalGenerator")]
        [Description("Sine sweep amplitude component collection.")]
        public ObservableCollection<AmplitudeSineSweepComponent> WaveformAmplitudeSweepSines
        {
            set { SetValue(WaveformAmplitudeSweepSinesProperty, value); }
            get { return GetValue(WaveformAmplitudeSweepSinesProperty) as ObservableCollection<AmplitudeSineSweepComponent>; }
        }

        [Category("SignalGenerator")]
        [Description("Sine sweep amplitude component collection.")]
        public ObservableCollection<FrequencySineSweepComponent> WaveformFrequencySweepSines
        {
            set { SetValue(WaveformFrequencySweepSinesProperty, value); }
            get { return GetValue(WaveformFrequencySweepSinesProperty) as ObservableCollection<FrequencySineSweepComponent>; }
        }

        [Category("SignalGenerator")]
        [Description("General factor for output signal.")]
        public double Factor
        {
            // Forwarded to the engine's amplitudeFactor by FactorChanged; the default is 1.0.
            set { SetValue(FactorProperty, value); }
            get { return (double)GetValue(FactorProperty); }
        }

        [Category("SignalGenerator")]
        [Description("State of this generator (enabled or not).")]
        public bool IsGeneratorEnabled
        {
            // True starts the engine and false stops it, through IsGeneratorEnabledChanged.
            // Assigning the value the property already holds raises no change, so a running engine
            // is not restarted.
            set { SetValue(IsGeneratorEnabledProperty, value); }
            get { return (bool)GetValue(IsGeneratorEnabledProperty); }
        }

        [Category("SignalGenerator")]
        [Description("Sampling frequency.")]
        public int SamplingFrequency
        {
            // SamplingFrequencyChanged converts the int into the engine's unsigned samplingRateHz;
            // the default is 10000.
            set { SetValue(SamplingFrequencyProperty, value); }
            get { return (int)GetValue(SamplingFrequencyProperty); }
        }

        [Category("SignalGenerator")]
        [Description("Output interval in milliseconds.")]
        public int OutputInterval
        {
            // OutputIntervalChanged converts the int into the engine's unsigned updateIntervalMs;
            // the default is 40.
            set { SetValue(OutputIntervalProperty, value); }
            get { return (int)GetValue(OutputIntervalProperty); }
        }

        [Category("SignalGenerator")]
        [Description("Name of this generator.")]
        public string GeneratorName
        {
            // Forwarded unchanged to the engine's name field.
            set { SetValue(GeneratorNameProperty, value); }
            get { return (string)GetValue(GeneratorNameProperty); }
        }

        [Category("SignalGenerator")]
        [Description("Multi-core processing.")]
        public bool MultiCoreProcessing
        {
            // Forwarded to the engine's multithreading flag; the default is true.
            set { SetValue(MultiCoreProcessingProperty, value); }
            get { return (bool)GetValue(MultiCoreProcessingProperty); }
        }

        [Category("SignalGenerator")]
        [Description("The master generator whose slave this generator is.")]
        public SignalGenerator MasterGenerator
        {
            // Assigning another generator makes this generator's engine a member of that
            // generator's engine group; see MasterGeneratorChanged for how the old group is left.
            set { SetValue(MasterGeneratorProperty, value); }
            get { return (SignalGenerator)GetValue(MasterGeneratorProperty); }
        }

        [Category("SignalGenerator")]
        [Description("Set this property to true if you want SignalGenerator instance to "
        + "automatically synchronize GUI changes when new samples aregenerated (ThreadType is Thread). By setting it to false you need to do synchronization yourself. Note! If ThreadType is Timer value of this property has no effect.")]
        public bool ThreadInvoking
        {
            // Stored in the engine's optionFlag. m_signalGenerator_DataGenerated reads that flag
            // on every data event to decide whether to go through the Dispatcher.
            set { SetValue(ThreadInvokingProperty, value); }
            get { return (bool)GetValue(ThreadInvokingProperty); }
        }

        /// <summary>
        /// Delegates to the licence-key constructor with an empty key, so licence validation still
        /// runs once during construction.
        /// </summary>
        public SignalGenerator()
            : this("")
        {
           
        }

        /// <summary>
        /// Order matters. The engine is created first because LicenseKeyCoerce skips validation
        /// while m_signalGenerator is null, and every collection callback dereferences it.
        /// </summary>
        public SignalGenerator(string licenseKey)
        {
            m_dataSourceMap = new Dictionary<object, List<Delegate>>();

            m_signalGenerator = new SignalGeneratorEngine();
            // These three relays connect the engine to this element's public events; the finalizer
            // removes exactly these subscriptions.
            m_signalGenerator.DataGenerated += m_signalGenerator_DataGenerated;
            m_signalGenerator.Started += m_signalGenerator_Started;
            m_signalGenerator.Stopped += m_signalGenerator_Stopped;

            // Runs LicenseKeyCoerce, which sets the engine's canStart flag. If no licence is
            // returned, every later Start or StopRequest throws from IsGeneratorEnabledCoerce.
            LicenseKey = licenseKey;
            // Each collection is assigned before its CollectionChanged handler is attached. The
            // assignment runs the matching static callback, which gives the engine a fresh, empty
            // list, and the handler then keeps that list in step with later edits.
            WaveformRandomNoises = new ObservableCollection<RandomNoiseComponent>();
            WaveformRandomNoises.CollectionChanged += WaveFormRandomNoises_CollectionChanged;

            WaveformSines = new ObservableCollection<SineComponent>();
            WaveformSines.CollectionChanged += WaveformSines_CollectionChanged;

            WaveformSquares = new ObservableCollection<SquareComponent>();
            WaveformSquares.CollectionChanged += WaveformSquares_CollectionChanged;

            WaveformTriangles = new ObservableCollection<TriangleComponent>();
            WaveformTriangles.CollectionChanged += WaveformTriangles_CollectionChanged;

            WaveformAmplitudeSweepSines = new ObservableCollection<AmplitudeSineSweepComponent>();
            WaveformAmplitudeSweepSines.CollectionChanged += WaveformAmplitudeSweepSines_CollectionChanged;

            WaveformFrequencySweepSines = new ObservableCollection<FrequencySineSweepComponent>();
            WaveformFrequencySweepSines.CollectionChanged += WaveformFrequencySweepSines_CollectionChanged;
        }

        #region Event Attachment and Detachment
        /// <summary>
        /// Runs on the finalizer thread. It empties the target map, detaches the three relays from
        /// the engine, drops the engine reference and clears this element's own event subscribers.
        /// </summary>
        ~SignalGenerator()
        {
            if (m_dataSourceMap != null)
            {
                m_dataSourceMap.Clear();
                m_dataSourceMap = null;
            }
            if (m_signalGenerator != null)
            {
                m_signalGenerator.DataGenerated -= m_signalGenerator_DataGenerated;
                m_signalGenerator.Started -= m_signalGenerator_Started;
                m_signalGenerator.Stopped -= m_signalGenerator_Stopped;
                m_signalGenerator = null;
            }

            if (DataGenerated != null)
                DataGenerated = null;
            if (Started != null)
                Started = null;
            if (Stopped != null)
                Stopped = null;
        }

        /// <summary>
        /// Returns false without registering anything when all three handlers are null. Otherwise
        /// any of them may be null, because adding a null delegate to an event does nothing.
        /// Dictionary.Add throws for a null target or one that is already connected, so a target
        /// must be disconnected before it connects again.
        /// </summary>
        public bool Connect(object target, DataGeneratedEventHandler dataGenerated,
            StartedEventHandler started, StoppedEventHandler stopped)
        {
            if (dataGenerated == null && started == null && stopped == null)
                return false;
            // The list order fixes the indexes that Disconnect relies on: data handler at 0,
            // started at 1, stopped at 2.
            m_dataSourceMap.Add(target, new List<Delegate> {
                dataGenerated,
                started,
                stopped });
            // The handlers join the public events, so they run alongside handlers attached
            // directly to DataGenerated, Started and Stopped.
            DataGenerated += dataGenerated;
            Started += started;
            Stopped += stopped;
            return true;
        }

        /// <summary>
        /// Returns false for a target that was never connected or was already disconnected. For a
        /// known target the map entry is removed first, then the stored handlers are unsubscribed.
        /// </summary>
        public bool Disconnect(object target)
        {
            if (m_dataSourceMap.ContainsKey(target))
            {
                List<Delegate> handlers = m_dataSourceMap[target];
                m_dataSourceMap.Remove(target);

                // Disconnect handlers
                DataGenerated -= handlers[0] as DataGeneratedEventHandler;
                // A handler that was null at Connect casts to null here, and removing null from an
                // event leaves it unchanged.
                Started -= handlers[1] as StartedEventHandler;
                Stopped -= handlers[2] as StoppedEventHandler;
                return true;
            }
            return false;
        }

        /// <summary>
        /// With ThreadInvoking true, Dispatcher.Invoke runs the handlers synchronously on this
        /// element's dispatcher thread and blocks the engine's calling thread until they return.
        /// Otherwise the handlers run on whatever thread raised the engine event.
        /// </summary>
        private void m_signalGenerator_DataGenerated(DataGeneratedEventArgs e)
        {
            // When nobody is subscribed, the relay is skipped entirely, including any Dispatcher
            // round trip.
            if (DataGenerated != null)
            {
                if (m_signalGenerator.optionFlag == true)
                    Dispatcher.Invoke(DataGenerated, new object[] { e });
                else 
                    DataGenerated(e);
            }
        }

        /// <summary>
        /// Started and Stopped are raised directly on the engine's calling thread even when
        /// ThreadInvoking is true; only DataGenerated is marshalled.
        /// </summary>
        private void m_signalGenerator_Started(StartedEventArgs e)
        {
            if (Started != null)
                Started(e);
        }

        private void m_signalGenerator_Stopped()
        {
            if (Stopped != null)
                Stopped();
        }

        #endregion

        /// <summary>
        /// Starts by setting IsGeneratorEnabled, so the engine starts from the property callback.
        /// If the property is already true, no change is raised and nothing happens. If licence
        /// validation failed, the coercion throws LicenseNotValidException.
        /// </summary>
        public void Start()
        {
            IsGeneratorEnabled = true;
        }

        /// <summary>
        /// Clears IsGeneratorEnabled, and the callback calls the engine's Stop. This assignment is
        /// coerced too, so it throws the same exception as Start when canStart is false.
        /// </summary>
        public void StopRequest()
        {
            IsGeneratorEnabled = false;
        }

        /// <summary>
        /// Passes sampleCount to the engine's GetData and returns its arrays as they come. It does
        /// not go through IsGeneratorEnabled or its licence coercion.
        /// </summary>
        public double[][] GenerateBlock(int sampleCount)
        {
            return m_signalGenerator.GetData(sampleCount);
        }

        #region WaveformComponents Properties

        /// <summary>
        /// Linear search that returns the index of the first combo box item equal to value under
        /// EqualityComparer&lt;T&gt;.Default, or -1 when none matches. Each item is cast to T, so
        /// an item of another type throws InvalidCastException. Example: items 10, 20, 30 with
        /// value 20 give 1; value 40 gives -1.
        /// </summary>
        static int GetComboBoxValueIndex<T>(ComboBox cb, T value)
        {
            for (int i = 0; i < cb.Items.Count; ++i)
            {
                if (EqualityComparer<T>.Default.Equals((T)cb.Items[i], value))
                    return i;
            }
            return (-1);
        }

        /// <summary>
        /// When a master is set, this generator's engine is removed from the previous master's
        /// slaves, if any, and added as a slave of the new master's engine. When the property is
        /// cleared to null, the engine is removed from the previous master's slaves.
        /// </summary>
        static void MasterGeneratorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SignalGenerator generator = d as SignalGenerator;
            if (generator != null)
            {
                SignalGenerator masterGenerator = e.NewValue as SignalGenerator;
                if (masterGenerator != null)
                {
                    // When the master is switched directly from one generator to another, the
                    // engine leaves the old master's group before joining the new one.
                    SignalGenerator oldMasterGenerator = e.OldValue as SignalGenerator;
                    if (oldMasterGenerator != null)
                        oldMasterGenerator.m_signalGenerator.RemoveFromGroup(generator.m_signalGenerator);
                    masterGenerator.m_signalGenerator.AddToGroup(generator.m_signalGenerator);
                }
                else
                {
                    masterGenerator = e.OldValue as SignalGenerator;
                    if (masterGenerator != null)
                    {
                        masterGenerator.m_signalGenerator.RemoveFromGroup(generator.m_signalGenerator);
                    }
                }
                generator.m_signalGenerator.ownerGenerator = masterGenerator;
            }
        }

        /// <summary>
        /// Runs only when a different collection object is assigned. Each item is copied with its
        /// copy constructor into a new list, which then replaces the engine's list reference, so
        /// the engine holds no UI component objects. For example, two components yield a
        /// two-element list of fresh copies, and the empty collection assigned in the constructor
        /// yields an empty list.
        /// </summary>
        static void WaveformAmplitudeSweepSinesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SignalGenerator generator = d as SignalGenerator;

            if (generator != null)
            {
                ObservableCollection<AmplitudeSineSweepComponent> components = e.NewValue as ObservableCollection<AmplitudeSineSweepComponent>;

                List<AmplitudeSineSweepComponent> newData = new List<AmplitudeSineSweepComponent>();

                foreach (var item in components)
                {
                    newData.Add(new AmplitudeSineSweepComponent(item));
                }

                generator.m_signalGenerator.amplitudeSineSweeps = newData;
            }
        }

        /// <summary>
        /// Same copy-and-replace step as WaveformAmplitudeSweepSinesChanged, filling the engine's
        /// frequencySineSweeps.
        /// </summary>
        static void WaveformFrequencySweepSinesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SignalGenerator generator = d as SignalGenerator;

            if (generator != null)
            {
                ObservableCollection<FrequencySineSweepComponent> components = e.NewValue as ObservableCollection<FrequencySineSweepComponent>;

                List<FrequencySineSweepComponent> newData = new List<FrequencySineSweepComponent>();

                foreach (var item in components)
                {
                    newData.Add(new FrequencySineSweepComponent(item));
                }

                generator.m_signalGenerator.frequencySineSweeps = newData;
            }
        }

        /// <summary>
        /// Same copy-and-replace step, filling the engine's squareComponents with copies of the
        /// assigned collection's items.
        /// </summary>
        static void WaveformSquaresChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SignalGenerator generator = d as SignalGenerator;

            if (generator != null)
            {
                ObservableCollection<SquareComponent> components = e.NewValue as ObservableCollection<SquareComponent>;

                List<SquareComponent> newData = new List<SquareComponent>();

                foreach (var item in components)
                {
                    newData.Add(new SquareComponent(item));
                }

                generator.m_signalGenerator.squareComponents = newData;
            }
        }

        /// <summary>
        /// Same copy-and-replace step, filling the engine's triangleComponents.
        /// </summary>
        static void WaveformTrianglesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SignalGenerator generator = d as SignalGenerator;

            if (generator != null)
            {
                ObservableCollection<TriangleComponent> components = e.NewValue as ObservableCollection<TriangleComponent>;

                List<TriangleComponent> newData = new List<TriangleComponent>();

                foreach (var item in components)
                {
                    newData.Add(new TriangleComponent(item));
                }

                generator.m_signalGenerator.triangleComponents = newData;
            }
        }

        /// <summary>
        /// Same copy-and-replace step, filling the engine's randomNoiseComponents.
        /// </summary>
        static void WaveformRandomNoisesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SignalGenerator generator = d as SignalGenerator;

            if (generator != null)
            {
                ObservableCollection<RandomNoiseComponent> components = e.NewValue as ObservableCollection<RandomNoiseComponent>;

                List<RandomNoiseComponent> newData = new List<RandomNoiseComponent>();

                foreach (var item in components)
                {
                    newData.Add(new RandomNoiseComponent(item));
                }

                generator.m_signalGenerator.randomNoiseComponents = newData;
            }
        }

        /// <summary>
        /// Same copy-and-replace step, filling the engine's sineComponents.
        /// </summary>
        static void WaveformSinesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SignalGenerator generator = d as SignalGenerator;

            if (generator != null)
            {
                ObservableCollection<SineComponent> components = e.NewValue as ObservableCollection<SineComponent>;

                List<SineComponent> newData = new List<SineComponent>();

                foreach (var item in components)
                {
                    newData.Add(new SineComponent(item));
                }

                generator.m_signalGenerator.sineComponents = newData;
            }
        }

        #endregion

        #region Basic Property Changing

        /// <summary>
        /// Copies the new flag into the engine's multithreading field; an owner that is not a
        /// SignalGenerator is ignored by the as cast.
        /// </summary>
        static void MultiCoreProcessingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SignalGenerator generator = d as SignalGenerator;

            if (generator != null)
            {
                generator.m_signalGenerator.multithreading = ((bool)(e.NewValue));
            }
        }

        /// <summary>
        /// Coercion doubles as licence validation. The engine's canStart flag records
        /// whether ValidateLicense returned a licence, and that flag is what
        /// IsGeneratorEnabledCoerce checks. Design-time use is detected through
        /// LicenseManager.UsageMode and passed on to validation. Before the engine exists, the
        /// value is coerced to an empty string and nothing is validated.
        /// </summary>
        static object LicenseKeyCoerce(DependencyObject d, object value)
        {
            SignalGenerator generator = d as SignalGenerator;

            if (generator != null && generator.m_signalGenerator != null)
            {
                string licenseKey = value as string;
                bool isDesigntime = System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime;
                string buildInfoPackage;
                string message;
                Arction.Licensing.CustomLicense license = LicenseHelper.ValidateLicense(generator,
                    generator.GetType(), licenseKey, isDesigntime, out buildInfoPackage, out message);
                if (license == null)
                {
                    generator.m_signalGenerator.canStart = false;
                }
                else
                {
                    generator.m_signalGenerator.canStart = true;
                }
                // The value actually stored in LicenseKey is the buildInfoPackage string from
                // validation, not the key that was assigned, whether or not a licence was
                // returned. Reading LicenseKey back therefore does not return the key that was
                // passed in.
                return buildInfoPackage;
            }
            return "";
        }

        /// <summary>
        /// Called when ThreadInvoking property is changed
        /// </summary>
        static void ThreadInvokingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SignalGenerator generator = d as SignalGenerator;

            if (generator != null)
            {
                // optionFlag is read on every data event, so a change here applies from the next
                // DataGenerated relay on.
                generator.m_signalGenerator.optionFlag = ((bool)(e.NewValue));
            }
        }

        /// <summary>
        /// Forwards the name to the engine; a null new value reaches the engine as null through the
        /// as cast.
        /// </summary>
        static void GeneratorNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SignalGenerator generator = d as SignalGenerator;

            if (generator != null)
            {
                generator.m_signalGenerator.name = e.NewValue as string;
            }
        }

        /// <summary>
        /// The boxed value must be unboxed as int before the conversion. Unboxing a boxed int
        /// directly to uint would throw InvalidCastException.
        /// </summary>
        static void OutputIntervalChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SignalGenerator generator = d as SignalGenerator;

            if (generator != null)
            {
                generator.m_signalGenerator.updateIntervalMs = (uint)((int)(e.NewValue));
            }
        }

        /// <summary>
        /// Same int-then-uint conversion as OutputIntervalChanged, so a SamplingFrequency of 10000
        /// reaches samplingRateHz as 10000.
        /// </summary>
        static void SamplingFrequencyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SignalGenerator generator = d as SignalGenerator;

            if (generator != null)
            {
                generator.m_signalGenerator.samplingRateHz = (uint)((int)(e.NewValue));
            }
        }

        /// <summary>
        /// Runs only after coercion has let the value through. GetValueOrDefault treats a null
        /// bool? as false, so null stops the engine, true calls Start and false calls Stop.
        /// </summary>
        static void IsGeneratorEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SignalGenerator generator = d as SignalGenerator;

            if (generator != null)
            {
                if (((bool?)(e.NewValue)).GetValueOrDefault())
                {
                    generator.m_signalGenerator.Start();
                }
                else
                {
                    generator.m_signalGenerator.Stop();
                }
            }

        }

        /// <summary>
        /// Gates every start and stop. The value passes unchanged only when LicenseKeyCoerce
        /// recorded a licence in canStart; otherwise the assignment is rejected with
        /// LicenseNotValidException, whatever value was being set. Because coercion runs before the
        /// changed callback, a rejected assignment leaves the property and the engine untouched.
        /// </summary>
        static object IsGeneratorEnabledCoerce(DependencyObject d, object value)
        {
            SignalGenerator generator = d as SignalGenerator;

            if (generator.m_signalGenerator.canStart)
                return value;
            else
            {
                throw new LicenseNotValidException();
            }
        }

        /// <summary>
        /// Writes the selected ThreadType into the engine; the property describes this as choosing
        /// between a generation thread and a UI-synchronized timer.
        /// </summary>
        static void ThreadTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SignalGenerator generator = d as SignalGenerator;

            if (generator != null)
                generator.m_signalGenerator.threadType = (ThreadType)e.NewValue;
        }

        /// <summary>
        /// Copies the new general factor into the engine's amplitudeFactor.
        /// </summary>
        static void FactorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SignalGenerator generator = d as SignalGenerator;

            if (generator != null)
            {
                generator.m_signalGenerator.amplitudeFactor = ((double)(e.NewValue));
            }
        }

        #endregion

        #region Components collections

        /// <summary>
        /// Keeps the engine list in step with incremental edits of the UI collection. On Add, a new
        /// component built from each item is appended under lockObject, and the item's
        /// PropertyChanged is hooked so later edits rebuild the engine list. Items that are null or
        /// of another type are skipped.
        /// </summary>
        private void WaveformFrequencySweepSines_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        // A single notification can carry several new items; each one gets its own
                        // engine copy and its own PropertyChanged hook.
                        foreach (var item in e.NewItems)
                        {
                            FrequencySineSweepComponent fssc = item as FrequencySineSweepComponent;
                            if (fssc != null)
                            {
                                // Engine list changes are made under lockObject because generation
                                // can run on its own thread, and ThreadType.Thread is the default.
                                lock (m_signalGenerator.lockObject)
                                {
                                    // The engine receives a copy, not the UI object; a later
                                    // Remove finds this copy again by matching Id.
                                    m_signalGenerator.frequencySineSweeps.Add(new FrequencySineSweepComponent(fssc));
                                }

                                // The hook is attached after the lock is released. From now on,
                                // any edit to this item rebuilds the whole engine list through
                                // wfc_PropertyChanged.
                                fssc.PropertyChanged += new ChangedEventHandler(wfc_PropertyChanged);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            FrequencySineSweepComponent fssc = item as FrequencySineSweepComponent;
                            if (fssc != null)
                            {
                                // Only the first engine copy with a matching Id is removed, and
                                // the loop breaks right after RemoveAt, so the count cached in l
                                // is never used after the list shrinks. Example: copies with Ids
                                // A, B, C and a removed item B leave A, C. If no Id matches, the
                                // engine list stays as it is.
                                lock (m_signalGenerator.lockObject)
                                {
                                    int l = m_signalGenerator.frequencySineSweeps.Count;
                                    for (int i = 0; i < l; ++i)
                                    {
                                        if (m_signalGenerator.frequencySineSweeps[i].Id == fssc.Id)
                                        {
                                            m_signalGenerator.frequencySineSweeps.RemoveAt(i);
                                            break;
                                        }
                                    }
                                }
                               
                                // Removing a newly created delegate works because delegate
                                // equality compares target and method, so this detaches the
                                // handler added on Add.
                                fssc.PropertyChanged -= new ChangedEventHandler(wfc_PropertyChanged);

                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                // Unhooks the items still in the collection when Reset is raised, then empties the
                // engine list under lockObject.
                case NotifyCollectionChangedAction.Reset:
                    foreach (var item in WaveformFrequencySweepSines)
                    {
                        item.PropertyChanged -= new ChangedEventHandler(wfc_PropertyChanged);;
                    }

                    lock (m_signalGenerator.lockObject)
                    {
                        m_signalGenerator.frequencySineSweeps.Clear();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same handling as WaveformFrequencySweepSines_CollectionChanged: it appends new
        /// components on Add, removes by Id on Remove and clears on Reset, each under lockObject.
        /// </summary>
        private void WaveformAmplitudeSweepSines_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            AmplitudeSineSweepComponent assc = item as AmplitudeSineSweepComponent;
                            if (assc != null)
                            {
                                lock (m_signalGenerator.lockObject)
                                {
                                    // The same copy-on-add rule applies: the engine gets an
                                    // AmplitudeSineSweepComponent built from the UI item, not the
                                    // item itself.
                                    m_signalGenerator.amplitudeSineSweeps.Add(new AmplitudeSineSweepComponent(assc));
                                }

                                assc.PropertyChanged += new ChangedEventHandler(wfc_PropertyChanged);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            AmplitudeSineSweepComponent ssc = item as AmplitudeSineSweepComponent;
                            if (ssc != null)
                            {
                                lock (m_signalGenerator.lockObject)
                                {
                                    int l = m_signalGenerator.amplitudeSineSweeps.Count;
                                    for (int i = 0; i < l; ++i)
                                    {
                                        // Ids are compared rather than references because the
                                        // engine list holds copies, which are different objects
                                        // from the UI items.
                                        if (m_signalGenerator.amplitudeSineSweeps[i].Id == ssc.Id)
                                        {
                                            m_signalGenerator.amplitudeSineSweeps.RemoveAt(i);
                                            break;
                                        }
                                    }
                                }
                            

                                ssc.PropertyChanged -= new ChangedEventHandler(wfc_PropertyChanged);

                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    foreach (var item in WaveformAmplitudeSweepSines)
                    {
                        item.PropertyChanged -= new ChangedEventHandler(wfc_PropertyChanged);;
                    }

                    lock (m_signalGenerator.lockObject)
                    {
                        m_signalGenerator.amplitudeSineSweeps.Clear();
                    }
                              
                    break;
                default:
                    break;
            }
 
        }

        /// <summary>
        /// Keeps the engine's randomNoiseComponents in step with WaveformRandomNoises. Add appends
        /// a copy and hooks the item, Remove deletes the first copy with the same Id and unhooks
        /// the item, and Reset unhooks the remaining items and clears the engine list. Each list
        /// edit holds lockObject.
        /// </summary>
        private void WaveFormRandomNoises_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            RandomNoiseComponent rnc = item as RandomNoiseComponent;
                            if (rnc != null)
                            {
                                lock (m_signalGenerator.lockObject)
                                {
                                    // A copy is added, so later edits to rnc only reach the engine
                                    // through the rebuild in wfc_PropertyChanged.
                                    m_signalGenerator.randomNoiseComponents.Add(new RandomNoiseComponent(rnc));
                                }
                          
                                rnc.PropertyChanged += new ChangedEventHandler(wfc_PropertyChanged);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            RandomNoiseComponent rnc = item as RandomNoiseComponent;
                            if (rnc != null)
                            {
                                lock (m_signalGenerator.lockObject)
                                {
                                    int l = m_signalGenerator.randomNoiseComponents.Count;
                                    for (int i = 0; i < l; ++i)
                                    {
                                        // Matching by Id pairs the UI item with the copy made for
                                        // it on Add.
                                        if (m_signalGenerator.randomNoiseComponents[i].Id == rnc.Id)
                                        {
                                            m_signalGenerator.randomNoiseComponents.RemoveAt(i);
                                            break;
                                        }
                                    }
                                }

                                // Unhooking outside the lock means a removed item's later edits no
                                // longer trigger rebuilds of this list.
                                rnc.PropertyChanged -= new ChangedEventHandler(wfc_PropertyChanged);

                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    foreach (var item in WaveformRandomNoises)
                    {
                        item.PropertyChanged -= new ChangedEventHandler(wfc_PropertyChanged);
                    }

                    lock (m_signalGenerator.lockObject)
                    {
                        m_signalGenerator.randomNoiseComponents.Clear();
                    }
                            
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Keeps the engine's sineComponents in step with WaveformSines. It uses the same Add,
        /// Remove-by-Id and Reset handling as the other component collections, with each engine
        /// list edit under lockObject.
        /// </summary>
        private void WaveformSines_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            SineComponent sc = item as SineComponent;
                            if (sc != null)
                            {
                                lock (m_signalGenerator.lockObject)
                                {
                                    // The SineComponent copy constructor gives the engine its own
                                    // instance that shares the UI item's Id.
                                    m_signalGenerator.sineComponents.Add(new SineComponent(sc));
                                }
                                 
                                sc.PropertyChanged += new ChangedEventHandler(wfc_PropertyChanged);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            SineComponent sc = item as SineComponent;
                            if (sc != null)
                            {
                                lock (m_signalGenerator.lockObject)
                                {
                                    int l = m_signalGenerator.sineComponents.Count;
                                    for (int i = 0; i < l; ++i)
                                    {
                                        // Example: removing the UI sine whose Id matches the
                                        // engine copy at index 2 removes index 2 only; any later
                                        // copies with the same Id stay in place.
                                        if (m_signalGenerator.sineComponents[i].Id == sc.Id)
                                        {
                                            m_signalGenerator.sineComponents.RemoveAt(i);
                                            break;
                                        }
                                    }
                                }

                                sc.PropertyChanged -= new ChangedEventHandler(wfc_PropertyChanged);

                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    foreach (var item in WaveformSines)
                    {
                        item.PropertyChanged -= new ChangedEventHandler(wfc_PropertyChanged);
                    }

                    lock (m_signalGenerator.lockObject)
                    {
                        m_signalGenerator.sineComponents.Clear();
                    }
                             
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Keeps the engine's squareComponents in step with WaveformSquares, using the same Add,
        /// Remove-by-Id and Reset handling as the sine collection, under lockObject.
        /// </summary>
        private void WaveformSquares_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            SquareComponent sc = item as SquareComponent;
                            if (sc != null)
                            {
                                lock (m_signalGenerator.lockObject)
                                {
                                    // The engine stores a new SquareComponent built from sc, not
                                    // sc itself.
                                    m_signalGenerator.squareComponents.Add(new SquareComponent(sc));
                                }
                          
                                sc.PropertyChanged += new ChangedEventHandler(wfc_PropertyChanged);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Remove:

                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            SquareComponent sc = item as SquareComponent;
                            if (sc != null)
                            {
                                lock (m_signalGenerator.lockObject)
                                {
                                    int l = m_signalGenerator.squareComponents.Count;
                                    for (int i = 0; i < l; ++i)
                                    {
                                        // Ids tie each engine copy to its UI item, since the copy
                                        // is a different object.
                                        if (m_signalGenerator.squareComponents[i].Id == sc.Id)
                                        {
                                            m_signalGenerator.squareComponents.RemoveAt(i);
                                            break;
                                        }
                                    }
                                }

                                sc.PropertyChanged -= new ChangedEventHandler(wfc_PropertyChanged);

                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    foreach (var item in WaveformSquares)
                    {
                        item.PropertyChanged -= new ChangedEventHandler(wfc_PropertyChanged);
                    }

                    lock (m_signalGenerator.lockObject)
                    {
                        m_signalGenerator.squareComponents.Clear();
                    }
                              
                    break;
                default:
                    break;
            }
        }




        /// <summary>
        /// Keeps the engine's triangleComponents in step with WaveformTriangles, using the same
        /// Add, Remove-by-Id and Reset handling as the other component collections, under
        /// lockObject.
        /// </summary>
        private void WaveformTriangles_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            TriangleComponent tc = item as TriangleComponent;
                            if (tc != null)
                            {
                                lock (m_signalGenerator.lockObject)
                                {
                                    // The engine stores a new TriangleComponent built from tc, so
                                    // edits to tc need the rebuild in wfc_PropertyChanged to reach
                                    // it.
                                    m_signalGenerator.triangleComponents.Add(new TriangleComponent(tc));
                                }
                            
                                tc.PropertyChanged += new ChangedEventHandler(wfc_PropertyChanged);
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            TriangleComponent tc = item as TriangleComponent;
                            if (tc != null)
                            {
                                lock (m_signalGenerator.lockObject)
                                {
                                    int l = m_signalGenerator.triangleComponents.Count;
                                    for (int i = 0; i < l; ++i)
                                    {
                                        // The first copy with a matching Id is removed and the
                                        // search stops there.
                                        if (m_signalGenerator.triangleComponents[i].Id == tc.Id)
                                        {
                                            m_signalGenerator.triangleComponents.RemoveAt(i);
                                            break;
                                        }
                                    }
                                }

                                tc.PropertyChanged -= new ChangedEventHandler(wfc_PropertyChanged);
                            
                            
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    foreach (var item in WaveformTriangles)
                    {
                        item.PropertyChanged -= new ChangedEventHandler(wfc_PropertyChanged);
                    }

                    lock (m_signalGenerator.lockObject)
                    {
                        m_signalGenerator.triangleComponents.Clear();
                    }
                
                    break;
                default:
                    break;
            }
        }


        
        /// <summary>
        /// Any property change on a hooked component rebuilds the whole engine list for that
        /// waveform type from the current UI collection, in the same order. The new list is built
        /// outside the lock, and only the single reference swap happens under lockObject, so the lock
        /// is held briefly. A change only reaches the engine if the sender is still in its UI
        /// collection, since the rebuild enumerates that collection rather than the sender alone.
        /// </summary>
        private void wfc_PropertyChanged(object sender, EventArgs args)
        {
            // The type checks run in this order, and only one branch runs per call; a sender of
            // none of the six component types changes nothing.
            if (sender is SineComponent)
            {
                List<SineComponent> result = new List<SineComponent>();
                SineComponent originalComponent = sender as SineComponent;
                // Example: with three sines where the second one is edited, the engine receives a
                // new list of three fresh copies in the original order, the second reflecting the
                // edit.
                foreach (var component in WaveformSines)
                {
                    if (component == originalComponent)
                    {
                        result.Add(new SineComponent(originalComponent));
                    }
                    else
                    {
                        result.Add(new SineComponent(component));
                    }
                }
                lock (m_signalGenerator.lockObject)
                {
                    // Replacing the whole list reference, instead of editing the list the engine
                    // holds, means a reader holding lockObject sees either the old list or the
                    // complete new one.
                    m_signalGenerator.sineComponents = result;
                }
            }
            else if (sender is SquareComponent)
            {
                List<SquareComponent> result = new List<SquareComponent>();
                SquareComponent originalComponent = sender as SquareComponent;
                foreach (var component in WaveformSquares)
                {
                    if (component == originalComponent)
                    {
                        result.Add(new SquareComponent(originalComponent));
                    }
                    else
                    {
                        result.Add(new SquareComponent(component));
                    }
                }
                lock (m_signalGenerator.lockObject)
                {
                    m_signalGenerator.squareComponents = result;
                }
            }
            else if (sender is TriangleComponent)
            {
                List<TriangleComponent> result = new List<TriangleComponent>();
                TriangleComponent originalComponent = sender as TriangleComponent;
                // Enumerating WaveformTriangles keeps the engine list in the same order as the UI
                // collection.
                foreach (var component in WaveformTriangles)
                {
                    if (component == originalComponent)
                    {
                        result.Add(new TriangleComponent(originalComponent));
                    }
                    else
                    {
                        result.Add(new TriangleComponent(component));
                    }
                }
                lock (m_signalGenerator.lockObject)
                {
                    m_signalGenerator.triangleComponents = result;
                }
            }
            else if (sender is RandomNoiseComponent)
            {
                List<RandomNoiseComponent> result = new List<RandomNoiseComponent>();
                RandomNoiseComponent originalComponent = sender as RandomNoiseComponent;
                // The rebuild copies every noise component, not only the sender, so the cost grows
                // with the collection size.
                foreach (var component in WaveformRandomNoises)
                {
                    if (component == originalComponent)
                    {
                        result.Add(new RandomNoiseComponent(originalComponent));
                    }
                    else
                    {
                        result.Add(new RandomNoiseComponent(component));
                    }
                }
                lock (m_signalGenerator.lockObject)
                {
                    m_signalGenerator.randomNoiseComponents = result;
                }
            }
            else if (sender is AmplitudeSineSweepComponent)
            {
                List<AmplitudeSineSweepComponent> result = new List<AmplitudeSineSweepComponent>();
                AmplitudeSineSweepComponent originalComponent = sender as AmplitudeSineSweepComponent;
                foreach (var component in WaveformAmplitudeSweepSines)
                {
                    if (component == originalComponent)
                    {
                        result.Add(new AmplitudeSineSweepComponent(originalComponent));
                    }
                    else
                    {
                        result.Add(new AmplitudeSineSweepComponent(component));
                    }
                }
                lock (m_signalGenerator.lockObject)
                {
                    m_signalGenerator.amplitudeSineSweeps = result;
                }
            }
            else if (sender is FrequencySineSweepComponent)
            {
                List<FrequencySineSweepComponent> result = new List<FrequencySineSweepComponent>();
                FrequencySineSweepComponent originalComponent = sender as FrequencySineSweepComponent;
                // Same rebuild for frequency sweeps. The edited sender is copied at its current
                // position, so the engine's frequencySineSweeps order matches
                // WaveformFrequencySweepSines.
                foreach (var component in WaveformFrequencySweepSines)
                {
                    if (component == originalComponent)
                    {
                        result.Add(new FrequencySineSweepComponent(originalComponent));
                    }
                    else
                    {
                        result.Add(new FrequencySineSweepComponent(component));
                    }
                }
                lock (m_signalGenerator.lockObject)
                {
                    m_signalGenerator.frequencySineSweeps = result;
                }
            }
        }
        #endregion

    }
}
