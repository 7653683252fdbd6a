/*
 * Holds an evenly sampled signal for an XY chart: Y values sit in a double or a float array chosen
 * by SampleFormat, and the X of sample i is never stored but computed as FirstSampleTimeStamp + i
 * / SamplingFrequency. Data enters through the SamplesDouble and SamplesSingle setters,
 * AddSamples, LoadFromCSV or deserialization, and MultiplySamples, AddOffsetToSamples,
 * DeleteSamplesBeforeX and Clear change it; each keeps m_iDataPointCount and the m_stat ranges in
 * step, because the arrays can be longer than the valid point count. GetRenderPoints,
 * SeekTriggerPos, SolveYValueAtXValue and the nearest-sample methods turn indices back into X
 * values the same way. Array changes lock m_lockDataPoints, and GetRenderPoints resumes from
 * m_iLastDrawnDataPointIndex, which DeleteSamplesBeforeX shifts down when old samples go.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.ComponentModel;

#region Indirect imports from Arction.Direct3D9, Arction.DirectX

using SharpDX;
using SharpDX.Direct3D9;
using Arction.DirectXInit;

#endregion

namespace Arction.LightningChartUltimate.SeriesXY
{
    /// <summary>
    /// Sample data series class.
    /// </summary>
    [Serializable()]
    [Description("Sample data series class.")]
    public partial class SampleDataSeries : PointLineSeriesBase, ITrackable, ILevelTriggable, IRealtimeShiftable
    {
        #region Construction and destruction

        /// <summary>
        /// Constructor.
        /// </summary>
        public SampleDataSeries()
        {
            // Starts the series with empty sample arrays and a zero point count, with no axes or
            // owner assigned.
            Construct();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Owner.</param>
        /// <param name="axisX">AxisX.</param>
        /// <param name="axisY">AxisY.</param>
        public SampleDataSeries(Arction.LightningChartUltimate.Views.ViewXY.ViewXY owner,
            Arction.LightningChartUltimate.Axes.AxisX axisX,
            Arction.LightningChartUltimate.Axes.AxisY axisY) : base(owner)
        {
            // The axes and the owner are stored before Construct runs, so both are already in
            // place when base initialisation happens.
            m_axisY = axisY;
            m_axisX = axisX;
            SetOwner(owner);
            Construct();
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~SampleDataSeries()
        {
            // As a finalizer this runs on the garbage collector's thread; it releases the vertex
            // buffer only when one was created.
            if (m_vertexBuffer != null)
            {
                m_vertexBuffer.Dispose();
                m_vertexBuffer = null;
            }
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Initial size of the sample arrays.
        /// </summary>
        protected const int ciSamplesInitialSize = 0;

        /// <summary>
        /// Capacity can exceed the point count after AddSamples grows it by half again, so only the
        /// first m_iDataPointCount entries are valid; this array is used only while SampleFormat is
        /// DoubleFloat.
        /// </summary>
        internal double[] m_aSamplesDouble;
        /// <summary>
        /// Float counterpart of m_aSamplesDouble, used only while SampleFormat is SingleFloat;
        /// entries beyond m_iDataPointCount are spare capacity.
        /// </summary>
        internal float[] m_aSamplesSingle;
        /// <summary>
        /// Picks which of the two arrays every read and write uses; the array of the other format
        /// is left alone.
        /// </summary>
        internal SampleFormat m_enumSampleFormat = SampleFormat.DoubleFloat;
        /// <summary>
        /// Samples per X unit; sample i sits at m_dFirstSampleTimeStamp + i / m_dSamplingFrequency,
        /// so at 100 Hz sample 250 lies 2.5 units after the first.
        /// </summary>
        internal double m_dSamplingFrequency = 1d;
        /// <summary>
        /// X value of index 0; DeleteSamplesBeforeX moves it forward by the dropped count divided
        /// by the frequency so surviving samples keep their X.
        /// </summary>
        internal double m_dFirstSampleTimeStamp = 1d;
        /// <summary>
        /// Backing value for ScrollModePointsKeepLevel, starting at 5; the setter keeps it at 1 or
        /// more.
        /// </summary>
        internal byte m_btScrollModePointsKeepLevel = 5;

        #endregion

        #region Public members

        /// <summary>
        /// Delegate for event OldDataDroppedHandler.
        /// </summary>
        [Description("Delegate for event OldDataDroppedHandler.")]
        public delegate void OldDataDroppedHandler(SampleDataSeries series, double existingDataPointMinX, double droppedBeforeX);

        /// <summary>
        /// Old data points have been dropped
        /// </summary>
        [field: NonSerialized]
        [Description("Old data points have been dropped")]
        public event OldDataDroppedHandler OldDataDropped;

        /// <summary>
        /// Cursor tracking enabled.
        /// </summary>
        [DefaultValue(true)]
        [Description("Cursor tracking enabled.")]
        public bool CursorTrackEnabled
        {
            // Setting this raises a change notification with flag 0 even when the value is
            // unchanged.
            get { return m_bEnableCursorTracking; }
            set
            {
                m_bEnableCursorTracking = value;
                this.ChildPropertyChanged(this, this, 0, "");
            }
        }

        /// <summary>
        /// Sample format.
        /// </summary>
        [Description("Sample format.")]
        [DefaultValue(SampleFormat.DoubleFloat)]
        public SampleFormat SampleFormat
        {
            get { return m_enumSampleFormat; }
            set
            {
                // Changing the format under the lock keeps a render or append on another thread
                // from reading the count against the wrong array.
                lock (m_lockDataPoints)
                {
                    // Only a real change of format empties the series; both arrays are kept, but
                    // the count is reset because their data no longer matches the new format.
                    if (m_enumSampleFormat != value)
                    {
                        m_iDataPointCount = 0;
                        m_stat.PointCount = 0;
                    }
                    m_enumSampleFormat = value;
                }
                // Notifies even when the format was set to the value it already had.
                this.ChildPropertyChanged(this, this, 32u, "");
            }
        }

        /// <summary>
        /// Sampling frequency in Hz.
        /// </summary>
        [Description("Sampling frequency in Hz.")]
        [DefaultValue(typeof(double), "1")]
        public double SamplingFrequency
        {
            get { return m_dSamplingFrequency; }
            set
            {
                m_dSamplingFrequency = value;
                // Only XMax depends on the frequency, so XMin is left as is; with first stamp 0,
                // 1001 samples and 1000 Hz, XMax becomes 0 + 1000 / 1000 = 1.0.
                m_stat.XMax = m_dFirstSampleTimeStamp + (m_iDataPointCount - 1) / m_dSamplingFrequency;
                this.ChildPropertyChanged(this, this, 32u, "");
            }
        }

        /// <summary>
        /// First sample time stamp.
        /// </summary>
        [Description("First sample time stamp.")]
        public double FirstSampleTimeStamp
        {
            get { return m_dFirstSampleTimeStamp; }
            set
            {
                m_dFirstSampleTimeStamp = value;
                // Both ends of the range move with the first stamp, but only XMax is recomputed
                // here; with 11 samples at 10 Hz and a new first stamp of 5, XMax becomes 5 + 10 /
                // 10 = 6.
                m_stat.XMax = m_dFirstSampleTimeStamp + (m_iDataPointCount - 1) / m_dSamplingFrequency;
                this.ChildPropertyChanged(this, this, 32u, "");
            }
        }

        /// <summary>
        /// Series samples, Double format.
        /// </summary>
        [Description("Series samples, Double format.")]
        public double[] SamplesDouble
        {
            get { return m_aSamplesDouble; }
            set
            {
                // The setter keeps the caller's array itself, so later writes into that array
                // change the series directly; it throws unless SampleFormat is DoubleFloat.
                DoSetSamplesDouble(value);
                this.ChildPropertyChanged(this, this, 32u, "");
            }
        }

        /// <summary>
        /// Series samples, Single format.
        /// </summary>
        [Description("Series samples, Single format.")]
        public float[] SamplesSingle
        {
            get { return m_aSamplesSingle; }
            set
            {
                // Keeps the caller's float array itself and throws unless SampleFormat is
                // SingleFloat.
                DoSetSamplesSingle(value);
                this.ChildPropertyChanged(this, this, 32u, "");
            }
        }

        /// <summary>
        /// Stabilize scrolling mode by rounding shifting to nearest integer pixel position.
        /// </summary>
        [DefaultValue(false)]
        [Description("Stabilize scrolling mode by rounding shifting to nearest integer pixel position.")]
        public bool ScrollingStabilizing
        {
            get { return m_bScrollModeShiftPixelRounding; }
            set
            {
                // The old value is remembered so a redraw is requested only when the flag actually
                // flips.
                bool bOldValue = m_bScrollModeShiftPixelRounding;
                m_bScrollModeShiftPixelRounding = value;
                if (bOldValue != m_bScrollModeShiftPixelRounding)
                    this.ChildPropertyChanged(this, this, 32u, "");
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Constructor.
        /// </summary>
        protected override void Construct()
        {
            // Base initialisation runs first so the series' own empty arrays are not replaced
            // afterwards.
            base.Construct();
            // Both format arrays start empty instead of null, which lets the append and read paths
            // index and copy them without null checks.
            m_aSamplesSingle = new float[0];
            m_aSamplesDouble = new double[0];
            m_iDataPointCount = 0;
        }

        #endregion

        #region Interface implementations

        /// <summary>
        /// Replaces the double array wholesale and resets the count and X statistics to match it;
        /// the format check runs before the lock, so a mismatch throws without touching state.
        /// </summary>
        private void DoSetSamplesDouble(double[] aSamples)
        {
            if (m_enumSampleFormat != SampleFormat.DoubleFloat)
                throw new ChartException(ErrorType.SampleFormatMismatch, global::A.TI.B(40334), DateTime.Now);
            // The new array, the count and the stats change together under the lock, so a
            // concurrent render never sees a count larger than the array.
            lock (m_lockDataPoints)
            {
                m_aSamplesDouble = aSamples;

                // A null argument is turned into an empty array, so later code can always read
                // Length.
                if (m_aSamplesDouble != null)
                    m_iDataPointCount = m_aSamplesDouble.Length;
                else
                {
                    m_aSamplesDouble = new double[0];
                    m_iDataPointCount = 0;
                }

                // Both changed-point indices go back to zero because the whole array was replaced.
                m_iChangedPointsStartIndex = 0;
                m_iChangedPointsEndIndex = 0;
                // Clearing this flag keeps OnDeserialized from wiping data supplied by the caller.
                m_bPointsCreatedByDesignerRandomizer = false;

                m_stat.PointCount = m_iDataPointCount;
                // An empty array leaves XMin and XMax at their previous values; only PointCount
                // drops to zero.
                if (m_iDataPointCount > 0)
                {
                    m_stat.XMin = m_dFirstSampleTimeStamp;
                    // A frequency of zero or less would make the division meaningless, so the
                    // range is given a tiny nonzero width of 0.0001 instead.
                    if (m_dSamplingFrequency > 0)
                        m_stat.XMax = m_dFirstSampleTimeStamp + (m_iDataPointCount - 1) / m_dSamplingFrequency;
                    else
                        m_stat.XMax = m_stat.XMin + 0.0001;
                }
            }
        }

        /// <summary>
        /// Float counterpart of DoSetSamplesDouble with the same null, count and statistics
        /// handling; it throws unless the format is SingleFloat.
        /// </summary>
        private void DoSetSamplesSingle(float[] aSamples)
        {
            if (m_enumSampleFormat != SampleFormat.SingleFloat)
                throw new ChartException(ErrorType.SampleFormatMismatch, global::A.TI.B(40334), DateTime.Now);

            lock (m_lockDataPoints)
            {
                // The reference is stored without copying, so the series shares this array with
                // the caller.
                m_aSamplesSingle = aSamples; 
                if (m_aSamplesSingle != null)
                    m_iDataPointCount = m_aSamplesSingle.Length;
                else
                {
                    m_aSamplesSingle = new float[0];
                    m_iDataPointCount = 0;
                }

                // Resets change tracking and the designer flag for the same reasons as the double
                // path.
                m_iChangedPointsStartIndex = 0;
                m_iChangedPointsEndIndex = 0;
                m_bPointsCreatedByDesignerRandomizer = false;

                // The stats follow the new count; with zero samples the previous X range is left
                // in place.
                m_stat.PointCount = m_iDataPointCount;
                if (m_iDataPointCount > 0)
                {
                    m_stat.XMin = m_dFirstSampleTimeStamp;
                    // With the frequency not positive, XMax is set just above XMin so the range is
                    // never empty.
                    if (m_dSamplingFrequency > 0)
                        m_stat.XMax = m_dFirstSampleTimeStamp + (m_iDataPointCount - 1) / m_dSamplingFrequency;
                    else
                        m_stat.XMax = m_stat.XMin + 0.0001;
                }
            }
        }

        /// <summary>
        /// Seek start point for data. When in scroll mode, we cannot draw all points in every iteration.
        /// </summary>
        /// <param name="startXValue"></param>
        /// <returns></returns>
        protected int SeekVisibleRangeStartPointIndex(double startXValue)
        {
            // Returns the index of the sample at or just before startXValue, clamped to the valid
            // range, or -1 when there is no data or all data ends before startXValue.
            int iXStart = 0;

            // Returns -1 on an empty series, so callers treat it as nothing to draw.
            if (m_iDataPointCount == 0)
                return -1;

            // When the last sample's X is still before the start, nothing is visible; for example,
            // first stamp 10, 500 samples at 100 Hz ends at 14.99, so a start of 20 gives -1.
            if (m_dFirstSampleTimeStamp + (m_iDataPointCount - 1) / m_dSamplingFrequency < startXValue)
                return -1;

            // The cast truncates toward zero; with first stamp 10 and 100 Hz, start 12.345 gives
            // 234.5, so index 234, the sample at 12.34 just before the start.
            iXStart = (int)((startXValue - m_dFirstSampleTimeStamp) * m_dSamplingFrequency);
            // A start before the first sample gives a negative index, which is clamped to 0; a
            // start past the end is clamped to the last index.
            if (iXStart < 0)
                return 0;
            else if (iXStart >= m_iDataPointCount - 1)
                return m_iDataPointCount - 1;
            else
                return iXStart;
        }

        /// <summary>
        /// Add samples to the end of the series. The series is optimized for adding points to the end, so it's very efficient.
        /// </summary>
        /// <param name="samples">Samples to add.</param>
        /// <param name="invalidateChart"></param>
        /// <returns>Returns the amount of data points in the data series.</returns>
        public int AddSamples(double[] samples, bool invalidateChart)
        {
            // Null or empty input is a no-op that just reports the current count.
            if (samples == null || samples.Length == 0)
                return m_iDataPointCount;

            // A format mismatch is reported through the chart's exception handler, when a chart is
            // attached, instead of being thrown, and no data changes.
            if (m_enumSampleFormat != SampleFormat.DoubleFloat)
            {
                if (m_chart != null)
                    m_chart.HandleException(ErrorType.SampleFormatMismatch, this, global::A.TI.B(40334), "", false);
                return m_iDataPointCount;
            }
            lock (m_lockDataPoints)
            {
                // The array grows only when the new samples do not fit in the spare capacity left
                // by earlier growth.
                if (m_iDataPointCount + samples.Length > m_aSamplesDouble.Length)
                {
                    // The new capacity is 1.5 times the needed count, so repeated small appends
                    // rarely reallocate; 100 stored plus 20 new gives 6 * 120 / 4 = 180 slots.
                    int newSize = 6 * (m_iDataPointCount + samples.Length) / 4;
                    double[] newArray = null;
                    try
                    {
                        newArray = new double[newSize];
                    }
                    catch (OutOfMemoryException)
                    {
                        // After a failed allocation a full collection is forced and the allocation
                        // tried once more before giving up.
                        GC.Collect();
                        try
                        {
                            newArray = new double[newSize];
                        }
                        catch (OutOfMemoryException e)
                        {
                            if (m_chart != null)
                                m_chart.HandleException(ErrorType.MemoryAllocationError, this, global::A.TI.B(38967), e.StackTrace, false);
                            // If the second allocation also fails, the error is reported and the
                            // method returns the old count with the series unchanged.
                            return m_iDataPointCount;
                        }
                    }
                    // Only the valid part of the old array is copied; its spare tail holds nothing
                    // useful.
                    Array.Copy(m_aSamplesDouble, newArray, m_iDataPointCount);
                    m_aSamplesDouble = newArray;
                }
                // The new samples go right after the last valid one, and the count grows by
                // exactly their number.
                Array.Copy(samples, 0, m_aSamplesDouble, m_iDataPointCount, samples.Length);
                m_iDataPointCount += samples.Length;
                m_stat.PointCount = m_iDataPointCount;
                if (m_iDataPointCount > 0)
                {
                    // The appended samples lengthen the series at the end, so XMin stays at the
                    // first stamp and only XMax moves.
                    m_stat.XMin = m_dFirstSampleTimeStamp;
                    m_stat.XMax = m_dFirstSampleTimeStamp + (m_iDataPointCount - 1) / m_dSamplingFrequency;
                }
            }

            // The flag setup below runs after the lock is released; it records what changed for
            // the next draw and does not touch the sample data.
            bool bEraseOldDrawData = false;

            // In Sweeping scroll mode, once the scroll position has passed the axis maximum, flag
            // 0 is set false instead of true.
            if (m_chart != null)
                if (m_axisX != null)
                    bEraseOldDrawData = (m_axisX.m_enumScrollMode == Arction.LightningChartUltimate.XAxisScrollMode.Sweeping && m_axisX.m_dScrollPos > m_axisX.m_dMaximum);

            // Slot 0 is cleared while sweeping past the axis end and set otherwise; slot 1 is
            // always set, so the next draw-data update knows points arrived.
            m_aHasPointsChangedSinceLastDrawdataUpdate[0] = !bEraseOldDrawData;
            m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;
            m_bHasPointsChangedSinceLastDraw = true;

            // Delay Invalidation
            if (m_chart != null && m_chart.m_animationSpeed == 0)
                m_bDelayedRedrawRequired = !invalidateChart;

            // Invalidating on every call can be skipped by passing false, which relies on the
            // delayed redraw flag above.
            if (invalidateChart)
                this.ChildPropertyChanged(this, this, 0, "");
            return m_iDataPointCount;
        }

        /// <summary>
        /// Add samples to the end of the series. The series is optimized for adding points to the end, so it's very efficient.
        /// </summary>
        /// <param name="samples">Samples to add.</param>
        /// <param name="invalidateChart"></param> 
        /// <returns>Returns the amount of data points in the data series.</returns>
        public int AddSamples(float[] samples, bool invalidateChart)
        {
            // Float overload of AddSamples: same no-op on empty input, growth rule, retry on
            // memory failure and draw-flag logic, using the float array.
            if (samples == null || samples.Length == 0)
                return m_iDataPointCount;

            // A mismatch is reported through the chart's handler when a chart is attached, and the
            // current count is returned with nothing changed.
            if (m_enumSampleFormat != SampleFormat.SingleFloat)
            {
                if (m_chart != null)
                    m_chart.HandleException(ErrorType.SampleFormatMismatch, this, global::A.TI.B(40334), "", false);
                return m_iDataPointCount;
            }
            lock (m_lockDataPoints)
            {
                // Grows the float array to 1.5 times the required count only when the samples do
                // not fit in spare capacity.
                if (m_iDataPointCount + samples.Length > m_aSamplesSingle.Length)
                {
                    int newSize = 6 * (m_iDataPointCount + samples.Length) / 4;
                    float[] newArray = null;
                    try
                    {
                        newArray = new float[newSize];
                    }
                    catch (OutOfMemoryException)
                    {
                        // A forced collection gives the second allocation attempt a chance before
                        // the error is reported.
                        GC.Collect();
                        try
                        {
                            newArray = new float[newSize];
                        }
                        catch (OutOfMemoryException e)
                        {
                            if (m_chart != null)
                                m_chart.HandleException(ErrorType.MemoryAllocationError, this, global::A.TI.B(38967), e.StackTrace, false);
                            return m_iDataPointCount;
                        }
                    }
                    // Copies only the valid samples into the larger array before the new ones are
                    // appended.
                    Array.Copy(m_aSamplesSingle, newArray, m_iDataPointCount);
                    m_aSamplesSingle = newArray;
                }
                // Appends after the last valid sample and advances the count.
                Array.Copy(samples, 0, m_aSamplesSingle, m_iDataPointCount, samples.Length);
                m_iDataPointCount += samples.Length;
                m_stat.PointCount = m_iDataPointCount;
                if (m_iDataPointCount > 0)
                {
                    m_stat.XMin = m_dFirstSampleTimeStamp;
                    m_stat.XMax = m_dFirstSampleTimeStamp + (m_iDataPointCount - 1) / m_dSamplingFrequency;
                }
            }

            bool bEraseOldDrawData = false;

            // Same sweep check as the double overload: past the axis maximum in Sweeping mode,
            // slot 0 of the change flags becomes false.
            if (m_chart != null)
                if (m_axisX != null)
                    bEraseOldDrawData = (m_axisX.m_enumScrollMode == Arction.LightningChartUltimate.XAxisScrollMode.Sweeping && m_axisX.m_dScrollPos > m_axisX.m_dMaximum);

            m_aHasPointsChangedSinceLastDrawdataUpdate[0] = !bEraseOldDrawData;
            m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;
            m_bHasPointsChangedSinceLastDraw = true;

            // Delay Invalidation
            if (m_chart != null && m_chart.m_animationSpeed == 0)
                m_bDelayedRedrawRequired = !invalidateChart;

            if (invalidateChart)
                this.ChildPropertyChanged(this, this, 0, "");
            return m_iDataPointCount;
        }
        /// <summary>
        /// Multiply all samples in series by given factor.
        /// </summary>
        /// <param name="factor"></param>
        public void MultiplySamples(double factor)
        {
            // Scales only the first m_iDataPointCount entries of the active format's array; spare
            // capacity and the other format's array are left untouched.
            lock (m_lockDataPoints)
            {
                if (m_enumSampleFormat == SampleFormat.DoubleFloat)
                {
                    if (m_aSamplesDouble != null)
                    {
                        for (int i = 0; i < m_iDataPointCount; i++)
                        {
                            m_aSamplesDouble[i] = m_aSamplesDouble[i] * factor;
                        }
                    }
                }
                else if (m_enumSampleFormat == SampleFormat.SingleFloat)
                {
                    // In float format the factor is cast once to float, so precision is lost
                    // before the multiplication.
                    float fFactor = (float)factor;

                    if (m_aSamplesSingle != null)
                    {
                        for (int i = 0; i < m_iDataPointCount; i++)
                        {
                            m_aSamplesSingle[i] = m_aSamplesSingle[i] * fFactor;
                        }
                    }
                }
            }
            // Called after the lock is released, once every sample has been scaled.
            OnSamplesModified();
        }

        /// <summary>
        /// Adds offset to all samples in series.
        /// </summary>
        /// <param name="offset"></param>
        public void AddOffsetToSamples(double offset)
        {
            // Adds the offset in place to the valid samples of the active format's array only.
            lock (m_lockDataPoints)
            {
                if (m_enumSampleFormat == SampleFormat.DoubleFloat)
                {
                    if (m_aSamplesDouble != null)
                    {
                        for (int i = 0; i < m_iDataPointCount; i++)
                        {
                            m_aSamplesDouble[i] += offset;
                        }
                    }
                }
                else if (m_enumSampleFormat == SampleFormat.SingleFloat)
                {
                    // The offset is narrowed to float once for the float array, so very small
                    // offsets can round away.
                    float fOffset = (float)offset;

                    if (m_aSamplesSingle != null)
                    {
                        for (int i = 0; i < m_iDataPointCount; i++)
                        {
                            m_aSamplesSingle[i] += fOffset;
                        }
                    }
                }
            }
            // Called outside the lock after all samples have been shifted.
            OnSamplesModified();
        }

        /// <summary>
        /// Deletes all samples beginning from the start of the series and until the given X value. 
        /// Deleted (old) samples are lost and the first sample timestamp is 
        /// updated accordingly.
        /// </summary>
        /// <param name="xValue">X coordinate.</param>
        public void DeleteSamplesBeforeX(double xValue)
        {
            // Removes whole samples from the front and compacts the remainder into a fresh array,
            // keeping the X value of every surviving sample unchanged.
            lock (m_lockDataPoints)
            {
                // The index of the first sample to keep stays 0 unless xValue lies after the first
                // stamp, so nothing is removed for an X at or before the start.
                int iSampleIndex = 0;
                // Truncation keeps the sample that straddles xValue; with first stamp 0, 10 Hz and
                // x = 2.55, the product is 25.5, so 25 samples go.
                if (m_dFirstSampleTimeStamp < xValue && m_iDataPointCount > 0)
                    iSampleIndex = (int)((xValue - m_dFirstSampleTimeStamp) * m_dSamplingFrequency);
                // An X past the end removes every sample, leaving a count of zero.
                if (iSampleIndex > m_iDataPointCount)
                    iSampleIndex = m_iDataPointCount;

                if (iSampleIndex > 0)
                {
                    if (m_enumSampleFormat == SampleFormat.DoubleFloat)
                    {
                        // The new array keeps half again the remaining count as spare room; 75
                        // survivors get 6 * 75 / 4 = 112 slots.
                        int iNewSize = 6 * (m_iDataPointCount - iSampleIndex) / 4;
                        double[] newArray = null;
                        try
                        {
                            newArray = new double[iNewSize];
                        }
                        catch (OutOfMemoryException)
                        {
                            // One retry after a forced collection; if it still fails the error is
                            // reported and the series is left untouched.
                            GC.Collect();
                            try
                            {
                                newArray = new double[iNewSize];
                            }
                            catch (OutOfMemoryException e)
                            {
                                if (m_chart != null)
                                    m_chart.HandleException(ErrorType.MemoryAllocationError, this, global::A.TI.B(39630), e.StackTrace, false);
                                return;
                            }
                        }

                        // Copies the survivors to the start of the new array, so old index
                        // iSampleIndex becomes index 0.
                        Array.Copy(m_aSamplesDouble, iSampleIndex, newArray, 0, m_iDataPointCount - iSampleIndex);
                        m_aSamplesDouble = newArray;
                    }
                    else if (m_enumSampleFormat == SampleFormat.SingleFloat)
                    {
                        // Same 1.5 times sizing for the float array.
                        int iNewSize = 6 * (m_iDataPointCount - iSampleIndex) / 4;
                        float[] newArray = null;

                        try
                        {
                            newArray = new float[iNewSize];
                        }
                        catch (OutOfMemoryException)
                        {
                            // Retries the float allocation once after collecting; a second failure
                            // returns with nothing changed.
                            GC.Collect();
                            try
                            {
                                newArray = new float[iNewSize];
                            }
                            catch (OutOfMemoryException e)
                            {
                                if (m_chart != null)
                                    m_chart.HandleException(ErrorType.MemoryAllocationError, this, global::A.TI.B(39630), e.StackTrace, false);
                                return;
                            }
                        }

                        // Shifts the float survivors down to index 0.
                        Array.Copy(m_aSamplesSingle, iSampleIndex, newArray, 0, m_iDataPointCount - iSampleIndex);
                        m_aSamplesSingle = newArray;
                    }

                    // With 100 samples at 10 Hz from stamp 0 and 25 removed, 75 remain and the
                    // first stamp becomes 0 + 25 / 10 = 2.5.
                    m_iDataPointCount -= iSampleIndex;
                    m_stat.PointCount = m_iDataPointCount;
                    m_dFirstSampleTimeStamp += iSampleIndex / m_dSamplingFrequency;
                    // When all samples were removed, XMin and XMax keep their old values and only
                    // PointCount drops to zero.
                    if (m_iDataPointCount > 0)
                    {
                        m_stat.XMin = m_dFirstSampleTimeStamp;
                        m_stat.XMax = m_dFirstSampleTimeStamp + (m_iDataPointCount - 1) / m_dSamplingFrequency;
                    }
                    // The render bookkeeping indices point into the array, so they move down by
                    // the same amount and stop at 0, letting GetRenderPoints continue from the
                    // right sample.
                    m_iDrawDataStartIndex -= iSampleIndex;
                    if (m_iDrawDataStartIndex < 0)
                        m_iDrawDataStartIndex = 0;
                    m_iLastDrawnDataPointIndex -= iSampleIndex;
                    if (m_iLastDrawnDataPointIndex < 0)
                        m_iLastDrawnDataPointIndex = 0;
                }
            }
        }

        /// <summary>
        /// Trigger pos seek.
        /// </summary>
        /// <param name="trigPosX">Found trigger position.</param>
        /// <param name="trigLevel">Trigger level.</param>
        /// <param name="seekStartX">Seek start X coordinate.</param>
        /// <param name="seekEndX">Seek end X coordinate.</param>
        /// <param name="edge">Edge.</param>
        public bool SeekTriggerPos(out double trigPosX, double trigLevel, double seekStartX, double seekEndX, TriggeringEdge edge)
        {
            // The out value is 0 whenever no crossing is found.
            trigPosX = 0.0;
            // Performs trig seek.
            lock (m_lockDataPoints)
            {
                // Converts the seek start to a sample index by truncation; a start before the
                // first sample gives a negative index and the method returns false without
                // scanning.
                int iXStart = (int)((seekStartX - m_dFirstSampleTimeStamp) * m_dSamplingFrequency);
                if (iXStart < 0)
                    return false;

                if (m_enumSampleFormat == SampleFormat.DoubleFloat)
                {
                    // Scanning from the next index makes i - 1 valid, so each step compares one
                    // pair of neighbouring samples.
                    for (int i = iXStart + 1; i < m_iDataPointCount; i++)
                    {
                        double dTimestamp = m_dFirstSampleTimeStamp + i / m_dSamplingFrequency;

                        // Samples before seekStartX are skipped, and the scan stops at the first
                        // sample past seekEndX.
                        if (dTimestamp >= seekStartX)
                        {
                            if (dTimestamp > seekEndX)
                                break;

                            if (edge == TriggeringEdge.Rising)
                            {
                                // A rising crossing needs the previous sample below the level and
                                // the current one at or above it; with level 0.5, samples 0.2 then
                                // 0.7 trigger at the second sample's X.
                                if (m_aSamplesDouble[i - 1] < trigLevel && m_aSamplesDouble[i] >= trigLevel)
                                {
                                    trigPosX = dTimestamp;
                                    return true;
                                }
                            }
                            else
                            {
                                // Any edge other than Rising is treated as falling: previous above
                                // the level and current at or below it.
                                if (m_aSamplesDouble[i - 1] > trigLevel && m_aSamplesDouble[i] <= trigLevel)
                                {
                                    trigPosX = dTimestamp;
                                    return true;
                                }

                            }
                        }
                    }
                }
                else if (m_enumSampleFormat == SampleFormat.SingleFloat)
                {
                    // Float path, same scan: the index starts one past the seek start so each step
                    // has a previous sample to compare.
                    for (int i = iXStart + 1; i < m_iDataPointCount; i++)
                    {
                        double dTimestamp = m_dFirstSampleTimeStamp + i / m_dSamplingFrequency;

                        // Only samples inside seekStartX to seekEndX can trigger; the loop ends at
                        // the first one past the end.
                        if (dTimestamp >= seekStartX)
                        {
                            if (dTimestamp > seekEndX)
                                break;

                            if (edge == TriggeringEdge.Rising)
                            {
                                // The float samples are widened for comparison, and the first
                                // rising crossing in the window returns that sample's X.
                                if (m_aSamplesSingle[i - 1] < trigLevel && m_aSamplesSingle[i] >= trigLevel)
                                {
                                    trigPosX = dTimestamp;
                                    return true;
                                }
                            }
                            else
                            {
                                // Falling edge on float samples: above the level, then at or below
                                // it.
                                if (m_aSamplesSingle[i - 1] > trigLevel && m_aSamplesSingle[i] <= trigLevel)
                                {
                                    trigPosX = dTimestamp;
                                    return true;
                                }

                            }
                        }
                    }
                }
            }
            // Reached when the window holds no crossing, the data ends first or the format is
            // neither supported value.
            return false;
        }

        /// <summary>
        /// Clear all data from the series.
        /// </summary>
        public override void Clear()
        {
            // Both format arrays are replaced by empty ones, not only the active one, so switching
            // format afterwards starts from no data either way.
            lock (m_lockDataPoints)
            {
                m_aSamplesSingle  = new float[0];
                m_aSamplesDouble  = new double[0];
                if (m_enumSampleFormat == SampleFormat.DoubleFloat)
                {
                    m_aSamplesDouble = new double[0];
                }
                else if (m_enumSampleFormat == SampleFormat.SingleFloat)
                {
                    m_aSamplesSingle = new float[0];
                }
                m_iDataPointCount = 0;
                m_stat.PointCount = m_iDataPointCount;
                // The stats are marked invalid so the chart does not rely on the ranges left over
                // from the cleared data.
                m_stat.StatDataValid = false;
            }
            
            // Setting both change flags and zeroing the draw offsets makes the next draw rebuild
            // everything from index 0.
            m_aHasPointsChangedSinceLastDrawdataUpdate[0] = true;
            m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;
            m_iDrawDataUpdateFirstChangedIndex = 0;
            m_iDrawDataScrollOffset = 0;

            // Quick Clear
            m_lPointsSingle.Clear();
            // The cached vertex lists are emptied right away, so stale points are not drawn before
            // the next rebuild.
            m_lPointsHighLow.Clear();
            m_lPointsLineFill.Clear();
            m_lPointsMIPOptimized.Clear();

            // Notifies with flag 0 after the data and the caches are both empty.
            this.ChildPropertyChanged(this, this, 0, "");
        }

        /// <summary>
        /// Gets X min-max values (range).
        /// </summary>
        public override bool GetXMinMax(out double xMin, out double xMax)
        {
            // Both outputs are 0 and the result false when the series is empty.
            xMin = 0;
            xMax = 0;
            if (m_iDataPointCount <= 0)
                return false;
            // The range is computed from the stamp and frequency, not from stored X values; 11
            // samples at 10 Hz from 2.0 give 2.0 to 3.0.
            xMin = m_dFirstSampleTimeStamp;
            xMax = m_dFirstSampleTimeStamp + (m_iDataPointCount-1) / m_dSamplingFrequency;
            return true;
        }

        /// <summary>
        /// Builds rendering point array.
        /// </summary>
        /// <param name="dAxisXMin">X axis minimum.</param>
        /// <param name="dAxisXMax">X axis maximum.</param>
        /// <param name="iClientAreaWidth">Client area width.</param>
        /// <param name="iGraphMarginLeft">Left margin of the graph.</param>
        /// <param name="iGraphMarginRight">Right margin of the graph.</param>
        /// <param name="iUpdateMode">1 updates the scroll offset, other values the first changed index.</param>
        /// <param name="dMinStartX">Minimum X value to start rendering from.</param>
        /// <param name="iExtDataPointCount">Extra data points taken before the visible range.</param>
        /// <param name="dXOffset">Offset added to X coordinates.</param>
        /// <returns>Rendering points.</returns>
        internal override PointFloat[] GetRenderPoints(double dAxisXMin, double dAxisXMax, int iClientAreaWidth, int iGraphMarginLeft, int iGraphMarginRight, int iUpdateMode, double dMinStartX, int iExtDataPointCount, double dXOffset)
        {
            // Returns null when the series is not attached to both axes and a chart, because the
            // coordinate math needs all three.
            if (m_axisY == null || m_axisX == null || m_chart == null)
                return null;

            bool bReversedXAxis = m_axisX.m_bReversed;
            bool bReversedYAxis = m_axisY.m_bReversed;

            float fGraphMinTop, fGraphHeight;
            // Gets the vertical segment the Y axis draws in, which is needed when the view stacks
            // several Y axes.
            m_axisY.GetGraphSegmentTopAndHeight(out fGraphMinTop, out fGraphHeight);

            // Coordinate calculation prerequisites.
            double dGraphLeft = iGraphMarginLeft;
            // A reversed X axis measures from the right edge, one pixel in, so its rightmost
            // sample lands inside the graph.
            double dGraphRight = iClientAreaWidth - iGraphMarginRight; 
            double dGraphHeightMinus1 = fGraphHeight - 1;
            if (bReversedXAxis)
                dGraphRight--;

            double dGraphWidth = iClientAreaWidth - dGraphLeft - iGraphMarginRight;
            double dGraphWidthMinus1 = dGraphWidth - 1;

            // Both factors default to 1 so that a zero-width axis range does not divide by zero.
            double dCoordFactor = 1;
            double dCoordFactor2 = 1;

            double dAxisYMin = m_axisY.m_dMinimum;
            double dAxisYMax = m_axisY.m_dMaximum;

            // Sample spacing in X units; the stop test below uses it to look at the previous
            // sample's X.
            double dDeltaT = 1 / m_dSamplingFrequency;

            bool bAxisYIsLogarithmic = (m_axisY.m_scaleType == ScaleType.Logarithmic);
            bool bAxisXIsLogarithmic = (m_axisX.m_scaleType == ScaleType.Logarithmic);

            // Calculate X axis log function limits.
            double dXLogMin = m_axisX.ActualLogarithm(dAxisXMin);
            // Log limits are computed even for linear axes, but only the logarithmic branch uses
            // them.
            double dXLogMax = m_axisX.ActualLogarithm(dAxisXMax);

            double dRangeLengthLog = dXLogMax - dXLogMin;

            // Approach rendering point array from requested minimum timestamp.
            if (dAxisXMax - dAxisXMin != 0)
                dCoordFactor = (iClientAreaWidth - 1 - iGraphMarginLeft - iGraphMarginRight) / (dAxisXMax - dAxisXMin);
            if (dAxisYMax - dAxisYMin != 0)
                dCoordFactor2 = dGraphHeightMinus1 / (dAxisYMax - dAxisYMin);

            int iDataPointIndex = -1;

            PointFloat[] aRenderPoints = null;
            float fXOffset = (float)dXOffset;

            lock (m_lockDataPoints)
            {
                // Find start point. Take care, that there's always first one point before
                // the requested viewport to make line rendering smooth when scrolling.

                double dStartTimestamp = Math.Max(dAxisXMin, dMinStartX);

                // When the whole series ends before the requested start there is nothing to draw,
                // and null is returned.
                if (m_dFirstSampleTimeStamp + (m_iDataPointCount - 1) / m_dSamplingFrequency < dStartTimestamp)
                    return null;

                // A last drawn index of -1 means nothing has been drawn yet, so the start is
                // searched by X; otherwise drawing continues right after the last point drawn.
                if (m_iLastDrawnDataPointIndex == -1)
                    iDataPointIndex = SeekVisibleRangeStartPointIndex(dStartTimestamp);
                else
                {
                    // The continue index is clamped to the last sample, so it never runs past the
                    // data.
                    iDataPointIndex = m_iLastDrawnDataPointIndex + 1;
                    if (iDataPointIndex > m_iDataPointCount - 1)
                        iDataPointIndex = m_iDataPointCount - 1;
                }

                // Steps back by up to iExtDataPointCount samples to include points before the
                // range; the Math.Min keeps the subtraction from going below zero.
                iDataPointIndex -= Math.Min(iDataPointIndex, iExtDataPointCount);

                if (iDataPointIndex < 0)
                    return null;

                // Update scroll offset for efficient single series drawing.
                if (iUpdateMode == 1)
                    m_iDrawDataScrollOffset = iDataPointIndex;
                else
                    m_iDrawDataUpdateFirstChangedIndex = iDataPointIndex;

                m_stat.PointCount = m_iDataPointCount;

                // Visible range statistics updated in the end of this method.
                m_stat.VisibleXMin = m_dFirstSampleTimeStamp + iDataPointIndex / m_dSamplingFrequency;

                // Sized for every sample from the start to the end plus one spare slot; the array
                // is trimmed to the points actually written at the end.
                int iRenderPointCount = m_iDataPointCount - iDataPointIndex + 1;

                aRenderPoints = new PointFloat[iRenderPointCount];
                int iRenderIndex = 0;

                if (m_iDataPointCount > 0)
                {
                    // Starts as the last sample's X and is lowered if the loop stops at the axis
                    // maximum.
                    m_stat.VisibleXMax = m_dFirstSampleTimeStamp + (m_iDataPointCount - 1) / m_dSamplingFrequency;
                    m_stat.StatDataValid = true;
                }
                else
                    m_stat.StatDataValid = false;

                // Start at the extreme opposites so the first sample sets both; if no sample is
                // processed they stay at those extremes.
                double dVisibleYMin = double.MaxValue;
                double dVisibleYMax = double.MinValue;
                int iVisiblePointCount = 0;

                bool bEndBeforeMaxValueReached = false;

                float fDataPointXPrevious = 0;
                float fXCoordinate = 0;

                // Walks forward from the start index, turning each sample into one screen point
                // until the data ends or the right edge is passed.
                for (int i2 = iDataPointIndex; i2 < m_iDataPointCount; i2++)
                {
                    double dSample;
                    // Any format other than DoubleFloat reads the float array.
                    if (m_enumSampleFormat == SampleFormat.DoubleFloat)
                        dSample = m_aSamplesDouble[i2];
                    else
                        dSample = m_aSamplesSingle[i2];

                    double dTimestamp = m_dFirstSampleTimeStamp + i2 / m_dSamplingFrequency;

                    // Stop rendering when right graph bound is exceeded.
                    if (i2 > 0 && dTimestamp - dDeltaT >= dAxisXMax)
                    {
                        m_stat.VisibleXMax = dTimestamp - dDeltaT;

                        // Needed for line fill to know the last X value for dTimestamp:
                        m_dLastDrawnTimeStamp = dTimestamp - dDeltaT;
                        m_dLastDrawnXCoord = fDataPointXPrevious;
                        // Records the last drawn sample, one before the current one, so the next
                        // call can continue from there.
                        m_iLastDrawnDataPointIndex = i2 - 1;

                        bEndBeforeMaxValueReached = true;

                        break;
                    }

                    // Calculate proper X coordinate.
                    float fDataPointX;
                    if (bAxisXIsLogarithmic)
                    {
                        if (bReversedXAxis)
                        {
                            // RTL or BTT.
                            fDataPointX = (float)(dGraphRight - (m_axisX.ActualLogarithm(dTimestamp) - dXLogMin) * dGraphWidthMinus1 / dRangeLengthLog);
                        }
                        else
                        {
                            // LTR or TTB
                            fDataPointX = (float)(dGraphLeft + (m_axisX.ActualLogarithm(dTimestamp) - dXLogMin) * dGraphWidthMinus1 / dRangeLengthLog);
                        }
                    }
                    else
                    {
                        if (bReversedXAxis)
                        {
                            // RTL or BTT.
                            fDataPointX = (float)(dGraphRight - (dTimestamp - dAxisXMin) * dCoordFactor);
                        }
                        else
                        {
                            // LTR or TTB.
                            fDataPointX = (float)(dGraphLeft + (dTimestamp - dAxisXMin) * dCoordFactor);
                        }
                    }

                    // The caller's X offset is added before rounding, so it shifts every point by
                    // the same amount.
                    fXCoordinate = fDataPointX + fXOffset;

                    // Rounds half away from zero by truncating after adding or subtracting 0.5;
                    // 229.8 becomes 230, and -12.5 becomes -13.
                    if (fXCoordinate < 0)
                        fXCoordinate = (int)(fXCoordinate - 0.5);
                    else
                        fXCoordinate = (int)(fXCoordinate + 0.5);

                    // Create x coord
                    aRenderPoints[iRenderIndex].X = fXCoordinate;

                    // Create y coord
                    if (bAxisYIsLogarithmic)
                    {
                        if (bReversedYAxis)
                        {
                            // BTT(RTL)
                            aRenderPoints[iRenderIndex].Y = fGraphMinTop +  (float)((m_axisY.ActualLogarithm(dSample) - m_axisY.LogMin) * dGraphHeightMinus1 / (m_axisY.LogMax - m_axisY.LogMin));
                        }
                        else
                        {
                            // TTB (LTR)
                            aRenderPoints[iRenderIndex].Y = fGraphMinTop + fGraphHeight - 1f - (float)((m_axisY.ActualLogarithm(dSample) - m_axisY.LogMin) * dGraphHeightMinus1 / (m_axisY.LogMax - m_axisY.LogMin));
                        }
                    }
                    else
                    {
                        if (bReversedYAxis)
                        {
                            //BTT(RTL)
                            aRenderPoints[iRenderIndex].Y = fGraphMinTop - (float)((dSample - dAxisYMin) * -dCoordFactor2);
                        }
                        else
                        {
                            // TTB(LTR)
                            aRenderPoints[iRenderIndex].Y = fGraphMinTop + fGraphHeight - 1f - (float)((dSample - dAxisYMin) * dCoordFactor2);
                        }
                    }

                    // Counts every emitted point, including the extra points before the range and
                    // the one past the right edge.
                    iVisiblePointCount++;

                    iRenderIndex++;

                    // Find min and max
                    if (dSample < dVisibleYMin)
                        dVisibleYMin = dSample;

                    if (dSample > dVisibleYMax)
                        dVisibleYMax = dSample;

                    // Used for next iteration line fill calculations
                    fDataPointXPrevious = fDataPointX;
                }

                // All samples up to the end were processed.
                if (m_iDataPointCount > 0 && !bEndBeforeMaxValueReached)
                {
                    m_iLastDrawnDataPointIndex = m_iDataPointCount - 1;
                    m_dLastDrawnTimeStamp = m_dFirstSampleTimeStamp + (m_iDataPointCount - 1) / m_dSamplingFrequency;
                    m_dLastDrawnXCoord = fDataPointXPrevious;
                }

                // Statistics are written at the end so they describe exactly the points built in
                // this pass.
                m_stat.VisibleYMax = dVisibleYMax;
                m_stat.VisibleYMin = dVisibleYMin;
                m_stat.VisiblePointCount = iVisiblePointCount;

                // Drops the unused tail, leaving one entry per emitted point.
                Array.Resize<PointFloat>(ref aRenderPoints, iRenderIndex);
            }

            return aRenderPoints;
        }

        /// <summary>
        /// Solve X limits.
        /// </summary>
        /// <param name="axisX">X axis.</param>
        /// <param name="minFloat">Smallest X coordinate, or biggest when the axis is reversed.</param>
        /// <returns>True if a coordinate was found.</returns>
        internal bool GetXRange(Arction.LightningChartUltimate.Axes.AxisX axisX, out float minFloat)
        {
            // For a normal axis the leftmost point is wanted, and for a reversed axis the
            // rightmost, which is the one nearest the axis minimum on screen.
            bool xDirection = !axisX.m_bReversed;

            float smallest = float.MaxValue;
            float biggest = float.MinValue;

            float val;

            // Combine all point collections to one using a list
            List<PointVertex> lsPoints = new List<PointVertex>();         
            if (m_lPointsSingle != null)
                lsPoints.AddRange(m_lPointsSingle);
            if (m_lPointsHighLow != null)
                lsPoints.AddRange(m_lPointsHighLow);
            if (m_lPointsLineFill != null)
                lsPoints.AddRange(m_lPointsLineFill);
            if (m_lPointsMIPOptimized != null)
                lsPoints.AddRange(m_lPointsMIPOptimized);

            // Find x range
            foreach (PointVertex dPoint in lsPoints)
            {
                // Get X coordinate of the point as float
                if (PointVertexTools.GetX(dPoint, out val))
                {
                    // Only one of the two extremes is tracked, chosen by the axis direction.
                    if (xDirection && val < smallest)
                        smallest = val;
                    else if (!xDirection && val > biggest)
                        biggest = val;
                }
            }

            // Check range values
            if (xDirection)
            {
                minFloat = smallest;

                // If no point gave an X, the sentinel is still MaxValue and the method returns
                // false.
                return ((float)minFloat < Single.MaxValue);
            }
            else
            {
                minFloat = biggest;

                // For a reversed axis, false means no point moved the MinValue sentinel.
                return ((float)minFloat > Single.MinValue);
            }
        }

        /// <summary>
        /// Solve min-max Y values from visible X range.
        /// </summary>
        /// <param name="yMin"></param>
        /// <param name="yMax"></param>
        /// <param name="xRangeMin"></param>
        /// <param name="xRangeMax"></param>
        /// <param name="ignoreZeros"></param>
        /// <returns></returns>
        public override bool GetMinMaxFromXRange(out double yMin, out double yMax, double xRangeMin, double xRangeMax, bool ignoreZeros)
        {
            // A -1 from the seek, meaning no data or a range that starts after the data, is turned
            // into the count so the loops below do not run.
            int iXStart = SeekVisibleRangeStartPointIndex(xRangeMin);
            if (iXStart < 0)
                iXStart = m_iDataPointCount;

            double yrangeMin = System.Double.MaxValue;
            double yrangeMax = System.Double.MinValue;
            double sample;

            // The end index is the sample at xRangeMax, clamped to the
            // last sample; long prevents overflow for very wide ranges.
            long iIndex_xRangeMax = (long)((xRangeMax - m_dFirstSampleTimeStamp) * m_dSamplingFrequency);
            if (m_iDataPointCount - 1 < iIndex_xRangeMax)
                iIndex_xRangeMax = m_iDataPointCount - 1;

            if (m_enumSampleFormat == SampleFormat.DoubleFloat)
            {
                // Both ends are inclusive; with first stamp 0, 10 Hz and a range of 0.25 to 0.62,
                // the indices run from 2 to 6.
                for (long i = iXStart; i <= iIndex_xRangeMax; i++)
                {
                    sample = m_aSamplesDouble[i];
                    // With ignoreZeros set, exact zeros are skipped and leave the min and max
                    // alone.
                    if (!ignoreZeros || sample != 0.0f)
                    {
                        if (sample > yrangeMax)
                            yrangeMax = sample;
                        if (sample < yrangeMin)
                            yrangeMin = sample;
                    }
                }
            }
            else if (m_enumSampleFormat == SampleFormat.SingleFloat)
            {
                // The float loop applies the same inclusive bounds and zero skipping, widening
                // each sample to double.
                for (long i = iXStart; i <= iIndex_xRangeMax; i++)
                {
                    sample = m_aSamplesSingle[i];
                    if (!ignoreZeros || sample != 0.0f)
                    {
                        if (sample > yrangeMax)
                            yrangeMax = sample;
                        if (sample < yrangeMin)
                            yrangeMin = sample;
                    }
                }
            }

            // When no sample qualifies, for example every sample is zero and ignoreZeros is set,
            // the results stay at MaxValue and MinValue and the method returns false.
            yMin = yrangeMin;
            yMax = yrangeMax;

            // True only when at least one sample was counted, since otherwise the min is still
            // above the max.
            return yrangeMin <= yrangeMax;
        }

        /// <summary>
        /// Change coordinate of X axis coordinate cached points.
        /// </summary>
        /// <param name="axisX"></param>
        /// <param name="xValue"></param>
        internal void SetXCoord(Arction.LightningChartUltimate.Axes.AxisX axisX, double xValue)
        {
            float fXCoord = 0;
            // The axis converts the value to a pixel once, and that single coordinate is written
            // into every cached vertex.
            fXCoord = axisX.ValueToCoord(xValue);

            // Every vertex in each cached list gets the same X, which collapses the cached
            // geometry onto one vertical line at xValue.
            if (m_lPointsSingle != null)
                foreach (PointVertex point in m_lPointsSingle)
                {
                    // Reversed axes go through SetXReversed so the coordinate is applied from the
                    // opposite side.
                    if (axisX.m_bReversed)
                        PointVertexTools.SetXReversed(point, fXCoord);
                    else
                        PointVertexTools.SetX(point, fXCoord);
                }

            // Same update for the high-low list.
            if (m_lPointsHighLow != null)
                foreach (PointVertex point in m_lPointsHighLow)
                {
                    if (axisX.m_bReversed)
                        PointVertexTools.SetXReversed(point, fXCoord);
                    else
                        PointVertexTools.SetX(point, fXCoord);
                }

            // Same update for the line-fill list.
            if (m_lPointsLineFill != null)
                foreach (PointVertex point in m_lPointsLineFill)
                {
                    if (axisX.m_bReversed)
                        PointVertexTools.SetXReversed(point, fXCoord);
                    else
                        PointVertexTools.SetX(point, fXCoord);
                }

            // Same update for the optimized list.
            if (m_lPointsMIPOptimized != null)
                foreach (PointVertex point in m_lPointsMIPOptimized)
                {
                    if (axisX.m_bReversed)
                        PointVertexTools.SetXReversed(point, fXCoord);
                    else
                        PointVertexTools.SetX(point, fXCoord);
                }
        }

        /// <summary>
        /// Solve Y value at certain X value.
        /// </summary>
        /// <param name="x"></param>
        /// <returns></returns>
        public LineSeriesValueSolveResult SolveYValueAtXValue(double x)
        {
            // Starts as NoPointsFound with NearestX NaN, which is what the caller gets when there
            // are no samples or no X axis.
            LineSeriesValueSolveResult ret = new LineSeriesValueSolveResult();
            ret.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
            ret.NearestX = System.Double.NaN;

            if (m_axisX == null || m_iDataPointCount < 1)
                return ret;

            lock (m_lockDataPoints)
            {
                // The status becomes OK once data exists, even if x then falls outside the
                // samples; in that case NearestX stays NaN and no Y is set.
                ret.SolveStatus = LineSeriesSolveStatus.OK;

                // Calculate the X value index and interpolate between the data points
                double dS = (x - m_dFirstSampleTimeStamp) * m_dSamplingFrequency;
                int iS1 = (int)(dS);     
                double dT = dS - iS1;
                // Compares the pixel columns of two neighbouring sample steps to decide whether
                // interpolation can be seen at the current zoom.
                int iXcoord1 = (int)(m_axisX.ValueToCoord(iS1 / m_dSamplingFrequency));
                int iXcoord2 = (int)(m_axisX.ValueToCoord((iS1 + 1f) / m_dSamplingFrequency));

                // When the two steps are at least a pixel apart, Y is interpolated linearly
                // between samples iS1 and iS1 + 1.
                if (System.Math.Abs(iXcoord2 - iXcoord1) > 0.0)
                {
                    int i, i2;
                    double dy, va;
                    i = iS1;
                    i2=  i + 1;
                    
                    // Both neighbours must exist, so an x at or past the last sample gets no value
                    // here.
                    if (i >= 0 && i2 < m_iDataPointCount)
                    {
                        if (m_enumSampleFormat == SampleFormat.DoubleFloat)
                        {
                            va = m_aSamplesDouble[i];
                            dy = m_aSamplesDouble[i2] - va;
                        }
                        else
                        {
                            va = m_aSamplesSingle[i];
                            dy = m_aSamplesSingle[i2] - va;
                        }
                        ret.NearestX = x;

                        // The nearest index is the earlier sample below the halfway point and the
                        // later one from 0.5 on; dT 0.7 picks sample 4.
                        if (dT < 0.5)
                            ret.NearestDataPointIndex = i;
                        else
                            ret.NearestDataPointIndex = i2;

                        // Linear interpolation: at dT 0.7 between samples 2 and 4, Y is 2 + 0.7 *
                        // 2 = 3.4.
                        ret.YMin  = ret.YMax = va + dT * dy;
                    }
                }
                else
                {
                    // When the steps share a pixel, the truncated sample's value is returned
                    // without interpolation, as long as it lies inside the data.
                    int i = iS1;
                    if (i >= 0 && i < m_iDataPointCount)
                    {
                        ret.NearestX = x;
                        ret.NearestDataPointIndex = i;
                        if (m_enumSampleFormat == SampleFormat.DoubleFloat)
                            ret.YMin = ret.YMax = m_aSamplesDouble[i];
                        else
                            ret.YMin = ret.YMax = m_aSamplesSingle[i];
                    }
                }
            }

            return ret; 

        }

        /// <summary>
        /// Tells how often the draw data is cleared when using X axis scroll mode.
        /// </summary>
        [DefaultValue(typeof(byte), "5")]
        [Description("Tells how often the draw data is cleared when using X axis scroll mode.")]
        public byte ScrollModePointsKeepLevel
        {
            get { return m_btScrollModePointsKeepLevel; }
            set
            {
                // Values below 1 are raised to 1, and values above 100 are replaced before the
                // value is stored.
                if (value > 100)
                    value = 10;
                if (value < 1)
                    value = 1;
                m_btScrollModePointsKeepLevel = value;
            }
        }
        #endregion

        #region Serialization

        /// <summary>
        /// Trims the active sample array to the point count before serialization.
        /// </summary>
        /// <param name="context"></param>
        [OnSerializing()]
        private void TrimSamplesBeforeSerializing(StreamingContext context)
        {
            // Trims spare capacity so the serialized array holds exactly the valid samples, which
            // OnDeserialized relies on to restore the count.
            lock (m_lockDataPoints)
            {
                // Only the active format's array is trimmed; the other array is serialized as it
                // is.
                if (m_enumSampleFormat == SampleFormat.DoubleFloat && m_aSamplesDouble != null && m_aSamplesDouble.Length > m_iDataPointCount)
                    Array.Resize<double>(ref m_aSamplesDouble, m_iDataPointCount);
                else if (m_enumSampleFormat == SampleFormat.SingleFloat && m_aSamplesSingle != null && m_aSamplesSingle.Length > m_iDataPointCount)
                    Array.Resize<float>(ref m_aSamplesSingle, m_iDataPointCount);
            }
        }

        /// <summary>
        /// Implementation for OnDeserialized. This method is called during deserialization process.
        /// </summary>
        /// <param name="context"></param>
        [OnDeserialized()]
        protected void OnDeserialized(StreamingContext context)
        {
            // Points made by the designer randomizer are cleared on load, so random design-time
            // data does not appear at run time.
            if (m_bPointsCreatedByDesignerRandomizer)
            {
                Clear();
                m_bPointsCreatedByDesignerRandomizer = false;
            }

            // Base deserialization runs after the designer data is cleared and before the count is
            // rebuilt.
            base.OnDeserialized(context);

            // The count is not taken from the stream but rebuilt from the active array's length,
            // which matches because the array was trimmed before saving.
            if (m_enumSampleFormat == SampleFormat.DoubleFloat)
                m_iDataPointCount = (m_aSamplesDouble != null ? m_aSamplesDouble.Length : 0);
            else
                m_iDataPointCount = (m_aSamplesSingle != null ? m_aSamplesSingle.Length : 0);
        }
        #endregion

        #region Load and Save
        /// <summary>
        /// Load point data from a CSV file. This method is slow by its nature so please use it only before running the chart. If there are multiple data series to loade, it is recommended to run this method in a dedicated thread, in order to avoid locking of GUI.
        /// </summary>
        /// <param name="fileName">File to load.</param>
		/// <param name="separator">Data separator character to be used.</param>
		/// <returns>True if load succeeded.</returns>
        /// <seealso cref="ViewXY.LoadDataCSV(String, SeparatorCSV)"/>
        public override bool LoadFromCSV(string fileName, SeparatorCSV separator) 
        {
            // Returns false at once for a missing file, leaving the series unchanged.
            if (!File.Exists(fileName))
                return false;

            bool bSuccess = true;
            List<double> aSampleDoubles = new List<double>();

		    char separator1, separator2;

            // Any exception while reading, including a file with no data line after the header,
            // where Split is called on null, ends in the catch and the method returns false.
            try
            {
                using (StreamReader sr = new StreamReader(fileName))
                {
                    // Only the first separator splits the columns; the second is fetched but not
                    // used while reading.
                    ChartTools.GetSeparators(separator, out separator1, out separator2);

                    string line;
                    line = sr.ReadLine(); // Ignore 1st line containing titles.

                    // First sample determines the starting timestamp.
                    line = sr.ReadLine();      
                    // The first data line must have exactly two fields, or the method returns
                    // false before any state changes.
                    string[] dataPoints = line.Split(separator1);
                    if (dataPoints.Length != 2)
                        return false;
                    double firstTimestamp = StringToDouble(dataPoints[0]);
                    double sample = StringToDouble(dataPoints[1]);
                    aSampleDoubles.Add(sample);
                    // The first timestamp becomes the series start before the remaining lines are
                    // read.
                    m_dFirstSampleTimeStamp = firstTimestamp;

                    line = sr.ReadLine();
                    while (line != null)
                    {
                        dataPoints = line.Split(separator1);
                        if (dataPoints.Length != 2)
                        {
                            // A line without exactly two fields stops reading and marks the load
                            // failed, so the collected samples are not applied.
                            bSuccess = false;
                            break;
                        }
                        // Timestamps between the first and the last are parsed but not checked;
                        // after the loop the variable holds the last line's timestamp.
                        firstTimestamp = StringToDouble(dataPoints[0]);
                        sample = StringToDouble(dataPoints[1]);
                        aSampleDoubles.Add(sample); 
                        line = sr.ReadLine();
                    }

                    // The frequency is derived from the first and last timestamps only; 11 samples
                    // spanning 0 to 1.0 give 10 / 1.0 = 10 Hz.
                    m_dSamplingFrequency = (aSampleDoubles.Count - 1) / (firstTimestamp - m_dFirstSampleTimeStamp);
                }
            }
            catch
            {
                bSuccess = false;
            }

            if (bSuccess)
            {
                // Applying the samples through the property setters updates the count and stats
                // and raises the change notification; the format must still match or the setter
                // throws.
                if (m_enumSampleFormat == SampleFormat.DoubleFloat)
                    SamplesDouble = aSampleDoubles.ToArray();
                else if (m_enumSampleFormat == SampleFormat.SingleFloat)
                {
                    // In float format each parsed double is narrowed to float before the array is
                    // applied.
                    int iCount = aSampleDoubles.Count;
                    float[] aSampleSingles = new float[iCount];
                    for (int i = 0; i < iCount; i++)
                    {
                        aSampleSingles[i] = (float)aSampleDoubles[i];
                    }

                    SamplesSingle  = aSampleSingles;
                }
                else return false; // Sample format not supported in csv reader.
            }

            return bSuccess;
        }

        /// <summary>
        /// Save point data to a CSV file. This method is slow by its nature so please use it only when there is no user interaction taking place in the chart. 
        /// </summary>
        /// <param name="fileName">Filename to be used.</param>
        /// <param name="separator">Data separator character.</param>
		/// <returns>True if save succeeded.</returns>
        /// <seealso cref="ViewXY.SaveDataCSV(String, SeparatorCSV)"/>
        public override bool SaveToCSV(string fileName, SeparatorCSV separator) 
        {
            // Delete existing file if existing.
            if (File.Exists(fileName))
                File.Delete(fileName);

            bool retBool = false;
            using (StreamWriter sw = File.CreateText(fileName))
            {
		        char separator1, separator2;
		        ChartTools.GetSeparators(separator, out separator1, out separator2);

                // An empty series produces an empty file with no header, and the method still
                // returns true.
                if (m_iDataPointCount > 0)
                {
                    // The first separator joins the columns, matching what LoadFromCSV splits on;
                    // the second is passed to ValueToString when each number is formatted.
                    sw.WriteLine("Timestamp" + separator1 + "Sample");
                    if (m_enumSampleFormat == SampleFormat.SingleFloat)
                        for (int i = 0; i < m_iDataPointCount; i++)
                        {
                            // Timestamps are recomputed as first stamp plus i / frequency, so
                            // reloading the file gives back the same frequency through the first
                            // and last stamps.
                            double dTimestamp = m_dFirstSampleTimeStamp + i / m_dSamplingFrequency;

                            string line = string.Format("{0}" + separator1 + "{1}", ChartTools.ValueToString(dTimestamp, separator2), ChartTools.ValueToString(m_aSamplesSingle[i], separator2));
                            sw.WriteLine(line);
                        }
                    else
                        for (int i = 0; i < m_iDataPointCount; i++)
                        {
                            // Same row format for the double array, which is used for every format
                            // other than SingleFloat.
                            double dTimestamp = m_dFirstSampleTimeStamp + i / m_dSamplingFrequency;

                            string line = string.Format("{0}" + separator1 + "{1}", ChartTools.ValueToString(dTimestamp, separator2), ChartTools.ValueToString(m_aSamplesDouble[i], separator2));
                            sw.WriteLine(line);
                        }
                }
                retBool = true;
            }
            return retBool;
        }

        #endregion

        #region Nearest sample solving

        /// <summary>
        /// Solves nearest sample to given screen coordinates.
        /// </summary>
        /// <param name="xCoordinate"></param>
        /// <param name="yCoordinate"></param>
        /// <param name="nearestSampleXValue"></param>
        /// <param name="nearestSampleYValue"></param>
        /// <param name="nearestIndex"></param>
        public bool SolveNearestSampleByCoord(int xCoordinate, int yCoordinate, out double nearestSampleXValue, out double nearestSampleYValue, out int nearestIndex)
        {
            nearestIndex = -1;
            nearestSampleXValue = 0;
            nearestSampleYValue = 0;

            // Returns false when the series has no axes to convert through.
            if (m_axisX == null || m_axisY == null)
                return false;

            double dXValue = 0;
            // Both screen coordinates must convert to axis values, or the method returns false
            // without searching.
            bool retbool1 = m_axisX.CoordToValue(xCoordinate, out dXValue, false);

            double dYValue = 0;
            bool retbool2 = m_axisY.CoordToValue(yCoordinate, out dYValue);

            if (!retbool1 || !retbool2)
                return false;

            // The actual search runs in value space, so all data handling lives in
            // SolveNearestSampleByValue.
            return SolveNearestSampleByValue(dXValue, dYValue, out nearestSampleXValue, out nearestSampleYValue, out nearestIndex);
        }

        /// <summary>
        /// Solve nearest sample by values.
        /// </summary>
        /// <param name="xValue">X value.</param>
        /// <param name="yValue">Y value.</param>
        /// <param name="nearestSampleXValue">Output value x.</param>
        /// <param name="nearestSampleYValue">Output value y.</param>
        /// <param name="nearestIndex">Index of the nearest sample.</param>
        /// <returns>Return true if nearest point found.</returns>
        public bool SolveNearestSampleByValue(double xValue, double yValue, out double nearestSampleXValue, out double nearestSampleYValue, out int nearestIndex)
        {
            // Outputs default to index -1 and zero values, which is what the caller gets whenever
            // the method returns false.
            nearestIndex = -1;
            nearestSampleXValue = 0;
            nearestSampleYValue = 0;
            int iListLength = m_iDataPointCount;

            // The chart and its XY view are needed for the size and margins used to weigh the two
            // axes.
            if (m_axisX == null || m_axisY == null || m_chart == null || m_chart.m_viewXY == null)
                return false;

            // Use linear value coord or just values compare to find the nearest point and the index
            bool axisAreLinear = (m_axisX.m_scaleType == ScaleType.Linear && m_axisY.m_scaleType == ScaleType.Linear);

            if (axisAreLinear)
            {
                double dDist;

                // Axis are linear so we can use plain X values.
                double dMinDist = Double.MaxValue;
                // Pixels per X unit across the chart width minus the view margins, so X and Y
                // distances are compared in roughly the same screen units.
                double dXAligner = (m_chart.m_dChartWidth - m_chart.m_viewXY.m_margins.Left - m_chart.m_viewXY.m_margins.Right) /
                    (m_axisX.m_dMaximum - m_axisX.m_dMinimum);
                double dYAligner = (m_chart.m_dChartHeight - m_chart.m_viewXY.m_margins.Top - m_chart.m_viewXY.m_margins.Bottom) / 
                    (m_axisY.m_dMaximum - m_axisY.m_dMinimum);

                double dX;
                double dY;

                if (m_enumSampleFormat == SampleFormat.SingleFloat)
                {
                    // Checks every sample, so the cost grows with the series length; ties keep the
                    // earlier index because the test is strictly less-than.
                    for (int i = 0; i < iListLength; i++)
                    {
                        dX = (m_dFirstSampleTimeStamp + i / m_dSamplingFrequency - xValue) * dXAligner;
                        dY = (m_aSamplesSingle[i] - yValue) * dYAligner;
                        // The squared distance is enough for comparing, so no square root is
                        // taken.
                        dDist = dX * dX + dY * dY;
                        if (dDist < dMinDist)
                        {
                            dMinDist = dDist;
                            nearestIndex = i;
                        }
                    }
                }
                else
                {
                    // Same scan over the double array, used for any format other than SingleFloat.
                    for (int i = 0; i < iListLength; i++)
                    {
                        dX = (m_dFirstSampleTimeStamp + i / m_dSamplingFrequency - xValue) * dXAligner;
                        dY = (m_aSamplesDouble[i] - yValue) * dYAligner;
                        dDist = dX * dX + dY * dY;
                        if (dDist < dMinDist)
                        {
                            dMinDist = dDist;
                            nearestIndex = i;
                        }
                    }
                }
            }
            else
            {
                // Locgarithmic or categorial coordinate mode so we have to use the value coordinates to find the nearest.
                float xCoordinate = m_axisX.ValueToCoord(xValue);
                float yCoordinate = m_axisY.ValueToCoord(yValue);

                float xNearest;
                float nearestDist = float.MaxValue;
                {
                    float dXDiff;
                    float dYDiff;
                    float dXValue;
                    float dYValue;
                    for (int i = 0; i < iListLength; i++)
                    {
                        // Each sample's X and Y go through the axes, so logarithmic scaling is
                        // honoured in the distance.
                        dXValue = m_axisX.ValueToCoord(m_dFirstSampleTimeStamp + i / m_dSamplingFrequency);
                        if (m_enumSampleFormat == SampleFormat.SingleFloat)
                            dYValue = m_axisY.ValueToCoord(m_aSamplesSingle[i]);
                        else
                            dYValue = m_axisY.ValueToCoord(m_aSamplesDouble[i]);

                        dXDiff = dXValue - xCoordinate;
                        dYDiff = dYValue - yCoordinate;
                        xNearest = dXDiff * dXDiff + dYDiff * dYDiff;
                        if (xNearest < nearestDist)
                        {
                            nearestDist = xNearest;
                            nearestIndex = i;
                        }
                    }
                }
            }

            // Index -1 remains only when the series is empty, and then false is returned.
            if (nearestIndex >= 0)
            {
                if (m_enumSampleFormat == SampleFormat.SingleFloat)
                    nearestSampleYValue = m_aSamplesSingle[nearestIndex];
                else
                    nearestSampleYValue = m_aSamplesDouble[nearestIndex];

                // The X of the chosen sample is recomputed from its index, not taken from the
                // query value.
                nearestSampleXValue = m_dFirstSampleTimeStamp + nearestIndex / m_dSamplingFrequency;

                return true;
            }

            return false;
        }
        #endregion

        #region Realtime shift

        /// <summary>
        /// Raises the OldDataDropped event.
        /// </summary>
        /// <param name="existingDataPointMinX"></param>
        /// <param name="droppedBeforeX"></param>
        internal void NotifyOldDataDropped(double existingDataPointMinX, double droppedBeforeX)
        {
            // The event is raised only when there is at least one subscriber.
            if (OldDataDropped != null)
                OldDataDropped(this, existingDataPointMinX, droppedBeforeX);
        }
        #endregion
    }

}
