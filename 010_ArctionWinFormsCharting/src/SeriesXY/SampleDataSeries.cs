/*
 * Keeps a uniformly sampled signal in either a float array or a double array, and derives the X of
 * sample i as the first time stamp plus i divided by the sampling frequency, so no X values are
 * stored. Setting, appending, trimming, scaling and clearing samples take m_lockDataPoints and
 * keep the point count and X-range statistics in step with the active array. GenerateDrawData
 * turns the visible samples into pixel points and records where it stopped, so the next frame can
 * go on from there. Range, trigger, nearest-sample and Y-at-X queries map an X value to an index
 * as (x - first stamp) * frequency. CSV load and save convert between this model and two-column
 * text rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.IO;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.RenderingDefinitions;
using A;

namespace Arction.WinForms.Charting.SeriesXY
{
    /// <summary>
    /// Sample data series class.
    /// </summary>
    /// <example>Constructing SampleDataSeries for horizontal X,Y-series controlled by custom user-defined axes.
    /// <code>SampleDataSeries mySampleDataSeries1 = new SampleDataSeries(chartXY1.ViewXY, yourXAxis, yourYAxis);
    /// </code>
    /// </example>
    /// <example>Constructing SampleDataSeries which utilizes View's default X and Y axes.
    /// <code>
    /// //Construction
    /// SampleDataSeries mySampleDataSeries1 = new SampleDataSeries(chartXY1.ViewXY, chartXY1.ViewXY.XAxes[0], chartXY1.ViewXY.YAxes[0]);
    /// 
    /// //Setup
    /// mySampleDataSeries1.FirstSampleTimeStamp = 0.0;
    /// mySampleDataSeries1.SampleFormat = SampleFormat.Single;
    /// mySampleDataSeries1.SamplingFrequency = resultService.Result.AcquisitionRate;
    /// mySampleDataSeries1.SamplesSingle = resultService.Result.FloatArraySamples;
    /// 
    /// //Series added to the chart.
    /// chartXY1.ViewXY.SampleDataSeries.Add(mySampleDataSeries1);
    /// </code>
    /// </example>
    [Serializable]
    [Description("Sample data series class.")]
    public partial class SampleDataSeries : ProgressiveSingleLineSeriesBase, ITrackable, ILevelTriggable, IRealtimeShiftable, ISampleValueProvider
    {
        #region Private variables
        /// <summary>
        /// Length of a new or cleared sample array and the starting point count; at zero, the
        /// arrays start empty and the first AddSamples call allocates real capacity.
        /// </summary>
        protected const int ciSamplesInitialSize = 0;

		/// <summary>
		/// Shared default for both the sampling frequency and the first time stamp, so a fresh
		/// series places sample i at X = 1 + i.
		/// </summary>
		const double cdInitialValue = 1;
		/// <summary>
		/// Decides which of the two arrays every sample read and write uses; the inactive array is
		/// kept but ignored.
		/// </summary>
		internal SampleFormat m_enumSampleFormat = SampleFormat.DoubleFloat;
		/// <summary>
		/// After AddSamples this array can be longer than m_iPointsCount because of spare capacity;
		/// only the first m_iPointsCount entries are samples.
		/// </summary>
		internal float[] m_aSamplesSingle;
		internal double[] m_aSamplesDouble;
		/// <summary>
		/// Samples per X unit; X spacing between neighbours is 1 / m_dSamplingFrequency, so 200
		/// gives 0.005 between samples.
		/// </summary>
		internal double m_dSamplingFrequency = cdInitialValue;
		internal double m_dFirstSampleTimeStamp = cdInitialValue;

		/// <summary>
		/// Default of 5 for ScrollModePointsKeepLevel, whose setter limits assigned values to the
		/// range 1 to 100.
		/// </summary>
		internal byte m_btScrollModePointsKeepLevel = 5;
		#endregion


		#region Construction
		/// <summary>
		/// Sets no owner or axes, so the axis fields keep whatever the base leaves them with;
		/// GenerateDrawData returns null while either axis is null.
		/// </summary>
		public SampleDataSeries()
		{
			this.Construct();
		}
		public SampleDataSeries(Views.ViewXY.ViewXY owner, AxisX axisX, AxisY axisY)
			: base(owner)
		{
			// The axes are assigned before SetupFields and Construct run, so both already see
			// them.
			this.m_axisY = axisY;
			this.m_axisX = axisX;
			this.SetupFields(owner);

			this.Construct();
		}

        /// <summary>
        /// Disposes this sample data series.
        /// </summary>
        /// <param name="disposing">Boolean value, telling whether to release managed or all
        /// resources.</param>
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}
		/// <summary>
		/// Runs the base construction first, then gives both formats empty arrays and a zero count,
		/// so every query starts from an empty series.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();

			// Init.
			m_aSamplesSingle = new float[ciSamplesInitialSize];
			m_aSamplesDouble = new double[ciSamplesInitialSize];
			m_iPointsCount = ciSamplesInitialSize;
		}
		#endregion


		#region Private methods
		/// <summary>
		/// Set samples, Double format.
		/// </summary>
		void SetSamplesDouble(double[] samples)
		{
			// A mismatched format is refused with an exception rather than stored in the inactive
			// array, so SampleFormat has to be set before assigning samples.
			if (m_enumSampleFormat != SampleFormat.DoubleFloat)
			{
				throw new ChartException(this, MessageType.SampleFormatMismatch,
					HM.C(54841), true);
			}
			lock (this.m_lockDataPoints)
			{
				// The caller's array reference is kept, not copied, so later writes by the caller
				// to that array change the series data.
				this.m_aSamplesDouble = samples;
				if (this.m_aSamplesDouble != null)
				{
					// Here the count is the whole array length, unlike AddSamples, which can leave
					// spare capacity beyond the count.
					this.m_iPointsCount = this.m_aSamplesDouble.Length;
				}
				else
				{
					// Null is replaced by an empty array, so later code can read the array length
					// without a null check.
					this.m_aSamplesDouble = new double[ciSamplesInitialSize];
					this.m_iPointsCount = 0;
				}
				// Cursor tracking positions restart at index 0 because they referred to the
				// previous data.
				m_iCursorTrackPointIndex = 0; // Init.
				m_iCursorTrackPointIndexPrev = 0; // Init.

				this.m_bPointsCreatedByDesignerRandomizer = false;

				// Update statistics about points.
				m_stat.PointCount = m_iPointsCount;
				// X statistics change only for a non-empty array; for example 1000 samples at 100
				// Hz starting at 0 give XMin 0 and XMax 0 + 999 / 100 = 9.99.
				if (m_iPointsCount > 0)
				{
					m_stat.XMin = this.m_dFirstSampleTimeStamp;
                    if (this.m_dSamplingFrequency > 0)
                    {
                        m_stat.XMax = this.m_dFirstSampleTimeStamp + (this.m_iPointsCount - 1) / this.m_dSamplingFrequency;
                    }
                    else
                    {
                        // A zero or negative frequency cannot give a sample spacing, so a tiny
                        // width keeps XMax just above XMin.
                        m_stat.XMax = m_stat.XMin + 0.0001;
                    }
				}
			}
		}

		/// <summary>
		/// Set samples, Single format.
		/// </summary>
		void SetSamplesSingle(float[] samples)
		{
			// Same steps as SetSamplesDouble but for the float array and the Single format.
			if (m_enumSampleFormat != SampleFormat.Single)
			{
				throw new ChartException(this, MessageType.SampleFormatMismatch,
					HM.C(54841), true);
			}
			lock (this.m_lockDataPoints)
			{
				this.m_aSamplesSingle = samples;
				if (this.m_aSamplesSingle != null)
				{
					this.m_iPointsCount = this.m_aSamplesSingle.Length;
				}
				else
				{
					this.m_aSamplesSingle = new float[ciSamplesInitialSize];
					this.m_iPointsCount = 0;
				}
				m_iCursorTrackPointIndex = 0; // Init.
				m_iCursorTrackPointIndexPrev = 0; // Init.

				this.m_bPointsCreatedByDesignerRandomizer = false;

				// Update statistics about points.
				m_stat.PointCount = m_iPointsCount;
				if (m_iPointsCount > 0)
				{
					m_stat.XMin = this.m_dFirstSampleTimeStamp;
                    if (this.m_dSamplingFrequency > 0)
                    {
                        m_stat.XMax = this.m_dFirstSampleTimeStamp + (this.m_iPointsCount - 1) / this.m_dSamplingFrequency;
                    }
                    else
                    {
                        m_stat.XMax = m_stat.XMin + 0.0001;
                    }
				}
			}
		}

		/// <summary>
		/// Seek start points index for specific start X value when drawing points.
		/// </summary>
		/// <param name="startXValue">Start X value.</param>
		/// <returns>Start point index, or -1 if there are no visible samples.</returns>
		protected int SeekVisibleRangeStartPointIndex(double startXValue)
		{
			int iStartX = 0;

			// Returns -1 for an empty series, and also when the last sample's X lies before
			// startXValue.
			if (m_iPointsCount == 0)
			{
				return -1;
			}
			// Check that exists some visible samples.
			if (this.m_dFirstSampleTimeStamp + (m_iPointsCount - 1) / this.m_dSamplingFrequency < startXValue)
			{
				// Out of range.
				return -1;
			}

			// The cast truncates toward zero, so the chosen sample is at or before startXValue.
			// For example, first stamp 0, 100 Hz and start 0.257 give index 25, the sample at
			// 0.25, which lets the line reach the left edge. A start before the data clamps to 0,
			// and a start near the end clamps to the last index.
			iStartX = (int)((startXValue - this.m_dFirstSampleTimeStamp) * this.m_dSamplingFrequency);
			if (iStartX < 0)
			{
				return 0;
			}
			else if (iStartX >= this.m_iPointsCount - 1)
			{
				return this.m_iPointsCount - 1;
			}

			return iStartX;
		}
		#endregion

		#region ILevelTriggable Members

		/// <summary>
		/// Finds the first crossing of trigLevel between consecutive samples inside
		/// seekStartX..seekEndX. Rising means the previous sample is below the level and the
		/// current one is at or above it; falling is the mirror case. trigPosX is the X of the
		/// second sample of the crossing pair, and the result is false when no pair qualifies.
		/// </summary>
		public bool SeekTriggerPos(out double trigPosX, double trigLevel, double seekStartX, double seekEndX, TriggeringEdge edge)
		{
			trigPosX = 0;

			lock (m_lockDataPoints)
			{
				// Calculate start point index.
				int iX = (int)((seekStartX - this.m_dFirstSampleTimeStamp) * this.m_dSamplingFrequency);
				// Truncation turns small negative offsets into 0, so this exit happens only when
				// seekStartX lies one full sample period or more before the first sample.
				if (iX < 0)
					return false;
				double xPos;
				if (this.m_enumSampleFormat == SampleFormat.DoubleFloat)
				{
					double[] values = this.m_aSamplesDouble;
					// Starting at iX + 1 makes values[i - 1] valid. The xPos check skips a pair
					// whose second sample still lies before the start. For example, first stamp 0,
					// 10 Hz and seekStartX 0.35 give iX 3, so the first pair tested ends at X 0.4.
					for (int i = iX + 1; i < this.m_iPointsCount; i++)
					{
						xPos = this.m_dFirstSampleTimeStamp + i / this.m_dSamplingFrequency;
						if (xPos >= seekStartX)
						{
							if (xPos > seekEndX)
								break;
							if (edge == TriggeringEdge.RisingEdge)
							{
								if (values[i - 1] < trigLevel && values[i] >= trigLevel)
								{
									trigPosX = xPos;
									return true;
								}
							}
							else
							{
								if (values[i - 1] > trigLevel && values[i] <= trigLevel)
								{
									trigPosX = xPos;
									return true;
								}
							}
						}
					}
				}
				else if (this.m_enumSampleFormat == SampleFormat.Single)
				{
					// Float samples are compared against the double level after implicit widening;
					// the logic matches the double branch.
					float[] values = this.m_aSamplesSingle;
					for (int i = iX + 1; i < this.m_iPointsCount; i++)
					{
						xPos = this.m_dFirstSampleTimeStamp + i / this.m_dSamplingFrequency;
						if (xPos >= seekStartX)
						{
							if (xPos > seekEndX)
								break;
							if (edge == TriggeringEdge.RisingEdge)
							{
								if (values[i - 1] < trigLevel && values[i] >= trigLevel)
								{
									trigPosX = xPos;
									return true;
								}
							}
							else
							{
								if (values[i - 1] > trigLevel && values[i] <= trigLevel)
								{
									trigPosX = xPos;
									return true;
								}
							}
						}
					}
				}
			}
			return false;
		}

		#endregion

		#region ProgressiveSeriesBase overrides
		/// <summary>
		/// Derived purely from count, stamp and frequency; for example 5 samples at 2 Hz from 1.0
		/// give xMin 1.0 and xMax 1.0 + 4 / 2 = 3.0. Returns false for an empty series with both
		/// outputs 0.
		/// </summary>
		public override bool GetXMinMax(out double xMin, out double xMax)
		{
			xMin = xMax = 0;

			if (m_iPointsCount <= 0)
				return false;

			xMin = this.m_dFirstSampleTimeStamp;
			xMax = this.m_dFirstSampleTimeStamp + (m_iPointsCount - 1) / this.m_dSamplingFrequency;

			return true;
		}

		/// <summary>
		/// Builds one frame of pixel points. It either seeks the start from the visible X or goes
		/// on after the last cached sample, then steps back by the requested join offset. Each
		/// sample is mapped to an X and Y pixel with linear or logarithmic scaling and optional
		/// axis reversal. The loop stops after the first sample at or beyond _xMax and stores where
		/// it stopped in m_iCachedDrawDataIndex for the next call. The points and their sample
		/// indices then go to AddDrawnBundles.
		/// </summary>
		internal override PointFloat[] GenerateDrawData(
			double _xMin,
			double _xMax,
			int _graphWidthX,
			int _graphLeftX,
			int _white3DFloor,
			int _pointWidth,
			double _userMinX,
			int _iPreCalcedStartDrawOffsetInDrawDataPoints,
			double _drawOffsetX,
			out int[] dropedEveryXPointIndices)
		{
			// This method assigns only an empty array to this output.
			dropedEveryXPointIndices = new int[0];
			if (m_axisY == null || m_axisX == null || m_viewXY == null)
				return null;
			bool bReversedX = m_axisX.m_bReversed;
			bool bReversedY = m_axisY.m_bReversed;
			// Calculate the dimensions of the Y-axis.
			float graphTopY, graphHeightY;
			m_axisY.GetGraphSegmentTopAndHeight(out graphTopY, out graphHeightY);

			// General calc vars.
			double left = _graphLeftX;
			// Usable drawing width excluding the 3D floor; reversed X loses one more pixel,
			// because points are measured back from this right edge.
			double replicaWidthX = _graphWidthX - _white3DFloor;
			double replicaHeightY = graphHeightY - 1.0;
			if (bReversedX)
			{
				replicaWidthX -= 1;
			}
			// Pixel span used by the logarithmic X mapping; it has the same numerator as the
			// linear scale factor fHelper.
			double graphWidthFraction = _graphWidthX - left - _white3DFloor - 1.0;
			double fHelper = 1, fHelper2 = 1;
			double replicaMinY = m_axisY.m_dMinimum;
			double replicaMaxY = m_axisY.m_dMaximum;

			// One sample period in X units, used to tell when the previous sample already reached
			// the right edge.
			double sampleDistanceX = 1.0 / m_dSamplingFrequency;

			bool bYAxisLogScale = m_axisY.m_scaleType == ScaleType.Logarithmic;
			bool bXAxisLogScale = m_axisX.m_scaleType == ScaleType.Logarithmic;

			// Computed even for linear axes, but these values are used only on the logarithmic X
			// path.
			double minLinearizedXForLogAxis = m_axisX.ApplyLogarithmicMapping(_xMin);
			double xValueRangeWidthLinearForLog = m_axisX.ApplyLogarithmicMapping(_xMax) - minLinearizedXForLogAxis;

			if (_xMax - _xMin != 0.0)
			{
				// Pixels per X unit. For example, graph width 801, left 0, no floor and an X range
				// of 0..8 give (801 - 1) / 8 = 100, so X 2.5 lands at pixel 250. A zero-width
				// range leaves the factor at 1 and avoids dividing by zero.
				fHelper = (_graphWidthX - 1 - _graphLeftX - _white3DFloor) / (_xMax - _xMin);
			}
			if (replicaMaxY - replicaMinY != 0.0)
			{
				// Pixels per Y unit; for example height 201 gives replicaHeightY 200, and a Y
				// range of -1..1 gives 100 pixels per unit.
				fHelper2 = replicaHeightY / (replicaMaxY - replicaMinY);
			}

			int iStartX = -1;
			PointFloat[] drawDataPoints = null;
			float drawOffsetX = (float)_drawOffsetX;
			// The arrays are read into locals inside the lock, together with the count and
			// indices used with them.
			double[] samplesDouble;
			float[] samplesSingle;

			// The data lock is held for the whole pass, so AddSamples, DeleteSamplesBeforeX and
			// the setters cannot change the arrays, count or cached indices mid-frame.
			lock (this.m_lockDataPoints)
			{
				samplesDouble = this.m_aSamplesDouble;
				samplesSingle = this.m_aSamplesSingle;
				// Return null if not wanted for rendering.
				double checkedXValue = Math.Max(_xMin, _userMinX);
				// The visible start is the larger of the view minimum and _userMinX; if even the
				// last sample lies before it, nothing can be drawn and null is returned.
				if ((this.m_dFirstSampleTimeStamp + (m_iPointsCount - 1) / this.m_dSamplingFrequency) < checkedXValue)
				{
					return null;
				}

				// -1 means no earlier frame left a position, so the start is sought from X.
				// Otherwise drawing goes on with the sample after the last one drawn, clamped to
				// the last index.
				if (this.m_iCachedDrawDataIndex == -1)
				{
					iStartX = this.SeekVisibleRangeStartPointIndex(checkedXValue);
				}
				else
				{
					iStartX = this.m_iCachedDrawDataIndex + 1;
					if (iStartX > this.m_iPointsCount - 1)
					{
						iStartX = this.m_iPointsCount - 1;
					}
				}

				// Step back by the requested pre-calculated offset so the polyline joins the
				// previous segment, but never below index 0. A negative result can only come from
				// a -1 seek, which means no visible samples. A line that goes on from the cache
				// steps back at least to the last sample it drew (LineJoinStepBack).
				iStartX = iStartX - Math.Min(iStartX, LineJoinStepBack(_iPreCalcedStartDrawOffsetInDrawDataPoints));
				if (iStartX < 0)
				{
					return null;
				}
				// The start index goes into the field for the current point width: width 1 uses
				// m_iVisibleRangePreCalcStartIndex, other widths the YDraw field; Clear resets
				// both to 0.
				if (_pointWidth == 1)
				{
					this.m_iVisibleRangePreCalcStartIndex = iStartX;
				}
				else
				{
					this.m_iVisibleRangePreCalcStartIndexYDraw = iStartX;
				}

				m_stat.PointCount = m_iPointsCount;
				m_stat.VisibleXMin = this.m_dFirstSampleTimeStamp + iStartX / this.m_dSamplingFrequency;

				// Sized for every remaining sample plus one; the array is cut down afterwards to
				// the points actually written.
				drawDataPoints = new PointFloat[m_iPointsCount - iStartX + 1];
				int[] pointIndices = new int[drawDataPoints.Length];

				int iDrawDataIndex = 0;
				double minValue = Double.MaxValue;
				double maxValue = Double.MinValue;
				InitVisibleMinMax(this, ref minValue, ref maxValue, m_iPointsCount - 1);

				double sample, sampleXValue;
				int pointCount = 0;
				bool foundPointOverScreen = false;
				float xCoord;
				float helperX = 0;
				float horPix = 0;

				// A sample matching the break rule (NaN, or the configured break value) is skipped
				// entirely: it gets no point, no index, and no share in the visible count or
				// min/max.
				bool dataBreaking = IsDataBreakingEnabled();

				for (int i = iStartX; i < m_iPointsCount; i++)
				{
					if (this.m_enumSampleFormat == SampleFormat.DoubleFloat)
					{
						sample = samplesDouble[i];
					}
					else
					{
						sample = samplesSingle[i];
					}

					// Handle breaks in data.
					if (dataBreaking)
					{
						if (m_dataBreaking.UseNaN)
						{
							if (ChartTools.IsNaN(sample))
								continue;
						}
						else if (sample == m_dataBreaking.m_dValue)
							continue;
					}

					sampleXValue = this.m_dFirstSampleTimeStamp + i / this.m_dSamplingFrequency;
					// Stops once the previous sample is at or past _xMax, so exactly one sample
					// beyond the right edge is still drawn. For example, first stamp 0, 10 Hz and
					// _xMax 1.0: the sample at 1.0 is drawn, then the sample at 1.1 stops the
					// loop, caching index 10 and VisibleXMax 1.0.
					if (i > 0 && sampleXValue - sampleDistanceX >= _xMax)
					{
						this.m_stat.VisibleXMax = sampleXValue - sampleDistanceX;
						m_dVisibleRangeLastXValue = sampleXValue - sampleDistanceX;
						m_fPreCalcedLastDrawPointDrawOffsetX = helperX;
						this.m_iCachedDrawDataIndex = i - 1;
						foundPointOverScreen = true;
						break;
					}

					// The logarithmic path maps the sample X and _xMin through the axis and scales
					// their difference over the mapped range; when reversed, it measures leftward
					// from the right edge.
					if (bXAxisLogScale)
					{
						// X horizontal axis logarithmic mapping.
						if (bReversedX)
						{
							xCoord = (float)(replicaWidthX - (m_axisX.ApplyLogarithmicMapping(sampleXValue) - minLinearizedXForLogAxis) * graphWidthFraction / xValueRangeWidthLinearForLog);
						}
						else
						{
							xCoord = (float)(left + (m_axisX.ApplyLogarithmicMapping(sampleXValue) - minLinearizedXForLogAxis) * graphWidthFraction / xValueRangeWidthLinearForLog);
						}
					}
					else if (bReversedX)
					{
						// Reversed linear X measures from the right edge: with fHelper 100 and
						// replicaWidthX 800, an X 2 units past _xMin lands at 600.
						xCoord = (float)(replicaWidthX - (sampleXValue - _xMin) * fHelper);
					}
					else
					{
						xCoord = (float)(left + (sampleXValue - _xMin) * fHelper);
					}

					// Adds the scroll offset, then rounds half away from zero to a whole pixel;
					// 12.5 becomes 13 and -12.5 becomes -13.
					horPix = xCoord + drawOffsetX;
					if (horPix < 0)
					{
						horPix = (int)(horPix - 0.5);
					}
					else
					{
						horPix = (int)(horPix + 0.5);
					}

					drawDataPoints[iDrawDataIndex].X = horPix;
					if (bYAxisLogScale)
					{
						if (bReversedY)
						{
							drawDataPoints[iDrawDataIndex].Y = graphTopY + (float)((m_axisY.ApplyLogarithmicMapping(sample) - m_axisY.LogMinimum) * replicaHeightY / (m_axisY.LogMaximum - m_axisY.LogMinimum));
						}
						else
						{
							drawDataPoints[iDrawDataIndex].Y = graphTopY + graphHeightY - 1 - (float)((m_axisY.ApplyLogarithmicMapping(sample) - m_axisY.LogMinimum) * replicaHeightY / (m_axisY.LogMaximum - m_axisY.LogMinimum));
						}
					}
					else
					{
						if (bReversedY)
						{
							// Subtracting a negated product equals adding it, so reversed Y grows
							// downward from the top. For example, top 50, fHelper2 100, minimum -1
							// and sample 0.5 give 50 + 150 = 200.
							drawDataPoints[iDrawDataIndex].Y = graphTopY - (float)((sample - replicaMinY) * -fHelper2);
						}
						else
						{
							// Pixel Y grows downward, so normal Y is measured up from the bottom
							// row; with top 50, height 201, minimum -1 and fHelper2 100, sample
							// 0.5 gives 50 + 200 - 150 = 100.
							drawDataPoints[iDrawDataIndex].Y = graphTopY + graphHeightY - 1 - (float)((sample - replicaMinY) * fHelper2);
						}
					}
					// Keeps the source sample index of each point so AddDrawnBundles can relate
					// drawn points back to samples.
					pointIndices[iDrawDataIndex] = i;
					pointCount++;
					iDrawDataIndex++;

					if (sample < minValue)
					{
						minValue = sample;
					}
					if (sample > maxValue)
					{
						maxValue = sample;
					}

					// Keeps the X of the last drawn point without the scroll offset; it is stored
					// when the loop ends.
					helperX = xCoord;
				}

				// The loop reached the data end without passing the right edge, so the last sample
				// is cached and the next frame draws only samples appended after it.
				if (m_iPointsCount > 0 && !foundPointOverScreen)
				{
					m_iCachedDrawDataIndex = m_iPointsCount - 1;
					m_dVisibleRangeLastXValue = this.m_dFirstSampleTimeStamp + (m_iPointsCount - 1) / this.m_dSamplingFrequency;
					m_fPreCalcedLastDrawPointDrawOffsetX = helperX;
				}

				m_stat.VisibleYMax = maxValue;
				m_stat.VisibleYMin = minValue;

				m_stat.VisiblePointCount = pointCount;

				// Cuts the array down to the points actually written, which drops slots left by
				// skipped samples and by the early stop.
				Array.Resize(ref drawDataPoints, iDrawDataIndex);
				// The pre-calculated start offset is the frame's addStart, set where its buffer was empty (drawn anew).
				AddDrawnBundles(drawDataPoints, pointIndices, _pointWidth, fHelper, _iPreCalcedStartDrawOffsetInDrawDataPoints != 0);
			}
			return drawDataPoints;
		}

		/// <summary>
		/// Get the first X coordinate of cached rendering data. Leftmost for normal X axis, rightmost for reversed X axis.
		/// </summary>
		internal bool GetFirstRenderingDataXCoord(AxisX axisX, out float xCoord)
		{
			// Scans every cached rendering object in the four segment and polyline lists, taking a
			// segment's first object in its place, and returns the smallest first X coordinate, or
			// the largest on a reversed axis. It returns false when no render data exists or no
			// object reports a coordinate.
			if (m_viewXY == null || m_viewXY.m_rd == null)
			{
				xCoord = float.NaN;
				return false;
			}

			bool bNotReversed = !axisX.m_bReversed;
			float minX = float.MaxValue;
			float maxX = float.MinValue;
			float fX;
            // Gathers objects from all four cached lists into one list so a single loop can check
            // them, whatever their type.
            List<object> crrp = new List<object>();
            if (this.m_seriesSegments != null)
            {
                crrp.AddRange(this.m_seriesSegments);
            }
            if (this.m_crrpCachedRenderingRenderLinesForLegend != null)
            {
                crrp.AddRange(this.m_crrpCachedRenderingRenderLinesForLegend);
            }
            if (this.m_legendSeriesSegments != null)
            {
                crrp.AddRange(this.m_legendSeriesSegments);
            }
            if (this.m_crrpCachedRenderingRenderPolygonAreasForValueMark != null)
            {
                crrp.AddRange(this.m_crrpCachedRenderingRenderPolygonAreasForValueMark);
            }
            for (int i = 0;i < crrp.Count;i++)
			{
				object segment = crrp[i];
				if (segment is SeriesSegment)
				{
					SeriesSegment seriesSegment = segment as SeriesSegment;
					segment = (seriesSegment.m_objects != null && seriesSegment.m_objects.Count > 0) ? seriesSegment.m_objects[0] : null;
				}
				// Check the first X-value.
				if (m_viewXY.m_rd.GetFirstXCoord(segment, out fX))
				{
					if (bNotReversed && fX < minX)
					{
						minX = fX;
					}
					else if (!bNotReversed && fX > maxX)
					{
						maxX = fX;
					}
				}
			}
			if (bNotReversed)
			{
				xCoord = minX;
				// The sentinel is still in place when no object reported an X, which makes the
				// result false.
				return xCoord < float.MaxValue;
			}
			xCoord = maxX;
			return xCoord > float.MinValue;
		}

		public override bool GetMinMaxFromXRange(out double yMin, out double yMax, double xRangeMin, double xRangeMax, bool ignoreZeros)
		{
			// A start past the data yields -1 from the seek, which leaves no sample to scan.
			int iStartIndex = this.SeekVisibleRangeStartPointIndex(xRangeMin);
			// Setting the start to the count leaves the loop with nothing to scan. A range
			// starting before the data gets index 0 from the seek.
			if (iStartIndex < 0)
				iStartIndex = m_iPointsCount;
			double dMin = double.MaxValue;
			double dMax = double.MinValue;
			double value;
			// The last index is the sample at xRangeMax, clamped to the last sample. For example,
			// xRangeMax 0.5 at 200 Hz with the first sample at 0 gives index 100.
			long lLastIndex = (long)((xRangeMax - this.m_dFirstSampleTimeStamp) * this.m_dSamplingFrequency);
			if (m_iPointsCount - 1 < lLastIndex)
				lLastIndex = m_iPointsCount - 1;
			double[] samplesDouble = this.m_aSamplesDouble;
			float[] samplesSingle = this.m_aSamplesSingle;
			// With no matching samples, or an empty series, the result stays MaxValue/MinValue and
			// the method returns false.
			if (this.m_enumSampleFormat == SampleFormat.DoubleFloat)
			{
				for (long i = iStartIndex; i <= lLastIndex; i++)
				{
					value = samplesDouble[i];
					// With ignoreZeros, samples exactly equal to zero are left out of the
					// extremes. A negative lLastIndex, from a range ending before the data, also
					// leaves nothing to scan.
					if (!ignoreZeros || value != 0)
					{
						if (value > dMax)
							dMax = value;
						if (value < dMin)
							dMin = value;
					}
				}
			}
			else if (this.m_enumSampleFormat == SampleFormat.Single)
			{
				for (long i = iStartIndex; i <= lLastIndex; i++)
				{
					value = samplesSingle[i];
					if (!ignoreZeros || value != 0)
					{
						if (value > dMax)
							dMax = value;
						if (value < dMin)
							dMin = value;
					}
				}
			}
			yMin = dMin;
			yMax = dMax;
			// True only if at least one sample was counted, because otherwise dMin stays at
			// MaxValue and dMax at MinValue.
			return dMin <= dMax;
		}

		/// <summary>
		/// Same range walk as GetMinMaxFromXRange, but excludes samples exactly equal to
		/// dIgnoreValue; a NaN dIgnoreValue never compares equal, so then nothing is excluded.
		/// </summary>
		public override bool GetMinMaxFromXRangeIgnoreValue(out double yMin, out double yMax, double xRangeMin, double xRangeMax, double dIgnoreValue)
		{
			int iStartIndex = this.SeekVisibleRangeStartPointIndex(xRangeMin);
			if (iStartIndex < 0)
				iStartIndex = m_iPointsCount;
			double dMin = double.MaxValue;
			double dMax = double.MinValue;
			double value;
			long lLastIndex = (long)((xRangeMax - this.m_dFirstSampleTimeStamp) * this.m_dSamplingFrequency);
			if (m_iPointsCount - 1 < lLastIndex)
				lLastIndex = m_iPointsCount - 1;
			double[] samplesDouble = this.m_aSamplesDouble;
			float[] samplesSingle = this.m_aSamplesSingle;
			if (this.m_enumSampleFormat == SampleFormat.DoubleFloat)
			{
				for (long i = iStartIndex; i <= lLastIndex; i++)
				{
					value = samplesDouble[i];
					if (value != dIgnoreValue)
					{
						if (value > dMax)
							dMax = value;
						if (value < dMin)
							dMin = value;
					}
				}
			}
			else if (this.m_enumSampleFormat == SampleFormat.Single)
			{
				for (long i = iStartIndex; i <= lLastIndex; i++)
				{
					value = samplesSingle[i];
					if (value != dIgnoreValue)
					{
						if (value > dMax)
							dMax = value;
						if (value < dMin)
							dMin = value;
					}
				}
			}
			yMin = dMin;
			yMax = dMax;
			return dMin <= dMax;
		}

        //Deletes cached rendering data before the given X value, or after it when the X axis is reversed.
        internal void PrecalculatedStaticRenderingDataNotChange(AxisX axisX, double xLevel)
        {
            // xLevel is converted once to a raw pixel X, and every cached object in all four lists
            // is cut at that coordinate. On a reversed axis earlier values lie to the right, so
            // the part after the coordinate is deleted instead.
            float fX = axisX.ValueToCoordRaw(xLevel, false);
            if (m_seriesSegments != null)
            {
                for (int i = 0;i < m_seriesSegments.Count;i++)
                {
                    SeriesSegment seriesSegment = m_seriesSegments[i];
                    for (int j = 0;j < seriesSegment.m_objects.Count;j++)
                    {
                        object obj = seriesSegment.m_objects[j];

                        if (axisX.m_bReversed)
                        {
                            m_viewXY.m_rd.DeleteRenderingDataAfterX(obj, fX);
                        }
                        else
                        {
                            m_viewXY.m_rd.DeleteRenderingDataBeforeX(obj, fX);
                        }
                    }
                }
            }
            if (m_crrpCachedRenderingRenderLinesForLegend != null)
            {
                for (int i = 0;i < m_crrpCachedRenderingRenderLinesForLegend.Count;i++)
                {
                    object renderingPolyline = m_crrpCachedRenderingRenderLinesForLegend[i];
                    if (axisX.m_bReversed)
                    {
                        m_viewXY.m_rd.DeleteRenderingDataAfterX(renderingPolyline, fX);
                    }
                    else
                    {
                        m_viewXY.m_rd.DeleteRenderingDataBeforeX(renderingPolyline, fX);
                    }
                }
            }
            if (m_legendSeriesSegments != null)
            {
                for (int i = 0;i < m_legendSeriesSegments.Count;i++)
                {
                    SeriesSegment seriesSegment = m_legendSeriesSegments[i];
                    for (int j = 0;j < seriesSegment.m_objects.Count;j++)
                    {
                        object obj = seriesSegment.m_objects[j];

                        if (axisX.m_bReversed)
                        {
                            m_viewXY.m_rd.DeleteRenderingDataAfterX(obj, fX);
                        }
                        else
                        {
                            m_viewXY.m_rd.DeleteRenderingDataBeforeX(obj, fX);
                        }
                    }
                }
            }
            if (m_crrpCachedRenderingRenderPolygonAreasForValueMark != null)
            {
                for (int i = 0;i < m_crrpCachedRenderingRenderPolygonAreasForValueMark.Count;i++)
                {
                    object renderingPolyline = m_crrpCachedRenderingRenderPolygonAreasForValueMark[i];
                    if (axisX.m_bReversed)
                    {
                        m_viewXY.m_rd.DeleteRenderingDataAfterX(renderingPolyline, fX);
                    }
                    else
                    {
                        m_viewXY.m_rd.DeleteRenderingDataBeforeX(renderingPolyline, fX);
                    }
                }
            }
        }

        public override LineSeriesValueSolveResult SolveYValueAtXValue(double x)
        {
            // Until a sample is found, the result reports NoPointsFound with NearestX NaN; this is
            // what returns for missing axes, an empty series, or an X outside the data.
            LineSeriesValueSolveResult result = new LineSeriesValueSolveResult();
            result.SolveStatus = LineSeriesSolveStatus.NoPointsFound;
            result.NearestX = Double.NaN;

            if (m_axisX == null || m_iPointsCount < 1)
                return result;

            lock (this.m_lockDataPoints)
            {
                double[] aSamplesDouble = this.m_aSamplesDouble;
                float[] aSamplesSingle = this.m_aSamplesSingle;

                // Fractional sample position. For example, first stamp 0, 10 Hz and x 0.23 give
                // 2.3, so the bracketing samples are 2 and 3 with weight 0.3.
                double fSampleIdxReal = (x - this.m_dFirstSampleTimeStamp) * this.m_dSamplingFrequency;
                int iSampleIdx0 = (int)fSampleIdxReal;
                double fWeight = fSampleIdxReal - iSampleIdx0;

                //test if the next sample is big enough pixel distance
                int dSampleCoord0 = (int)m_axisX.ValueToCoord(m_dFirstSampleTimeStamp + iSampleIdx0 / this.m_dSamplingFrequency, true);
                int dSampleCoord1 = (int)m_axisX.ValueToCoord(m_dFirstSampleTimeStamp + (iSampleIdx0 + 1.0f) / this.m_dSamplingFrequency, true);

                // Interpolates only when both bracketing samples exist and fall in different pixel
                // columns. For the 2.3 example, Y = y2 + 0.3 * (y3 - y2), and the nearest index is
                // 2 because the weight is below 0.5.
                if (0.0f < Math.Abs((dSampleCoord1 - dSampleCoord0)) && 0 <= iSampleIdx0 && (iSampleIdx0 + 1) < m_iPointsCount)
                {
                    int n0 = iSampleIdx0;
                    int n1 = n0 + 1;
                    double sampleY0, sampleDeltaY;

                    if (this.m_enumSampleFormat == SampleFormat.DoubleFloat)
                    {
                        sampleY0 = aSamplesDouble[n0];
                        sampleDeltaY = aSamplesDouble[n1] - sampleY0;
                    }
                    else
                    {
                        sampleY0 = aSamplesSingle[n0];
                        sampleDeltaY = aSamplesSingle[n1] - sampleY0;
                    }

                    result.NearestX = x;
                    if (fWeight < 0.5)
                        result.NearestDataPointIndex = n0;
                    else
                        result.NearestDataPointIndex = n1;
                    result.YMin = result.YMax = sampleY0 + fWeight * sampleDeltaY;
                    result.SolveStatus = LineSeriesSolveStatus.OK;

                    return result;
                }

                // Fallback when the neighbours share a pixel column or x is at or past the last
                // sample: the truncated sample's own value is returned without interpolation.
                if (0 <= iSampleIdx0 && iSampleIdx0 < m_iPointsCount)
                {
                    result.NearestX = x;
                    result.NearestDataPointIndex = iSampleIdx0;
                    if (this.m_enumSampleFormat == SampleFormat.DoubleFloat)
                        result.YMin = result.YMax = aSamplesDouble[iSampleIdx0];
                    else
                        result.YMin = result.YMax = aSamplesSingle[iSampleIdx0];
                    result.SolveStatus = LineSeriesSolveStatus.OK;
                }
            }

            return result;
        }

		#endregion

		#region Public properties & event
		[Description("The delegate to use for handlers that receive the OldDataDropped event.")]
		public delegate void OldDataDroppedEventHandler(object sender, OldDataDroppedSampleDataSeriesEventArgs e);
		/// <summary>
		/// The handler list is not serialized, so subscribers do not survive a serialize and
		/// deserialize round trip.
		/// </summary>
		[NonSerialized]
		OldDataDroppedEventHandler m_oldDataDropped;
		[Description("Occurs when old data samples have been dropped.")]
		public event OldDataDroppedEventHandler OldDataDropped
		{
			// Compare-and-swap loop: combines the handler with the current list and retries if
			// another thread replaced the field in between, so concurrent subscriptions are not
			// lost.
			add
			{
				OldDataDroppedEventHandler eventHandler = this.m_oldDataDropped;
				OldDataDroppedEventHandler original;
				do
				{
					original = eventHandler;
					OldDataDroppedEventHandler cloned = (OldDataDroppedEventHandler)System.Delegate.Combine(original, value);
					eventHandler = System.Threading.Interlocked.CompareExchange(ref this.m_oldDataDropped, cloned, original);
				}
				while (eventHandler != original);
			}
			// Same retry pattern as add, using Delegate.Remove.
			remove
			{
				OldDataDroppedEventHandler eventHandler = this.m_oldDataDropped;
				OldDataDroppedEventHandler original;
				do
				{
					original = eventHandler;
					OldDataDroppedEventHandler cloned = (OldDataDroppedEventHandler)System.Delegate.Remove(original, value);
					eventHandler = System.Threading.Interlocked.CompareExchange(ref this.m_oldDataDropped, cloned, original);
				}
				while (eventHandler != original);
			}
		}
		[OnDeserialized]
		protected void OnDeserialized(StreamingContext context)
		{
		}
		/// <summary>
		/// Load from CSV.
		/// Note: Sample format should have defined before this method is called because sample format affects on the loading.
		/// </summary>
		/// <param name="fileName">CSV file name.</param>
		/// <param name="separator">CSV file series separator to use.</param>
		/// <returns>True if ok, False if not ok.</returns>
		public override bool LoadFromCSV(string fileName, SeparatorCSV separator)
		{
			// Expects a header line, then rows of "time<delimiter>value". Only the first and last
			// time stamps are used: the first becomes the start, and the rate is (rows - 1) /
			// (last - first). For example, rows at 0.0, 0.5 and 1.0 give 3 samples at 2 Hz; stamps
			// in between are ignored.
			if (!System.IO.File.Exists(fileName))
				return false;	// Bad filename given.
			bool bFileLoadedOk = true;
			System.Collections.Generic.List<double> samples = new System.Collections.Generic.List<double>();
			// Start from the current stamp and rate, so a file with a single data row keeps the
			// present frequency.
			double dFirstStamp = this.m_dFirstSampleTimeStamp;
			double dRate = this.m_dSamplingFrequency;
			try
			{
				using (System.IO.StreamReader sr = new System.IO.StreamReader(fileName))
				{
					// Decimal point and delimiter.
					char decimalPoint, delimiter;
					ChartTools.GetSeparatorChars(separator, out delimiter, out decimalPoint);
					// Throw aside header.
					string text = sr.ReadLine();
					// Get first line.
					text = sr.ReadLine();
					// Split line to two pointcs (if any).
					string[] aValues = text.Split(delimiter);
					// A malformed first data row returns false with the series untouched; a file
					// with only a header makes Split throw, which the catch turns into false.
					if (aValues.Length != 2)
						return false;	// Invalid value line.
					// Parse values.
					double fTimeStampFirst = ParseCsvDouble(aValues[0]);
					double dSample = ParseCsvDouble(aValues[1]);

					samples.Add(dSample);
					dFirstStamp = fTimeStampFirst;
					// Read following samples.
					text = sr.ReadLine();
					while (text != null)
					{
						// Split line to two pointcs (if any).
						aValues = text.Split(delimiter);
						// A malformed later row stops reading and marks the load as failed, so
						// none of the rows read so far are applied.
						if (aValues.Length != 2)
						{
							bFileLoadedOk = false;	// Invalid value line.
							break;
						}
						// Parse values.
						fTimeStampFirst = ParseCsvDouble(aValues[0]);
						dSample = ParseCsvDouble(aValues[1]);
						samples.Add(dSample);
						// Read next line.
						text = sr.ReadLine();
					}
					// Calculate sampling frequency. A single row keeps the current one.
					if (samples.Count > 1)
						dRate = (samples.Count - 1) / (fTimeStampFirst - dFirstStamp);
				}
			}
			catch
			{
				bFileLoadedOk = false;
			}

			// Assigning through the properties updates the point count, statistics and change
			// notifications. Time stamp and frequency are set only when the whole file loaded.
			if (bFileLoadedOk)
			{
				// Stamp and rate are stored before the samples because the sample setters compute
				// XMax from them.
				this.m_dFirstSampleTimeStamp = dFirstStamp;
				this.m_dSamplingFrequency = dRate;
				// Update to sample series. Choose sample format to use.
				if (this.m_enumSampleFormat == SampleFormat.DoubleFloat)
				{
					this.SamplesDouble = samples.ToArray();
				}
				else if (this.m_enumSampleFormat == SampleFormat.Single)
				{
					// Each parsed double is narrowed to float for the Single format.
					int iPointCount = samples.Count;
					System.Collections.Generic.List<float> samplesSingle = new System.Collections.Generic.List<float>(iPointCount);
					for (int i = 0; i < iPointCount; i++)
					{
						samplesSingle.Add((float)samples[i]);
					}
					this.SamplesSingle = samplesSingle.ToArray();
				}
				else
				{
					// Invalid sample format.
					return false;
				}
			}
			return bFileLoadedOk;
		}

		/// <summary>
		/// Save to CSV using the given separator.
		/// </summary>
		/// <param name="fileName"> CSV file name.</param>
		/// <returns>True - if ok, False if error.</returns>
		public override bool SaveToCSV(string fileName, SeparatorCSV separator)
		{
			// Delete file if exists.
			if (System.IO.File.Exists(fileName))
				System.IO.File.Delete(fileName);

			// Get sample arrays local for faster calculation
			double[] samplesDouble = this.m_aSamplesDouble;
			float[] samplesSingle = this.m_aSamplesSingle;

			bool bSaveOk = false;
			using (System.IO.StreamWriter sw = System.IO.File.CreateText(fileName))
			{
				// Get the delimiter to use in CSV document.
				char decimalPoint, delimiter;
				ChartTools.GetSeparatorChars(separator, out delimiter, out decimalPoint);
				
				// Sample Series with X Axis.
				if (m_iPointsCount > 0)
				{
					// Write header.
					sw.WriteLine(HM.C(13184) + delimiter.ToString() + HM.C(13181));
					string line;
					// X values are recomputed from stamp and frequency rather than read back; any
					// format other than Single writes the double array.
					if (this.m_enumSampleFormat == SampleFormat.Single)
					{
						// Write samples. Single format.
						for (int i = 0; i < m_iPointsCount; i++)
						{
							// Calculate the X-value.
							double dXValue = this.m_dFirstSampleTimeStamp + i / this.m_dSamplingFrequency;
							// prepare line
							line = String.Format(
								HM.C(53344) + delimiter.ToString() +
								HM.C(53351),
								ChartTools.ValueToString(dXValue, decimalPoint),
								ChartTools.ValueToString(samplesSingle[i], decimalPoint));
							// Send line to buffer.
							sw.WriteLine(line);
						}
					}	// ... end of Single format.
					else
					{
						// Write samples. Double format.
						for (int i = 0; i < m_iPointsCount; i++)
						{
							// Calculate the X-value.
							double dXValue = this.m_dFirstSampleTimeStamp + i / this.m_dSamplingFrequency;
							// prepare line
							line = String.Format(
								HM.C(53344) + delimiter.ToString() +
								HM.C(53351),
								ChartTools.ValueToString(dXValue, decimalPoint),
								ChartTools.ValueToString(samplesDouble[i], decimalPoint));
							// Send line to buffer.
							sw.WriteLine(line);
						}
					}	// ... end of Double format.
				}	// ... end of sample series with X axis.
				bSaveOk = true;
			}
			return bSaveOk;
		}
		#endregion

		/// <summary>
		/// Converts pixel coordinates to axis values and fails when either conversion is invalid or
		/// an axis is missing; the search itself happens in SolveNearestSampleByValue.
		/// </summary>
		public bool SolveNearestSampleByCoord(int xCoordinate, int yCoordinate, out double nearestSampleXValue, out double nearestSampleYValue, out int nearestIndex)
		{
			nearestIndex = -1;
			nearestSampleXValue = 0;
			nearestSampleYValue = 0;
			if (m_axisX == null || m_axisY == null)
				return false;

			double xValue = 0;
			bool xValid = m_axisX.CoordToValue(xCoordinate, out xValue, false, true);
			double yValue = 0;
			bool yValid = m_axisY.CoordToValue(yCoordinate, out yValue, true);

			if (!xValid || !yValid)
				return false;
			return this.SolveNearestSampleByValue(xValue, yValue, out nearestSampleXValue, out nearestSampleYValue, out nearestIndex);
		}

		/// <summary>
		/// Brute-force scan over every sample for the smallest squared distance to the point;
		/// strict less-than keeps the earlier index on ties. An empty series leaves the index at -1
		/// and returns false.
		/// </summary>
		public bool SolveNearestSampleByValue(double xValue, double yValue, out double nearestSampleXValue, out double nearestSampleYValue, out int nearestIndex)
		{
			nearestIndex = -1;
			nearestSampleXValue = 0;
			nearestSampleYValue = 0;
			double[] samplesDouble;
			float[] samplesSingle;
			int iPointCount;
			// The count and arrays are read together under the data lock, so the count never
			// passes the arrays read.
			lock (this.m_lockDataPoints)
			{
				samplesDouble = this.m_aSamplesDouble;
				samplesSingle = this.m_aSamplesSingle;
				iPointCount = this.m_iPointsCount;
			}

			if (m_axisX == null || m_axisY == null || this.m_viewXY == null || this.m_viewXY.m_viewXY == null)
				return false;

			// Check if default axes and optimize calculations.
			if (m_axisX.m_scaleType == ScaleType.Linear && this.m_axisY.m_scaleType == ScaleType.Linear)
			{
				double dDeltaDimensionSquare;
				double dDimensionDistSquared = double.MaxValue;
				// On linear axes, value differences are scaled to pixels so X and Y distances
				// weigh as they appear on screen. For example, an 800-pixel width over X 0..8
				// gives 100 pixels per unit.
				double graphWidth = this.m_viewXY.m_rightX - this.m_viewXY.m_viewXY.m_margins.Left - this.m_viewXY.m_viewXY.m_margins.Right;
				double graphWidthUnit = graphWidth / (m_axisX.m_dMaximum - m_axisX.m_dMinimum);
				float topPixel, heightPixel;
				m_axisY.GetGraphSegmentTopAndHeight(out topPixel, out heightPixel);
				double graphHeightUnit = heightPixel / (m_axisY.m_dMaximum - m_axisY.m_dMinimum);

				if (this.m_enumSampleFormat == SampleFormat.Single)
				{
					for (int i = 0; i < iPointCount; i++)
					{
						double xValueOnGraph = ((this.m_dFirstSampleTimeStamp + i / this.m_dSamplingFrequency) - xValue) * graphWidthUnit;
						double yDelta = (samplesSingle[i] - yValue) * graphHeightUnit;
						dDeltaDimensionSquare = xValueOnGraph * xValueOnGraph + yDelta * yDelta;
						if (dDeltaDimensionSquare < dDimensionDistSquared)
						{
							dDimensionDistSquared = dDeltaDimensionSquare;
							nearestIndex = i;
						}
					}
				}
				else
				{
					for (int i = 0; i < iPointCount; i++)
					{
						double xValueOnGraph = ((this.m_dFirstSampleTimeStamp + i / this.m_dSamplingFrequency) - xValue) * graphWidthUnit;
						double yDelta = (samplesDouble[i] - yValue) * graphHeightUnit;
						dDeltaDimensionSquare = xValueOnGraph * xValueOnGraph + yDelta * yDelta;
						if (dDeltaDimensionSquare < dDimensionDistSquared)
						{
							dDimensionDistSquared = dDeltaDimensionSquare;
							nearestIndex = i;
						}
					}
				}
			}
			else
			{
				// Non-linear scales cannot use a constant factor, so every sample is converted to
				// coordinates through the axes, in float precision.
				float xCoord = m_axisX.ValueToCoord(xValue, true);
				float yCoord = m_axisY.ValueToCoordRaw(yValue);

				float dDimensionDist;
				float dDimensionDistSquared = float.MaxValue;
				{
					float yValueOnGraph;
					float xValueOnGraph;
					for (int i = 0; i < iPointCount; i++)
					{
						xValueOnGraph = this.m_axisX.ValueToCoord(m_dFirstSampleTimeStamp + i / m_dSamplingFrequency, true);
						if (this.m_enumSampleFormat == SampleFormat.Single)
						{
							yValueOnGraph = m_axisY.ValueToCoordRaw(samplesSingle[i]);
						}
						else
						{
							yValueOnGraph = m_axisY.ValueToCoordRaw(samplesDouble[i]);
						}
						float deltaX = (xValueOnGraph - xCoord);
						yValueOnGraph = yValueOnGraph - yCoord;
						dDimensionDist = deltaX * deltaX + yValueOnGraph * yValueOnGraph;
						if (dDimensionDist < dDimensionDistSquared)
						{
							dDimensionDistSquared = dDimensionDist;
							nearestIndex = i;
						}
					}
				}
			}
			if (nearestIndex >= 0)
			{
				if (this.m_enumSampleFormat == SampleFormat.Single)
				{
					nearestSampleYValue = samplesSingle[nearestIndex];
				}
				else
				{
					nearestSampleYValue = samplesDouble[nearestIndex];
				}
				// The X of the winning sample is derived from its index, matching how every other
				// method places samples.
				nearestSampleXValue = this.m_dFirstSampleTimeStamp + nearestIndex / this.m_dSamplingFrequency;
				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// Raises the OldDataDropped event.
		/// </summary>
		internal void RaiseOldDataDroppedEvent(double minExistingSampleX, double dropBeforeX)
		{
			// Invoke event.
			if (this.m_oldDataDropped != null)
			{
				// The event arguments carry the X before which data was dropped, the smallest X
				// still present, and this series.
				OldDataDroppedSampleDataSeriesEventArgs e = new OldDataDroppedSampleDataSeriesEventArgs();
				e.DroppedBeforeX = dropBeforeX;
				e.ExistingDataPointMinX = minExistingSampleX;
				e.Series = this;
				
				this.m_oldDataDropped(this, e);
			}
		}


		/// <summary>
		/// Amount of samples added can be even million. If the AddSamples() method would be called once for each sample,
		/// the internal buffer would be resized a million times and signal would become larger on each time.
		/// For example:
		/// Method AddSamples(float sample) would resize from 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, to 1000001 floats.
		/// Method AddSamples(float[] samples) could resize from 1, 1000001 floats.
		/// This is the reason why the AddSamples(float[] samples) is here.
		/// Signals should be added in batches.
		/// </summary>
		/// <param name="samples">Array of samples</param>
		/// <param name="invalidateChart">Will invalidate chart after adding samples if true.</param>
		/// <returns>Total sample count in series.</returns>
		public int AddSamples(float[] samples, bool invalidateChart)
		{
			// Check if nothing to add.
			if (samples == null || samples.Length == 0)
				return m_iPointsCount;
			// Check sample format.
			if (m_enumSampleFormat != SampleFormat.Single)
			{
				// Leave, return current amount of samples.
				if (ExtensionsClass.IsAlive(this.m_viewXY, false))
					this.m_viewXY.AddMessage(MessageSeverity.Warning, MessageType.SampleFormatMismatch,
					this,
					HM.C(54886), "", false, null);
				// A format mismatch is reported as a view warning instead of an exception, and the
				// count is returned unchanged.
				return m_iPointsCount;
			}
			lock (this.m_lockDataPoints)
			{
				// Note: If capacity of the array must be increased.
				if ((m_iPointsCount + samples.Length) > m_aSamplesSingle.Length)
				{
					// Grows to 1.5 times the needed size; for example 1000 held plus 200 new gives
					// 1200 / 4 * 6 = 1800, so the next 600 samples fit without reallocating. If
					// the result does not fit an int, Convert throws and the add is reported and
					// abandoned.
					int iNewCapacity = 0;
					try
					{
						iNewCapacity = System.Convert.ToInt32(((m_iPointsCount + samples.Length) / (double)4) * 6);
					}
					catch
					{
						if (ExtensionsClass.IsAlive(this.m_viewXY, false))
							this.m_viewXY.AddMessage(MessageSeverity.RecoverableError, MessageType.CantCompleteOperation,
								this,
								HM.C(54929), "", false, null);
						return this.m_iPointsCount;
					}

					float[] newSamples = null;
					try
					{
						// On out of memory, one forced garbage collection and retry follow; a
						// second failure reports the error and returns with the old array and
						// count intact.
						newSamples = new float[iNewCapacity];
					}
					catch (System.Exception ex)
					{
						if (ex is System.OutOfMemoryException)
						{
							// Clean up the memory.
							System.GC.Collect();

							try
							{
								newSamples = new float[iNewCapacity];
							}
							catch (System.Exception ex2)
							{
								if (ex2 is System.OutOfMemoryException)
								{
									if (ExtensionsClass.IsAlive(this.m_viewXY, false))
										this.m_viewXY.AddMessage(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError,
											this,
											String.Format(HM.C(55065), ex2.Message), ex2.StackTrace, false, null);
									return this.m_iPointsCount;
								}
								else
								{
									if (ExtensionsClass.IsAlive(this.m_viewXY, false))
										this.m_viewXY.AddMessage(MessageSeverity.RecoverableError, MessageType.CantCompleteOperation,
											this,
											String.Format(HM.C(55065), ex2.Message), ex2.StackTrace, false, null);
									return this.m_iPointsCount;
								}
							}
						}
						else
						{
							if (ExtensionsClass.IsAlive(this.m_viewXY, false))
								this.m_viewXY.AddMessage(MessageSeverity.RecoverableError, MessageType.CantCompleteOperation,
									this,
									String.Format(HM.C(55065), ex.Message), ex.StackTrace, false, null);
							return this.m_iPointsCount;
						}
					}
					// Only the live samples are copied; the spare capacity of the old array is not
					// carried over.
					System.Array.Copy(this.m_aSamplesSingle, newSamples, m_iPointsCount);
					this.m_aSamplesSingle = newSamples;
				}

				// Add samples.
				System.Array.Copy(samples, 0, this.m_aSamplesSingle, m_iPointsCount, samples.Length);
				// The count grows by the batch size and XMax is recomputed from it, so a 200 Hz
				// series gains 1 X unit per 200 samples added.
				m_iPointsCount += samples.Length;

				// Update statistics about points.
				m_stat.PointCount = m_iPointsCount;
				if (m_iPointsCount > 0)
				{
					m_stat.XMin = this.m_dFirstSampleTimeStamp;
					m_stat.XMax = this.m_dFirstSampleTimeStamp + (m_iPointsCount - 1) / this.m_dSamplingFrequency;
				}
			}

			// Keep count that cursor track not over maximum time.
			bool trackPointDataOverRange = false;
			if (ExtensionsClass.IsAlive(m_viewXY, false) && m_axisX != null)
			{
				// In sweeping scroll mode with the scroll position past the axis maximum, flag
				// slot 0 stays false while slot 1 is still set.
				trackPointDataOverRange = m_axisX.m_enumScrollMode == XAxisScrollMode.Sweeping && m_axisX.m_dScrollPos > m_axisX.m_dMaximum;
			}
			// set changed
			this.m_aHasPointsChangedSinceLastDrawdataUpdate[0] = !trackPointDataOverRange;
			this.m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;
			this.m_bHasPointsChanged = true;

			// Outside batch updates, the minimized viewport-calculation flag follows
			// invalidateChart, becoming true when no invalidation is requested.
			if (ExtensionsClass.IsAlive(this.m_viewXY, false) && this.m_viewXY.m_iXYViewDoBatchUpdates == 0)
				this.m_bViewPortAreaCalculationMinimized = !invalidateChart;
			// Only with invalidateChart is a change notification raised here; otherwise the
			// samples are stored without one.
			if (invalidateChart)
				this.OnPropertyChange(this, this, 0u, "");

			return m_iPointsCount;
		}


		/// <summary>
		/// Amount of samples added can be even million. If the AddSamples() method would be called once for each sample,
		/// the internal buffer would be resized a million times and signal would become larger on each time.
		/// For example:
		/// Method AddSamples(float sample) would resize from 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, to 1000001 floats.
		/// Method AddSamples(float[] samples) could resize from 1, 1000001 floats.
		/// This is the reason why the AddSamples(float[] samples) is here.
		/// Signals should be added in batches.
		/// </summary>
		/// <param name="samples">Array of samples</param>
		/// <param name="invalidateChart">Will invalidate chart after adding samples if true.</param>
		/// <returns>Total sample count in series.</returns>
		public int AddSamples(double[] samples, bool invalidateChart)
		{
			// Check if nothing to add.
			if (samples == null || samples.Length == 0)
				return m_iPointsCount;
			// Check sample format.
			if (m_enumSampleFormat != SampleFormat.DoubleFloat)
			{
				// Leave, return current amount of samples.
				if (ExtensionsClass.IsAlive(this.m_viewXY, false))
					this.m_viewXY.AddMessage(MessageSeverity.Warning,MessageType.SampleFormatMismatch,
					this,
					HM.C(54886),"",false,null);
				return m_iPointsCount;
			}
			lock (this.m_lockDataPoints)
			{
				// Note: If capacity of the array must be increased.
				if ((m_iPointsCount + samples.Length) > m_aSamplesDouble.Length)
				{
					// Same 1.5x growth as the float overload, truncated by the cast; for example
					// 10 needed gives 15. Here only out-of-memory is caught, so other exceptions
					// reach the caller.
					int iNewCapacity = (int)((m_iPointsCount + samples.Length) / (double)4 * 6);
					double[] newSamples = null;
					try
					{
						newSamples = new double[iNewCapacity];
					}
					catch (System.OutOfMemoryException)
					{
						// Clean up the memory.
						System.GC.Collect();

						try
						{
							newSamples = new double[iNewCapacity];
						}
						catch (System.OutOfMemoryException exc)
						{
							if (ExtensionsClass.IsAlive(this.m_viewXY, false))
								this.m_viewXY.AddMessage(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError,
									this,
									HM.C(53303), exc.StackTrace, false, exc);
							return this.m_iPointsCount;
						}
					}
					System.Array.Copy(this.m_aSamplesDouble, newSamples, m_iPointsCount);
					this.m_aSamplesDouble = newSamples;
				}

				// Add samples.
				System.Array.Copy(samples, 0, this.m_aSamplesDouble, m_iPointsCount, samples.Length);
				m_iPointsCount += samples.Length;

				// Update statistics about points.
				m_stat.PointCount = m_iPointsCount;
				if (m_iPointsCount > 0)
				{
					m_stat.XMin = this.m_dFirstSampleTimeStamp;
					m_stat.XMax = this.m_dFirstSampleTimeStamp + (m_iPointsCount - 1) / this.m_dSamplingFrequency;
				}
			}

			// Keep count that cursor track not over maximum time.
			bool trackPointDataOverRange = false;
			if (ExtensionsClass.IsAlive(m_viewXY, false) && m_axisX != null)
			{
				trackPointDataOverRange = m_axisX.m_enumScrollMode == XAxisScrollMode.Sweeping && m_axisX.m_dScrollPos > m_axisX.m_dMaximum;
			}
			// set changed
			this.m_aHasPointsChangedSinceLastDrawdataUpdate[0] = !trackPointDataOverRange;
			this.m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;
			this.m_bHasPointsChanged = true;

			if (ExtensionsClass.IsAlive(this.m_viewXY, false) && this.m_viewXY.m_iXYViewDoBatchUpdates == 0)
				this.m_bViewPortAreaCalculationMinimized = !invalidateChart;
			if (invalidateChart)
				this.OnPropertyChange(this, this, 0u, "");

			return m_iPointsCount;
		}

		/// <summary>
		/// Delete samples before X.
		/// </summary>
		/// <param name="xValue">X-value</param>
		public void DeleteSamplesBeforeX(double xValue, bool compactMemory = true)
		{
			lock (this.m_lockDataPoints)
			{
				int iStartIndex = 0;
				// The truncated index is the last sample before xValue, and it is kept. For
				// example, first stamp 0, 10 Hz and xValue 0.35 give 3, so the samples at 0.0, 0.1
				// and 0.2 are removed and 0.3 becomes the first.
				if (m_dFirstSampleTimeStamp < xValue && m_iPointsCount > 0)
				{
					// Find the last sample that is before the X value.
					iStartIndex = (int)((xValue - m_dFirstSampleTimeStamp) * m_dSamplingFrequency);
				}
				// Capped at the count, so an X past the data removes every sample.
				if (iStartIndex > m_iPointsCount)
					iStartIndex = m_iPointsCount;
				if (iStartIndex > 0)
				{
					if (m_enumSampleFormat == SampleFormat.DoubleFloat)
					{
						if (compactMemory)
						{
							// Compacting reallocates to 1.5 times the remaining count, for example
							// 1000 kept gives 1500; without compacting, the samples are shifted
							// down in place and the capacity stays, which Array.Copy handles for
							// overlapping ranges.
							int newCapacity = ((6 * (m_iPointsCount - iStartIndex)) / 4);
							double[] newSamples = null;
							try
							{
								newSamples = new double[newCapacity];
							}
							catch (System.OutOfMemoryException)
							{
								// Clean up the memory.
								System.GC.Collect();

								try
								{
									newSamples = new double[newCapacity];
								}
								catch (System.OutOfMemoryException exc)
								{
									if (ExtensionsClass.IsAlive(this.m_viewXY, false))
										this.m_viewXY.AddMessage(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError,
										this,
										HM.C(54392), exc.StackTrace, false, exc);
									// An allocation failure returns before any field changes, so
									// the series keeps all its samples.
									return;
								}
							}
							System.Array.Copy(this.m_aSamplesDouble, iStartIndex, newSamples, 0, m_iPointsCount - iStartIndex);
							this.m_aSamplesDouble = newSamples;
						}
						else
						{
							System.Array.Copy(this.m_aSamplesDouble, iStartIndex, this.m_aSamplesDouble, 0,
								m_iPointsCount - iStartIndex);
						}
					}
					else if (m_enumSampleFormat == SampleFormat.Single)
					{
						if (compactMemory)
						{
							int newCapacity = ((6 * (m_iPointsCount - iStartIndex)) / 4);
							float[] newSamples = null;
							try
							{
								newSamples = new float[newCapacity];
							}
							catch (System.OutOfMemoryException)
							{
								// Clean up the memory.
								System.GC.Collect();

								try
								{
									newSamples = new float[newCapacity];
								}
								catch (System.OutOfMemoryException exc)
								{
									if (ExtensionsClass.IsAlive(this.m_viewXY, false))
										this.m_viewXY.AddMessage(MessageSeverity.RecoverableError, MessageType.MemoryAllocationError,
										this,
										HM.C(54392), exc.StackTrace, false, exc);
									return;
								}
							}
							System.Array.Copy(this.m_aSamplesSingle, iStartIndex, newSamples, 0, m_iPointsCount - iStartIndex);
							this.m_aSamplesSingle = newSamples;
						}
						else
						{
							System.Array.Copy(this.m_aSamplesSingle, iStartIndex, this.m_aSamplesSingle, 0,
								m_iPointsCount - iStartIndex);
						}
					}

					m_iPointsCount -= iStartIndex;
					m_stat.PointCount = m_iPointsCount;
					// Advances the start by the removed count over the frequency, so the remaining
					// samples keep their X; in the example, 3 / 10 moves the first stamp to 0.3.
					m_dFirstSampleTimeStamp += (iStartIndex / this.m_dSamplingFrequency);

					// Update statistics about points.
					if (m_iPointsCount > 0)
					{
						m_stat.XMin = this.m_dFirstSampleTimeStamp;
						m_stat.XMax = this.m_dFirstSampleTimeStamp + (m_iPointsCount - 1) / this.m_dSamplingFrequency;
					}

					// Update cached values.
					this.m_iVisibleRangeStartIndex -= iStartIndex;
					if (this.m_iVisibleRangeStartIndex < 0)
						this.m_iVisibleRangeStartIndex = 0;
					this.m_iCachedDrawDataIndex -= iStartIndex;
					if (this.m_iCachedDrawDataIndex < 0)
						this.m_iCachedDrawDataIndex = 0;
					DropDrawnBundles(iStartIndex);
				}
			}
		}
		public override void Clear()
		{
			lock (this.m_lockDataPoints)
			{
				this.m_aSamplesSingle = new float[ciSamplesInitialSize];
				this.m_aSamplesDouble = new double[ciSamplesInitialSize];
				if (this.m_enumSampleFormat == SampleFormat.DoubleFloat)
				{
					this.m_aSamplesDouble = new double[ciSamplesInitialSize];
				}
				else if (this.m_enumSampleFormat == SampleFormat.Single)
				{
					this.m_aSamplesSingle = new float[ciSamplesInitialSize];
				}
				m_iPointsCount = ciSamplesInitialSize;
				m_stat.PointCount = m_iPointsCount;
				// Clear statistics.
				// Required because XMin-XMax both cleared to 0.
				m_stat.StatDataValid = false;
			}
			// Marks the draw data as changed, resets both stored start indices, refreshes the
			// scroll back buffer and raises a change notification.
			this.m_aHasPointsChangedSinceLastDrawdataUpdate[0] = true;
			this.m_aHasPointsChangedSinceLastDrawdataUpdate[1] = true;

			// Clear rendering matrix.
			this.m_iVisibleRangePreCalcStartIndex = 0;
			this.m_iVisibleRangePreCalcStartIndexYDraw = 0;

			this.UpdateSurfaceScrollModeBackBuffer(false);
			this.OnPropertyChange(this, this, 0u, "");
		}


		/// <summary>
		/// Multiply samples.
		/// One use for the multiplication is to convert "raw" integer ADC samples to floating point units.
		/// </summary>
		/// <param name="factor"></param>
		public void MultiplySamples(double factor)
		{
			lock (this.m_lockDataPoints)
			{
				if (this.m_enumSampleFormat == SampleFormat.DoubleFloat)
				{
					// Scales only the first m_iPointsCount entries in place, so an array handed in
					// through SamplesDouble or SamplesSingle changes too; X statistics stay as
					// they were, and no change notification is raised, only a back-buffer update.
					if (m_aSamplesDouble != null)
					{
						for (int t = 0; t < m_iPointsCount; t++)
						{
							m_aSamplesDouble[t] *= factor;
						}
					}
				}
				else if (this.m_enumSampleFormat == SampleFormat.Single)
				{
					// The factor is narrowed to float before scaling Single samples.
					float fFactor = (float)factor;
					if (this.m_aSamplesSingle != null)
					{
						for (int t = 0; t < m_iPointsCount; t++)
						{
							m_aSamplesSingle[t] *= fFactor;
						}
					}
				}
			}
			this.UpdateSurfaceScrollModeBackBuffer(false);
		}
		/// <summary>
		/// Add offset to samples.
		/// </summary>
		/// <param name="offset"></param>
		public void AddOffsetToSamples(double offset)
		{
			// Shifts the live samples in place by the same rules as MultiplySamples; for Single
			// data the offset is narrowed to float.
			lock (this.m_lockDataPoints)
			{
				if (this.m_enumSampleFormat == SampleFormat.DoubleFloat)
				{
					if (m_aSamplesDouble != null)
					{
						for (int t = 0; t < m_iPointsCount; t++)
						{
							m_aSamplesDouble[t] += offset;
						}
					}
				}
				else if (this.m_enumSampleFormat == SampleFormat.Single)
				{
					float fOffset = (float)offset;
					if (this.m_aSamplesSingle != null)
					{
						for (int t = 0; t < m_iPointsCount; t++)
						{
							m_aSamplesSingle[t] += fOffset;
						}
					}
				}
			}
			this.UpdateSurfaceScrollModeBackBuffer(false);
		}

		#region Public properties
		[DefaultValue(typeof(bool), "true")]
		[Description("Cursor tracking enabled.")]
		public bool CursorTrackEnabled
		{
			get
			{
				return this.m_bEnableCursorTracking;
			}
			set
			{
				this.m_bEnableCursorTracking = value;
				this.OnPropertyChange(this, this, 0u, "");
			}
		}
		/// <summary>
		/// Values before the first sample give 0; there is no upper clamp, so at 10 Hz from 0 an X
		/// of 50 gives 500 even for a shorter series.
		/// </summary>
		internal int GetSampleIndexAtX(double xValue)
		{
			if (xValue < m_dFirstSampleTimeStamp)
				return 0;
			return (int)((xValue - m_dFirstSampleTimeStamp) * m_dSamplingFrequency);
		}
		/// <summary>
		/// No range check, so any index maps to an X; -1 gives one period before the first sample.
		/// </summary>
		double ISampleValueProvider.GetSampleXValue(int i)
		{
			return m_dFirstSampleTimeStamp + (i / m_dSamplingFrequency);
		}

		/// <summary>
		/// An out-of-range index or missing array yields NaN instead of throwing; the bound used is
		/// the array length.
		/// </summary>
		double ISampleValueProvider.GetSampleYValue(int i)
		{
			if (m_enumSampleFormat == SampleFormat.Single)
			{
				if (m_aSamplesSingle == null || i < 0 || i >= m_aSamplesSingle.Length)
					return double.NaN;
				return m_aSamplesSingle[i];
			}
			else
			{
				if (m_aSamplesDouble == null || i < 0 || i >= m_aSamplesDouble.Length)
					return double.NaN;
				return m_aSamplesDouble[i];
			}
		}


		[DefaultValue(typeof(SampleFormat), "DoubleFloat")]
		[Description("Sample format.")]
		public SampleFormat SampleFormat
		{
			get
			{
				return m_enumSampleFormat;
			}
			set
			{
				// Changing the format does not convert existing samples; the other array is used
				// from then on, so the series is emptied.
				lock (this.m_lockDataPoints)
				{
					// Only a real change empties the series; the arrays stay allocated and only
					// the count drops to zero. Assigning the same format keeps the data.
					if (m_enumSampleFormat != value)
					{
						m_iPointsCount = 0;
						m_stat.PointCount = 0;
					}
					m_enumSampleFormat = value;
				}

				this.OnPropertyChange(this, this, 32u, "");
			}
		}
		[DefaultValue(typeof(double), "1")]
		[Description("Sampling frequency in Hz.")]
		public double SamplingFrequency
		{
			get
			{
				return this.m_dSamplingFrequency;
			}
			set
			{
				this.m_dSamplingFrequency = value;
				// XMax is recomputed from the new spacing; XMin depends only on the first stamp,
				// so it needs no change.
				this.m_stat.XMax = this.m_dFirstSampleTimeStamp + (this.m_iPointsCount - 1) / this.m_dSamplingFrequency;
				this.OnPropertyChange(this, this, 32u, "");
			}
		}
		[Description("First sample time stamp.")]
		public double FirstSampleTimeStamp
		{
			get
			{
				return this.m_dFirstSampleTimeStamp;
			}
			set
			{
				m_dFirstSampleTimeStamp = value;
				m_stat.XMax = m_dFirstSampleTimeStamp + (m_iPointsCount - 1) / m_dSamplingFrequency;
				this.OnPropertyChange(this, this, 32u, "");
			}
		}

		[Description("Series samples, Double format.")]
		public double[] SamplesDouble
		{
			get
			{
				// Returns the internal array itself; after AddSamples it can hold spare capacity,
				// so only the first PointCount entries are samples.
				return this.m_aSamplesDouble;
			}
			set
			{
				this.SetSamplesDouble(value);
				this.OnPropertyChange(this, this, 32u, "");
			}
		}
		[Description("Series samples, Single format.")]
		public float[] SamplesSingle
		{
			get
			{
				return this.m_aSamplesSingle;
			}
			set
			{
				this.SetSamplesSingle(value);
				this.OnPropertyChange(this, this, 32u, "");
			}
		}
		[DefaultValue(typeof(bool), "False")]
		[Description("Stabilize scrolling mode by rounding shifting to nearest integer pixel position.")]
		public bool ScrollingStabilizing
		{
			get
			{
				return m_bScrollModeShiftPixelRounding;
			}
			set
			{
				// A change notification is raised only when the value actually changes.
				bool old = m_bScrollModeShiftPixelRounding;
				this.m_bScrollModeShiftPixelRounding = value;
				if (old != m_bScrollModeShiftPixelRounding)
				{
					this.OnPropertyChange(this, this, 32u, "");
				}
			}
		}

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
				// Values above 100 become 10 and 0 becomes 1; the setter raises no change
				// notification.
				if (value > 100)
					value = 10;
				if (value < 1)
					value = 1;
				m_btScrollModePointsKeepLevel = value;
			}
		}
		#endregion

	}
}
