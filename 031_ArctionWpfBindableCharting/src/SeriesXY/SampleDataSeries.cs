using System;

namespace Arction.Wpf.BindableCharting.SeriesXY
{
    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): a series of samples taken at a
    /// fixed frequency from a first time stamp; sample i lies at X = m_dFirstSampleTimeStamp + i /
    /// m_dSamplingFrequency.
    /// </summary>
    [Serializable]
    public class SampleDataSeries : PointLineSeriesBase
    {
        internal double m_dFirstSampleTimeStamp;
        internal double m_dSamplingFrequency = 1;
        internal SampleFormat m_enumSampleFormat = SampleFormat.DoubleFloat;
        internal double[] SamplesDouble = new double[0];
        internal float[] SamplesSingle = new float[0];

        internal override int DJB
        {
            get { return m_enumSampleFormat == SampleFormat.DoubleFloat ? SamplesDouble.Length : SamplesSingle.Length; }
        }

        internal override double UGC(int index)
        {
            return m_dFirstSampleTimeStamp + index / m_dSamplingFrequency;
        }

        internal override double YValue(int index)
        {
            return m_enumSampleFormat == SampleFormat.DoubleFloat ? SamplesDouble[index] : SamplesSingle[index];
        }
    }

    /// <summary>
    /// Written for this build from its callers (the type is in no part of the tree): a series whose points are in
    /// any order, joined by a line in that order.
    /// </summary>
    [Serializable]
    public class FreeformPointLineSeries : PointLineSeriesBase
    {
        internal SeriesPoint[] m_aPoints = new SeriesPoint[0];

        internal override int DJB
        {
            get { return m_aPoints.Length; }
        }

        internal override double UGC(int index)
        {
            return m_aPoints[index].X;
        }

        internal override double YValue(int index)
        {
            return m_aPoints[index].Y;
        }
    }
}
