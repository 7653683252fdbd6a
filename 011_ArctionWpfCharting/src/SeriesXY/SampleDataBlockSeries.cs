// Written from its callers (the chart's rendering and cursor-tracking code, and the programs that feed
// real-time samples): no source of this class is in the tree.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting.SeriesXY
{
    /// <summary>
    /// Series of samples taken at a fixed sampling frequency: sample k lies at X = FirstSampleTimeStamp +
    /// k / SamplingFrequency. Samples are appended at the end.
    /// </summary>
    [Description("Series of samples taken at a fixed sampling frequency.")]
    public class SampleDataBlockSeries : BlockSeriesBase
    {
        internal double m_dSamplingFrequency = 1;
        internal double m_dFirstSampleTimeStamp;
        internal List<float> m_samples = new List<float>();

        public SampleDataBlockSeries()
        {
            Construct();
        }

        public SampleDataBlockSeries(ViewXY owner, AxisX axisX, AxisY axisY)
            : base(owner, axisX, axisY)
        {
            Construct();
        }

        protected override Freezable CreateInstanceCore()
        {
            // A Freezable's clone starts from a new instance of its own type.
            return new SampleDataBlockSeries();
        }

        /// <summary>
        /// Samples per X-axis unit (per second for a time axis). Must be positive.
        /// </summary>
        public double SamplingFrequency
        {
            get { return m_dSamplingFrequency; }
            set
            {
                if (!(value > 0))
                    throw new System.ArgumentOutOfRangeException("value");
                m_dSamplingFrequency = value;
                InvalidateData();
            }
        }

        /// <summary>
        /// X value of the first sample.
        /// </summary>
        public double FirstSampleTimeStamp
        {
            get { return m_dFirstSampleTimeStamp; }
            set
            {
                m_dFirstSampleTimeStamp = value;
                InvalidateData();
            }
        }

        /// <summary>
        /// Number of samples held.
        /// </summary>
        public int PointCount
        {
            get { return m_samples.Count; }
        }

        /// <summary>
        /// X value of the sample at index.
        /// </summary>
        public double GetXValue(int index)
        {
            return m_dFirstSampleTimeStamp + index / m_dSamplingFrequency;
        }

        /// <summary>
        /// The first and last index of the samples that may lie in minX..maxX (at most one more on each side).
        /// </summary>
        internal void GetSampleRange(double minX, double maxX, out int first, out int last)
        {
            first = System.Math.Max(0, (int)System.Math.Floor((minX - m_dFirstSampleTimeStamp) * m_dSamplingFrequency));
            last = System.Math.Min(PointCount - 1, (int)System.Math.Ceiling((maxX - m_dFirstSampleTimeStamp) * m_dSamplingFrequency));
        }

        /// <summary>
        /// Y value of the sample at index.
        /// </summary>
        public float GetYValue(int index)
        {
            return m_samples[index];
        }

        /// <summary>
        /// Appends the samples after the last one. With invalidateChart the chart is asked to draw again.
        /// </summary>
        public void AddSamples(float[] samples, bool invalidateChart)
        {
            if (samples == null)
                return;
            lock (m_lockPointsChanged)
            {
                m_samples.AddRange(samples);
            }
            if (invalidateChart)
                InvalidateData();
        }

        public override void Clear()
        {
            lock (m_lockPointsChanged)
            {
                m_samples.Clear();
            }
            InvalidateData();
        }
    }
}
