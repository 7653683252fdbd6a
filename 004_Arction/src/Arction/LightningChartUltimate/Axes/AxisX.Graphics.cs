/*
 * Maps between pixel columns and X axis values on linear and logarithmic scales. It also fits the
 * axis range to the visible series that take part in auto-fit, and drops old series data, bars and
 * event markers after the range scrolls forward. Scroll handling starts in ReCalcSeriesAndRanges:
 * it reads the new minimum, hands the series list in slices to worker threads through DoStuff and
 * DataProcessThreadProc, waits for them, and then prunes chart-level markers and bar values
 * itself. The coordinate conversions share one layout: the plot runs from the view's left margin
 * to Width minus the right margin minus one pixel, and a reversed axis mirrors that span. Label
 * and title measurement decide how much height the axis needs, caching label lengths in
 * m_listLabelLengths and title lengths in the title objects. Mouse zooming is split into one step
 * before mouse-up and one after it.
 */
namespace Arction.WinForms.Charting.Axes
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Threading;

	using Arction.WinForms.Charting.SeriesXY;
	using Arction.WinForms.Charting.Views.ViewXY;
	using Arction.WinForms.Charting.EventMarkers;
	using Arction.RenderingDefinitions;
	using Arction.WinForms.Charting.Views;
	
	/// <summary>
	/// X axis class.
	/// </summary>
	public partial class AxisX : AxisXYBase
	{
		#region methods

		/// <summary>
		/// Get maximum size for axis labels.
		/// </summary>
		/// <returns>Maximum size for axis labels.</returns>
		internal int GetMaximumSizeForLabels(bool spriteFontObtained)
		{
			// Only the label for the axis maximum is built and measured, and its size is returned
			// as the space labels need.
			string sLabel;

			// Time and DateTime values are seconds. They are turned into a DateTime through
			// TimeSpan ticks and formatted with a format that AxisBase picks for the current range
			// span.
			if(m_valueType == AxisValueType.Time || m_valueType == AxisValueType.DateTime)
			{
				string timeFormat = AxisBase.GetTimeFormatForRange(m_dMaximum - m_dMinimum);
				if(m_dMaximum >= 0)
				{
					DateTime dateTime = DateTime.MaxValue;
					// TimeSpan.FromSeconds throws for values beyond TimeSpan's range, and the
					// DateTime constructor throws for tick counts past DateTime.MaxValue. Both
					// failures are swallowed, so the label then shows DateTime.MaxValue in the
					// chosen format.
					try
					{
						TimeSpan span = TimeSpan.FromSeconds(m_dMaximum);
						dateTime = new DateTime(span.Ticks);
					}
					catch
					{
					}
					sLabel = dateTime.ToString(timeFormat);
				}
				else
				{
					// A negative maximum is formatted from its absolute value with a leading
					// minus, because a DateTime cannot hold negative ticks.
					DateTime dateTime = DateTime.MaxValue;
					try
					{
						TimeSpan span = TimeSpan.FromSeconds(-m_dMaximum);
						dateTime = new DateTime(span.Ticks);
					}
					catch
					{
					}
					sLabel = "-" + dateTime.ToString(timeFormat);
				}
			}
			else if(m_valueType == AxisValueType.Number)
			{
				// Numbers keep at most three decimals, so 1234.56789 becomes "1234.568" and 5
				// stays "5".
				sLabel = m_dMaximum.ToString("0.###");
			}
			else
			{
				// Any other value type goes through FormatAxisValue with an empty time format and
				// "t" as the number format.
				sLabel = FormatAxisValue(m_dMaximum, "", "t");
			}

			// Without an owner chart there is nothing to measure with, so a fixed 20 pixel size is
			// returned before any text is measured.
			if(m_axisOwner == null)
			{
				return 20;
			}
			
			//return default value if sprite font not yet created.
			if(m_axisOwner.m_rd == null)
			{
				return 20;
			}
				
			SharpDX.Vector2 scaleDirection = new SharpDX.Vector2(1, 0);
			System.Drawing.Rectangle maxLabel = System.Drawing.Rectangle.Empty;			

			// spriteFontObtained chooses the measurer. The rectangle from
			// m_axisOwner.m_rd.MeasureString is rounded to the nearest pixel, while the GDI size
			// from m_graphicsXA is rounded up with Size.Ceiling, so a fractional width is not lost
			// there.
			if(spriteFontObtained)
			{
				maxLabel = System.Drawing.Rectangle.Round(m_axisOwner.m_rd.MeasureString(sLabel, m_labelsFont));
			}
			else
			{
				maxLabel = new System.Drawing.Rectangle(System.Drawing.Point.Empty, System.Drawing.Size.Ceiling(m_axisOwner.m_graphicsXA.MeasureString(sLabel, m_labelsFont)));
			}

			// The measured rectangle, the label angle and the horizontal direction (1,0) go to
			// ChartYXHelpers.GetTextLengthByAngle, and the float result is rounded up to whole
			// pixels.
			float length = ChartYXHelpers.GetTextLengthByAngle(maxLabel, m_dLabelsAngle, scaleDirection);
			return (int)Math.Ceiling(length);
		}//end GetMaximumSizeForLabels.

		/// <summary>
		/// Gets the region where the coordinate is.
		/// </summary>
		/// <param name="xCoord">Coordinate value.</param>
		/// <returns>0 for main region, 1 for scroll region, -1 if outside.</returns>
		internal int GetScrollRegionIndex(int xCoord)
		{
			// Returns -1 when the axis is not attached to a chart and view, because the margins
			// needed for the test are unknown.
			if(m_axisOwner == null || m_axisOwner.m_viewXY == null)
			{
				return -1;
			}

			// Coordinates left of the left margin, or past Width minus the right margin, are
			// outside both regions.
			if(xCoord < m_axisOwner.m_viewXY.m_iMarginLeft || xCoord > m_axisOwner.Width - m_axisOwner.m_viewXY.m_iMarginRight)
			{
				return -1;
			}

			// The main region is tested first, so a coordinate lying in both rectangles counts as
			// main (0).
			if(xCoord >= m_rectMainInclScrollRegion.X && xCoord <= m_rectMainInclScrollRegion.Right)
			{
				return 0;
			}

			// An empty scroll region rectangle never matches, so index 1 is returned only once a
			// scroll region has been laid out.
			if(xCoord >= m_rectScrollRegion.X && xCoord <= m_rectScrollRegion.Right && !m_rectScrollRegion.IsEmpty)
			{
				return 1;
			}

			return -1;
		}

		/// <summary>
		/// Converts coordinate value to axis value. Axis value depends on the scale type.
		/// </summary>
		/// <param name="xCoord">Coordinate value.</param>
		/// <param name="xValue">Converted axis value.</param>
		/// <param name="rangeValidation">True if range validation should be done. If true and value is between axis margins, return value is set to false.</param>
		/// <returns>True if calculation went ok, false if coordinate value is beyond axis area margins.</returns>
		public bool CoordToValue(int xCoord, out double xValue, bool rangeValidation)
		{
			// xValue is zeroed first so that every early return leaves a defined output.
			xValue = 0;

			if(m_axisOwner == null)
			{
				return false;
			}

			if(m_axisOwner.m_viewXY == null)
			{
				return false;
			}

			// With range validation, a coordinate left of the plot clamps to the value shown at
			// the left edge (maximum when reversed, minimum otherwise) and returns false. A
			// coordinate at or past the right edge clamps to the opposite end in the same way.
			if(rangeValidation)
			{
				if(xCoord < m_axisOwner.m_viewXY.m_iMarginLeft)
				{
					if(m_bReversed)
					{
						xValue = m_dMaximum;
					}
					else
					{
						xValue = m_dMinimum;
					}

					return false;
				}//end if

				// The right-edge test is inclusive, so the pixel at Width minus the right margin
				// already counts as outside.
				if(xCoord >= m_axisOwner.Width - m_axisOwner.m_viewXY.m_iMarginRight)
				{
					if(m_bReversed)
					{
						xValue = m_dMinimum;
					}
					else
					{
						xValue = m_dMaximum;
					}

					return false;
				}//end if
			}//end if

			// xMin and xMax start as the visible range and are replaced only when the coordinate
			// falls in the scroll region.
			double xMax = m_dMaximum;
			double xMin = m_dMinimum;


			// Check if in scroll region.
			if(xCoord < m_rectMainInclScrollRegion.X || xCoord > m_rectMainInclScrollRegion.Right)
			{
				// In the scroll region the same pixel mapping is used with the range moved up by
				// one full range. A visible range of 0..10 is mapped there as 10..20.
				if(xCoord >= m_rectScrollRegion.X && xCoord <= m_rectScrollRegion.Right && !m_rectScrollRegion.IsEmpty)
				{
					double range = m_dMaximum - m_dMinimum;
					
					xMax = m_dMaximum + range; 
					xMin = m_dMinimum + range;
				}
				else
				{
					// Outside both regions the call fails only under range validation. Without it
					// the coordinate is extrapolated from the visible range and true is returned.
					if(rangeValidation)
					{
						return false;
					}
				}
			}
			
			if(m_scaleType == Arction.WinForms.Charting.ScaleType.Linear)
			{
				double step = 0;
				// div is the number of pixel steps from the left margin to the last plot pixel.
				// Width 500 with margins of 50 and 50 gives 399.
				var div = (double) (m_axisOwner.Width - 1 - m_axisOwner.m_viewXY.m_iMarginLeft - m_axisOwner.m_viewXY.m_iMarginRight);
				// A zero width leaves step at 0, so every coordinate maps to xMin, or to xMax when
				// reversed.
				if(div != 0)
				{
					step = (xMax - xMin) / div;
				}

				if(m_bReversed)
				{
					// Reversed axes count down from xMax. With range 0..399 and div 399 the step
					// is 1, so xCoord 150 (100 pixels past the margin) gives 299 reversed and 100
					// otherwise.
					xValue = xMax - (xCoord - m_axisOwner.m_viewXY.m_iMarginLeft) * step;
				}
				else
				{
					xValue = xMin + (xCoord - m_axisOwner.m_viewXY.m_iMarginLeft) * step;
				}
			}
			else
			{
				// Logarithmic scales interpolate linearly between CalcLogValue of both range ends
				// and raise m_dLogBase to the interpolated exponent. There is no zero-width guard
				// in this branch.
				double logMin = CalcLogValue(xMin);
				double logMax = CalcLogValue(xMax);
				var div = (double) (m_axisOwner.Width - 1 - m_axisOwner.m_viewXY.m_iMarginLeft - m_axisOwner.m_viewXY.m_iMarginRight);
				if(m_bReversed)
				{
					double temp = logMax - (xCoord - (double) m_axisOwner.m_viewXY.m_iMarginLeft) * (logMax - logMin) / div;
					xValue = Math.Pow(m_dLogBase, temp);
				}
				else
				{
					double temp = logMin + (xCoord - (double) m_axisOwner.m_viewXY.m_iMarginLeft) * (logMax - logMin) / div;
					xValue = Math.Pow(m_dLogBase, temp);
				}
			}
			return true;
		}

		/// <summary>
		/// Converts many coordinates to axis values.
		/// </summary>
		/// <param name="xCoords">Coordinate values.</param>
		/// <param name="xValues">Converted axis values.</param>
		/// <returns>True if calculation went ok.</returns>
		public bool CoordsToValues(int[] xCoords, out double[] xValues)
		{
			// xValues stays null on every failed precondition, so callers must check the return
			// value before reading it.
			xValues = null;

			if(m_axisOwner == null)
			{
				return false;
			}

			if(m_axisOwner.m_viewXY == null)
			{
				return false;
			}

			// Unlike CoordToValue there is no range validation and no scroll region lookup. Every
			// coordinate is mapped against the visible range, so positions outside the plot are
			// extrapolated.
			if(xCoords == null) return false;

			int count = xCoords.Length;
			xValues = new double[count];

			double xMax = m_dMaximum;
			double xMin = m_dMinimum;

			if(m_scaleType == Arction.WinForms.Charting.ScaleType.Linear)
			{
				// step is computed once and reused for all coordinates, with the same per-pixel
				// formulas as CoordToValue.
				double step = 0;
				var div = (double) (m_axisOwner.Width - 1 - m_axisOwner.m_viewXY.m_iMarginLeft - m_axisOwner.m_viewXY.m_iMarginRight);
				if(div != 0)
				{
					step = (xMax - xMin) / div;
				}

				for(int p = 0; p < count; p++) 
				{
					if(m_bReversed)
					{
						xValues[p] = xMax - (xCoords[p] - m_axisOwner.m_viewXY.m_iMarginLeft) * step;
					}
					else
					{
						xValues[p] = xMin + (xCoords[p] - m_axisOwner.m_viewXY.m_iMarginLeft) * step;
					}
				}
			}
			else
			{
				double logMin = CalcLogValue(xMin);
				double logMax = CalcLogValue(xMax);
				var div = (double) (m_axisOwner.Width - 1 - m_axisOwner.m_viewXY.m_iMarginLeft - m_axisOwner.m_viewXY.m_iMarginRight);
				// The reversed test sits outside the loops, giving one loop per direction.
				if(m_bReversed)
				{
					for(int p = 0; p < count; p++)
					{
						double temp = logMax - (xCoords[p] - (double)m_axisOwner.m_viewXY.m_iMarginLeft) * (logMax - logMin) / div;
						xValues[p] = Math.Pow(m_dLogBase, temp);
					}
				}
				else
				{
					for(int p = 0; p < count; p++)
					{
						double temp = logMin + (xCoords[p] - (double)m_axisOwner.m_viewXY.m_iMarginLeft) * (logMax - logMin) / div;
						xValues[p] = Math.Pow(m_dLogBase, temp);
					}
				}
			}
			return true;
		}

		
		/// <summary>
		/// Converts axis value to coordinate value. Coordinate value depends on the scale type.
		/// </summary>
		/// <param name="xValue">Axis value.</param>
		/// <returns>Converted coordinate value.</returns>
		public float ValueToCoord(double xValue)
		{
			// With no chart or view the method returns 0 instead of failing, which places the
			// value at the left edge of the control.
			if(m_axisOwner == null)
			{
				return 0f;
			}
			if(m_axisOwner.m_viewXY == null)
			{
				return 0f;
			}

			if(m_scaleType == Arction.WinForms.Charting.ScaleType.Logarithmic)
			{
				// The log branch takes its range ends from the fields m_dZeroMinLog and
				// m_dZeroMaxLog rather than from CalcLogValue of the current minimum and maximum,
				// and scales by the plot width minus one.
				float temp = (float)((CalcLogValue(xValue) - this.m_dZeroMinLog) * (m_axisOwner.Width - 1 - m_axisOwner.m_viewXY.m_iMarginLeft - m_axisOwner.m_viewXY.m_iMarginRight) / (m_dZeroMaxLog - m_dZeroMinLog));
				if(m_bReversed)
				{
					// Reversed coordinates are measured back from the last plot pixel, Width minus
					// the right margin minus one.
					return (float) (m_axisOwner.Width - m_axisOwner.m_viewXY.m_iMarginRight - 1 - temp);
				}
				return (float) (m_axisOwner.m_viewXY.m_iMarginLeft + temp);
			}
			else
			{
				double step = 0;
				// A zero range leaves step at 0, putting every value at the left margin, or at the
				// last plot pixel when reversed.
				double range1 = m_dMaximum - m_dMinimum;
				var width = (double) (m_axisOwner.Width - m_axisOwner.m_viewXY.m_iMarginRight);

				if(m_bReversed)
				{
					// width becomes the last plot pixel for reversed axes; the unreversed branch
					// does not use it.
					width--;
				}

				if(range1 != 0)
				{
					// step is pixels per axis unit. Width 500, margins of 50 and 50 and range
					// 0..100 give 399 / 100 = 3.99.
					step = (m_axisOwner.Width - 1 - m_axisOwner.m_viewXY.m_iMarginLeft - m_axisOwner.m_viewXY.m_iMarginRight) / range1;
				}

				var temp = (double) ((xValue - m_dMinimum) * step);

				if(m_bReversed)
				{
					// Continuing that example, value 25 gives temp 99.75, so the coordinate is 449
					// - 99.75 = 349.25 when reversed and 50 + 99.75 = 149.75 otherwise.
					return (float) width - (float) temp;
				}
				return m_axisOwner.m_viewXY.m_iMarginLeft + (float) temp;
			}
		}

		/// <summary>
		/// Converts axis values to coordinate values. Coordinate values depends on the scale type.
		/// </summary>
		/// <param name="xValues">Array of axis values.</param>
		/// <returns>Array of converted coordinate values.</returns>
		public float[] ValuesToCoords(double[] xValues)
		{
			// Delegates to the alternate-range overload with the current minimum and maximum, so a
			// null array or a detached axis yields null.
			return ValuesToCoords(xValues, this.m_dMinimum, this.m_dMaximum);
		}


		/// <summary>
		/// Converts axis value to coordinate value. Coordinate value depends on the scale type.
		/// This method differs from ValueToCoord() in that this returns double.
		/// </summary>
		/// <param name="xValue">Axis value.</param>
		/// <returns>Converted coordinate value.</returns>
		public double ValueToCoordD(double xValue)
		{
			// Same guards as ValueToCoord: a detached axis gives 0.
			if(m_axisOwner == null)
			{
				return 0;
			}
			if(m_axisOwner.m_viewXY == null)
			{
				return 0;
			}

			if(m_scaleType == Arction.WinForms.Charting.ScaleType.Logarithmic)
			{
				// Same mapping as ValueToCoord but kept in double throughout, so sub-pixel
				// positions keep double precision.
				var temp = (double) ((CalcLogValue(xValue) - this.m_dZeroMinLog) * (m_axisOwner.Width - 1 - m_axisOwner.m_viewXY.m_iMarginLeft - m_axisOwner.m_viewXY.m_iMarginRight) / (m_dZeroMaxLog - m_dZeroMinLog));
				if(m_bReversed)
				{
					return m_axisOwner.Width - (double) m_axisOwner.m_viewXY.m_iMarginRight - temp - 1;
				}
				return  (double) (m_axisOwner.m_viewXY.m_iMarginLeft + temp);
			}
			else
			{
				double step = 0.0;
				double range1 = this.m_dMaximum - m_dMinimum;

				if(range1 != 0)
				{
					step = (m_axisOwner.Width - 1 - m_axisOwner.m_viewXY.m_iMarginLeft - m_axisOwner.m_viewXY.m_iMarginRight) / range1;
				}

				double temp = (xValue - m_dMinimum) * step;

				if(m_bReversed)
				{
					// The reversed result is Width minus the right margin minus one minus temp,
					// the same point that ValueToCoord reaches through its decremented width.
					return m_axisOwner.Width - m_axisOwner.m_viewXY.m_iMarginRight - temp - 1;
				}
				else
				{
					return m_axisOwner.m_viewXY.m_iMarginLeft + temp;
				}
			}
		}

		/// <summary>
		/// Converts axis value to coordinate value in an alternative range. Coordinate value depends on the scale type.
		/// </summary>
		/// <param name="xValue">Axis value.</param>
		/// <param name="xMin">Axis minimum value in alternate range.</param>
		/// <param name="xMax">Axis maximum value in alternate range.</param>
		/// <returns>Converted coordinate value in an alternative range.</returns>
		internal float ValueToCoord(double xValue, double xMin, double xMax)
		{
			// Maps against caller-supplied xMin and xMax instead of the axis range, so a value can
			// be placed as if another range were shown. The owner and its view must be set,
			// because they are dereferenced without checks.
			if(m_scaleType == Arction.WinForms.Charting.ScaleType.Linear)
			{
				double step = 0;
				double range1 = xMax - xMin;

				if(range1 != 0)
				{
					step = (m_axisOwner.Width - 1 - m_axisOwner.m_viewXY.m_iMarginLeft - m_axisOwner.m_viewXY.m_iMarginRight) / range1;
				}

				var temp = (float) ((xValue - xMin) * step);

				if(m_bReversed)
				{
					return m_axisOwner.Width - m_axisOwner.m_viewXY.m_iMarginRight - temp - 1f;
				}
				return m_axisOwner.m_viewXY.m_iMarginLeft + temp;
			}

			// For log scales both range ends are logged on every call, rather than taken from
			// m_dZeroMinLog and m_dZeroMaxLog.
			double zeroMinLog = CalcLogValue(xMin);
			double zeroMaxLog = CalcLogValue(xMax);
			var logTemp = (float) ((CalcLogValue(xValue) - zeroMinLog) * (m_axisOwner.Width - 1 - m_axisOwner.m_viewXY.m_iMarginLeft - m_axisOwner.m_viewXY.m_iMarginRight) / (zeroMaxLog - zeroMinLog));
			if(m_bReversed)
			{
				return m_axisOwner.Width - m_axisOwner.m_viewXY.m_iMarginRight - logTemp - 1f;
			}
			return m_axisOwner.m_viewXY.m_iMarginLeft + logTemp;
		}

		/// <summary>
		/// Converts array of axis values to an array of coordinate values in an alternative range. Coordinate values depend on the scale type.
		/// </summary>
		/// <param name="xValues">Array of axis values.</param>
		/// <param name="xMin">Axis minimum value in alternate range.</param>
		/// <param name="xMax">Axis maximum value in alternate range.</param>
		/// <returns>Array of axis values converted to an alternative coordinate range.</returns>
		internal float[] ValuesToCoords(double[] xValues, double xMin, double xMax)
		{
			// A null array or detached axis returns null; an empty array yields an empty result.
			if(m_axisOwner == null || xValues == null)
			{
				return null;
			}

			int count = xValues.Length;
			var xCoords = new float[count];

			if(m_scaleType == Arction.WinForms.Charting.ScaleType.Linear)
			{
				double step = 0;
				double range1 = xMax - xMin;

				if(range1 != 0)
				{
					// step is computed once per call, and each value then maps with the same
					// formula as the single-value overload.
					step = (m_axisOwner.Width - 1 - m_axisOwner.m_viewXY.m_iMarginLeft - m_axisOwner.m_viewXY.m_iMarginRight) / range1;
				}

				for(int p = 0; p < count; p++)
				{
					var temp = (float) ((xValues[p] - xMin) * step);

					if(m_bReversed)
					{
						xCoords[p] = m_axisOwner.Width - m_axisOwner.m_viewXY.m_iMarginRight - temp - 1f;
					}
					else
					{
						xCoords[p] = m_axisOwner.m_viewXY.m_iMarginLeft + temp;
					}
				}
			}
			else
			{
				double zeroMinLog = CalcLogValue(xMin);
				double zeroMaxLog = CalcLogValue(xMax);

				for(int p = 0; p < count; p++)
				{
					// Only the per-value log is computed inside the loop; the logs of the range
					// ends are computed once before it.
					float fTemp = (float) ((CalcLogValue(xValues[p]) - zeroMinLog) * (m_axisOwner.Width - 1 - m_axisOwner.m_viewXY.m_iMarginLeft - m_axisOwner.m_viewXY.m_iMarginRight) / (zeroMaxLog - zeroMinLog));
					if(m_bReversed)
					{
						xCoords[p] = m_axisOwner.Width - m_axisOwner.m_viewXY.m_iMarginRight - fTemp - 1f;
					}
					else
					{
						xCoords[p] = m_axisOwner.m_viewXY.m_iMarginLeft + fTemp;
					}
				}
			}
			return xCoords;
		}

		/// <summary>
		/// Calculates the axis range from the series assigned to this axis.
		/// </summary>
		/// <param name="rangeChanged">True if the range changed.</param>
		/// <param name="forceStatGen">True to recalculate series statistics.</param>
		internal void CalcRangeFromSeries(out bool rangeChanged, bool forceStatGen)
		{
			// rangeChanged is decided at the end by comparing the final range with the old one
			// within m_cdDIT.
			rangeChanged = false;

			double oldMax = m_dMaximum;
			double oldMin = m_dMinimum;

			// Only series assigned to this axis are considered, and of those only visible ones
			// with m_bIncludeInAutoFit set.
			Arction.WinForms.Charting.Views.ViewXY.ViewXY view = m_axisOwner.m_viewXY;
			IList<SeriesBaseXY> series = view.GetSeriesOfAxisX(this);

			//Find out min and max
			double min = double.MaxValue;
			// Each series family gets its own min and max pair, seeded with double.MaxValue and
			// double.MinValue. A family without data keeps its seeds and so has no effect on the
			// Math.Min and Math.Max merge below.
			double max = double.MinValue;
			bool found = false;

			double minBar = double.MaxValue;
			double maxBar = double.MinValue;
			bool foundBar = false;

			double minStockDate = double.MaxValue;
			double maxStockDate = double.MinValue;
			bool foundStock = false;

			double minHighLowDate = double.MaxValue;
			double maxHighLowDate = double.MinValue;
			bool foundHighLow = false;

			bool foundIntensity = false;
			double minIntensityX = double.MaxValue;
			double maxIntensityX = double.MinValue;

			bool foundPolygon = false;
			double minPolygonX = double.MaxValue;
			double maxPolygonX = double.MinValue;

			bool foundLineCollection = false;
			double minLineCollectionX = double.MaxValue;
			double maxLineCollectionX = double.MinValue;

			var valueBarSeries = new List<BarSeries>(5);

			foreach (SeriesBaseXY currentSeries in series)
			{
				if (!(currentSeries.m_bVisible && currentSeries.m_bIncludeInAutoFit))
				{
					continue;
				}

				if (currentSeries is PointLineSeriesBase)
				{
					var lineSeries = (PointLineSeriesBase) currentSeries;

					// Cached statistics are used unless forceStatGen is set or they are not valid.
					// In that case GetXMinMax computes the limits, and a false result leaves the
					// series out.
					if (forceStatGen || !lineSeries.m_stat.StatDataValid)
					{
						double seriesMin;
						double seriesMax;
						if (lineSeries.GetXMinMax(out seriesMin, out seriesMax))
						{
							if (seriesMin < min)
							{
								min = seriesMin;
							}
							if (seriesMax > max)
							{
								max = seriesMax;
							}
							found = true;
						}
					}
					else
					{
						if (lineSeries.m_stat.XMin < min)
						{
							min = lineSeries.m_stat.XMin;
						}
						if (lineSeries.m_stat.XMax > max)
						{
							max = lineSeries.m_stat.XMax;
						}
						found = true;
					}
				}
				else if (currentSeries is BarSeries)
				{
					var barSeries = (BarSeries) currentSeries;
					int len = barSeries.m_aValues.Length;
					// With vertical bars the X axis carries bar locations. With horizontal bars it
					// carries bar values, so value ranges are collected and the series is kept in
					// valueBarSeries for the stacking pass below.
					if (view.m_barViewOptions.m_orientation == BarsOrientation.Vertical)
					{
						for (int i = 0; i < len; i++)
						{
							if (barSeries.m_aValues[i].Location < minBar)
							{
								minBar = barSeries.m_aValues[i].Location;
							}

							if (barSeries.m_aValues[i].Location > maxBar)
							{
								maxBar = barSeries.m_aValues[i].Location;
							}
							foundBar = true;
						}
					}
					else
					{
						// Horizontal bars reset minBar to 0 so the range always includes the zero
						// baseline.
						minBar = 0;
						for (int i = 0; i < len; i++)
						{
							if (barSeries.m_aValues[i].Value < minBar)
							{
								minBar = barSeries.m_aValues[i].Value;
							}

							if (barSeries.m_aValues[i].Value > maxBar)
							{
								maxBar = barSeries.m_aValues[i].Value;
							}
							foundBar = true;
						}
						valueBarSeries.Add(barSeries);
					}
				}
				else if (currentSeries is StockSeries)
				{
					var stockSeries = (StockSeries) currentSeries;

					if (forceStatGen || !stockSeries.m_stat.StatDataValid)
					{
						double seriesMin;
						double seriesMax;
						// When statistics are regenerated, the result is merged into the shared
						// min and max; cached statistics go to the stock pair instead. Both pairs
						// reach the final merge.
						if (stockSeries.GetXMinMax(out seriesMin, out seriesMax))
						{
							if (seriesMin < min)
							{
								min = seriesMin;
							}
							if (seriesMax > max)
							{
								max = seriesMax;
							}
							foundStock = true;
						}
					}
					else
					{
						if (stockSeries.m_stat.XMin < minStockDate)
						{
							minStockDate = stockSeries.m_stat.XMin;
						}
						if (maxStockDate < stockSeries.m_stat.XMax)
						{
							maxStockDate = stockSeries.m_stat.XMax;
						}
						foundStock = true;
					}
				}
				else if (currentSeries is HighLowSeriesBase)
				{
					var highLowSeries = (HighLowSeriesBase) currentSeries;

					if (forceStatGen || !highLowSeries.m_stat.StatDataValid)
					{
						double seriesMin;
						double seriesMax;
						if (highLowSeries.GetXMinMax(out seriesMin, out seriesMax))
						{
							if (seriesMin < min)
							{
								min = seriesMin;
							}
							if (seriesMax > max)
							{
								max = seriesMax;
							}
							foundHighLow = true;
						}
					}
					else
					{
						if (highLowSeries.m_stat.XMin < minHighLowDate)
						{
							minHighLowDate = highLowSeries.m_stat.XMin;
						}
						if (maxHighLowDate < highLowSeries.m_stat.XMax)
						{
							maxHighLowDate = highLowSeries.m_stat.XMax;
						}
						foundHighLow = true;
					}
				}
				else if (currentSeries is IntensityGridSeries)
				{
					// Intensity grids contribute their stored m_dXMin and m_dXMax directly,
					// without any statistics check.
					var igSeries = (IntensityGridSeries) currentSeries;

					if (igSeries.m_dXMax > maxIntensityX)
					{
						maxIntensityX = igSeries.m_dXMax;
					}
					if (igSeries.m_dXMin < minIntensityX)
					{
						minIntensityX = igSeries.m_dXMin;
					}
					foundIntensity = true;
				}
				else if (currentSeries is IntensityMeshSeries)
				{
					var imSeries = (IntensityMeshSeries) currentSeries;

					double xMin;
					double xMax;
					double yMin;
					double yMax;
					double valueMin;
					double valueMax;

					// Intensity meshes share the intensity pair with grids, and count only when
					// GetMinimumsAndMaximums succeeds.
					if (imSeries.GetMinimumsAndMaximums(out xMin, out xMax, out yMin, out yMax, out valueMin, out valueMax))
					{
						if (xMax > maxIntensityX)
						{
							maxIntensityX = xMax;
						}
						if (xMin < minIntensityX)
						{
							minIntensityX = xMin;
						}
						foundIntensity = true;
					}
				}
				else if (currentSeries is PolygonSeries)
				{
					var polygonSeries = (PolygonSeries) currentSeries;

					if (forceStatGen || !polygonSeries.m_statistics.StatDataValid)
					{
						double pXMin;
						double pXMax;
						double pYMin;
						double pYMax;

						if (polygonSeries.GetMinMaxValues(out pXMin, out pXMax, out pYMin, out pYMax))
						{
							if (pXMin < minPolygonX)
							{
								minPolygonX = pXMin;
							}
							if (pXMax > maxPolygonX)
							{
								maxPolygonX = pXMax;
							}
							foundPolygon = true;
						}
					}
					else
					{
						if (polygonSeries.m_statistics.XMax > maxPolygonX)
						{
							maxPolygonX = polygonSeries.m_statistics.XMax;
						}
						if (polygonSeries.m_statistics.XMin < minPolygonX)
						{
							minPolygonX = polygonSeries.m_statistics.XMin;
						}
						foundPolygon = true;
					}
				}
				else if (currentSeries is LineCollection)
				{
					var lineCollectionSeries = (LineCollection) currentSeries;

					// Line collections always use their statistics, regenerating them with
					// MakeXYCStatistics first when they are not valid; forceStatGen does not apply
					// here.
					if (!lineCollectionSeries.m_stat.StatDataValid)
					{
						lineCollectionSeries.MakeXYCStatistics();
					}

					if (lineCollectionSeries.m_stat.XMax > maxLineCollectionX)
					{
						maxLineCollectionX = lineCollectionSeries.m_stat.XMax;
					}
					if (lineCollectionSeries.m_stat.XMin < minLineCollectionX)
					{
						minLineCollectionX = lineCollectionSeries.m_stat.XMin;
					}
					foundLineCollection = true;
				}
			}

			if (foundBar)
			{
				BarViewOptions barOptions = view.m_barViewOptions;
				// For vertical bars grouped by location, the location range is widened by the
				// pixel width the bars take on each side of the outermost locations.
				if (barOptions.m_enumGrouping == BarsGrouping.ByLocation && barOptions.m_orientation == BarsOrientation.Vertical)
				{
					int lowSideWidth = 0;
					int highSideWidth = 0;
					// Only Y axes carrying at least one visible bar series contribute. Their low
					// and high side widths come from m_barsLayoutLow and m_barsLayoutHigh, and the
					// largest of each is kept.
					foreach (AxisY axisY in view.m_listYAxes)
					{
						bool hasBars = false;
						IList<SeriesBaseXY> seriesOfAxisY = view.GetSeriesOfAxisY(axisY);
						foreach (SeriesBaseXY seriesOfY in seriesOfAxisY)
						{
							if (seriesOfY is BarSeries && seriesOfY.m_bVisible)
							{
								hasBars = true;
								break;
							}
						}

						if (hasBars)
						{
							if (axisY.m_barsLayoutLow != null)
							{
								int width;
								// Without stacking, m_iBarSpacing is added C.Count - 1 times to J;
								// stacked layouts use J alone.
								if (barOptions.m_enumStacking == BarsStacking.None)
								{
									width = axisY.m_barsLayoutLow.J + (axisY.m_barsLayoutLow.C.Count - 1) * barOptions.m_iBarSpacing;
								}
								else
								{
									width = axisY.m_barsLayoutLow.J;
								}
								if (width > lowSideWidth)
								{
									lowSideWidth = width;
								}
							}
							if (axisY.m_barsLayoutHigh != null)
							{
								int width;
								if (barOptions.m_enumStacking == BarsStacking.None)
								{
									width = axisY.m_barsLayoutHigh.J + (axisY.m_barsLayoutHigh.C.Count - 1) * barOptions.m_iBarSpacing;
								}
								else
								{
									width = axisY.m_barsLayoutHigh.J;
								}
								if (width > highSideWidth)
								{
									highSideWidth = width;
								}
							}

							// A temporary AxisX with no owner, holding the current bar range, is
							// passed to PixelsToAxisRange to turn the pixel widths into axis units
							// for that range.
							var tempAxis = new AxisX(null);
							tempAxis.m_dMinimum = minBar;
							tempAxis.m_dMaximum = maxBar;
							minBar -= view.PixelsToAxisRange(tempAxis, lowSideWidth, 0);
							maxBar += view.PixelsToAxisRange(tempAxis, highSideWidth, 0);
						}
					}
				}
				else if (barOptions.m_orientation == BarsOrientation.Horizontal)
				{
					// For horizontal bars the value range starts at zero and its extent depends on
					// the stacking mode.
					minBar = 0;
					if (barOptions.m_enumStacking == BarsStacking.Stack)
					{
						int maxCount = 0;
						foreach (BarSeries barSeries in valueBarSeries)
						{
							int valueCount = barSeries.m_aValues.Length;
							if (valueCount > maxCount)
							{
								maxCount = valueCount;
							}
						}

						// Stacked bars sum positive and negative values separately at each index
						// across all series, so the range covers the tallest stack each way.
						// Series [3, -2] and [4, -1] give positive sums [7, 0] and negative sums
						// [0, -3], so the range is -3..7.
						var positiveSums = new double[maxCount];
						var negativeSums = new double[maxCount];
						foreach (BarSeries barSeries in valueBarSeries)
						{
							int valueCount = barSeries.m_aValues.Length;
							for (int i = 0; i < valueCount; i++)
							{
								double value = barSeries.m_aValues[i].Value;
								if (0 <= value)
								{
									positiveSums[i] += value;
								}
								else
								{
									negativeSums[i] += value;
								}
							}
						}

						maxBar = 0;
						for (int i = 0; i < maxCount; i++)
						{
							if (positiveSums[i] > maxBar)
							{
								maxBar = positiveSums[i];
							}
							if (negativeSums[i] < minBar)
							{
								minBar = negativeSums[i];
							}
						}
					}
					else if (barOptions.m_enumStacking == BarsStacking.StackStretchToSum)
					{
						// With stretch-to-sum stacking every stack reaches m_dStackSum, so the
						// range is 0..m_dStackSum.
						maxBar = barOptions.m_dStackSum;
					}
					else
					{
						// Unstacked bars span the smallest and largest single value, always
						// including zero.
						maxBar = 0;
						foreach (BarSeries barSeries in valueBarSeries)
						{
							int valueCount = barSeries.m_aValues.Length;
							for (int i = 0; i < valueCount; i++)
							{
								double value = barSeries.m_aValues[i].Value;
								if (value > maxBar)
								{
									maxBar = value;
								}
								if (value < minBar)
								{
									minBar = value;
								}
							}
						}
					}
				}
			}

			// The range is changed only when at least one series supplied data; otherwise the axis
			// keeps its current range.
			if (found || foundBar || foundStock || foundHighLow || foundIntensity || foundPolygon || foundLineCollection)
			{
				// Update min and max.
				double newMin = Math.Min(min, minBar);
				newMin = Math.Min(newMin, minStockDate);

				double newMax = Math.Max(max, maxBar);
				newMax = Math.Max(newMax, maxStockDate);

				newMin = Math.Min(newMin, minHighLowDate);
				newMax = Math.Max(newMax, maxHighLowDate);

				newMin = Math.Min(newMin, minIntensityX);
				newMax = Math.Max(newMax, maxIntensityX);
				
				newMin = Math.Min(newMin, minPolygonX);
				newMax = Math.Max(newMax, maxPolygonX);
				
				newMin = Math.Min(newMin, minLineCollectionX);
				newMax = Math.Max(newMax, maxLineCollectionX);
				
				// A single-value range is widened by half the previous span on each side. With all
				// data at 5 and an old range of 0..10, the new range is 0..10.
				if(newMin == newMax)
				{
					double diff = Math.Abs(oldMax - oldMin);

					newMin -= diff / 2;
					newMax += diff / 2;
				}

				// If a merged side is still at its seed value, the current axis limit is kept for
				// that side.
				if (double.MaxValue == newMin)
				{
					newMin = m_dMinimum;
				}
				if (double.MinValue == newMax)
				{
					newMax = m_dMaximum;
				}

				// The comparison below reads m_dMinimum and m_dMaximum after SetRange, so whatever
				// limits SetRange stores are what count.
				SetRange(newMin, newMax);
			}

			// rangeChanged becomes true when either limit moved by m_cdDIT or more. The negated
			// strict comparisons also treat a NaN limit as a change.
			if (!(oldMax - m_cdDIT < m_dMaximum) || !(m_dMaximum < oldMax + m_cdDIT) || !(oldMin - m_cdDIT < m_dMinimum) || !(m_dMinimum < oldMin + m_cdDIT))
			{
				rangeChanged = true;
			}
		}


		/// <summary>
		/// Processes series data and old markers after the axis range has moved.
		/// </summary>
		internal void ReCalcSeriesAndRanges()
		{
			// Callers such as ScrollPosition move the range first, so m_dMinimum here is already
			// the new minimum and everything before it counts as old.
			if(m_axisOwner == null)
			{
				return;
			}

			IList<SeriesBaseXY> series = m_axisOwner.m_viewXY.GetSeriesOfAxisX(this);

			double x0Min = this.m_dMinimum;

			// Series data is processed first, in parallel. DoStuff returns only after all workers
			// finish, so the marker and bar pruning below never overlaps it.
			DoStuff(series, x0Min);

			if(m_axisOwner.m_viewXY.m_bDropOldEventMarkers)
			{
				int markerCount = m_axisOwner.m_viewXY.m_listChartEventMarkers.Count;
				// Walking the list backwards keeps RemoveAt from shifting entries not yet visited.
				// Only markers assigned to this axis and lying left of the new minimum are
				// removed.
				for(int i = markerCount - 1; i >= 0; i--)
				{
					ChartEventMarker marker = m_axisOwner.m_viewXY.m_listChartEventMarkers[i];
					if(marker.AssignedXAxis == this && marker.m_dXValue < x0Min)
					{
						m_axisOwner.m_viewXY.m_listChartEventMarkers.RemoveAt(i);
					}
				}
			}

			// Every bar series of the view is checked, not only those on this axis, but only when
			// old data dropping is on and bars are grouped by location.
			foreach(BarSeries barSeries in m_axisOwner.m_viewXY.m_listBarSeries)
			{
				if(m_axisOwner.m_viewXY.m_bDropOldSeriesData && m_axisOwner.m_viewXY.m_barViewOptions.m_enumGrouping == BarsGrouping.ByLocation)
				{
					bool drop = true;
					// In Scrolling mode bars are kept until the first bar lies more than a third
					// of the visible range below the minimum; a range of 90..120 gives a threshold
					// of 80.
					if(m_enumScrollMode == XAxisScrollMode.Scrolling)
					{
						drop = false;

						if(barSeries.Values.Length > 0 && barSeries.Values[0].Location < (m_dMinimum - (m_dMaximum - m_dMinimum) / 3))
						{
							drop = true;
						}
					}

					if(drop)
					{
						// The first location before deletion is passed with x0Min to
						// ConnectWithLine. LXD is called only when values were actually deleted,
						// with the new first location, or x0Min when none remain.
						double prevPos = 0;
						if(barSeries.m_aValues.Length > 0)
						{
							prevPos = barSeries.m_aValues[0].Location;
						}

						int prevCount = barSeries.m_aValues.Length;
						barSeries.DeleteValuesBeforeX(x0Min);
						barSeries.ConnectWithLine(prevPos, x0Min);
						if(barSeries.m_aValues.Length < prevCount)
							barSeries.LXD(barSeries.m_aValues.Length > 0 ? barSeries.m_aValues[0].Location : x0Min, x0Min);
					}
				}
			}
		}//end ReCalcSeriesAndRanges().

		private void DataProcessThreadWork(object o)
		{
			// Runs on the dedicated MTA thread. WaitHandle.WaitAll with more than one handle is
			// not supported on an STA thread, so the waiting happens here and DoStuff joins this
			// thread instead.
			ManualResetEvent[] doneEvent = o as ManualResetEvent[];

			WaitHandle.WaitAll(doneEvent);
		}

		/// <summary>
		/// Splits the series list into slices with ChartTools.DivideArrayForThreads, one per
		/// processor the chart lets it use. It runs DataProcessThreadProc on each slice and blocks
		/// until every slice is done.
		/// </summary>
		private void DoStuff(IList<SeriesBaseXY> series, double oldX0Min)
		{
			// A null or empty list returns before any thread or event is created.
			if(series == null)
			{
				return;
			}

			int count = series.Count;
			if(count <= 0)
			{
				return;
			}

			// xBegin lies half a chart width left of the chart, or one and a half widths from its
			// left edge for reversed axes; Width 800 gives -400 or 1200. Workers compare each
			// series' first drawn point against it to decide on scrolling.
			float xBegin = -(float) m_axisOwner.Width / 2f;
			if(m_bReversed)
			{
				xBegin = 1.5f * m_axisOwner.Width;
			}

			var details = ChartTools.DivideArrayForThreads(count, m_axisOwner.GetProcessorCountToUse());
			int arraysCount = details.Length;

			var threadsDataProcess = new Thread[arraysCount];

			//check if thread pool can be used to save time
			bool useThreadPool = m_axisOwner.m_renderOptions.m_bUseThreadPool;

			ManualResetEvent[] doneEvents = null;
			Thread waitThread = null;
			
			// With the thread pool, each slice gets a ManualResetEvent that its worker sets when
			// done, and one waiter thread blocks on all of them.
			if (useThreadPool)
			{
				doneEvents = new ManualResetEvent[arraysCount];
				for (int i = 0; i < arraysCount; i++)
				{
					doneEvents[i] = new ManualResetEvent(false);
				}

				waitThread = new Thread(DataProcessThreadWork);
				waitThread.Name = "Tr: LCU AxisXYScrollModify";
				waitThread.SetApartmentState(ApartmentState.MTA);
				waitThread.Start(doneEvents);
			}
				

			// Each slice gets its own DataProcessThreadInfo value. All slices share the same
			// series list but work on disjoint index ranges.
			for (int i = 0; i < arraysCount; i++)
			{
				var info = new DataProcessThreadInfo();
				info.seriesArray = series;
				info.indBegin = details[i].StartIndex;
				info.length = details[i].Count;
				info.xBegin = xBegin;
				info.oldXMin = oldX0Min;

				if(useThreadPool)
				{
					info.doneEvent = doneEvents[i];
					ThreadPool.QueueUserWorkItem(DataProcessThreadProc, info);
				}
				else
				{
					// Without the pool, one dedicated thread per slice is started and joined
					// below, and doneEvent is null so the worker does not signal.
					info.doneEvent = null;
					var t = new Thread(DataProcessThreadProc);
					t.Name = "Tr: LCU AxisXYScrollModify";
					threadsDataProcess[i] = t;
					t.Start(info);
				}
			}

			//wait for threads to end
			if (useThreadPool)
			{
				// Joining the waiter returns only once all events are set, so both paths leave
				// DoStuff after every worker finishes.
				waitThread.Join();
			}
			else
			{
				for (int i = 0; i < arraysCount; i++)
				{
					threadsDataProcess[i].Join();
				}
			}
		}//end DoStuff.

		/// <summary>
		/// Handles series indBegin to indBegin + length - 1 of the shared list. For each one it
		/// decides, by scroll mode, whether to scroll and drop, then deletes points before oldXMin
		/// and removes stale series event markers.
		/// </summary>
		private void DataProcessThreadProc(object o)
		{			
			var info = (DataProcessThreadInfo) o;

			double oldXMin = info.oldXMin;
			
			for (int j = info.indBegin; j < info.indBegin + info.length; j++)
			{
				SeriesBaseXY series = info.seriesArray[j];

				bool drop = false;
				bool scroll = false;
				bool dropOldData = m_axisOwner.m_viewXY.m_bDropOldSeriesData;

				// In Scrolling mode a series is dropped and scrolled once its first point lies
				// further below the minimum than m_btScrollModePointsKeepLevel tenths of the
				// range. With range 100..200 and level 5 the limit is 50, so a first X of 40
				// triggers it.
				if(m_enumScrollMode == XAxisScrollMode.Scrolling)
				{
					drop = false;
					scroll = false;

					if(series is PointLineSeries)
					{
						var plSeries = (PointLineSeries) series;
						if(plSeries.PointCount > 0)
						{
							if(plSeries.m_pointsType == PointsType.XY)
							{
								// XY point series read the first X from m_aPoints; other point
								// types read it from m_aPointsWithErrors.
								if(dropOldData && plSeries.m_aPoints[0].X < m_dMinimum - (m_dMaximum - m_dMinimum) * (plSeries.m_btScrollModePointsKeepLevel / 10.0))
								{
									drop = true;
									scroll = true;
								}
							}
							else if(dropOldData && plSeries.m_aPointsWithErrors[0].X < m_dMinimum - (m_dMaximum - m_dMinimum) * (plSeries.m_btScrollModePointsKeepLevel / 10.0))
							{
								drop = true;
								scroll = true;
							}
						}
					}
					else if(series is SampleDataSeries)
					{
						var sampleDataSeries = (SampleDataSeries) series;
						if(dropOldData && sampleDataSeries.m_dFirstSampleTimeStamp < m_dMinimum - (m_dMaximum - m_dMinimum) * (sampleDataSeries.m_btScrollModePointsKeepLevel / 10.0))
						{
							drop = true;
							scroll = true;
						}
					}
					else if(series is HighLowSeriesBase)
					{
						var hlSeries = (HighLowSeriesBase) series;
						if(hlSeries.PointCount > 0 && dropOldData && hlSeries.m_aPoints[0].X < m_dMinimum - (m_dMaximum - m_dMinimum) * (hlSeries.m_btScrollModePointsKeepLevel / 10.0))
						{
							drop = true;
							scroll = true;
						}
					}

					// When old data is kept, scrolling depends instead on where the first point is
					// drawn: left of xBegin, or right of it on a reversed axis.
					if(!scroll && !dropOldData)
					{
						float pixelPos = 0;
						bool result = false;
						if(series is PointLineSeries)
						{
							result = ((PointLineSeries) series).FirstDataPointCoordX(this, out pixelPos);
						}
						else if(series is SampleDataSeries)
						{
							result = ((SampleDataSeries) series).FirstDataPointCoordX(this, out pixelPos);
						}
						else if(series is HighLowSeriesBase)
						{
							result = ((HighLowSeriesBase) series).FirstDataPointCoordX(this, out pixelPos);
						}

						if(result)
						{
							if(m_bReversed && pixelPos > info.xBegin)
							{
								scroll = true;
							}
							else if(!m_bReversed && pixelPos < info.xBegin)
							{
								scroll = true;
							}
						}
					}

					// PerformScrollModeOperations receives the minimum from before the range
					// moved.
					if(scroll)
					{
						if(series is PointLineSeries)
						{
							((PointLineSeries) series).PerformScrollModeOperations(this, oldXMin);
						}
						else if(series is SampleDataSeries)
						{
							((SampleDataSeries) series).PerformScrollModeOperations(this, oldXMin);
						}
						else if(series is HighLowSeriesBase)
						{
							((HighLowSeriesBase) series).PerformScrollModeOperations(this, oldXMin);
						}
					}
				}
				else if(m_enumScrollMode == XAxisScrollMode.Triggering)
				{
					drop = false;
					// Triggering keeps three full ranges of history below the minimum; a range of
					// 100..200 gives a keepLimit of -200.
					double keepLimit = m_dMinimum - (m_dMaximum - m_dMinimum) * 3.0;

					if(series is PointLineSeries)
					{
						var plSeries = (PointLineSeries) series;
						if(plSeries.PointCount > 0)
						{
							if(plSeries.m_pointsType == PointsType.XY)
							{
								if(plSeries.m_aPoints[0].X < keepLimit)
								{
									drop = true;
								}
							}
							else if(plSeries.m_aPointsWithErrors[0].X < keepLimit)
							{
								drop = true;
							}
						}
					}
					else if(series is SampleDataSeries)
					{
						var sampleDataSeries = (SampleDataSeries) series;
						if(sampleDataSeries.m_dFirstSampleTimeStamp < keepLimit)
						{
							drop = true;
						}
					}
					else if(series is HighLowSeriesBase)
					{
						var hlSeries = (HighLowSeriesBase) series;
						if(hlSeries.PointCount > 0 && hlSeries.m_aPoints[0].X < keepLimit)
						{
							drop = true;
						}
					}

					if(drop)
					{
						// Deletion then cuts at keepLimit rather than at the previous minimum.
						oldXMin = keepLimit;
					}
				}
				else
				{
					// Any other scroll mode drops data before oldXMin on every call.
					drop = true;
				}

				if(drop)
				{
					// Deletion requires m_bDropOldSeriesData. The first X before deletion and
					// oldXMin go to ConnectWithLine, and the dropped-data event fires only if the
					// point count fell.
					if(dropOldData)
					{
						if(series is PointLineSeries)
						{
							var plSeries = (PointLineSeries) series;
							double prevPos = 0;
							if(plSeries.m_aPoints.Length > 0)
							{
								prevPos = plSeries.m_aPoints[0].X;
							}
							int prevCount = plSeries.PointCount;
							plSeries.DeletePointsBeforeX(oldXMin);
							plSeries.ConnectWithLine(prevPos, oldXMin);
							if(plSeries.PointCount < prevCount)
								plSeries.OnOldDataDroppedInvoke(plSeries.m_stat.XMin, oldXMin);
						}
						else if(series is SampleDataSeries)
						{
							var sampleDataSeries = (SampleDataSeries) series;
							// Sample series use the first sample time stamp as the previous
							// position and count samples through m_iPointsCount.
							double prevPos = sampleDataSeries.m_dFirstSampleTimeStamp;
							int prevCount = sampleDataSeries.m_iPointsCount;
							sampleDataSeries.DeleteSamplesBeforeX(oldXMin);
							sampleDataSeries.ConnectWithLine(prevPos, oldXMin);
							if(sampleDataSeries.m_iPointsCount < prevCount)
								sampleDataSeries.RaiseOldDataDroppedEvent(sampleDataSeries.m_dFirstSampleTimeStamp, oldXMin);
						}
						else if(series is HighLowSeriesBase)
						{
							var hlSeries = (HighLowSeriesBase) series;
							double prevPos = 0;
							if(hlSeries.m_aPoints.Length > 0)
							{
								prevPos = hlSeries.m_aPoints[0].X;
							}
							int prevCount = hlSeries.PointCount;
							hlSeries.DeleteDataPointsBeforeX(oldXMin);
							hlSeries.ConnectWithLine(prevPos, oldXMin);
							if(hlSeries.PointCount < prevCount)
								hlSeries.RaiseOldDataDropped(hlSeries.m_stat.XMin, oldXMin);
						}
					}

					// Event markers of line series are pruned whenever drop is set and marker
					// dropping is on, even when series data is kept. Iterating backwards keeps
					// RemoveAt from skipping entries, and each removed marker is disposed.
					if(m_axisOwner.m_viewXY.m_bDropOldEventMarkers && series is PointLineSeriesBase)
					{
						var lineSeries = (PointLineSeriesBase) series;
						int markerCount = lineSeries.m_listSeriesEventMarkers.Count;
						for(int i = markerCount - 1; i >= 0; i--)
						{
							if(lineSeries.m_listSeriesEventMarkers[i].m_dXValue < oldXMin)
							{
								lineSeries.m_listSeriesEventMarkers[i].Dispose();
								lineSeries.m_listSeriesEventMarkers.RemoveAt(i);
							}
						}
					}
				}
			}//end for j

			// Only thread-pool work items carry an event; setting it lets the waiter thread's
			// WaitAll complete.
			if(info.doneEvent != null)
			{
				info.doneEvent.Set();
			}
		}

		/// <summary>
		/// Returns the pixel thickness the axis needs across its length: tick length, label gap and
		/// label size, plus title and units. The result is at least the axis thickness, the minor
		/// tick length and the scale nib height.
		/// </summary>
		internal float GetLabelsHeight(AxisLayout axisLayout, int axisIndex, LightningChartUltimate.MeasureTextHandler measureText, int axisLength)
		{			
			Font labelsFont = m_labelsFont;
			var height = 0f;
			if(m_bLabelsVisible)
			{
				// Label measurements are cached and redone only when the cached maximum is not
				// positive or no lengths are stored, so anything that changes the labels must
				// reset one of those first.
				if(m_fMaxLabelLength <= 0 || m_listLabelLengths.Count < 1)
				{
					m_listLabelLengths.Clear();

					string numberFormat = m_strLabelsNumberFormat;
					string timeFormat = m_strLabelsTimeFormat;
					string timeUnitName = "";
					// Tick values come from CalculateLabelsStuff, which may replace numberFormat,
					// timeFormat and timeUnitName with automatic formats.
					double[] customLabelValues = CalculateLabelsStuff(m_dMinimum, m_dMaximum, 0, axisLength, ref numberFormat, ref timeFormat, ref timeUnitName);

					if(customLabelValues != null)
					{
						int count = customLabelValues.Length;
						for(int i = 0; i < count; i++)
						{
							double xValue = customLabelValues[i];
							// Custom label text takes precedence; the value is formatted only when
							// that text is empty.
							string sVal = GetCustomLabelText(xValue);

							if(string.IsNullOrEmpty(sVal))
							{
								sVal = FormatAxisValue(xValue, timeFormat, numberFormat);
							}

							// m_fMaxLabelLength keeps the largest extent across the axis, while
							// m_listLabelLengths stores each label's extent along it.
							m_fMaxLabelLength = Math.Max(m_fMaxLabelLength, GetLabelLength(sVal, labelsFont, m_dLabelsAngle, measureText));
							m_listLabelLengths.Add(GetLabelThickness(sVal, labelsFont, m_dLabelsAngle, measureText));
						}
					}
					else
					{
						// Without tick values only the minimum and maximum labels are measured,
						// and one combined entry is stored.
						string sMax = GetCustomLabelText(m_dMaximum);

						if(string.IsNullOrEmpty(sMax))
						{
							if(m_bAutoFormatLabels)
							{
								sMax = FormatAxisValue(m_dMaximum, timeFormat, numberFormat);
							}
							else
							{
								sMax = FormatAxisValue(m_dMaximum, m_strLabelsTimeFormat, m_strLabelsNumberFormat);
							}
						}

						string sMin = GetCustomLabelText(m_dMinimum);

						if(string.IsNullOrEmpty(sMin))
						{
							if(m_bAutoFormatLabels)
							{
								sMin = FormatAxisValue(m_dMinimum, timeFormat, numberFormat);
							}
							else
							{
								sMin = FormatAxisValue(m_dMinimum, m_strLabelsTimeFormat, m_strLabelsNumberFormat);
							}
						}

						m_fMaxLabelLength = Math.Max(GetLabelLength(sMax, labelsFont, m_dLabelsAngle, measureText), GetLabelLength(sMin, labelsFont, m_dLabelsAngle, measureText));
						m_listLabelLengths.Add(Math.Max(GetLabelThickness(sMax, labelsFont, m_dLabelsAngle, measureText), GetLabelThickness(sMin, labelsFont, m_dLabelsAngle, measureText)));
					}
				}
				// height stays 0 when labels are hidden, so no label gap is reserved for them.
				height = m_fMaxLabelLength;
			}

			if(m_title != null && m_title.m_bVisible)
			{
				// A negative m_fTitleTextLength means the title has not been measured. The
				// measured length gets log10(font size) × 5 added, about 5.4 pixels for a 12 point
				// font, and the sum is cached.
				if(m_title.m_fTitleTextLength < 0)
				{
					m_title.m_fTitleTextLength = GetLabelLength(m_title.m_strTitleText, m_title.m_font, m_title.m_dAngle, measureText);
					m_title.m_fTitleSpaceMagicConstantForAxisPlacement = (float) Math.Log((double) m_title.m_font.Size, 10) * 5.0f;
					m_title.m_fTitleTextLength += m_title.m_fTitleSpaceMagicConstantForAxisPlacement;
				}

				m_fTitleWidth = m_title.m_fTitleTextLength;
			}
			else
			{
				m_fTitleWidth = 0;
			}

			if(m_units != null && m_units.m_bVisible)
			{
				// Units are measured the same way but cached without the extra title spacing.
				if(m_units.m_fTitleTextLength < 0)
				{
					m_units.m_fTitleTextLength = GetLabelLength(m_units.m_strTitleText, m_units.m_font, m_units.m_dAngle, measureText);
				}

				m_fUnitsWidth = m_units.m_fTitleTextLength;
			}
			else
			{
				m_fUnitsWidth = 0;
			}


			// spaceUsed starts at the major tick length; the gap and label height are added only
			// when labels take space.
			int tickLength = 0;
			if(m_majorTickStyle != null)
			{
				tickLength = m_majorTickStyle.m_iLineLength;
			}

			var spaceUsed = (float)tickLength;

			if(0 < height)
			{
				spaceUsed += m_iLabelTickGap + height;
			}

			// With a layout whose title autoplacement is off, the title is fitted by its vertical
			// alignment instead of being added below the labels.
			if(axisLayout != null && !axisLayout.m_bXAxisTitleAutoplacement)
			{
				var max = Math.Max(m_fTitleWidth, m_fUnitsWidth);

				// AllBottom simply adds the larger of the title and units widths.
				if(axisLayout.m_XAxisAutoPlacement == XAxisAutoPlacement.AllBottom)
				{
					spaceUsed += max;
				}
				else
				{
					// The axis counts as top when all axes are on top, or at even indexes for
					// TopThenBottom, or at odd indexes for BottomThenTop.
					var top = axisLayout.m_XAxisAutoPlacement == XAxisAutoPlacement.AllTop || axisLayout.m_XAxisAutoPlacement == XAxisAutoPlacement.TopThenBottom && axisIndex % 2 == 0 || axisLayout.m_XAxisAutoPlacement == XAxisAutoPlacement.BottomThenTop && axisIndex % 2 == 1;

					if(top)
					{
						// isFirst marks the first axis on its side: index 0 for AllTop, AllBottom
						// and the mode that starts on this side, and index 1 for the mode that
						// starts on the other side.
						bool isFirst = (axisLayout.m_XAxisAutoPlacement == XAxisAutoPlacement.AllTop || axisLayout.m_XAxisAutoPlacement == XAxisAutoPlacement.AllBottom) && axisIndex == 0
							|| axisLayout.m_XAxisAutoPlacement == XAxisAutoPlacement.TopThenBottom && axisIndex == 0
							|| axisLayout.m_XAxisAutoPlacement == XAxisAutoPlacement.BottomThenTop && axisIndex == 1;

						if(m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Top)
						{
							spaceUsed = Math.Max(spaceUsed, m_title.m_iDistanceFromAxis + m_title.m_fTitleTextLength);
						}
						else if(m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Center)
						{
							if(isFirst)
							{
								// A centered title on the first axis needs only half its length
								// beyond tick and gap; other axes need the full length.
								spaceUsed = Math.Max(spaceUsed, tickLength + m_iLabelTickGap + m_title.m_fTitleTextLength / 2f);
							}
							else
							{
								spaceUsed = Math.Max(spaceUsed, tickLength + m_iLabelTickGap + m_title.m_fTitleTextLength);
							}
						}
						else if(m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom && !isFirst)
						{
							spaceUsed = Math.Max(spaceUsed, m_title.m_iDistanceFromAxis + m_title.m_fTitleTextLength);
						}
					}
					else
					{
						bool isFirst = (axisLayout.m_XAxisAutoPlacement == XAxisAutoPlacement.AllTop || axisLayout.m_XAxisAutoPlacement == XAxisAutoPlacement.AllBottom) && axisIndex == 0
							|| axisLayout.m_XAxisAutoPlacement == XAxisAutoPlacement.BottomThenTop && axisIndex == 0
							|| axisLayout.m_XAxisAutoPlacement == XAxisAutoPlacement.TopThenBottom && axisIndex == 1;

						if(m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Top)
						{
							if(!isFirst)
							{
								spaceUsed = Math.Max(spaceUsed, m_title.m_iDistanceFromAxis + m_title.m_fTitleTextLength);
							}
						}
						else if(m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Center)
						{
							if(isFirst)
							{
								spaceUsed = Math.Max(spaceUsed, tickLength + m_iLabelTickGap + m_title.m_fTitleTextLength / 2f);
							}
							else
							{
								spaceUsed = Math.Max(spaceUsed, tickLength + m_iLabelTickGap + m_title.m_fTitleTextLength);
							}
						}
						else if(m_title.m_enumVertAlign == XAxisTitleAlignmentVertical.Bottom)
						{
							spaceUsed = Math.Max(spaceUsed, m_title.m_iDistanceFromAxis + m_title.m_fTitleTextLength);
						}
					}
				}
			}
			else
			{
				// Without such a layout, the larger of the title and units widths is added below
				// the labels.
				spaceUsed += Math.Max(m_fTitleWidth, m_fUnitsWidth);
			}

			// The result is never less than the axis line thickness, the minor tick length or the
			// scale nib height.
			float thickness = (float) m_dAxisThickness;
			if(m_minorTickStyle != null)
			{
				thickness = Math.Max(thickness, m_minorTickStyle.m_iLineLength);
			}
			thickness = Math.Max(thickness, m_scaleNib.m_size.m_fHeight);
			thickness = Math.Max(thickness, spaceUsed);
			
			return thickness;
		}

		/// <summary>
		/// Measures a label with measureText and returns its extent across a horizontal axis at the
		/// given angle: width × sine plus height × cosine, rounded up. Without measureText the size
		/// is empty and the result is 0.
		/// </summary>
		internal static float GetLabelLength(string sLabelText, Font drawingFont, double tickAngle, LightningChartUltimate.MeasureTextHandler measureText)
		{
			Rectangle labelSize = Rectangle.Empty;
			if(measureText != null)
			{
				labelSize = measureText(sLabelText, drawingFont);
			}

			float labelHeight = labelSize.Height;
			float labelWidth = labelSize.Width;

			// The angle is folded into 0..360 and then into 0..90, with width and height swapped
			// for 90..180 and 270..360. For example, -30 becomes 330 and then 60 with the sides
			// swapped.
			double tempAngle = tickAngle % 360;
			if(tempAngle < 0)
			{
				tempAngle += 360;
			}

			if(tempAngle > 90)
			{
				if(tempAngle <= 180)
				{
					float fTemp = labelHeight;
					labelHeight = labelWidth;
					labelWidth = fTemp;
					tempAngle -= 90;
				}
				else if(tempAngle <= 270)
				{
					tempAngle -= 180;
				}
				else
				{
					float fTemp = labelHeight;
					labelHeight = labelWidth;
					labelWidth = fTemp;
					tempAngle -= 270;
				}
			}
			tempAngle = MathRoutines.DegreesAsRadians(tempAngle);

			double dSine = Math.Sin(tempAngle);
			double dCosine = Math.Cos(tempAngle);

			// At 0 degrees this is the label height, and at 90 degrees the width.
			float tickTextLength = (float) Math.Ceiling((labelWidth) * dSine + (labelHeight) * dCosine);
			return tickTextLength;
		}

		/// <summary>
		/// Uses the same angle folding as GetLabelLength but returns the extent along the axis,
		/// width × cosine plus height × sine, so 0 degrees gives the label width.
		/// </summary>
		internal static float GetLabelThickness(string sLabelText, Font drawingFont, double tickAngle, LightningChartUltimate.MeasureTextHandler measureText)
		{
			Rectangle labelSize = Rectangle.Empty;
			if(measureText != null)
			{
				labelSize = measureText(sLabelText, drawingFont);
			}

			float labelHeight = labelSize.Height;
			float labelWidth = labelSize.Width;

			double tempAngle = tickAngle % 360;
			if(tempAngle < 0)
			{
				tempAngle += 360;
			}

			if(tempAngle > 90)
			{
				if(tempAngle <= 180)
				{
					float fTemp = labelHeight;
					labelHeight = labelWidth;
					labelWidth = fTemp;
					tempAngle -= 90;
				}
				else if(tempAngle <= 270)
				{
					tempAngle -= 180;
				}
				//270 - 360
				else
				{
					float fTemp = labelHeight;
					labelHeight = labelWidth;
					labelWidth = fTemp;
					tempAngle -= 270;
				}
			}
			tempAngle = MathRoutines.DegreesAsRadians(tempAngle);

			double dSine = Math.Sin(tempAngle);
			double dCosine = Math.Cos(tempAngle);

			float tickTextLength = (float) Math.Ceiling((labelWidth) * dCosine + (labelHeight) * dSine);
			return tickTextLength;
		}

		/// <summary>
		/// Calculates automatic axis divisions.
		/// </summary>
		internal double[] CalcAxisDiv(int axisLength, out string format, double min, double max)
		{
			// divCount from CalcDivInterval is not used here; only the interval feeds
			// CalcTickValues, which also returns the label format.
			int divCount;
			double interval = CalcDivInterval(axisLength, out divCount, min, max);
			return CalcTickValues(interval, min, max, out format);
		}

		/// <summary>
		/// Calculates division interval for the axis length.
		/// </summary>
		internal double CalcDivInterval(int axisLength, out int divCount, double min, double max)
		{
			// count is how many labels fit: axis length divided by the estimated label size
			// enlarged by m_dAutoDivSpacePercent. 400 pixels, label size 50 and 100 percent give
			// 4, so the interval is a quarter of the range.
			int count = (int) (axisLength / (m_fEstimatedLabelSize * (100.0 + m_dAutoDivSpacePercent) / 100.0));
			double interval;
			// When one label or fewer fits, the interval is the whole range.
			if(count <= 1)
			{
				interval = max - min;
			}
			else
			{
				interval = (max - min) / count;
			}

			// The interval is made positive and at least m_cdDIT, so reversed limits or a zero
			// range never produce a zero or negative step.
			interval = Math.Max(Math.Abs(interval), m_cdDIT);
			divCount = count;
			// When max falls on a multiple of the interval within m_cdDIT, one more division is
			// counted.
			if(max % interval < m_cdDIT)
			{
				divCount = divCount + 1;
			}
			return interval;
		}

		internal double[] CalculateLabelsStuff(double displayMin, double displayMax, int rangeMode, int axisLength, ref string numberFormat, ref string timeFormat, ref string timeUnitName)
		{
			// Logarithmic scales never use automatic spacing; they use custom ticks when enabled
			// and CalcLog otherwise.
			bool enforcedLogScale = m_scaleType == Arction.WinForms.Charting.ScaleType.Logarithmic;
			double[] aCustomLabelTextPerAxis = null;

			// Automatic spacing applies to linear axes without custom ticks. When auto formatting
			// is on, the format from CalcAxisDiv replaces the time or number format.
			if(m_bAutoDivSpacing && !enforcedLogScale && !m_bCustomTicksEnabled)
			{
				aCustomLabelTextPerAxis = CalcAxisDiv(axisLength, out timeUnitName, displayMin, displayMax);

				if(m_bAutoFormatLabels)
				{
					if(m_valueType == AxisValueType.Time || m_valueType == AxisValueType.DateTime)
					{
						timeFormat = timeUnitName;
					}
					else
					{
						numberFormat = timeUnitName;
					}
				}
			}
			else if(m_bCustomTicksEnabled)
			{
				// Custom ticks outside displayMin..displayMax (bounds included) are skipped, and
				// the array is shrunk to the ticks kept.
				int tempCount = m_customticks.Count;
				var points = new double[tempCount];

				double xValue;
				int actual = 0;
				for(int i = 0; i < tempCount; i++)
				{
					xValue = m_customticks[i].m_dValue;

					if(displayMin <= xValue && xValue <= displayMax)
					{
						points[actual++] = xValue;
					}
				}//end for i

				if(actual != tempCount)
				{
					Array.Resize(ref points, actual);
				}

				aCustomLabelTextPerAxis = points;
			}
			else if(enforcedLogScale)
			{
				aCustomLabelTextPerAxis = CalcLog();
			}
			else
			{
				var rangeOverride = 0.0;
				// rangeMode 1 passes the current range span to CalcStraight; any other value
				// passes 0.
				if(rangeMode == 1)
				{
					rangeOverride = m_dMaximum - m_dMinimum;
				}
				aCustomLabelTextPerAxis = CalcStraight(axisLength, rangeOverride);

				if(m_bAutoFormatLabels)
				{
					// The format follows the tick spacing (max - min) / (ticks - 1), assuming at
					// least 2 ticks; range 10 with 6 ticks gives a spacing of 2. The second
					// FormatTimeUnit output is discarded.
					int howManyTicks = 2;
					if(aCustomLabelTextPerAxis != null)
					{
						howManyTicks = aCustomLabelTextPerAxis.Length;
					}

					if(howManyTicks < 2)
					{
						howManyTicks = 2;
					}

					double dummy = 0;
					FormatTimeUnit((m_dMaximum - m_dMinimum) / (howManyTicks - 1), ref timeUnitName, ref dummy);

					if(m_valueType == AxisValueType.Time || m_valueType == AxisValueType.DateTime)
					{
						timeFormat = timeUnitName;
					}
					else
					{
						numberFormat = timeUnitName;
					}
				}
			}
			return aCustomLabelTextPerAxis;
		}

		internal override bool PointFitsInside(int xDisplay, int yDisplay)
		{
			// Points on the scale nib or the scroll nib do not count as inside, even when they lie
			// within the main region.
			if(m_rectScaleNib.Contains(xDisplay, yDisplay))
			{
				return false;
			}

			if(m_rectScrollNib.Contains(xDisplay, yDisplay))
			{
				return false;
			}
			
			// Otherwise a point is inside when it lies within m_rectMainInclZoomingNibRegion0,
			// edges included.
			if(yDisplay < m_rectMainInclZoomingNibRegion0.Y)
			{
				return false;
			}

			if(m_rectMainInclZoomingNibRegion0.Bottom < yDisplay)
			{
				return false;
			}

			return m_rectMainInclZoomingNibRegion0.Left <= xDisplay && xDisplay <= m_rectMainInclZoomingNibRegion0.Right;
		}

		internal void AdjustZoomingBeforeMouseUp(PointFloat mdPos, PointFloat mpPos)
		{
			if(m_bZoomingEnabled)
			{
				// SetZoomingTemps is called before m_dZoomingStartMin is read.
				SetZoomingTemps();

				float pixel1 = ValueToCoord(m_dZoomingStartMin);

				// Records whether the current mouse position is nearer than the press position to
				// the pixel of m_dZoomingStartMin; the after-mouse-up step picks its anchor from
				// this.
				m_zoomingUpperBoundUpperSide = Math.Abs(pixel1 - mpPos.X) < Math.Abs(pixel1 - mdPos.X);
				// Both positions become axis values without range validation, so points beyond the
				// plot are extrapolated rather than clamped.
				CoordToValue((int) mdPos.X, out m_zoomingStartMin, false);
				CoordToValue((int) mpPos.X, out m_zoomingStartMax, false);
			}
		}

		internal void AdjustZoomingAfterMouseUp(PointFloat mdPos, PointFloat yMax, PointFloat mpPos, PointFloat yMaxP)
		{
			if(m_bZoomingEnabled)
			{
				var temp = m_owner as Arction.WinForms.Charting.Views.ViewXY.ViewXY;

				// range is the starting span, measured in log units for logarithmic scales.
				double range;
				if(m_scaleType == Arction.WinForms.Charting.ScaleType.Linear)
				{
					range = m_dZoomingStartMax - m_dZoomingStartMin;
				}
				else
				{
					range = Math.Log(m_dZoomingStartMax, m_dLogBase) - Math.Log(m_dZoomingStartMin, m_dLogBase);
				}

				double temp1 = Math.Abs(mdPos.X - yMax.X);
				double temp2 = Math.Abs(mpPos.X - yMaxP.X);

				// Both pixel distances are raised to at least 1, so the ratio below stays finite.
				if(temp1 < 1)
				{
					temp1 = 1;
				}

				if(temp2 < 1)
				{
					temp2 = 1;
				}

				// The span scales by the ratio of the two distances; a span of 10 with distances
				// 100 and 50 becomes 20.
				double newRange = range * (temp1 / temp2);

				// The pixel width used here is Width minus both margins minus 2.
				double newPixelWidth = this.m_axisOwner.Width - temp.m_iMarginRight - temp.m_iMarginLeft - 2.0;

				if(m_scaleType == Arction.WinForms.Charting.ScaleType.Linear)
				{
					double step = newPixelWidth / newRange;

					if(m_bReversed)
					{
						double tempOne = this.m_axisOwner.Width - temp.m_iMarginRight - 1.0;

						// The new minimum is chosen so that m_zoomingStartMax lands on yMaxP.X, or
						// m_zoomingStartMin on mpPos.X, under the new step. Unreversed, this is
						// the start value minus (pixel - left margin - 1) / step.
						if(m_zoomingUpperBoundUpperSide)
						{
							m_dZoomingNewMin = (yMaxP.X - tempOne + step * m_zoomingStartMax) / step;
						}
						else
						{
							m_dZoomingNewMin = (mpPos.X - tempOne + step * m_zoomingStartMin) / step;
						}
					}
					else
					{
						double tempOne = temp.m_iMarginLeft + 1.0;

						if(m_zoomingUpperBoundUpperSide)
						{
							m_dZoomingNewMin = (tempOne + step * m_zoomingStartMax - yMaxP.X) / step;
						}
						else
						{
							m_dZoomingNewMin = (tempOne + step * m_zoomingStartMin - mpPos.X) / step;
						}
					}
					
					m_dZoomingNewMax = m_dZoomingNewMin + newRange;
				}
				else
				{
					double logMin;
					if(m_bReversed)
					{
						double tempOne = this.m_axisOwner.Width - temp.m_iMarginRight - 1.0;

						if(m_zoomingUpperBoundUpperSide)
						{
							// The log branch solves the same anchor in log units, and both new
							// limits are then m_dLogBase raised to the result.
							logMin = newRange * (yMaxP.X - tempOne + newPixelWidth * Math.Log(m_zoomingStartMax, m_dLogBase) / newRange) / newPixelWidth;
						}
						else
						{
							logMin = newRange * (mpPos.X - tempOne + newPixelWidth * Math.Log(m_zoomingStartMin, m_dLogBase) / newRange) / newPixelWidth;
						}
					}
					else
					{
						double tempOne = temp.m_iMarginLeft + 1.0;

						if(m_zoomingUpperBoundUpperSide)
						{
							logMin = newRange * (yMaxP.X - tempOne - newPixelWidth * Math.Log(m_zoomingStartMax, m_dLogBase) / newRange) / -newPixelWidth;
						}
						else
						{
							logMin = newRange * (mpPos.X - tempOne - newPixelWidth * Math.Log(m_zoomingStartMin, m_dLogBase) / newRange) / -newPixelWidth;
						}
					}
					m_dZoomingNewMin = Math.Pow(m_dLogBase, logMin);
					m_dZoomingNewMax = Math.Pow(m_dLogBase, logMin + newRange);
				}

				// A non-positive span falls back to cdMinRange above the new minimum. If that
				// addition is lost to rounding, EnforceMinMax separates the limits.
				if(m_dZoomingNewMax <= m_dZoomingNewMin)
				{
					m_dZoomingNewMax = m_dZoomingNewMin + cdMinRange;
				}

				if(m_dZoomingNewMax == m_dZoomingNewMin)
				{
					AxisBase.EnforceMinMax(ref m_dZoomingNewMin, ref m_dZoomingNewMax, true);
				}
			}
		}

		#endregion //methods
	}
}
