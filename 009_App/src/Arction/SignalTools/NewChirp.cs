/*
 * Wraps a math object behind a license check to compute forward and backward FFTs, power spectra
 * and overlapped power spectra on double or float samples. The LicenseKey setter, run from the
 * constructor, sets a flag that every calculation method reads first; when the flag is false each
 * one returns false with null outputs. The file also holds a label control that centers its text
 * vertically and sizes itself to it. It adds the work item structs for chunked waveform
 * generation, and the enums, delegates and interfaces through which data sources raise
 * generated-data, start, stop, end-of-file and marker events.
 */
#region [ U S I N G  L I B R A R I E S ]

using System;
using Arction.MathCore;
using System.ComponentModel;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections.Concurrent;


#endregion

namespace Arction.SignalTools {
    #region [ S P E C T R U M   C A L C U L A T O R ]

    /// <summary>
    /// Spectrum calculator.
    /// </summary>
    [Serializable]
    [Description("Spectrum calculator.")]
    public sealed class SpectrumCalculator : System.ComponentModel.Component {

        #region [ F I E L D S ]

        /// <summary>
        /// Set only by the LicenseKey setter; each calculation method checks it first and returns
        /// false without touching m_mkl when it is false.
        /// </summary>
        private bool m_bLicenseOk;
        /// <summary>
        /// Math object behind every transform; created in the constructor, then released and nulled
        /// by Dispose or the finalizer, so no calculation may follow disposal.
        /// </summary>
        private MKLObject m_mkl;
        /// <summary>
        /// Holds the key handed back by the validation call, which is what the getter returns, not
        /// necessarily the string that was assigned.
        /// </summary>
        private string m_strLicenseKey;

        #endregion [ E N D  -  F I E L D S ]

        #region [ C O N S T R U C T O R ]

        /// <summary>
        /// Passes an empty key through the main constructor, so validation still runs and decides
        /// the flag.
        /// </summary>
        public SpectrumCalculator() : this("") { }
        public SpectrumCalculator(string licenseKey) {
            
            // Set before LicenseKey is assigned; the setter overwrites it with the validation
            // result either way.
            this.m_bLicenseOk = true;
            this.m_mkl = new MKLObject();
            this.LicenseKey = licenseKey;
            
        }

        #endregion [ E N D  -  C O N S T R U C T O R ]

        #region [ D E S T R U C T O R ]

        /// <summary>
        /// Releases the math object only on explicit disposal and nulls the field, so the finalizer
        /// below finds nothing left to release.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (this.m_mkl != null) {
                    this.m_mkl.Dispose();
                    this.m_mkl = null;
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Finalizer path for a calculator that was never disposed; it releases the same math
        /// object.
        /// </summary>
        ~SpectrumCalculator() {
            if (this.m_mkl != null) {
                this.m_mkl.Dispose();
                this.m_mkl = null;
            }
        }

        #endregion [ E N D  -  D E S T R U C T O R ]
        
        #region [ P R O P E R T I E S ]

        /// <summary>
        /// License key string in normal or encrypted format.
        /// </summary>
        [Category("SpectrumCalculator")]
        [Description("License key string in normal or encrypted format.")]
        public string LicenseKey {
            get {
                return this.m_strLicenseKey;
            }
            set {
                string key;
                // Validation receives this instance and the assigned value and returns through key
                // the string stored below, whether or not it passes.
                if (App.TriangleEditors.GeneratorHelpers.ValidateLicense(this, value, out key)) {
                    this.m_bLicenseOk = true;
                }
                else {
                    this.m_bLicenseOk = false;
                }
                this.m_strLicenseKey = key;
            }
        }

        #endregion [ E N D  -  P R O P E R T I E S ]

        #region [ M E T H O D S ]

        #region [ P O W E R   S P E C T R U M   O V E R L A P P E D ]

        /// <summary>
        /// Power spectrum overlapped calculation.
        /// </summary>
        public bool PowerSpectrumOverlapped(double[] samples, int fftWindowLength, double overlapPercent, out double[] fftData, out int processedSampleCount) {
            if (!this.m_bLicenseOk) {
                fftData = null;
                processedSampleCount = 0;
                return false;
            }
            bool success = true;
            
            fftData = null;
            processedSampleCount = 0;

            // The window is cut to the sample count, so fewer samples than fftWindowLength still
            // give one window over all of them, and fftData is only that long.
            int sampleLength = samples.Length;
            int length       = fftWindowLength;
            if (sampleLength < length) {
                length = sampleLength;
            }
            // A negative or zero window length is rejected here (a zero window would never move the
            // loop below on), and fftData is still null when this returns.
            if (length <= 0) {
                return false;
            }
            fftData = new double[length];
            // Clamping at 99 keeps the overlap below the window length, so offset is at least one
            // and the loop always moves on; with a 1024 window, 99 percent gives an overlap of
            // 1013 and a step of 11.
            if (overlapPercent < 0.0) {
                overlapPercent = 0.0;
            }
            if (overlapPercent > 99.0) {
                overlapPercent = 99.0;
            }
            double[] Samples = new double[length];
            double[] Fft     = new double[length];

            int overlapWindowLength = (int)((overlapPercent / 100.0) * length);
            int offset              = length - overlapWindowLength;
            // done is the index of the last sample of the last window taken (-1 before the first).
            // With 4096 samples, a 1024 window and 50 percent, windows start at 0, 512, ..., 3072,
            // done ends at 4095, and processedSampleCount is 4095.
            int done                = -1;
            int fft                 = 0;
            while (done < sampleLength - 1) {
                // Stops once the next window would run past the end, so trailing samples short of
                // a full window are not used; with 1000 samples, a 256 window and no overlap,
                // windows start at 0, 256 and 512, and samples 768 to 999 are left out.
                if (fft > sampleLength - length) {
                    break;
                }
                Array.Copy(samples, fft, Samples, 0, length);

                // A failed transform only clears success; the loop keeps going and that window's
                // output is still added into fftData.
                MathCore.MathCore.FFTStatus status = this.m_mkl.Math().FFTCalculateForward(Samples, out Fft);
                if (status != MathCore.MathCore.FFTStatus.OK) {
                    success = false;
                }
                Fft     = this.m_mkl.Math().VectorAbs(length, Fft);
                // fftData is passed both as an operand and as the destination, and nothing divides
                // it by the number of windows afterward.
                this.m_mkl.Math().VectorAdd(length, Fft, fftData, fftData);

                done    = fft + length - 1;
                fft    += offset;
            }

            processedSampleCount = done;
            return success;
        }
        /// <summary>
        /// Power spectrum overlapped calculation.
        /// </summary>
        public bool PowerSpectrumOverlapped(float[] samples, int fftWindowLength, double overlapPercent, out float[] fftData, out int processedSampleCount) {
            // Same steps as the double overload on float arrays; the overlap and step arithmetic
            // still runs in double before being cut to int.
            if (!this.m_bLicenseOk) {
                fftData = null;
                processedSampleCount = 0;
                return false;
            }
            bool success = true;

            fftData = null;
            processedSampleCount = 0;

            int sampleLength = samples.Length;
            int length       = fftWindowLength;
            if (sampleLength < length) {
                length = sampleLength;
            }
            if (length <= 0) {
                return false;
            }
            fftData = new float[length];
            if (overlapPercent < 0.0) {
                overlapPercent = 0.0;
            }
            if (overlapPercent > 99.0) {
                overlapPercent = 99.0;
            }
            float[] Samples = new float[length];
            float[] Fft = new float[length];

            int overlapWindowLength = (int)((overlapPercent / 100.0) * length);
            int offset = length - overlapWindowLength;
            int done = -1;
            int fft = 0;
            while (done < sampleLength - 1) {
                if (fft > sampleLength - length) {
                    break;
                }
                Array.Copy(samples, fft, Samples, 0, length);

                MathCore.MathCore.FFTStatus status = this.m_mkl.Math().FFTCalculateForward(Samples, out Fft);
                if (status != MathCore.MathCore.FFTStatus.OK) {
                    success = false;
                }
                Fft = this.m_mkl.Math().VectorAbs(length, Fft);
                this.m_mkl.Math().VectorAdd(length, Fft, fftData, fftData);

                done = fft + length - 1;
                fft += offset;
            }

            processedSampleCount = done;
            return success;
        }

        #endregion [ E N D  -  P O W E R   S P E C T R U M   O V E R L A P P E D ]

        #region [ C A L C U L A T E   F O R W A R D ]

        /// <summary>
        /// Forward FFT calculation.
        /// </summary>
        public bool CalculateForward(double[] samples, out double[] fftData) {
            // The sample array goes straight to the math object with no length check; true means
            // only that the returned status was OK.
            if (!this.m_bLicenseOk) {
                fftData = null;
                return false;
            }
            MathCore.MathCore.FFTStatus status = this.m_mkl.Math().FFTCalculateForward(samples, out fftData);
            if (status != MathCore.MathCore.FFTStatus.OK) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Forward FFT calculation.
        /// </summary>
        public bool CalculateForward(float[] samples, out float[] fftData) {
            if (!this.m_bLicenseOk) {
                fftData = null;
                return false;
            }
            MathCore.MathCore.FFTStatus status = this.m_mkl.Math().FFTCalculateForward(samples, out fftData);
            if (status != MathCore.MathCore.FFTStatus.OK) {
                return false;
            }
            return true;
        }

        #endregion

        #region [ C A L C U L A T E   B A C K W A R D ]

        /// <summary>
        /// Backward FFT calculation.
        /// </summary>
        public bool CalculateBackward(double[] fftData, out double[] samples) {
            // Runs the inverse transform on the given data; a status other than OK gives false,
            // but samples keeps whatever the call wrote out.
            if (!this.m_bLicenseOk) {
                samples = null;
                return false;
            }
            MathCore.MathCore.FFTStatus status = this.m_mkl.Math().FFTCalculateBackward(fftData, out samples);
            if (status != MathCore.MathCore.FFTStatus.OK) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Backward FFT calculation.
        /// </summary>
        public bool CalculateBackward(float[] fftData, out float[] samples) {
            if (!this.m_bLicenseOk) {
                samples = null;
                return false;
            }
            MathCore.MathCore.FFTStatus status = this.m_mkl.Math().FFTCalculateBackward(fftData, out samples);
            if (status != MathCore.MathCore.FFTStatus.OK) {
                return false;
            }
            return true;
        }

        #endregion

        #region [ P O W E R   S P E C T R U M ]

        /// <summary>
        /// Power spectrum calculation.
        /// </summary>
        public bool PowerSpectrum(double[] samples, out double[] fftData) {
            if (!this.m_bLicenseOk) {
                fftData = null;
                return false;
            }
            // Magnitudes are taken over the length of the transform output, not the input, with no
            // windowing or overlap.
            MathCore.MathCore.FFTStatus status = this.m_mkl.Math().FFTCalculateForward(samples, out fftData);
            if (status != MathCore.MathCore.FFTStatus.OK) {
                return false;
            }
            fftData = this.m_mkl.Math().VectorAbs(fftData.Length, fftData);
            return true;
        }
        /// <summary>
        /// Power spectrum calculation.
        /// </summary>
        public bool PowerSpectrum(float[] samples, out float[] fftData) {
            if (!this.m_bLicenseOk) {
                fftData = null;
                return false;
            }
            MathCore.MathCore.FFTStatus status = this.m_mkl.Math().FFTCalculateForward(samples, out fftData);
            if (status != MathCore.MathCore.FFTStatus.OK) {
                return false;
            }
            fftData = this.m_mkl.Math().VectorAbs(fftData.Length, fftData);
            return true;
        }

        #endregion

        #endregion [ E N D  -  M E T H O D S ]
    }

    #endregion [ E N D  -  S P E C T R U M   C A L C U L A T O R ]

    #region [ U S E R   C O N T R O L   L A B E L ]

    /// <summary>
    /// Hidden from the toolbox; shows one auto-sized label, centered vertically, and sets the
    /// control's width to the label's width.
    /// </summary>
    [Serializable]
    [System.ComponentModel.ToolboxItem(false)]
    internal sealed class UserControlLabel : UserControl {

        #region [ FIELDS ]

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;

        #endregion [ E N D  -  FIELDS ]

        #region [ UserControlLabel ]

        public UserControlLabel() {
            this.InitializeComponent();
        }
        
        #endregion [ E N D  -  UserControlLabel ]

        #region [ PROPERTIES ]

        /// <summary>
        /// Setting the text re-runs the resize handler, because the auto-sized label changes width
        /// and the control must follow it.
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        public string Txt {
            set {
                label1.Text = value;
                this.userControlLabel1_Resize(null, null);
            }
            get {
                return label1.Text;
            }
        }
        /// <summary>
        /// Gives direct access to the inner label; changes made through it, such as a new font, do
        /// not re-center the control until its next resize.
        /// </summary>
        public Label Label {
            get {
                return label1;
            }
        }
        #endregion [ E N D  -  PROPERTIES ]

        /// <summary>
        /// Worked number: with a control height of 40 and a label height of 13, Top becomes
        /// (int)(20 - 6.5) = 13.
        /// </summary>
        private void userControlLabel1_Resize(object sender, EventArgs e) {
            // center the label vertically and fit the width to it
            label1.Top = (int)(Height / 2.0 - label1.Height / 2.0);
            // The handler is detached while Width is set because that assignment raises Resize
            // again and would re-enter this method.
            this.Resize -= this.userControlLabel1_Resize;
            this.Width = label1.Width;
            this.Resize += this.userControlLabel1_Resize;
        }


        #region [ D I S P O S E ]

        protected override void Dispose(bool disposingResources) {
            if (disposingResources && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposingResources);
        }

        #endregion [ E N D  -  D I S P O S E ]

        #region [ I N I T I A L I S E   D E S I G N E R   G E N E R A T E D ]

        /// <summary>
        /// Starts at zero width and label height; the Resize hookup at the end is what the Txt
        /// setter and later resizes rely on.
        /// </summary>
        private void InitializeComponent() {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(0, 13);
            this.label1.TabIndex = 0;
            // 
            // userControlLabel1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Name = "userControlLabel1";
            this.Size = new System.Drawing.Size(0, 13);
            this.Resize += userControlLabel1_Resize;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion [ E N D  -   I N I T I A L I S E   D E S I G N E R   G E N E R A T E D ]

    }

    #endregion [ E N D  -  U S E R   C O N T R O L   L A B E L ]    
}

namespace App.TriangleEditors {

    /// <summary>
    /// Describes one thread's slice of an array: Offset is the first index and FractionOfTotalLoad,
    /// per its Description, the number of elements to process from there.
    /// </summary>
    [Description("Array process info for a thread")]
    internal struct SampleRange {
        [Description("Start array index")]
        internal int Offset;
        [Description("Count to process within the array")]
        internal int FractionOfTotalLoad;
    }
    /// <summary>
    /// Carries the inputs for one chunk of generated waveform: timing values, the array and offset
    /// where results are written, and an array plus a count for each kind of component.
    /// </summary>
    internal struct ChunkWorkItem {
        internal long TimeStampCountFromStart;
        internal int TimeStampCount;
        internal int OffsetInMainDataArrayWhereToWrite;
        internal double SampleInterval;
        internal double[] DataArrayToWriteResult;
        internal Arction.WPF.SignalTools.SineComponent[] WaveFormSinComponents;
        internal int SineComponentCount;
        internal Arction.WPF.SignalTools.TriangleComponent[] WaveFormTriangleComponents;
        internal int TriangleComponentCount;
        internal Arction.WPF.SignalTools.SquareComponent[] WaveFormSquareComponents;
        internal int SquareComponentCount;
        internal Arction.WPF.SignalTools.RandomNoiseComponent[] WaveFormRandomNoiseComponents;
        internal int RandomNoiseComponentCount;
        internal Arction.WPF.SignalTools.FrequencySineSweepComponent[] WaveFormFrequencySweepComponents;
        internal int FrequencySweepComponentCount;
        internal Arction.WPF.SignalTools.AmplitudeSineSweepComponent[] WaveFormAmplitudeSweepSinComponents;
        internal int AmplitudeSweepComponentCount;
        /// <summary>
        /// A ManualResetEvent stays signaled once set until it is reset, so every waiter released
        /// by it sees the same state.
        /// </summary>
        internal ManualResetEvent WaitHandle;
    }
}
namespace Arction.SignalTools {

    /// <summary>
    /// Chooses between running work on a thread or on a timer.
    /// </summary>
    [Description("Threading type.")]
    public enum ThreadType {
        Thread,
        Timer
    }

    /// <summary>
    /// Ok is 0 and UnknownError is 1, as the first two implicit values.
    /// </summary>
    public enum DataGeneratedStatus {

        /// <summary>
        /// All Ok.
        /// </summary>
        Ok,

        /// <summary>
        /// Unknown error.
        /// </summary>
        UnknownError
    }

    /// <summary>
    /// Values run from 0 to 6 in the order listed, so AmplitudeSineSweeps is 5 and All is 6.
    /// </summary>
    public enum SelectedPage {
        Sines = 0,
        Squares,
        Triangles,
        RandomNoises,
        FrequencySineSweeps,
        AmplitudeSineSweeps,
        All
    }

    /// <summary>
    /// Components raise PropertyChanged, carry a Guid Id and produce a copy through CreateCopy.
    /// </summary>
    public interface IWaveFormComponent {

        event ChangedEventHandler PropertyChanged;
        Guid Id { get; set; }
        IWaveFormComponent CreateCopy();
    }

    public delegate void ChangedEventHandler(object sender, EventArgs args);
    public delegate void DataGeneratedEventHandler(DataGeneratedEventArgs args);
    public delegate void EndOfFileEventHandler();
    public delegate void StartedEventHandler(StartedEventArgs args);
    public delegate void StoppedEventHandler();
    public delegate void MarkerReadEventHandler(MarkerReadEventArgs args);
    /// <summary>
    /// Inside Arction.SignalTools this delegate takes precedence over System.Action, so an
    /// unqualified Action there means this parameterless void type.
    /// </summary>
    public delegate void Action();

    public interface IDataSource {
        event DataGeneratedEventHandler DataGenerated;
        event StartedEventHandler Started;
        event StoppedEventHandler Stopped;
        /// <summary>
        /// Connect takes the target along with its three handlers; Disconnect takes only the
        /// target.
        /// </summary>
        bool Connect(object target, DataGeneratedEventHandler dataGenerated, StartedEventHandler started, StoppedEventHandler stopped);
        bool Disconnect(object target);
    }
    public interface IFileDataSource : IDataSource {
        event EndOfFileEventHandler EndOfFile;
        event MarkerReadEventHandler MarkerRead;
        /// <summary>
        /// Overload that adds end-of-file and marker handlers to the three handlers of the base
        /// Connect.
        /// </summary>
        bool Connect(object target, DataGeneratedEventHandler dataGenerated, StartedEventHandler started, StoppedEventHandler stopped, EndOfFileEventHandler endOfFile, MarkerReadEventHandler markerRead);
    }
}
