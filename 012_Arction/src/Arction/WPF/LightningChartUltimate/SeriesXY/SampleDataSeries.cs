/*
 * Holds evenly spaced samples in either a double or a float array and never stores X values: the X
 * of sample i is always the first time stamp plus i divided by the sampling frequency. Dependency
 * property callbacks copy each public property into an internal field, and the rest of the code
 * reads those fields, mostly under m_lockDataPoints. Samples can be replaced through a property,
 * appended with AddSamples into a buffer that grows by half again, or trimmed from the front with
 * DeleteSamplesBeforeX, which moves the first time stamp forward. GetDataPoints turns samples from
 * a start index into pixel points for one view page and records where the next frame resumes.
 * Other methods find triggers, Y values at an X, nearest samples and ranges, and load or save CSV.
 * The format must match the array used, and changing the format empties the series.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Threading;
using A;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Views.ViewPolar;
using Arction.Wpf.Charting.Views.ViewXY;

namespace Arction.Wpf.Charting.SeriesXY
{
  /// <summary>Sample data series class.</summary>
  [Serializable]
  [Description("Sample data series class.")]
  public class SampleDataSeries : PointLineSeriesBase, ITrackable, ILevelTriggable, IRealtimeShiftable
  {

    #region  Constants

    protected const int ciSamplesInitialSize = 0;
    /// <summary>
    /// Default for both the sampling frequency field and the first time stamp field, matching the
    /// 1.0 defaults registered for the two dependency properties.
    /// </summary>
    const double cdFsDefault = 1;

    #endregion  

    #region Properties

    #region SampleFormat

    /// <summary>Sample format tells if samples are single or double precision floating point values.</summary> 	
    public static readonly DependencyProperty SampleFormatProperty =
              DependencyProperty.Register(DK.B(34320),
              typeof(SampleFormat),
              typeof(SampleDataSeries), new PropertyMetadata(SampleFormat.DoubleFloat,
              new PropertyChangedCallback(SampleFormatChanged)));
    /// <summary>Gets or sets sample format. This is a dependency property.</summary>
    [DefaultValue(typeof(SampleFormat), "DoubleFloat")]
    [Description("Gets or sets sample format. This is a dependency property.")]
    public SampleFormat SampleFormat
    {
      get
      {
        return (SampleFormat)GetValue(SampleFormatProperty);
      }
      set
      {
        SetValue(SampleFormatProperty, value);
      }
    }
    /// <summary>
    /// Called by the dependency property system when SampleFormat changes; it switches which of the
    /// two internal arrays is live.
    /// </summary>
    internal static void SampleFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      SampleDataSeries obj = (SampleDataSeries)d;
      SampleFormat NewV = (SampleFormat)e.NewValue;
      // Setting the same format again returns here, so it does not discard the existing samples.
      if (obj.m_enumSampleFormat == NewV) return;
      // Samples are not converted; the series is emptied so the other array is not read past its end.
      lock (obj.m_lockDataPoints)
      {
        // Count and statistics are zeroed inside the same lock as the format switch, so a reader
        // holding the lock sees either the old format with its count or the new format with no
        // points.
        obj.m_iPointCount = 0;
        obj.m_stat.PointCount = 0;
        obj.m_enumSampleFormat = NewV;
      }
      // InvalidateChartProperties ignores its reason and only calls InvalidateData.
      obj.InvalidateChartProperties(ViewXY.InvalidationReason.CustomSetting);
      return;
    }

    #endregion

    #region SamplingFrequency

    /// <summary>SamplingFrequency property defines the distance between the samples</summary> 	
    public static readonly DependencyProperty SamplingFrequencyProperty =
              DependencyProperty.Register(DK.B(34345), typeof(double),
              typeof(SampleDataSeries), new PropertyMetadata(1.0,
              new PropertyChangedCallback(SamplingFrequencyChanged)));
    /// <summary>Gets or sets sampling frequency, in Hz. (sample interval is 1/SamplingFrequency). This is a dependency property.</summary>
    [DefaultValue(typeof(double), "1")]
    [Description("Gets or sets sampling frequency, in Hz. (sample interval is 1/SamplingFrequency). This is a dependency property.")]
    public double SamplingFrequency
    {
      get
      {
        return (double)GetValue(SamplingFrequencyProperty);
      }
      set
      {
        SetValue(SamplingFrequencyProperty, value);
      }
    }
    internal static void SamplingFrequencyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      SampleDataSeries obj = (SampleDataSeries)d;
      double NewV = (double)e.NewValue;
      // An equal value returns early, so pushing the field's own value back through
      // SetCurrentValue (as LoadFromCSV does) does no extra work.
      if (obj.m_dSamplingFrequency == NewV) return;
      obj.m_dSamplingFrequency = NewV;
      // Only XMax depends on the frequency. Example: 101 samples from time stamp 2 at 100 Hz give
      // 2 + 100 / 100 = 3.
      obj.m_stat.XMax = obj.m_dFirstSampleTimeStamp + (obj.m_iPointCount - 1) / obj.m_dSamplingFrequency;
      obj.InvalidateChartProperties(ViewXY.InvalidationReason.CustomSetting);
      return;
    }

    #endregion

    #region FirstSampleTimeStamp

    /// <summary>FirstSampleTimeStamp property tells the time stamp for first sample</summary> 	
    public static readonly DependencyProperty FirstSampleTimeStampProperty =
              DependencyProperty.Register(DK.B(34380), typeof(double),
              typeof(SampleDataSeries), new PropertyMetadata(1.0,
              new PropertyChangedCallback(FirstSampleTimeStampChanged)));
    /// <summary>Gets or sets first sample time stamp, usually 1/SamplingFrequency. This is a dependency property.</summary>
    [Description("Gets or sets first sample time stamp, usually 1/SamplingFrequency. This is a dependency property.")]
    public double FirstSampleTimeStamp
    {
      get
      {
        return (double)GetValue(FirstSampleTimeStampProperty);
      }
      set
      {
        SetValue(FirstSampleTimeStampProperty, value);
      }
    }
    internal static void FirstSampleTimeStampChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      SampleDataSeries obj = (SampleDataSeries)d;
      double NewV = (double)e.NewValue;
      // An equal value returns early, which lets DeleteSamplesBeforeX and LoadFromCSV set the
      // field first and then mirror it into the property without running this update twice.
      if (obj.m_dFirstSampleTimeStamp == NewV) return;
      obj.m_dFirstSampleTimeStamp = NewV;
      // Only XMax is recomputed here; m_stat.XMin keeps its value until samples are next set or
      // appended.
      obj.m_stat.XMax = obj.m_dFirstSampleTimeStamp + (obj.m_iPointCount - 1) / obj.m_dSamplingFrequency;
      obj.InvalidateChartProperties(ViewXY.InvalidationReason.CustomSetting);
      return;
    }

    #endregion

    #region SamplesDouble

    /// <summary>SamplesDouble property tells the samples</summary> 	
    public static readonly DependencyProperty SamplesDoubleProperty =
              DependencyProperty.Register(DK.B(34421), typeof(double[]),
              typeof(SampleDataSeries), new PropertyMetadata(null,
              new PropertyChangedCallback(SamplesDoubleChanged)));
    /// <summary>Gets or sets series samples, Double format. This is a dependency property.</summary>
    [Description("Gets or sets series samples, Double format. This is a dependency property.")]
    public double[] SamplesDouble
    {
      get
      {
        return (double[])GetValue(SamplesDoubleProperty);
      }
      set
      {
        SetValue(SamplesDoubleProperty, value);
      }
    }
    internal static void SamplesDoubleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      SampleDataSeries obj = (SampleDataSeries)d;
      double[] NewV = (double[])e.NewValue;
      // The comparison is by reference. AddSamples, Construct, Clear and
      // UpdateDataPointResetDependencyProperties set the property to the array already held, so
      // the callback returns here and the padded buffer length from AddSamples never replaces
      // m_iPointCount.
      if (obj.m_aSamplesDouble == NewV) return;
      obj.SamplesDoubleChangedToInternal(NewV);
      // After the internal count is taken from the new array's length, it is pushed back into the
      // PointCount property.
      obj.SetCurrentValue(PointLineSeriesBase.PointCountProperty, obj.m_iPointCount);
      obj.InvalidateChartProperties(ViewXY.InvalidationReason.CustomSetting);
      return;
    }

    #endregion

    #region SamplesSingle

    /// <summary>SamplesSingle property tells the samples</summary> 	
    public static readonly DependencyProperty SamplesSingleProperty =
              DependencyProperty.Register(DK.B(34448), typeof(float[]),
              typeof(SampleDataSeries), new PropertyMetadata(null,
              new PropertyChangedCallback(SamplesSingleChanged)));
    /// <summary>Gets or sets series samples, Single format. This is a dependency property.</summary>
    [Description("Gets or sets series samples, Single format. This is a dependency property.")]
    public float[] SamplesSingle
    {
      get
      {
        return (float[])GetValue(SamplesSingleProperty);
      }
      set
      {
        SetValue(SamplesSingleProperty, value);
      }
    }
    internal static void SamplesSingleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      SampleDataSeries obj = (SampleDataSeries)d;
      float[] NewV = (float[])e.NewValue;
      // Same reference test as for double samples; it also keeps the format check in
      // SamplesSingleChangedToInternal from throwing when the inactive float array is set to
      // itself.
      if (obj.m_aSamplesSingle == NewV) return;
      obj.SamplesSingleChangedToInternal(NewV);
      obj.SetCurrentValue(PointLineSeriesBase.PointCountProperty, obj.m_iPointCount);
      obj.InvalidateChartProperties(ViewXY.InvalidationReason.CustomSetting);
      return;
    }

    #endregion

    #region ScrollingStabilizing

    /// <summary>Tells if to stabilize scrolling by rounding shifting to nearest integer pixels.</summary> 	
    public static readonly DependencyProperty ScrollingStabilizingProperty =
              DependencyProperty.Register(DK.B(16080), typeof(bool),
              typeof(SampleDataSeries), new PropertyMetadata(false,
              new PropertyChangedCallback(ScrollingStabilizingChanged)));
    /// <summary>Gets or sets if stabilize scrolling mode by rounding shifting to nearest integer pixel position. This is a dependency property.</summary>
    [DefaultValue(typeof(bool), "false")]
    [Description("Gets or sets if stabilize scrolling mode by rounding shifting to nearest integer pixel position. This is a dependency property.")]
    public bool ScrollingStabilizing
    {
      get
      {
        return (bool)GetValue(ScrollingStabilizingProperty);
      }
      set
      {
        SetValue(ScrollingStabilizingProperty, value);
      }
    }
    internal static void ScrollingStabilizingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      SampleDataSeries obj = (SampleDataSeries)d;
      bool NewV = (bool)e.NewValue;
      // Stores the flag in m_bScrollModeShiftPixelRounding and invalidates only when the value
      // actually changes.
      if (obj.m_bScrollModeShiftPixelRounding == NewV) return;
      obj.m_bScrollModeShiftPixelRounding = NewV;
      obj.InvalidateChartProperties(ViewXY.InvalidationReason.CustomSetting);
      return;
    }

    #endregion

    #region Misc.

    internal override void UpdateDataPointResetDependencyProperties()
    {
      // Only the property of the active format is refreshed. Both values are the internal arrays
      // themselves, so the changed callbacks see equal references and leave the count alone.
      if (m_enumSampleFormat == SampleFormat.DoubleFloat)
        SetCurrentValue(SamplesDoubleProperty, m_aSamplesDouble);
      else
        SetCurrentValue(SamplesSingleProperty, m_aSamplesSingle);

      // The count is pushed separately, because the array length can exceed the number of valid
      // samples.
      SetCurrentValue(PointLineSeriesBase.PointCountProperty, m_iPointCount);
    }

    #endregion

    #endregion  

    #region Instance -

    // SampleDataSeries
    public SampleDataSeries()
    {
      Construct();

    }  // SampleDataSeries()
    /// <summary>
    /// Axes and owner are stored before Construct runs, and Construct then resets the sample arrays
    /// and count.
    /// </summary>
    public SampleDataSeries(Arction.Wpf.Charting.Views.ViewXY.ViewXY owner, Arction.Wpf.Charting.Axes.AxisX axisX, Arction.Wpf.Charting.Axes.AxisY axisY)
      : base(owner)
    {
      _axisY = axisY;
      _axisX = axisX;
      SetOwner(owner);
      Construct();

    }  // SampleDataSeries()

    /// <summary>
    /// Freezable cloning creates the fresh instance through the parameterless constructor, so owner
    /// and axes are not passed on by this call.
    /// </summary>
    protected override Freezable CreateInstanceCore()
    {
      return new SampleDataSeries();
    }

    ~SampleDataSeries()
    {
      // When the series is collected, the vertex buffer still held is disposed and the field is
      // cleared.
      if (m_dxVertexBuffer != null)
      {
        m_dxVertexBuffer.Dispose();
        m_dxVertexBuffer = null;
      }
    }

    protected override void Construct()
    {
      // The base setup runs first, then the sample state is reset on top of it.
      base.Construct();

      // Both arrays start empty rather than null, so AddSamples can read their Length and the
      // loops that stop at m_iPointCount never meet a null array of the active format.
      m_aSamplesSingle = new float[0];
      m_aSamplesDouble = new double[0];
      m_iPointCount = 0;

      // The properties are set to the very arrays held in the fields. The callbacks then see equal
      // references and return, so the float array is accepted even though the default format is
      // double.
      this.SetCurrentValue(SampleDataSeries.SamplesSingleProperty, m_aSamplesSingle);
      this.SetCurrentValue(SampleDataSeries.SamplesDoubleProperty, m_aSamplesDouble);
      this.SetCurrentValue(SampleDataSeries.PointCountProperty, m_iPointCount);
    }

    #endregion  

    #region DataValues handling

    /// <summary>
    /// Internal copy of SampleFormat. It decides which of the two arrays holds the data, and each
    /// read or write of samples below branches on it.
    /// </summary>
    internal SampleFormat m_enumSampleFormat = SampleFormat.DoubleFloat;  // sample format type
    /// <summary>
    /// Internal copy of SamplingFrequency. Sample i sits at m_dFirstSampleTimeStamp + i /
    /// m_dSamplingFrequency, so 250 Hz puts samples 0.004 apart.
    /// </summary>
    internal double m_dSamplingFrequency = cdFsDefault;              // sagmpling frequency
    /// <summary>
    /// Internal copy of FirstSampleTimeStamp, the X value of index 0. DeleteSamplesBeforeX advances
    /// it so the remaining samples keep their X values.
    /// </summary>
    internal double m_dFirstSampleTimeStamp = cdFsDefault;           // first sample time

    // samples
    internal double[] m_aSamplesDouble;  // double format samples
    /// <summary>
    /// Only the array of the active format holds data. After AddSamples its length can exceed
    /// m_iPointCount, so loops must stop at m_iPointCount, not at Length.
    /// </summary>
    internal float[] m_aSamplesSingle;   // single format samples

    //Converting data points from property type to internal ds

    void SamplesDoubleChangedToInternal(double[] _samplesDouble)
    {

      // A mismatched format throws here. AddSamples instead signals an error through the owner and
      // returns.
      if (m_enumSampleFormat != SampleFormat.DoubleFloat)
      {
				throw new ChartException(ErrorType.SampleFormatMismatch, DK.B(34277), DateTime.Now);
      }

      bool lockTaken = false;

      try
      {
        // The lockTaken flag makes the finally block release the monitor only if Enter actually
        // acquired it.
        Monitor.Enter(m_lockDataPoints, ref lockTaken);

        // The caller's array is kept by reference, not copied, so later edits to that array change
        // the series data until AddSamples or DeleteSamplesBeforeX swaps the buffer.
        m_aSamplesDouble = _samplesDouble;

        if (m_aSamplesDouble != null)
          m_iPointCount = m_aSamplesDouble.Length;
        else
        {
          // Null is replaced by an empty array, so the active array is never null after this
          // method.
          m_aSamplesDouble = new double[0];
          m_iPointCount = 0;
        }

        // Drawn indexes restart at zero because they belong to the replaced data.
        m_iDrawnIndex0 = 0;
        m_iDrawnIndex1 = 0;
        // Data set through the property is no longer treated as designer-generated, so
        // OnDeserialized will not clear it.
        m_bPointsCreatedByDesignerRandomizer = false;
        m_stat.PointCount = m_iPointCount;
        // With no points, XMin and XMax keep their previous values. A frequency of zero or below
        // has no sample spacing, so XMax is put just above XMin. Example: 1000 samples from 0 at
        // 500 Hz give XMax 999 / 500 = 1.998.
        if (m_iPointCount > 0)
        {
          m_stat.XMin = m_dFirstSampleTimeStamp;
          if (m_dSamplingFrequency > 0)
            m_stat.XMax = m_dFirstSampleTimeStamp + (m_iPointCount - 1) / m_dSamplingFrequency;
          else
            m_stat.XMax = m_stat.XMin + 0.0001;
        }
      }
      finally
      {
        if (lockTaken) Monitor.Exit(m_lockDataPoints);
      }

    }

    void SamplesSingleChangedToInternal(float[] _samplesSingle)
    {

      // Float counterpart of the double setter, with the same steps; only the SingleFloat format
      // is accepted.
      if (m_enumSampleFormat != SampleFormat.SingleFloat)
      {
				throw new ChartException(ErrorType.SampleFormatMismatch, DK.B(34277), DateTime.Now);
      }

      bool lockTaken = false;

      try
      {
        Monitor.Enter(m_lockDataPoints, ref lockTaken);

        // As with double samples, the array is held by reference and null becomes empty.
        m_aSamplesSingle = _samplesSingle;

        if (m_aSamplesSingle != null)
          m_iPointCount = m_aSamplesSingle.Length;
        else
        {
          m_aSamplesSingle = new float[0];
          m_iPointCount = 0;
        }

        m_iDrawnIndex0 = 0;
        m_iDrawnIndex1 = 0;
        m_bPointsCreatedByDesignerRandomizer = false;
        m_stat.PointCount = m_iPointCount;
        // Same range rule as for double samples: 10 samples from 5 at 2 Hz give XMin 5 and XMax 5
        // + 9 / 2 = 9.5.
        if (m_iPointCount > 0)
        {
          m_stat.XMin = m_dFirstSampleTimeStamp;
          if (m_dSamplingFrequency > 0)
            m_stat.XMax = m_dFirstSampleTimeStamp + (m_iPointCount - 1) / m_dSamplingFrequency;
          else
            m_stat.XMax = m_stat.XMin + 0.0001;
        }

      }
      finally
      {
        if (lockTaken) Monitor.Exit(m_lockDataPoints);
      }
    }

    protected int SeekVisibleRangeStartPointIndex(double startXValue)
    {
      int iStartIndex = 0;

      // -1 means there is no sample at or after startXValue.
      if (m_iPointCount == 0) return -1;

      // A start past the last sample's X also gives -1. Example: 50 samples from 1 at 10 Hz end at
      // 5.9, so a start of 6 returns -1.
      if (m_dFirstSampleTimeStamp + ((m_iPointCount - 1) / m_dSamplingFrequency) < startXValue) return -1;

      // The cast truncates, so a start between two samples picks the earlier one. With the data
      // above, a start of 2.35 gives (1.35 * 10) = 13.5, which becomes 13.
      iStartIndex = (int)((startXValue - m_dFirstSampleTimeStamp) * m_dSamplingFrequency);

      // A start before the first sample gives a negative or zero product, so the result is clamped
      // to 0. The upper clamp keeps the index on the last sample.
      if (iStartIndex < 0) return 0;
      if (iStartIndex >= m_iPointCount - 1) return m_iPointCount - 1;

      return iStartIndex;

    }

    #endregion  

    #region Methods

    // -------------------------------------------------------------------

    // AddSamples()

    /// <summary>Add double format samples to the end of series</summary>
    /// <param name="samples">New samples.</param>
    /// <param name="invalidateChart">Invalidate series</param>
    /// <returns>Count of samples present.</returns>
    public int AddSamples(double[] samples, bool invalidateChart)
    {

      // Null or empty input changes nothing and returns the current count.
      if (null == samples || 0 == samples.Length) return m_iPointCount;

      // A format mismatch is reported through the owner, if there is one, with no throw; the
      // samples are dropped and the count is returned unchanged.
      if (m_enumSampleFormat != SampleFormat.DoubleFloat)
      {
        if (null != _owner) _owner.SignalErrorAndRaiseException(ErrorType.SampleFormatMismatch, this, DK.B(34277), "", false);
        return m_iPointCount;
      }

      int iNewSize;
      double[] aNewSamples;

      // Growth, copy, count and range statistics are updated together under the data lock, so a
      // reader never sees the count ahead of the copied values.
      lock (m_lockDataPoints)
      {

        // allocate new space for sample data, if required
        if (m_iPointCount + samples.Length > m_aSamplesDouble.Length)
        {

          // Capacity grows to one and a half times the needed size, so a stream of small appends
          // reallocates rarely. Example: 1000 held plus 200 new gives 6 * 1200 / 4 = 1800 slots,
          // and the next 600 appends fit without a new array.
          iNewSize = 6 * (m_iPointCount + samples.Length) / 4;
          aNewSamples = null;

          // create new series points
          try
          {
            aNewSamples = new double[iNewSize];
          }
          catch (OutOfMemoryException)
          {
            // On out-of-memory, a full collection runs and the allocation is tried once more. If
            // that also fails, the error goes to the owner and the method returns with the old
            // buffer and count untouched.
            GC.Collect();
            try
            {
              aNewSamples = new double[iNewSize];
            }
            catch (OutOfMemoryException e)
            {
              if (null != _owner) _owner.SignalErrorAndRaiseException(ErrorType.MemoryAllocationError, this, DK.B(12343), e.StackTrace, false);
              return m_iPointCount;
            }
          }

          // Only the valid prefix of m_iPointCount values is carried over; stale padding in the
          // old buffer is left behind.
          Array.Copy(m_aSamplesDouble, aNewSamples, m_iPointCount);
          m_aSamplesDouble = aNewSamples;

        }

        // New samples go right after the last valid one and overwrite any padding there.
        Array.Copy(samples, 0, m_aSamplesDouble, m_iPointCount, samples.Length);
        m_iPointCount += samples.Length;

        m_stat.PointCount = m_iPointCount;
        if (m_iPointCount > 0)
        {
          m_stat.XMin = m_dFirstSampleTimeStamp;
          m_stat.XMax = m_dFirstSampleTimeStamp + (m_iPointCount - 1) / m_dSamplingFrequency;
        }
      }

      // The property is refreshed to the possibly new buffer together with raising m_bAddingPoints
      // under m_lockPointsChanged. Its callback then sees the field's own reference and returns,
      // leaving the count as computed above.
      lock (m_lockPointsChanged)
      {
        m_bAddingPoints = true;
        this.SetCurrentValue(SampleDataSeries.SamplesDoubleProperty, m_aSamplesDouble);
      }

      this.SetCurrentValue(SampleDataSeries.PointCountProperty, m_iPointCount);

      bool bScrollReachedMinMax = false;
      // This is true only in sweeping scroll mode once the scroll position has gone past the axis
      // maximum. In that case the first page's draw data is not flagged as changed, while the
      // second page's always is.
      if (null != _owner && null != _axisX) bScrollReachedMinMax = (_axisX.m_enumScrollMode == XAxisScrollMode.Sweeping && _axisX.m_dScrollPos > _axisX.m_dMaximum);

      m_aHasPointsChangedSinceLastDrawdataUpdate[0] = !bScrollReachedMinMax; // If user is not the one scrolling, new data leads to ScrollPos updates which leads to slow rendering.
      m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;

      m_bHasPointsChangedSinceAxisRangeCalculation = true;

      // Outside an edit state of the owner, m_bInvalidateChart is set when the caller passed
      // false, marking that the new data has not yet been pushed to the chart.
      if (null != _owner && _owner.m_iEditState == 0)
      {
        m_bInvalidateChart = !invalidateChart;
      }

      // Passing true notifies the chart at once through ChildPropertyChanged after all flags are
      // set.
      if (invalidateChart)
      {
        ChildPropertyChanged(this, this, 0, "");
      }

      return m_iPointCount;
    }

    // AddSamples()

    /// <summary>Add single format samples to the end of series</summary>
    /// <param name="samples">New samples.</param>
    /// <param name="invalidateChart">Invalidate series</param>
    /// <returns>Count of samples present.</returns>
    public int AddSamples(float[] samples, bool invalidateChart)
    {

      // Float overload of AddSamples; it follows the same steps and the same error handling but
      // accepts only the SingleFloat format.
      if (null == samples || 0 == samples.Length) return m_iPointCount;

      if (m_enumSampleFormat != SampleFormat.SingleFloat)
      {
        if (null != _owner) _owner.SignalErrorAndRaiseException(ErrorType.SampleFormatMismatch, this, DK.B(34277), "", false);
        return m_iPointCount;
      }

      int iNewSize;
      float[] aNewSamples;

      lock (m_lockDataPoints)
      {

        // allocate new space for sample data, if required
        if (m_iPointCount + samples.Length > m_aSamplesSingle.Length)
        {

          // Same growth rule as the double overload. Example: 10 held plus 2 new gives 6 * 12 / 4
          // = 18 slots.
          iNewSize = 6 * (m_iPointCount + samples.Length) / 4;
          aNewSamples = null;

          // create new series points
          try
          {
            aNewSamples = new float[iNewSize];
          }
          catch (OutOfMemoryException)
          {
            GC.Collect();
            try
            {
              aNewSamples = new float[iNewSize];
            }
            catch (OutOfMemoryException e)
            {
              if (null != _owner) _owner.SignalErrorAndRaiseException(ErrorType.MemoryAllocationError, this, DK.B(12343), e.StackTrace, false);
              return m_iPointCount;
            }
          }

          // Only the valid prefix is copied into the larger float buffer.
          Array.Copy(m_aSamplesSingle, aNewSamples, m_iPointCount);
          m_aSamplesSingle = aNewSamples;

        }

        Array.Copy(samples, 0, m_aSamplesSingle, m_iPointCount, samples.Length);
        m_iPointCount += samples.Length;

        m_stat.PointCount = m_iPointCount;
        if (m_iPointCount > 0)
        {
          m_stat.XMin = m_dFirstSampleTimeStamp;
          m_stat.XMax = m_dFirstSampleTimeStamp + (m_iPointCount - 1) / m_dSamplingFrequency;
        }
      }

      lock (m_lockPointsChanged)
      {
        m_bAddingPoints = true;
        this.SetCurrentValue(SampleDataSeries.SamplesSingleProperty, m_aSamplesSingle);
      }

      this.SetCurrentValue(SampleDataSeries.PointCountProperty, m_iPointCount);

      bool bScrollReachedMinMax = false;
      if (null != _owner && null != _axisX) bScrollReachedMinMax = (_axisX.m_enumScrollMode == XAxisScrollMode.Sweeping && _axisX.m_dScrollPos > _axisX.m_dMaximum);

      m_aHasPointsChangedSinceLastDrawdataUpdate[0] = !bScrollReachedMinMax; // If user is not the one scrolling, new data leads to ScrollPos updates which leads to slow rendering.
      m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;

      m_bHasPointsChangedSinceAxisRangeCalculation = true;

      if (null != _owner && _owner.m_iEditState == 0)
      {
        m_bInvalidateChart = !invalidateChart;
      }

      if (invalidateChart)
      {
          ChildPropertyChanged(this, this, 0, "");
      }

      return m_iPointCount;
    }

    // MultiplySamples()

    /// <summary> Multiply all samples by factor</summary>
    /// <param name="factor">Multiplication factor</param> 
    public void MultiplySamples(double factor)
    {

      int i;
      float fFactorSingle;

      lock (m_lockDataPoints)
      {
        // Only the first m_iPointCount values of the active array are scaled; padding past the
        // count is left as it was.
        if (m_enumSampleFormat == SampleFormat.DoubleFloat)
        {
          if (null != m_aSamplesDouble)
            for (i = 0; i < m_iPointCount; i++)
            {
              m_aSamplesDouble[i] *= factor;
            }
        }
        else if (m_enumSampleFormat == SampleFormat.SingleFloat)
        {
          // For float data the factor is first narrowed to float, so a factor such as 0.1 is
          // applied as its nearest float value.
          fFactorSingle = (float)factor;
          if (null != m_aSamplesSingle)
           for (i = 0; i < m_iPointCount; i++)
            {
              m_aSamplesSingle[i] *= fFactorSingle;
            }
        }
      }

      // InvalidateData is called after the data lock is released. m_stat is not recomputed by this
      // method.
      InvalidateData();

    }

    // AddOffsetToSamples()

    /// <summary> Add offset to all samples</summary>
    /// <param name="offset">Offset to add</param> 
    public void AddOffsetToSamples(double offset)
    {

      int i;
      float fOffsetSingle;

      lock (m_lockDataPoints)
      {
        // As in MultiplySamples, only the valid values of the active array are shifted.
        if (m_enumSampleFormat == SampleFormat.DoubleFloat)
        {
          if (null != m_aSamplesDouble)
            for (i = 0; i < m_iPointCount; i++)
            {
              m_aSamplesDouble[i] += offset;
            }
        }
        else if (m_enumSampleFormat == SampleFormat.SingleFloat)
        {
          // The offset is narrowed to float before it is added to float samples.
          fOffsetSingle = (float)offset;
          if (null != m_aSamplesSingle)
            for (i = 0; i < m_iPointCount; i++)
            {
              m_aSamplesSingle[i] += fOffsetSingle;
            }
        }
      }

      InvalidateData();

    }

    // DeleteSamplesBeforeX()

    /// <summary> Delete all samples before given X value</summary>
    /// <param name="xValue">X value before samples are to be deleted.</param> 
    public void DeleteSamplesBeforeX(double xValue)
    {
      int i;
      lock (m_lockDataPoints)
      {
        i = 0;
        // The count to drop is the number of sample periods between the first stamp and xValue,
        // truncated. Example: first stamp 0 at 10 Hz with xValue 2.55 gives 25, so indexes 0 to 24
        // go and the new first sample sits at 2.5. An xValue at or before the first stamp drops
        // nothing.
        if (m_dFirstSampleTimeStamp < xValue && m_iPointCount > 0)
        {
          i = (int)((xValue - m_dFirstSampleTimeStamp) * m_dSamplingFrequency);
        }
        // Dropping more than the count is capped at the count, which empties the series.
        if (i > m_iPointCount)
          i = m_iPointCount;

        // A count of zero leaves the arrays, time stamp and indexes as they are.
        if (i > 0)
        {
          int iNewSize;

          if (m_enumSampleFormat == SampleFormat.DoubleFloat)
          {
            // The new buffer holds the remaining samples with half again as spare room for later
            // appends. When everything is dropped its length is 0.
            iNewSize = 6 * (m_iPointCount - i) / 4;
            double[] aNewSamples = null;

            // create new series points
            try
            {
              aNewSamples = new double[iNewSize];
            }
            catch (OutOfMemoryException)
            {
              // Same single retry as in AddSamples. If it fails, the method returns with nothing
              // deleted and the time stamp unchanged.
              GC.Collect();
              try
              {
                aNewSamples = new double[iNewSize];
              }
              catch (OutOfMemoryException e)
              {
                if (null != _owner) _owner.SignalErrorAndRaiseException(ErrorType.MemoryAllocationError, this, DK.B(15962), e.StackTrace, false);
                return;
              }
            }

            // The kept tail moves to the start of the new buffer, so index 0 is again the first
            // remaining sample.
            Array.Copy(m_aSamplesDouble, i, aNewSamples, 0, m_iPointCount - i);
            m_aSamplesDouble = aNewSamples;
          }
          else if (m_enumSampleFormat == SampleFormat.SingleFloat)
          {
            iNewSize = 6 * (m_iPointCount - i) / 4;
            float[] aNewSamples = null;

            // create new series points
            try
            {
              aNewSamples = new float[iNewSize];
            }
            catch (OutOfMemoryException)
            {
              GC.Collect();
              try
              {
                aNewSamples = new float[iNewSize];
              }
              catch (OutOfMemoryException e)
              {
                if (null != _owner) _owner.SignalErrorAndRaiseException(ErrorType.MemoryAllocationError, this, DK.B(15962), e.StackTrace, false);
                return;
              }
            }

            Array.Copy(m_aSamplesSingle, i, aNewSamples, 0, m_iPointCount - i);
            m_aSamplesSingle = aNewSamples;
          }

          // The count shrinks only after the copy has succeeded.
          m_iPointCount -= i;
          m_stat.PointCount = m_iPointCount;
          // The first stamp moves forward by the dropped span: 25 samples at 10 Hz add 2.5. The
          // remaining samples therefore keep their X values.
          m_dFirstSampleTimeStamp += i / m_dSamplingFrequency;

          // The property update is queued to the dispatcher and reads the field when it runs, not
          // when it was queued. The callback then finds the field already equal and returns.
          this.Dispatcher.BeginInvoke(new System.Windows.Forms.MethodInvoker(delegate ()
          {
            this.SetCurrentValue(SampleDataSeries.FirstSampleTimeStampProperty, m_dFirstSampleTimeStamp);
          }));

          if (m_iPointCount > 0)
          {
            m_stat.XMin = m_dFirstSampleTimeStamp;
            m_stat.XMax = m_dFirstSampleTimeStamp + (m_iPointCount - 1) / m_dSamplingFrequency;
          }

          // Indexes kept for drawing and for the randomized range shift down by the dropped count
          // and are floored at 0.
          if ((m_iRandomized -= i) < 0) m_iRandomized = 0;
          if ((m_iStartPointIndexNext -= i) < 0) m_iStartPointIndexNext = 0;

        }
       }
    }

    // SeekTriggerPos()

    /// <summary>Seek signal crossing trigger level and return first X value for trigger position.</summary>
    /// <param name="trigPosX">trigger position value. output parameter.</param> 
    /// <param name="trigLevel">Trigger level.</param> 
    /// <param name="seekStartX">X value to seek samples from.</param> 
    /// <param name="seekEndX">X value to seek samples.</param> 
    /// <param name="edge">The edge.</param> 
    /// <returns>Found or not.</returns>
    public bool SeekTriggerPos(out double trigPosX, double trigLevel, double seekStartX, double seekEndX, TriggeringEdge edge)
    {
      int i;
      double dv;

      // With no crossing found, the output stays 0 and false is returned.
      trigPosX = 0;

      lock (m_lockDataPoints)
      {

        // The search starts at the sample index truncated from seekStartX. A start before the
        // first sample returns false at once, with no search from index 0.
        i = (int)((seekStartX - m_dFirstSampleTimeStamp) * m_dSamplingFrequency);

        if (i < 0)
          return false;

        if (m_enumSampleFormat == SampleFormat.DoubleFloat)
        {
          // The pre-increment makes each step compare sample i-1 with sample i, so the earlier
          // sample always exists.
          for (i++; i < m_iPointCount; i++)
          {
            dv = m_dFirstSampleTimeStamp + i / m_dSamplingFrequency;
            // Samples before seekStartX are skipped, and the search ends at the first sample past
            // seekEndX.
            if (dv >= seekStartX)
            {
              if (dv > seekEndX) break;
              if (edge == TriggeringEdge.Rising)
              {
                // A rising crossing needs the previous value below the level and the current one
                // at or above it. Example: level 0 with -1 at index 4 and 0.5 at index 5, at 10 Hz
                // from 0, gives trigPosX 0.5, the current sample's X.
                if (m_aSamplesDouble[i - 1] < trigLevel && m_aSamplesDouble[i] >= trigLevel)
                {
                  trigPosX = dv;
                  return true;
                }
              }
              else
              {
                if (m_aSamplesDouble[i - 1] > trigLevel && m_aSamplesDouble[i] <= trigLevel)
                {
                  trigPosX = dv;
                  return true;
                }
              }
            }
          }
        }
        else if (m_enumSampleFormat == SampleFormat.SingleFloat)
        {
          for (i++; i < m_iPointCount; i++)
          {
            dv = m_dFirstSampleTimeStamp + i / m_dSamplingFrequency;
            if (dv >= seekStartX)
            {
              if (dv > seekEndX) break;
              if (edge == TriggeringEdge.Rising)
              {
                if (m_aSamplesSingle[i - 1] < trigLevel && m_aSamplesSingle[i] >= trigLevel)
                {
                  trigPosX = dv;
                  return true;
                }
              }
              else
              {
                if (m_aSamplesSingle[i - 1] > trigLevel && m_aSamplesSingle[i] <= trigLevel)
                {
                  trigPosX = dv;
                  return true;
                }
              }
            }
          }
        }
      }
      return false;
    }

    // Clear()

    /// <summary>Clear all information from the series, data points etcetera. </summary>
    public override void Clear()
    {
      // Both arrays are replaced with empty ones whatever the format, so the next set or append
      // starts from nothing.
      lock (m_lockDataPoints)
      {
        m_aSamplesSingle = new float[0];
        m_aSamplesDouble = new double[0];

        if (m_enumSampleFormat == SampleFormat.DoubleFloat)
          m_aSamplesDouble = new double[0];
        else if (m_enumSampleFormat == SampleFormat.SingleFloat)
          m_aSamplesSingle = new float[0];

        // StatDataValid false marks the statistics as stale; GetDataPoints sets it true again once
        // there are points.
        this.m_iPointCount = 0;
        m_stat.PointCount = m_iPointCount;
        m_stat.StatDataValid = false;
      }

      // The properties get the same empty arrays held in the fields, so both callbacks see equal
      // references and return. This also avoids the format-mismatch exception on the inactive
      // array.
      this.SetCurrentValue(SampleDataSeries.SamplesDoubleProperty, m_aSamplesDouble);
      this.SetCurrentValue(SampleDataSeries.SamplesSingleProperty, m_aSamplesSingle);
      this.SetCurrentValue(SampleDataSeries.PointCountProperty, m_iPointCount);

      // Both pages are flagged as changed so neither keeps drawing removed samples.
      m_aHasPointsChangedSinceLastDrawdataUpdate[0] = true;
      m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;

      // View start indexes and the four cached sampled-point lists are reset, so no drawing state
      // refers to removed samples.
      m_iPointViewStart0 = 0;
      m_iPointViewStart1 = 0;

      m_aPointsHF.Clear();
      m_aPointsHS.Clear();
      m_aPointsVF.Clear();
      m_aPointsVS.Clear();

      // The chart is notified only after the data and caches are consistent.
      ChildPropertyChanged(this, this, 0, "");

    }  // Clear()

    /// <summary>Get minimun and maximum values of X direction.</summary>
    /// <param name="xMin">Lowest value in X direction.</param>
    /// <param name="xMax">Maximun value in X direction.</param>
    /// <returns>False if no data.</returns>
    public override bool GetXMinMax(out double xMin, out double xMax)
    {

      // Both outputs are 0 and the result is false when there are no samples.
      xMin = xMax = 0;
      if (this.m_iPointCount <= 0) return false;

      // The X span comes from the count and frequency alone, without reading any sample. Example:
      // 5 samples from 10 at 2 Hz give 10 to 12.
      xMin = m_dFirstSampleTimeStamp;
      xMax = m_dFirstSampleTimeStamp + (m_iPointCount - 1) / m_dSamplingFrequency;

      return true;

    }

    // GetDataPoints()

    internal override PointFloat[] GetDataPoints(double xMinViewMargin, double xMaxViewMargin, int iSizeX, int iLeftMargin,
      int iRightMargin, int iViewIndex, double dStartXShifted, int iPointsBefore, double halfOfMarkerSize)
    {

      // Returns null without axes or owner, or when the drawing start lies past the last sample.
      // Otherwise it returns one pixel point per sample, from the start index up to and including
      // the first sample at or past xMaxViewMargin.
      if (_axisY == null || _axisX == null || _owner == null) return null;

      bool bXAxisReversed = _axisX.m_bReversed;
      bool bYAxisReversed = _axisY.m_bReversed;

      bool bLogarithmicX = _axisX.m_scaleType == ScaleType.Logarithmic;
      bool bLogarithmicY = _axisY.m_scaleType == ScaleType.Logarithmic;

      // get y axis top pos and height
      float fYAxisPos;
      float fYAxisHeight;
      // The points are placed inside this Y axis's graph segment, not across the whole view
      // height.
      _axisY.GetGraphSegmentTopAndHeight(out fYAxisPos, out fYAxisHeight);

      double iDataLeft = iLeftMargin;
      double iDataRight = iSizeX - iRightMargin;
      double iDataHeight = fYAxisHeight - 1;

      // On a reversed X axis, points are measured leftward from the right edge, one pixel further
      // in.
      if (bXAxisReversed) iDataRight--;

      double iDataWidth = iSizeX - iDataLeft - iRightMargin;
      double iDataWidthMinusOne = iDataWidth - 1;

      double dWidth = 1;
      double dHeight = 1;

      double dMinimumY = _axisY.m_dMinimum;
      double dMaximumY = _axisY.m_dMaximum;

      // One sample period; 100 Hz gives 0.01. It is used to test whether the previous sample has
      // already reached the right edge.
      double dSampleSpacing = 1 / m_dSamplingFrequency;


      // For a logarithmic X axis, positions are interpolated between the unscaled ends of the view
      // range.
      double logMinX = _axisX.AxisValueToUnscaled(xMinViewMargin);
      double logMaxX = _axisX.AxisValueToUnscaled(xMaxViewMargin);
      double logXWidth = logMaxX - logMinX;

      // Pixels per X unit. Example: 1001 px wide with margins 50 and 50 and a range of 0 to 9
      // gives (1001 - 1 - 100) / 9 = 100. A zero range keeps the factor at 1, avoiding a division
      // by zero.
      if (xMaxViewMargin - xMinViewMargin != 0) dWidth = (iSizeX - 1 - iLeftMargin - iRightMargin) / (xMaxViewMargin - xMinViewMargin);
      // Pixels per Y unit, from the segment height minus one, with the same zero-range guard.
      if (dMaximumY - dMinimumY != 0) dHeight = iDataHeight / (dMaximumY - dMinimumY);

      PointFloat[] adPoints = null;

      int beginIndex = -1;

      float fHalfOfMarkerSize = (float)halfOfMarkerSize;

      lock (m_lockDataPoints)
      {

        // Drawing starts at the later of the view's left edge and the shifted start passed in.
        double dStartXValue = Math.Max(xMinViewMargin, dStartXShifted);

        if (dStartXValue > m_dFirstSampleTimeStamp + ((m_iPointCount - 1) / m_dSamplingFrequency))
          return null;

        // When m_iStartPointIndexNext is -1, the start index is computed from the X value.
        // Otherwise drawing resumes just after the last point mapped in the previous frame, capped
        // at the last sample.
        if (m_iStartPointIndexNext == -1)
          beginIndex = SeekVisibleRangeStartPointIndex(dStartXValue);
        else
        {
          beginIndex = m_iStartPointIndexNext + 1;
          if (beginIndex > m_iPointCount - 1) beginIndex = m_iPointCount - 1;
        }

        // Up to iPointsBefore earlier samples are included, never going below index 0. A start of
        // 40 with 5 before gives 35; a start of 3 gives 0.
        beginIndex -= Math.Min(beginIndex, iPointsBefore);

        if (beginIndex < 0) return null;

        // Each page's start index is kept per view index, so later passes know where that page
        // began.
        if (iViewIndex == 1)
          m_iPointViewStart1 = beginIndex;
        else
          m_iPointViewStart0 = beginIndex;

        m_stat.PointCount = m_iPointCount;
        m_stat.VisibleXMin = m_dFirstSampleTimeStamp + beginIndex / m_dSamplingFrequency;

        // One slot more than the remaining samples is allocated; the array is trimmed to the
        // filled count at the end.
        int iSamplesInView = m_iPointCount - beginIndex + 1;
        adPoints = new PointFloat[iSamplesInView];
        int j = 0;

        // VisibleXMax starts as the last sample's X and is lowered if the loop stops at the right
        // edge.
        if (m_iPointCount > 0)
        {
          m_stat.VisibleXMax = m_dFirstSampleTimeStamp + ((m_iPointCount - 1) / m_dSamplingFrequency);
          m_stat.StatDataValid = true;
        }
        else
          m_stat.StatDataValid = false;

        double sampleValue;
        // The Y extremes start reversed, so the first mapped sample sets both.
        double dStatYMin = double.MaxValue, dStatYMax = double.MinValue;

        int j2 = 0;
        // Set when the loop stops at the right edge, so the end-of-data resume point below is not
        // applied.
        bool dontResetEndPointIndex = false;

        double sampleXValue;

        float oldX = 0;
        float fXCoord;
        float fRoundedX;

        for (int i = beginIndex; i < m_iPointCount; i++)
        {

          if (m_enumSampleFormat == SampleFormat.DoubleFloat)
            sampleValue = m_aSamplesDouble[i];
          else
            sampleValue = m_aSamplesSingle[i];

          sampleXValue = m_dFirstSampleTimeStamp + i / m_dSamplingFrequency;

          // The loop stops at the first sample whose predecessor already lies at or past the right
          // edge. The predecessor's X becomes the visible maximum, its index the resume point for
          // the next frame, and its unrounded coordinate _prevSampleCoordX. The i > 0 test keeps
          // index 0 from looking at a predecessor.
          if (i > 0 && (sampleXValue - dSampleSpacing) >= xMaxViewMargin)
          {
            m_stat.VisibleXMax = sampleXValue - dSampleSpacing;
            m_dTimeStampLastPointInViewMax = sampleXValue - dSampleSpacing;
            _prevSampleCoordX = oldX;
            m_iStartPointIndexNext = i - 1;
            dontResetEndPointIndex = true;
            break;
          }

          // Logarithmic X uses the fraction of the unscaled view span times the data width minus
          // one. Linear X uses the distance from the left edge value times pixels per unit: margin
          // 50, range start 0, 100 px per unit and a sample at 2.5 give 50 + 250 = 300. Reversed
          // axes measure from the right edge.
          if (bLogarithmicX)
          {

            if (bXAxisReversed)
            {
              fXCoord = (float)(iDataRight - ((_axisX.AxisValueToUnscaled(sampleXValue) - logMinX) * (iDataWidthMinusOne))/ logXWidth);
            }
            else
            {
              fXCoord = (float)(iDataLeft + ((_axisX.AxisValueToUnscaled(sampleXValue) - logMinX) * (iDataWidthMinusOne)) / logXWidth);
            }
          }
          else
          {
            if (bXAxisReversed)
            {
              fXCoord = (float)(iDataRight - ((sampleXValue - xMinViewMargin) * dWidth));
            }
            else
            {
              fXCoord = (float)(iDataLeft + ((sampleXValue - xMinViewMargin) * dWidth));
            }
          }

          // Half a marker is added, then the value is rounded half away from zero to a whole
          // pixel. For example, 300.2 with a half marker of 3 gives 303, and -1.6 with no marker
          // gives -2.
          fRoundedX = fXCoord + fHalfOfMarkerSize;
          if (fRoundedX < 0)
            fRoundedX = (int)(fRoundedX - 0.5);
          else
            fRoundedX = (int)(fRoundedX + 0.5);
          adPoints[j].X = fRoundedX;

          // Pixel Y grows downward, so an unreversed axis subtracts from the segment bottom (top +
          // height - 1). Example: top 20, height 201 and range 0 to 100 give 2 px per unit, so the
          // value 25 maps to 20 + 200 - 50 = 170. A reversed axis adds the same amount to the top.
          if (bLogarithmicY)
          {
            if (bYAxisReversed)
              adPoints[j].Y = (float)(fYAxisPos + ((_axisY.AxisValueToUnscaled(sampleValue) - _axisY.m_logMinimum) * iDataHeight / (_axisY.m_logMaximum - _axisY.m_logMinimum)));
            else
              adPoints[j].Y = (float)(fYAxisPos + fYAxisHeight - 1 - ((_axisY.AxisValueToUnscaled(sampleValue) - _axisY.m_logMinimum) * iDataHeight / (_axisY.m_logMaximum - _axisY.m_logMinimum)));
          }
          else
          {
            if (bYAxisReversed)
              adPoints[j].Y = (float)(fYAxisPos - ((sampleValue - dMinimumY) * -dHeight));
            else
              adPoints[j].Y = (float)(fYAxisPos + fYAxisHeight - 1 - ((sampleValue - dMinimumY) * dHeight));
          }

          j2++;
          j++;

          // The visible Y extremes use raw sample values, not pixels.
          if (sampleValue < dStatYMin) dStatYMin = sampleValue;
          if (sampleValue > dStatYMax) dStatYMax = sampleValue;

          // oldX keeps the coordinate before marker offset and rounding; it becomes
          // _prevSampleCoordX.
          oldX = fXCoord;

        }

        // When the loop ran to the end of the data, the next frame resumes at the last sample, and
        // that sample's X and coordinate are stored.
        if (m_iPointCount > 0 && !dontResetEndPointIndex)
        {
          m_iStartPointIndexNext = m_iPointCount - 1;
          m_dTimeStampLastPointInViewMax = m_dFirstSampleTimeStamp + ((m_iPointCount - 1) / m_dSamplingFrequency);
          _prevSampleCoordX = oldX;
        }

        // When no point was mapped, VisibleYMin and VisibleYMax stay at double.MaxValue and
        // double.MinValue.
        m_stat.VisibleYMax = dStatYMax;
        m_stat.VisibleYMin = dStatYMin;
        m_stat.VisiblePointCount = j2;

        // The array is cut to the points actually written, dropping the spare slot and any slots
        // left after an early stop.
        Array.Resize(ref adPoints, j);

      }
      return adPoints;
    }


    internal bool GetBoundsByCoords(AxisX _axisX, out float xBound)
    { 
      // The local flag holds the inverse of the axis's reversed setting. For an unreversed axis
      // the smallest X coordinate among the cached points is sought; for a reversed axis, the
      // largest.
      bool bXAxisReversed = !_axisX.m_bReversed;
      float minVal = float.MaxValue;
      float maxVal = float.MinValue;
      float verFFcoord;

      // Points of all four cached lists are gathered into one list so that a single pass finds the
      // bound.
      List<SampledPoint> arrayPointsHF = new List<SampledPoint>();
      if (m_aPointsHF != null)
        arrayPointsHF.AddRange(m_aPointsHF);
      if (m_aPointsHS != null)
        arrayPointsHF.AddRange(m_aPointsHS);
      if (m_aPointsVF != null)
        arrayPointsHF.AddRange(m_aPointsVF);
      if (m_aPointsVS != null)
        arrayPointsHF.AddRange(m_aPointsVS);

      foreach (SampledPoint data in arrayPointsHF)
      {
        // A point counts only when the helper reports an X coordinate for it.
        if (Utils.GetActualSampledPointXCoord(data, out verFFcoord))
        {
          if (bXAxisReversed && verFFcoord < minVal)
          {
            minVal = verFFcoord;
          }
          else if (!bXAxisReversed && verFFcoord > maxVal)
            maxVal = verFFcoord;
        }
      }

      // False means no point gave a coordinate, which shows as the bound still at its start value.
      if (bXAxisReversed == true)
      {
        xBound = minVal;
        return xBound < float.MaxValue;
      }
      else
      {
        xBound = maxVal;
        return xBound > float.MinValue;
      }


    }

    /// <summary>Returns minimum and maximum values from X range given.</summary>
    /// <param name="yMin">Lowest value in Y direction.</param>
    /// <param name="yMax">Maximum value in Y direction.</param>
    /// <param name="xRangeMin">Minimum X value.</param>
    /// <param name="xRangeMax">Maximum X value.</param>
    /// <param name="ignoreZeros">Should zero's be ignored</param>
    /// <returns>Information if the given range contained any points.</returns>
    public override bool GetMinMaxFromXRange(out double yMin, out double yMax, double xRangeMin, double xRangeMax, bool ignoreZeros)
    {

      int iStartIndex = SeekVisibleRangeStartPointIndex(xRangeMin);
      // A start after the data gives -1 here, which leaves no sample to scan.
      if (iStartIndex < 0) iStartIndex = m_iPointCount;

      double ytest1 = double.MaxValue;
      double ytest2 = double.MinValue;
      double val;

      // The end index is the sample at xRangeMax, in long. Example: xRangeMax 3 at 100 Hz with
      // the first sample at 2 gives index 100.
      long iEndIndex = (long)((xRangeMax - m_dFirstSampleTimeStamp) * m_dSamplingFrequency);
      // The end index is capped at the last sample. An end before the first stamp gives a negative
      // index, so the loop does not run.
      if (m_iPointCount - 1 < iEndIndex) iEndIndex = m_iPointCount - 1;

      if (m_enumSampleFormat == SampleFormat.DoubleFloat)
      {
        // Both index ends are inclusive. With ignoreZeros set, samples exactly equal to zero take
        // no part.
        for (long i = iStartIndex; i <= iEndIndex; i++)
        {
          val = m_aSamplesDouble[i];
          if (!ignoreZeros || val != 0)
          {
            if (val > ytest2) ytest2 = val;
            if (val < ytest1) ytest1 = val;
          }
        }
      }
      else if (m_enumSampleFormat == SampleFormat.SingleFloat)
      {
        for (long i = iStartIndex; i <= iEndIndex; i++)
        {
          val = m_aSamplesSingle[i];
          if (!ignoreZeros || val != 0)
          {
            if (val > ytest2) ytest2 = val;
            if (val < ytest1) ytest1 = val;
          }
        }
      }

      // With no sample counted, yMin stays above yMax, and the return value below reports that.
      yMin = ytest1;
      yMax = ytest2;

      // False is returned with no data or all zeros ignored; yMin and yMax are then left at
      // double.MaxValue and double.MinValue.
      return ytest1 <= ytest2;

    }

    internal void SetBoundsToCoords(AxisX _axisX, double xMin)
    {

      float fMinCoord = 0;

      // xMin is turned into one pixel coordinate, which is then applied to each point of the four
      // cached lists.
      fMinCoord = _axisX.ValueToCoord(xMin);

      if (m_aPointsHF != null)
      {
        foreach (SampledPoint data in m_aPointsHF)
        {
          // A reversed axis uses the Actual variant of the Utils bound setter; an unreversed axis
          // uses the plain one.
          if (_axisX.m_bReversed == true)
            Utils.SetActualSampledPointXCoordBounds(data, fMinCoord);
          else
            Utils.SetSampledPointXCoordBounds(data, fMinCoord);
        }
      }
      if (m_aPointsHS != null)
      {
        foreach (SampledPoint data in m_aPointsHS)
        {
          if (_axisX.m_bReversed == true)
            Utils.SetActualSampledPointXCoordBounds(data, fMinCoord);
          else
            Utils.SetSampledPointXCoordBounds(data, fMinCoord);
        }
      }
      if (m_aPointsVF != null)
      {
        foreach (SampledPoint data in m_aPointsVF)
        {
          if (_axisX.m_bReversed == true)
            Utils.SetActualSampledPointXCoordBounds(data, fMinCoord);
          else
            Utils.SetSampledPointXCoordBounds(data, fMinCoord);
        }
      }
      if (m_aPointsVS != null)
      {
        foreach (SampledPoint data in m_aPointsVS)
        {
          if (_axisX.m_bReversed == true)
            Utils.SetActualSampledPointXCoordBounds(data, fMinCoord);
          else
            Utils.SetSampledPointXCoordBounds(data, fMinCoord);
        }
      }
    }

    // SolveYValueAtXValue()
    /// <summary>Solve Y value from given X value. Value is solved as interpolated from nearest samples.</summary>
    /// <param name="x">X value of position for solve Y value.</param>
    /// <returns>Solving result.</returns>
    public LineSeriesValueSolveResult SolveYValueAtXValue(double x)
    {

      // The result starts as NoPointsFound with NearestX as NaN, which is what is returned without
      // an X axis or samples.
      LineSeriesValueSolveResult res = new LineSeriesValueSolveResult();
      res.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
      res.NearestX = double.NaN;
      // The count is checked before the lock is taken.
      if (_axisX == null || m_iPointCount < 1) return res;

      lock(m_lockDataPoints)
      { 

        res.SolveStatus = LineSeriesSolveStatus.OK;

        // The fractional index of x. Example: first stamp 0 at 10 Hz with x 0.37 gives 3.7, so
        // ptIndex is 3 and dI is 0.7.
        double ptIndexReal = (x - m_dFirstSampleTimeStamp) * m_dSamplingFrequency;
        int ptIndex = (int)ptIndexReal;
        double dI = ptIndexReal - ptIndex;

        // The method depends on whether the two neighbouring samples land on different whole
        // pixels. If they do, the value is interpolated; otherwise the sample at ptIndex is
        // returned as is.
        int iCoord1 = (int)_axisX.ValueToCoord(ptIndex / m_dSamplingFrequency);
        int iCoord2 = (int)_axisX.ValueToCoord((ptIndex + 1) / m_dSamplingFrequency);

        if (0 < Math.Abs(iCoord2 - iCoord1))
        {

          int i1 = ptIndex;
          int i2 = i1 + 1;

          // Interpolation needs both neighbours inside the data; otherwise no value or nearest X
          // is filled in.
          if (0 <= i1 && i2 < m_iPointCount)
          {

            double v11;
            double v12;
            if (m_enumSampleFormat == SampleFormat.DoubleFloat)
            {
              v11 = m_aSamplesDouble[i1];
              v12 = m_aSamplesDouble[i2] - v11;
            }
            else
            {
              v11 = m_aSamplesSingle[i1];
              v12 = m_aSamplesSingle[i2] - v11;
            }

            res.NearestX = x;

            // The nearest index rounds the fraction, so dI 0.7 picks index 4 and dI 0.3 picks
            // index 3.
            if (dI < 0.5)
              res.NearestDataPointIndex = ptIndex;
            else
              res.NearestDataPointIndex = i2;

            // Linear interpolation: samples 2 and 4 with dI 0.7 give 2 + 0.7 * 2 = 3.4, stored as
            // both YMin and YMax.
            res.YMin = res.YMax = v11 + dI * v12;

          }
        }
        else if (0 <= ptIndex && ptIndex < m_iPointCount)
        {
          // When the neighbours share a pixel, the sample at ptIndex is returned as long as that
          // index lies inside the data.
          res.NearestX = x;
          res.NearestDataPointIndex = ptIndex;
          if (m_enumSampleFormat == SampleFormat.DoubleFloat)
          {
            res.YMin = res.YMax = m_aSamplesDouble[ptIndex];
          }
          else
          {
            res.YMin = res.YMax = m_aSamplesSingle[ptIndex];
          }
        }
      }
      return res; 

    }

    #endregion


    #region  Properties

    /// <summary>
    /// Backing field of ScrollModePointsKeepLevel, default 5. It is a plain property, not a
    /// dependency property, and no other code in this class reads it.
    /// </summary>
    internal byte m_btScrollModePointsKeepLevel = 5;

    #region ScrollModePointsKeepLevel

    /// <summary> Tells how often the draw data is cleared when using X axis scroll mode</summary> 
    [DefaultValue(typeof(byte), "5")]
    [Description("Tells how often the draw data is cleared when using X axis scroll mode.")]
    public byte ScrollModePointsKeepLevel
    {
      get
      {
        return m_btScrollModePointsKeepLevel;
      }
      set
      {
        if (value > 100)
        {
          value = 10;
        }

        // A value of 0 is raised to 1, the lowest level the setter stores.
        if (value < 1)
        {
          value = 1;
        }

        m_btScrollModePointsKeepLevel = value;
      }
    }

    #endregion

    #endregion  


    #region Methods

    /// <summary>Trims the active sample array to the point count before serialization.</summary>
    [OnSerializing()]
    private void TrimSamplesBeforeSerializing(StreamingContext context)
    {
      // Trimming drops the padding left by AddSamples, so the stored array length equals the point
      // count. OnDeserialized relies on this when it takes the count from the array length.
      lock (m_lockDataPoints)
      {
        if (m_enumSampleFormat == SampleFormat.DoubleFloat && m_aSamplesDouble != null && m_aSamplesDouble.Length > m_iPointCount)
          Array.Resize<double>(ref m_aSamplesDouble, m_iPointCount);
        else if (m_enumSampleFormat == SampleFormat.SingleFloat && m_aSamplesSingle != null && m_aSamplesSingle.Length > m_iPointCount)
          Array.Resize<float>(ref m_aSamplesSingle, m_iPointCount);
      }
    }

    [OnDeserialized()]
    protected void OnDeserialized(StreamingContext context)
    {
      // Designer-generated points are cleared before the base handler runs, so they are not
      // restored.
      if (m_bPointsCreatedByDesignerRandomizer)
      {
        Clear();
        m_bPointsCreatedByDesignerRandomizer = false;
      }

      // The base handler runs before the count is rebuilt from the restored array.
      base.OnDeserialized(context);
      // The count comes from the active array's length, made equal to the count by the trim before
      // serializing; a null array gives 0.
      if (m_enumSampleFormat == SampleFormat.DoubleFloat)
      {
        m_iPointCount = (null != m_aSamplesDouble) ? m_aSamplesDouble.Length : 0;
      }
      else
      {
        m_iPointCount = (null != m_aSamplesSingle) ? m_aSamplesSingle.Length : 0;
      }
    }

    #endregion  

    #region Loading and saving

    // LoadFromCSV()

    /// <summary>Load samples from csv text file into the series.</summary>
    /// <param name="fileName">Name of the file.</param>
    /// <param name="separator">Type of separator in source file.</param> 
    /// <returns>True if load was successful.</returns>
    public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
    {
      double d1, d2;

      // A missing file returns false without touching the series.
      if (!File.Exists(fileName)) return false;

      bool bResult = true;

      List<double> doubleArray = new List<double>();
      // Stamp and rate start as the current values. A single-row file therefore keeps the current
      // rate.
      double dFirstStamp = m_dFirstSampleTimeStamp;
      double dRate = m_dSamplingFrequency;

      char cSeparator1, cSeparator2;

      try
      {
        using (StreamReader r = new StreamReader(fileName))
        {

          // Only the first separator is used when reading, to split the two columns.
          ChartTools.DetectCSVSeparatorTypes(separator, out cSeparator1, out cSeparator2);

          string line;

          // skip heading line (with series names).
          line = r.ReadLine();

          // get samplerate from second line
          line = r.ReadLine();
          // Each data row must have exactly two fields, time and value. A bad first data row
          // returns false at once; a bad later row stops reading and fails the load. A file
          // holding only the heading throws while splitting, and the catch marks the load as
          // failed.
          string[] words = (line).Split(cSeparator1);
          if (words.Length != 2) return false;
          // Only the value column becomes sample data. The time column supplies only the first
          // stamp and, through d1, the last.
          d1 = StrToDouble(words[0]);
          d2 = StrToDouble(words[1]);
          doubleArray.Add(d2);
          // The first time stamp is kept aside and applied only when the whole load succeeds.
          dFirstStamp = d1;

          line = r.ReadLine();
          while (line != null)
          {
            words = (line).Split(cSeparator1);
            // Rows read before a bad row are discarded too, because nothing is applied unless the
            // whole load succeeds.
            if (words.Length != 2) { bResult = false; break; }
            d1 = StrToDouble(words[0]);
            d2 = StrToDouble(words[1]);
            doubleArray.Add(d2);

            line = r.ReadLine();
          }

          // The rate is derived from the first and last time stamps only. Example: 11 rows from 0
          // to 1 gives 10 / 1 = 10 Hz. A single row keeps the current rate. The rate is applied
          // only when the whole load succeeds.
          if (doubleArray.Count > 1)
            dRate = (doubleArray.Count - 1) / (d1 - dFirstStamp);

        }
      }
      catch
      {
        // Any exception while opening, reading or parsing marks the load as failed and leaves the
        // series unchanged.
        bResult = false;
      }

      if (bResult)
      {
        // The fields are set before their properties, so those callbacks find equal values and
        // return. The samples are then set through the public property, whose callback recomputes
        // the count and the X range with the new stamp and rate.
        m_dFirstSampleTimeStamp = dFirstStamp;
        this.SetCurrentValue(SampleDataSeries.FirstSampleTimeStampProperty, m_dFirstSampleTimeStamp);
        m_dSamplingFrequency = dRate;
        this.SetCurrentValue(SampleDataSeries.SamplingFrequencyProperty, m_dSamplingFrequency);
        if (m_enumSampleFormat == SampleFormat.DoubleFloat)
        {
          // A new array reference always runs the changed callback, replacing any existing
          // samples. The format was checked just above, so the setter's format check passes.
          SamplesDouble = doubleArray.ToArray();
        }
        else if (m_enumSampleFormat == SampleFormat.SingleFloat)
        {
          // For float format the values are narrowed to float one by one.
          int iMax = doubleArray.Count;
          float[] singleArray = new float[iMax];
          for (int ii = 0; ii < iMax; ii++) singleArray[ii] = (float)doubleArray[ii];
          SamplesSingle = singleArray;
        }
        else
          return false;
      }

      return bResult;

    }

    // SaveToCSV()

    /// <summary>Save samples to csv text file. Samples format is two columns, the first is for sample time stamp and second for sample value.</summary>
    /// <param name="fileName">Name of the file.</param> 
    /// <param name="separator">Type of separator to use in destination file.</param>
    /// <returns>True if save was successful.</returns>
    public override bool SaveToCSV(string fileName, SeparatorCSV separator)
    {
      // An existing file is deleted and a new one is created in its place.
      if (File.Exists(fileName)) File.Delete(fileName);

      bool bResult = false;

      using (StreamWriter w = File.CreateText(fileName))
      {

        char cSeparator1, cSeparator2;

        ChartTools.DetectCSVSeparatorTypes(separator, out cSeparator1, out cSeparator2);

        // An empty series still produces a file, here with no heading, and the method still
        // returns true.
        if (m_iPointCount > 0)
        {

          // A fixed two-column heading is written. LoadFromCSV skips the first line, so the file
          // can be read back.
          w.WriteLine("A" + cSeparator1.ToString() + "B");

          string line;
          double xValue;

          if (m_enumSampleFormat == SampleFormat.SingleFloat)
          {
            for (int iX = 0; iX < m_iPointCount; iX++)
            {
              // Each row holds the derived time stamp and the value, both formatted with the
              // second separator. Reading back 11 rows written at 10 Hz from 0 gives stamps 0 to 1
              // and a rate of 10 / 1 = 10.
              xValue = m_dFirstSampleTimeStamp + iX / m_dSamplingFrequency;
              line = string.Format("{0}" + cSeparator1.ToString() + "{1}",
                ChartTools.FloatToStrF(xValue, cSeparator2),
                ChartTools.FloatToStrF(m_aSamplesSingle[iX], cSeparator2));
              w.WriteLine(line);
            }
          }
          else
          {
            for (int iX = 0; iX < m_iPointCount; iX++)
            {
              xValue = m_dFirstSampleTimeStamp + iX / m_dSamplingFrequency;
              line = string.Format("{0}" + cSeparator1.ToString() + "{1}",
                ChartTools.FloatToStrF(xValue, cSeparator2),
                ChartTools.FloatToStrF(m_aSamplesDouble[iX], cSeparator2));
              w.WriteLine(line);
            }
          }

        }

        bResult = true;

      } // using

      return bResult;

    }

    #endregion  

    #region Tracking

    // SolveNearestSampleByCoord()

    /// <summary>Solve nearest sample by coordinate.</summary>
    /// <param name="xCoordinate">X coordinate (pixels) of cursor.</param>
    /// <param name="yCoordinate">Y coordinate (pixels) of cursor.</param>
    /// <param name="nearestSampleXValue">Nearest sample X value.</param>
    /// <param name="nearestSampleYValue">Nearest sample Y value.</param>
    /// <param name="nearestIndex">Index of sample.</param>
    /// <returns>True if nearest sample found.</returns>
    public bool SolveNearestSampleByCoord(int xCoordinate, int yCoordinate, out double nearestSampleXValue, out double nearestSampleYValue, out int nearestIndex)
    {
      nearestIndex = -1;
      nearestSampleXValue = 0;
      nearestSampleYValue = 0;

      // Both axes are needed to turn the cursor pixels into values.
      if (null == _axisX || null == _axisY) return false;

      double xValue = 0;
      // The pixels are turned into axis values and passed to SolveNearestSampleByValue. If either
      // conversion fails, false is returned with the outputs at their defaults.
      bool bXValueSolved = _axisX.CoordToValue(xCoordinate, out xValue, false);
      double yValue = 0;
      bool bYValueSolved = _axisY.CoordToValue(yCoordinate, out yValue);

      if (!bXValueSolved || !bYValueSolved) return false;

      // The search itself runs in value space, under the data lock inside
      // SolveNearestSampleByValue.
      return SolveNearestSampleByValue(xValue, yValue, out nearestSampleXValue, out nearestSampleYValue, out nearestIndex);

    }

    // SolveNearestSampleByValue()

    /// <summary>Solve nearest sample by value.</summary>
    /// <param name="xValue">X value.</param>
    /// <param name="yValue">Y value.</param>
    /// <param name="nearestSampleXValue">Nearest sample X value.</param>
    /// <param name="nearestSampleYValue">Nearest sample Y value.</param>
    /// <param name="nearestIndex">Index of sample.</param>
    /// <returns>True if nearest sample found.</returns>
    public bool SolveNearestSampleByValue(double xValue, double yValue, out double nearestSampleXValue, out double nearestSampleYValue, out int nearestIndex)
    {
      nearestIndex = -1;
      nearestSampleXValue = 0;
      nearestSampleYValue = 0;

      lock (m_lockDataPoints)
      {
      // The count is read once under the data lock, so count and arrays stay consistent.
      int iCount = this.m_iPointCount;

      // Returning here inside the lock statement still releases the lock.
      if (null == _axisX || null == _axisY || null == _owner || null == _owner.m_viewXY)
        return false;

      // Simplified, fastest method for (X=Linear, Y=Linear) combination
      bool bSimpleMethod = (_axisX.m_scaleType == ScaleType.Linear && _axisY.m_scaleType == ScaleType.Linear);
      if (bSimpleMethod)
      {

        double shortestDistance = double.MaxValue;
        double distance;

        // Scaling turns X and Y differences into pixels, so nearest means closest on screen, not
        // in raw values. Example: 800 px over X 0 to 8 weighs one X unit at 100, while 400 px over
        // Y 0 to 4000 weighs one Y unit at 0.1.
        double xScalingFactor = (double)(_owner.ViewWidth - _owner.m_viewXY.m_margins.Left - _owner.m_viewXY.m_margins.Right) / (_axisX.m_dMaximum - _axisX.m_dMinimum);
        double yScalingFactor = (double)(_owner.ViewHeight - _owner.m_viewXY.m_margins.Top - _owner.m_viewXY.m_margins.Bottom) / (_axisY.m_dMaximum - _axisY.m_dMinimum);

        if (m_enumSampleFormat == SampleFormat.SingleFloat)
        {
          for (int i = 0; i < iCount; i++)
          {
            double xDist = ((m_dFirstSampleTimeStamp + (i / m_dSamplingFrequency)) - xValue) * xScalingFactor;
            double yDist = (m_aSamplesSingle[i] - yValue) * yScalingFactor;
            // Squared distances are compared directly; the square root is not needed to find the
            // smallest.
            distance = xDist * xDist + yDist * yDist;

            // The strict comparison keeps the lowest index among equal distances.
            if (distance < shortestDistance)
            {
              shortestDistance = distance;
              nearestIndex = i;
            }
          }
        }
        else
        {
          for (int i = 0; i < iCount; i++)
          {
            double xDist = ((m_dFirstSampleTimeStamp + (i / m_dSamplingFrequency)) - xValue) * xScalingFactor;
            double yDist = (m_aSamplesDouble[i] - yValue) * yScalingFactor;
            distance = xDist * xDist + yDist * yDist;

            if (distance < shortestDistance)
            {
              shortestDistance = distance;
              nearestIndex = i;
            }
          }
        }
      }
      // Generic method
      else
      {
        // Other scale combinations convert each sample through the axes into pixels, which handles
        // logarithmic axes at the cost of one conversion per sample.
        float pixelXCoord = (float)_axisX.ValueToCoord(xValue);
        float pixelYCoord = (float)_axisY.ValueToCoord(yValue);

        float shortestDistance = float.MaxValue;

        // Every valid sample is visited, so the time grows linearly with the count.
        for (int i = 0; i < iCount; i++)
        {
          float xCoord = (float)_axisX.ValueToCoord(m_dFirstSampleTimeStamp + (i / m_dSamplingFrequency));
          float yCoord;
          if (m_enumSampleFormat == SampleFormat.SingleFloat)
            yCoord = (float)_axisY.ValueToCoord(m_aSamplesSingle[i]);
          else
            yCoord = (float)_axisY.ValueToCoord(m_aSamplesDouble[i]);

          float xDist = xCoord - pixelXCoord;
          float yDist = yCoord - pixelYCoord;
          float distance = xDist * xDist + yDist * yDist;

          if (distance < shortestDistance)
          {
            shortestDistance = distance;
            nearestIndex = i;
          }
        }
      }


      // Solve nearest point
      if (nearestIndex >= 0)
      {
        // YValue
        if (m_enumSampleFormat == SampleFormat.SingleFloat)
          nearestSampleYValue = m_aSamplesSingle[nearestIndex];
        else
          nearestSampleYValue = m_aSamplesDouble[nearestIndex];

        // XValue
        nearestSampleXValue = m_dFirstSampleTimeStamp + (nearestIndex / m_dSamplingFrequency);

        return true;
      }

      // Nearest point NOT found
      return false;
      }

    }

    // Trackable interface

    /// <summary>Cursor tracking enabled.</summary>    
    [DefaultValue(typeof(bool), "true")]
    [Description("Cursor tracking enabled.")]
    public bool CursorTrackEnabled
    {
      get
      {
        return m_bEnableCursorTracking;
      }
      set
      {
        // Setting the value always notifies the chart, even when it is unchanged.
        m_bEnableCursorTracking = value;
        ChildPropertyChanged(this, this, 0, "");
      }
    }

    #endregion  

    #region  Events

    /// <summary>
    /// NonSerialized keeps subscribers out of serialized data.
    /// </summary>
    [NonSerialized()]
    private OldDataDroppedHandler OldDataDroppedGUI;

    /// <summary>Delegate for event OldDataDroppedHandler.</summary> 
    [Description("Delegate for event OldDataDroppedHandler.")]
    public delegate void OldDataDroppedHandler(SampleDataSeries series, double existingDataPointMinX, double droppedBeforeX);
    [Description("Old data points have been dropped")]
    public event OldDataDroppedHandler OldDataDropped
    {
      add
      {
        // Adding uses a compare-and-swap loop. The combined delegate is stored only if the field
        // still holds the delegate read before, otherwise the loop retries with the newer one, so
        // concurrent subscriptions are not lost and no lock is taken.
        OldDataDroppedHandler oldDataDroppedHandler = this.OldDataDroppedGUI;
        OldDataDroppedHandler oldDataDroppedHandler2;
        do
        {
          oldDataDroppedHandler2 = oldDataDroppedHandler;
          OldDataDroppedHandler value2 = (OldDataDroppedHandler)Delegate.Combine(oldDataDroppedHandler2, value);
          oldDataDroppedHandler = Interlocked.CompareExchange<OldDataDroppedHandler>(ref this.OldDataDroppedGUI, value2, oldDataDroppedHandler2);
        }
        while (oldDataDroppedHandler != oldDataDroppedHandler2);
      }
      remove
      {
        // Removing follows the same compare-and-swap loop, using Delegate.Remove.
        OldDataDroppedHandler oldDataDroppedHandler = this.OldDataDroppedGUI;
        OldDataDroppedHandler oldDataDroppedHandler2;
        do
        {
          oldDataDroppedHandler2 = oldDataDroppedHandler;
          OldDataDroppedHandler value2 = (OldDataDroppedHandler)Delegate.Remove(oldDataDroppedHandler2, value);
          oldDataDroppedHandler = Interlocked.CompareExchange<OldDataDroppedHandler>(ref this.OldDataDroppedGUI, value2, oldDataDroppedHandler2);
        }
        while (oldDataDroppedHandler != oldDataDroppedHandler2);
      }
    }
    internal void OnOldDataDropped(double existingDataPointMinX, double droppedBeforeX)
    {
      // Raises OldDataDropped with this series as the sender, and does nothing when there are no
      // subscribers.
      if (this.OldDataDroppedGUI != null)
        this.OldDataDroppedGUI(this, existingDataPointMinX, droppedBeforeX);

    }

    #endregion


    #region Written from the callers
    // The chart under the name the sample series gives it.
    internal new LightningChart _owner
    {
      get { return B; }
    }

    // Drawing state kept between frames: the first point of each view page and the last drawn ones,
    // where the next search starts, how far the random-access samples reach, the last point's time
    // and coordinate, and the sampled points cached per direction (horizontal/vertical, first/second
    // page).
    internal int m_iPointViewStart0;
    internal int m_iPointViewStart1;
    internal int m_iDrawnIndex0;
    internal int m_iDrawnIndex1;
    /// <summary>
    /// A value of -1 makes GetDataPoints search for the start from X; any other value makes it
    /// resume just after that index.
    /// </summary>
    internal int m_iStartPointIndexNext { get { return LLB; } set { LLB = value; } }
    /// <summary>
    /// DeleteSamplesBeforeX shifts it down by the dropped count and floors it at 0.
    /// </summary>
    internal int m_iRandomized;
    // The last sample's time and coordinate that GetDataPoints mapped: the frame's GMB and HMB (the points' KLB and IMB
    // while KGC maps them).
    internal double m_dTimeStampLastPointInViewMax { get { return GMB; } set { GMB = value; } }
    internal float _prevSampleCoordX { get { return HMB; } set { HMB = value; } }
    /// <summary>
    /// Set by AddSamples each time points are appended.
    /// </summary>
    internal bool m_bHasPointsChangedSinceAxisRangeCalculation;
    /// <summary>
    /// Written by AddSamples as the opposite of its invalidateChart argument, outside the owner's
    /// edit state.
    /// </summary>
    internal bool m_bInvalidateChart;
    /// <summary>
    /// Disposed and cleared by the finalizer if still set.
    /// </summary>
    internal IDisposable m_dxVertexBuffer;
    /// <summary>
    /// The four cached lists are emptied by Clear and read by GetBoundsByCoords and
    /// SetBoundsToCoords, which skip any list that is null.
    /// </summary>
    internal List<SampledPoint> m_aPointsHF = new List<SampledPoint>();
    internal List<SampledPoint> m_aPointsHS = new List<SampledPoint>();
    internal List<SampledPoint> m_aPointsVF = new List<SampledPoint>();
    internal List<SampledPoint> m_aPointsVS = new List<SampledPoint>();

    /// <summary>
    /// A setting of the series changed that the view has to take into account.
    /// </summary>
    internal void InvalidateChartProperties(ViewXY.InvalidationReason reason)
    {
      // Every reason leads to the same InvalidateData call.
      InvalidateData();
    }
    #endregion

    // The samples by index, as the series event markers snap to them (written from their calls).
    internal int SampleCount
    {
      // This is the count of valid samples, not the length of the array, which can be larger.
      get { return m_iPointCount; }
    }

    internal double GetXValue(int index)
    {
      // The X value is computed even for indexes outside the data; index -1 gives one period
      // before the first stamp.
      return m_dFirstSampleTimeStamp + index / m_dSamplingFrequency;
    }

    internal double GetYValue(int index)
    {
      // The index must be below SampleCount. Only the array of the active format is read.
      if (m_enumSampleFormat == SampleFormat.SingleFloat)
        return m_aSamplesSingle[index];
      return m_aSamplesDouble[index];
    }

    /// <summary>Index of the last sample at or before the X value (0 before the first, the last after it).</summary>
    internal int GetXDistributedIndex(double xValue)
    {
      if (m_iPointCount <= 0)
        return -1;
      // Floor gives the last sample at or before xValue. Example: first stamp 0 at 4 Hz with x 1.3
      // gives floor(5.2) = 5.
      double index = Math.Floor((xValue - m_dFirstSampleTimeStamp) * m_dSamplingFrequency);
      // NaN, or a value before the first sample, gives 0; the check below clamps values past the
      // end to the last index.
      if (double.IsNaN(index) || index < 0)
        return 0;
      if (index > m_iPointCount - 1)
        return m_iPointCount - 1;
      return (int)index;
    }
  }  // SampleDataSeries
}
