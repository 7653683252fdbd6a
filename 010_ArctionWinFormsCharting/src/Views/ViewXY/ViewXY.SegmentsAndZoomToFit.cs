/*
 * Maps series values to pixel coordinates, turns pixel offsets back into axis value offsets,
 * reports the vertical Y-axis segment layout, fits axes to their data, and frees cached draw data
 * for the view and its parts. Every value-to-pixel conversion multiplies by a scale equal to a
 * pixel span divided by a value range; a zero range leaves the scale at 0 rather than dividing.
 * Reversed axes measure from the right edge or flip the sign. ZoomToFit wraps its work in O.MLC()
 * and O.NLC() on every path after its null check. QEC(reason) stores the reason in
 * m_freeDrawDataReason before calling QEC(), which reads that field when it calls SFC and GND.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Arction.WinForms.Charting.Maps;
using MapType = Arction.WinForms.Charting.Maps.Map.MapType;

namespace Arction.WinForms.Charting.Views.ViewXY
{
	/// <summary>
	/// XY graph view.
	/// Allows super-fast data visualization in XY graph.
	/// </summary>
	public partial class ViewXY : View2D
	{
		#region Methods
		/// <summary>
		/// Builds a columnCount-by-rowCount grid of rendering points from intensity data and fills
		/// it column by column using Parallel.For, with the worker delegate picked by the X and Y
		/// scale types and reversal flags. When both axes are linear, one worker pass sets the
		/// points and the method returns there. For a logarithmic X axis or any other combination,
		/// an X pass runs first and a separate Y pass follows. Returns null when data or O is null.
		/// </summary>
		internal Arction.RenderingDefinitions.IntensityRenderingPoint[][] ZMD(Arction.WinForms.Charting.SeriesXY.IntensitySeriesBase series, int mode, IntensityPoint[,] data, float top, float height,
			Double xMin, Double xMax, Arction.WinForms.Charting.Axes.AxisX axisX, Arction.WinForms.Charting.Axes.AxisY axisY, int columnCount, int rowCount)
		{
			// Shared state handed to every parallel worker: input grid, X start value, top, pixel
			// height, axes, grid size, output array and the view itself.
			BF state = new BF();

			state.A = data;
			state.F = xMin;
			state.I = top;
			state.J = axisY;
			state.L = columnCount;
			state.M = rowCount;
			state.O = height;
			state.P = axisX;
			state.Q = this;
			state.C = new Arction.RenderingDefinitions.IntensityRenderingPoint[state.L][];
			for (int i = 0; i < state.L; i++)
				state.C[i] = new Arction.RenderingDefinitions.IntensityRenderingPoint[state.M];

			if ((state.A == null) || (O == null))
				return null;
			
			// X and Y scales start at 0, so a zero value range below leaves the scale at 0 instead
			// of producing infinity.
			state.H = 0;
			state.K = 0;

			if ((state.P.m_scaleType == ScaleType.Linear)
			    && (state.J.m_scaleType == ScaleType.Linear))
			{
				CF linearState = new CF();
				linearState.F = state;
				// Pixels per X unit; for example O.au 500, margins 40 and 20, range 0 to 100 gives
				// (500 - 1 - 40 - 20) / 100 = 4.39.
				if ((xMax - linearState.F.F) != 0)
					linearState.F.H = (O.au - 1 - m_iMarginLeft - m_iMarginRight) / (xMax - linearState.F.F);
				// Pixels per Y unit; for example height 201 and range 0 to 50 gives 200 / 50 = 4.
				if ((linearState.F.J.m_dMaximum - linearState.F.J.m_dMinimum) != 0)
					linearState.F.K = (linearState.F.O - 1f) / (linearState.F.J.m_dMaximum - linearState.F.J.m_dMinimum);
				linearState.C = m_iMarginLeft;
				linearState.A = O.au - m_iMarginRight;

				// In mode 0, when the X axis has VYB and RYB set, the pixel bounds, X scale and X
				// start value come from those objects instead of from the margins.
				if ((mode == 0) && (A.FE.O(linearState.F.P.VYB, null)) && (linearState.F.P.RYB != null))
				{
					linearState.C = (int)linearState.F.P.VYB.J.Left;
					linearState.A = (int)linearState.F.P.VYB.J.Right;
					linearState.F.H = linearState.F.P.RYB.F.I;
					linearState.F.F = linearState.F.P.VYB.A;
					xMax = linearState.F.P.VYB.C;
				}

				// Four workers cover the combinations of X and Y reversal, so each worker can use
				// fixed arithmetic without testing the flags per point.
				if (linearState.F.P.m_bReversed)
				{
					if (linearState.F.J.m_bReversed)
					{
						System.Threading.Tasks.Parallel.For(0, linearState.F.L, A.NE.I, new Action<int>(linearState.H));
					}
					else
					{
						System.Threading.Tasks.Parallel.For(0, linearState.F.L, A.NE.I, new Action<int>(linearState.I));
					}
				}
				else
				{
					if (linearState.F.J.m_bReversed)
					{
						System.Threading.Tasks.Parallel.For(0, linearState.F.L, A.NE.I, new Action<int>(linearState.J));
					}
					else
					{
						System.Threading.Tasks.Parallel.For(0, linearState.F.L, A.NE.I, new Action<int>(linearState.K));
					}
				}
				return linearState.F.C;
			}
			else if (state.P.m_scaleType == ScaleType.Logarithmic)
			{
				// For a logarithmic X axis, both ends are passed through the axis's SIE and the
				// difference is the value range, while C holds the pixel span that range maps
				// onto.
				DF logState = new DF();
				logState.H = state;
				logState.A = logState.H.P.SIE(logState.H.F);
				Double logMax = logState.H.P.SIE(xMax);
				logState.F = logMax - logState.A;
				logState.C = (O.au - 1) - m_iMarginLeft - m_iMarginRight;
				if (logState.H.P.m_bReversed)
				{
					// A reversed logarithmic axis measures from the right edge, O.au minus the
					// right margin, which is stored here for the worker.
					EF reversedState = new EF();
					reversedState.C = logState;
					reversedState.A = O.au - m_iMarginRight;
					System.Threading.Tasks.Parallel.For(0, reversedState.C.H.L, A.NE.I, new Action<int>(reversedState.F));
				}
				else
				{
					System.Threading.Tasks.Parallel.For(0, logState.H.L, A.NE.I, new Action<int>(logState.I));
				}
			}
			else
			{
				// This branch handles the remaining cases: a linear X axis paired with a
				// non-linear Y axis, or an X scale type that is neither linear nor logarithmic.
				FF otherState = new FF();
				otherState.C = state;
				if ((xMax - otherState.C.F) != 0)
					otherState.C.H = (O.au - 1 - m_iMarginLeft - m_iMarginRight) / (xMax - otherState.C.F);
				if ((otherState.C.J.m_dMaximum - otherState.C.J.m_dMinimum) != 0)
					otherState.C.K = (otherState.C.O - 1f) / (otherState.C.J.m_dMaximum - otherState.C.J.m_dMinimum);
				// The reversed worker measures from the right edge, the other one from the left edge.
				otherState.A = O.au - m_iMarginRight;
				otherState.B = m_iMarginLeft;

				// The same mode 0 override as the all-linear path, so both paths honour VYB and
				// RYB in the same way.
				if ((mode == 0) && (A.FE.O(otherState.C.P.VYB, null)) && (otherState.C.P.RYB != null))
				{
					otherState.A = otherState.C.P.VYB.J.Right;
					otherState.B = otherState.C.P.VYB.J.Left;
					otherState.C.H = otherState.C.P.RYB.F.I;
					otherState.C.F = otherState.C.P.VYB.A;
					xMax = otherState.C.P.VYB.C;
				}

				if (otherState.C.P.m_bReversed)
				{
					System.Threading.Tasks.Parallel.For(0, otherState.C.L, A.NE.I, new Action<int>(otherState.F));
				}
				else
				{
					System.Threading.Tasks.Parallel.For(0, otherState.C.L, A.NE.I, new Action<int>(otherState.G));
				}
			}

			// Second pass that sets the Y coordinates for the logarithmic and mixed X paths. The
			// all-linear path has already returned by this point, so it never reaches this pass.
			if (state.J.m_scaleType == ScaleType.Linear)
			{
				if ((state.J.m_dMaximum - state.J.m_dMinimum) != 0)
					state.K = (state.O - 1f) / (state.J.m_dMaximum - state.J.m_dMinimum);
				if (state.J.m_bReversed)
				{
					System.Threading.Tasks.Parallel.For(0, state.L, A.NE.I, new Action<int>(state.U));
				}
				else
				{
					System.Threading.Tasks.Parallel.For(0, state.L, A.NE.I, new Action<int>(state.V));
				}
			}
			else
			{
				if (state.J.m_bReversed)
				{
					System.Threading.Tasks.Parallel.For(0, state.L, A.NE.I, new Action<int>(state.AB));
				}
				else
				{
					System.Threading.Tasks.Parallel.For(0, state.L, A.NE.I, new Action<int>(state.BB));
				}
			}
			return state.C;
		}
		
		/// <summary>
		/// Approximate conversion: value to unit pixels.
		/// </summary>
		/// <param name="dimension"> Dimension of the value to be converted. 0 == X, 1 == Y. </param>
		/// <param name="points"> Values to convert. </param>
		/// <param name="top"> Top of the view. </param>
		/// <param name="height"> Height of the view. </param>
		/// <param name="min"> Min value of the dimension. </param>
		/// <param name="max"> Max value of the dimension. </param>
		/// <param name="axisX"> X-axis object. </param>
		/// <param name="axisY"> Y-axis object. </param>
		/// <param name="result"> Converted values. Also contains calculated array size. </param>
		internal void AND(int dimension, PointDouble2D[] points, float top, float height, Double min, Double max, Arction.WinForms.Charting.Axes.AxisX axisX,
		                  Arction.WinForms.Charting.Axes.AxisY axisY, ref Arction.RenderingDefinitions.PointFloat[] result)
		{
			// When there are no points or O is null, the caller's buffer is set to null rather
			// than left holding stale coordinates.
			if ((points == null) || (O == null))
			{
				result = null;
				return;
			}
			
			Int32 count = points.Length;
			// Reuses the caller's array when its length already matches, so repeated calls with
			// the same point count do not allocate.
			if (result == null || result.Length != count)
				result = new Arction.RenderingDefinitions.PointFloat[count];

			Double xScale = 0;
			Double yScale = 0;
			
			A.EE transform = axisX.UYB;
			// When the X axis has no transform, the X scale is derived from this value range.
			Double range = max - min;
			
			Single left = 0;
			Single right = 0;
			// Horizontal pixel bounds come from VYB when it is set, and otherwise from the
			// margins.
			if (A.FE.O(axisX.VYB, null))
			{
				left = axisX.VYB.J.Left;
				right = axisX.VYB.J.Right;
			}
			else
			{
				left = m_iMarginLeft;
				right = O.au - m_iMarginRight;
			}
			if (transform != null)
				xScale = transform.I;
			else if (range != 0)
				xScale = (O.au - 1 - m_iMarginLeft - m_iMarginRight) / range;

			// Both-linear fast path. Example with left 40, min 0, xScale 4.39 and X 10: 40 + 43.9
			// rounds to 84. With top 10, height 201, yScale 4 and Y 10, a normal axis gives 10 +
			// 200 - 40 = 170, and a reversed one gives 10 + 40 = 50.
			if ((axisX.m_scaleType == ScaleType.Linear) && (axisY.m_scaleType == ScaleType.Linear))
			{
				range = axisY.m_dMaximum - axisY.m_dMinimum;
				if (range != 0)
					yScale = (height - 1f) / range;
				Int32 o = 0;
				while (o < count)
				{
					// Reversed X subtracts one extra pixel so the last value lands inside the
					// right bound rather than on it.
					if (axisX.m_bReversed)
						result[o].X = MathRoutines.RoundToInt(right - (float)((points[o].X - min) * xScale) - 1);
					else
						result[o].X = MathRoutines.RoundToInt(left + (float)((points[o].X - min) * xScale));
					if (axisY.m_bReversed)
						result[o].Y = MathRoutines.RoundToInt(top - (float)((points[o].Y - axisY.m_dMinimum) * -yScale));
					else
						result[o].Y = MathRoutines.RoundToInt(top + height - 1 - (float)((points[o].Y - axisY.m_dMinimum) * yScale));
					o++;
				}
				return;
			}
			// Mixed path: each axis is handled on its own terms for every point, so linear results
			// are rounded while logarithmic results stay fractional.
			Int32 r = 0;
			while (r < count)
			{
				if (axisX.m_scaleType == ScaleType.Linear)
				{
					if (axisX.m_bReversed)
						result[r].X = MathRoutines.RoundToInt(right - (float)((points[r].X - min) * xScale) - 1);
					else
						result[r].X = MathRoutines.RoundToInt(left + (float)((points[r].X - min) * xScale));
				}
				else
				{
					// Logarithmic X: the SIE of min and of max are recomputed for every point. The
					// position is the point's fraction of that SIE range times the pixel width.
					Double logMin = axisX.SIE(min);
					Double logRange = axisX.SIE(max) - logMin;
					Double value;
					Single width = 0;
					if (A.FE.O(axisX.VYB, null))
						width = axisX.VYB.J.Width;
					else
						width = O.au - 1 - m_iMarginLeft - m_iMarginRight;
					if (axisX.m_bReversed)
					{
						value = points[r].X;
						result[r].X = O.au - m_iMarginRight - (Single)((axisX.SIE(value) - logMin) * width / logRange);
					}
					else
					{
						value = points[r].X;
						result[r].X = m_iMarginLeft + (Single)((axisX.SIE(value) - logMin) * width / logRange);
					}
				}
				if (axisY.m_scaleType == ScaleType.Linear)
				{
					if ((axisY.m_dMaximum - axisY.m_dMinimum) != 0)
						yScale = (height - 1f) / (axisY.m_dMaximum - axisY.m_dMinimum);
					if (axisY.m_bReversed)
						result[r].Y = MathRoutines.RoundToInt(top - (float)((points[r].Y - axisY.m_dMinimum) * -yScale));
					else
						result[r].Y = MathRoutines.RoundToInt(top + height - 1 - (float)((points[r].Y - axisY.m_dMinimum) * yScale));
				}
				else
				{
					// Logarithmic Y places the point by its SIE relative to the axis's RVB and
					// QVB, scaled over height - 1 pixels.
					Double value;
					if (axisY.m_bReversed)
					{
						value = points[r].Y;
						result[r].Y = top + (float)((axisY.SIE(value) - axisY.RVB) * (height - 1) / (axisY.QVB - axisY.RVB));
					}
					else
					{
						value = points[r].Y;
						result[r].Y = top + height - 1 - (Single)((axisY.SIE(value) - axisY.RVB) * (height - 1) / (axisY.QVB - axisY.RVB));
					}
				}
				r++;
			}
		}
		
		/// <summary>
		/// Approximate conversion: value to unit pixels.
		/// </summary>
		/// <param name="points"> Values to convert. </param>
		/// <param name="top"> Top of the view. </param>
		/// <param name="height"> Height of the view. </param>
		/// <param name="min"> Min value of the X dimension. </param>
		/// <param name="max"> Max value of the X dimension. </param>
		/// <param name="axisX"> X axis. </param>
		/// <param name="axisY"> Y axis. </param>
		/// <returns> Converted values. </returns>
		internal Arction.RenderingDefinitions.PointFloat[] BND(PointDouble2D[] points, float top, float height, Double min, Double max, Arction.WinForms.Charting.Axes.AxisX axisX, Arction.WinForms.Charting.Axes.AxisY axisY)
		{
			// Same mapping as AND, except that it always allocates a new array, never rounds,
			// ignores VYB and UYB, and omits the one-pixel shift on a reversed X axis.
			if ((points == null) || (O == null))
				return null;
			Int32 count = points.Length;
			Arction.RenderingDefinitions.PointFloat[] result = new Arction.RenderingDefinitions.PointFloat[count];
			Double xScale = 0;
			Double yScale = 0;
			// Both-linear path; uses the same arithmetic as the mixed loop below but without
			// per-point scale-type tests.
			if (axisX.m_scaleType == ScaleType.Linear && axisY.m_scaleType == ScaleType.Linear)
			{
				Double range = max - min;
				if (range != 0)
					xScale = ((O.au - 1) - m_iMarginLeft - m_iMarginRight) / range;
				range = axisY.m_dMaximum - axisY.m_dMinimum;
				if (range != 0)
					yScale = (height - 1f) / range;
				Int32 i = 0;
				while (i < count)
				{
					if (axisX.m_bReversed)
					{
						result[i].X = O.au - m_iMarginRight - (Single)((points[i].X - min) * xScale);
					}
					else
					{
						result[i].X = m_iMarginLeft + (Single)((points[i].X - min) * xScale);
					}
					if (axisY.m_bReversed)
					{
						result[i].Y = (Single)top - (float)((points[i].Y - axisY.m_dMinimum) * -yScale);
					}
					else
					{
						result[i].Y = (Single)top + height - 1 - (float)((points[i].Y - axisY.m_dMinimum) * yScale);
					}
					i++;
				}
				return result;
			}
			// Scales for the mixed path are computed once, before the loop; each one applies only
			// to the axis that is linear.
			if (max - min != 0)
				xScale = ((O.au - 1) - m_iMarginLeft - m_iMarginRight) / (max - min);
			if (axisY.m_dMaximum - axisY.m_dMinimum != 0)
				yScale = (height - 1f) / (axisY.m_dMaximum - axisY.m_dMinimum);
			Int32 l = 0;
			while (l < count)
			{
				if (axisX.m_scaleType == ScaleType.Linear)
				{
					if (axisX.m_bReversed)
						result[l].X = O.au - m_iMarginRight - (Single)((points[l].X - min) * xScale);
					else
						result[l].X = m_iMarginLeft + (Single)((points[l].X - min) * xScale);
				}
				else
				{
					Double logMin = axisX.SIE(min);
					Double logRange = axisX.SIE(max) - logMin;
					Double value;
					// The pixel width comes only from the margins here, unlike AND, which prefers
					// VYB.J.Width.
					Single width = O.au - 1 - m_iMarginLeft - m_iMarginRight;
					if (axisX.m_bReversed)
					{
						value = points[l].X;
						result[l].X = O.au - m_iMarginRight - (Single)((axisX.SIE(value) - logMin) * width / logRange);
					}
					else
					{
						value = points[l].X;
						result[l].X = m_iMarginLeft + (Single)((axisX.SIE(value) - logMin) * width / logRange);
					}
				}
				if (axisY.m_scaleType == ScaleType.Linear)
				{
					if (axisY.m_bReversed)
						result[l].Y = top - (Single)((points[l].Y - axisY.m_dMinimum) * -yScale);
					else
						result[l].Y = top + height - 1 - (Single)((points[l].Y - axisY.m_dMinimum) * yScale);
				}
				else
				{
					Double value;
					if (axisY.m_bReversed)
					{
						value = points[l].Y;
						result[l].Y = top + (float)((axisY.SIE(value) - axisY.RVB) * (height - 1) / (axisY.QVB - axisY.RVB));
					}
					else
					{
						value = points[l].Y;
						result[l].Y = top + height - 1 - (Single)((axisY.SIE(value) - axisY.RVB) * (height - 1) / (axisY.QVB - axisY.RVB));
					}
				}
				l++;
			}
			return result;
		}

		/// <summary>
		/// Converts an offset in pixels to an offset in axis values.
		/// </summary>
		/// <param name="axis"> Axis where offset is calculated. </param>
		/// <param name="offsetX"> Offset in pixels, used for X axis. </param>
		/// <param name="offsetY"> Offset in pixels, used for Y axis. </param>
		/// <param name="width"> Graph width in pixels, used when positive. </param>
		/// <param name="range"> Axis value range, used when not negative. </param>
		/// <returns> Offset in axis values. </returns>
		internal Double CND(Arction.WinForms.Charting.Axes.AxisXYBase axis, int offsetX, int offsetY, int width = -1, Double range = -1)
		{
			// Stays 0 for axis types other than X or Y.
			Double result = 0;

			// Y offset: value units per pixel over the axis's segment. For example, segment height
			// 201 and range 0 to 50 gives 0.25, so offsetY 8 gives 2. A reversed axis negates the
			// result.
			if (axis is Arction.WinForms.Charting.Axes.AxisY)
			{
				Double scale = 0;
				Single segmentTop, segmentHeight;
				
				(axis as Arction.WinForms.Charting.Axes.AxisY).GetGraphSegmentTopAndHeight(out segmentTop, out segmentHeight);

				Double pixels = segmentHeight - 1;
				if (pixels != 0)
					scale = (axis.m_dMaximum - axis.m_dMinimum) / pixels;
				result = offsetY * scale;
				if (axis.m_bReversed)
					result = -result;
			}
			else if (axis is Arction.WinForms.Charting.Axes.AxisX)
			{
				// The X branch needs O for its default pixel span and returns 0 without it; the Y
				// branch does not use O.
				if (O == null)
					return 0;
				Double scale = 0;
				Double pixels = 0;
				// A positive width or a non-negative range from the caller replaces the view's own
				// span or the axis's own range. The -1 defaults select the view and axis values.
				if (0 < width) {
					pixels = width;
				}
				else {
					pixels = O.au - 1 - m_iMarginLeft - m_iMarginRight;
				}
				if (pixels != 0)
				{
					if (0 <= range) {
						scale = range / pixels;
					}
					else {
						scale = (axis.m_dMaximum - axis.m_dMinimum) / pixels;
					}
				}
				result = offsetX * (scale);
				if (axis.m_bReversed)
					result = -result;
			}
			return result;
		}

		/// <summary>
		/// Gets graph segment info.
		/// </summary>
		[Description("Gets graph segment info.")]
		public GraphSegmentInfo GetGraphSegmentInfo()
		{
			// Returns an empty info when O is null or there are no Y axes.
			GraphSegmentInfo info = new GraphSegmentInfo();
			if (O == null || m_listYAxes == null || m_listYAxes.Count < 1)
				return info;
			// Without an axis layout object, the layout is treated as Layered with no segments.
			YAxesLayout layout = YAxesLayout.Layered;
			Int32 segmentCount = 0;
			if (m_axisLayout != null)
			{
				layout = m_axisLayout.m_YAxesLayout;
				if (m_axisLayout.m_listYAxisSegments != null)
					segmentCount = m_axisLayout.m_listYAxisSegments.Count;
			}
			// The segment count from the layout list is used only for Segmented; Stacked uses the
			// axis count and Layered uses 1.
			if (layout == YAxesLayout.Stacked)
				segmentCount = m_listYAxes.Count;
			else if (layout == YAxesLayout.Layered)
				segmentCount = 1;
			// The graph height excludes both margins and two more pixels; the first top sits one
			// pixel below the top margin until it is replaced at the end.
			info.GraphHeight = O.at - m_iMarginBottom - m_iMarginTop - 2;
			info.FirstSegmentTop = m_iMarginTop + 1;
			Single axisCount = 0;
			foreach (Arction.WinForms.Charting.Axes.AxisY ax in m_listYAxes)
			{
				axisCount = axisCount + 1;
			}
			// The single-segment cases below keep this count of 1.
			info.SegmentCount = 1;
			if (layout == YAxesLayout.Layered)
			{
				// Layered layout still reports one entry per axis, each with its own top (RAC) and
				// height (QAC), even though segmentCount was set to 1 above.
				info.SegmentCount = (Int32)axisCount;
				info.SegmentTops = new float[info.SegmentCount];
				info.SegmentBottoms = new float[info.SegmentCount];
				for (Int32 r = 0; r < info.SegmentCount; r++)
				{
					info.SegmentTops[r] = m_listYAxes[r].RAC;
					info.SegmentBottoms[r] = info.SegmentTops[r] + m_listYAxes[r].QAC;
				}
			}
			else if (((layout == YAxesLayout.Segmented && segmentCount <= 1) || (layout == YAxesLayout.Stacked && axisCount <= 1)))
			{
				// One segment: the top is taken from the margin when the layout lists no segments,
				// and otherwise from the first axis. The bottom is always measured from
				// FirstSegmentTop.
				if (segmentCount == 0)
					info.SegmentTops = new float[] { m_iMarginTop + 1 };
				else
					info.SegmentTops = new float[] {m_listYAxes[0].RAC};
				info.SegmentBottoms = new float[] { info.FirstSegmentTop + m_listYAxes[0].QAC };
			}
			else if (layout == YAxesLayout.Stacked)
			{
				info.SegmentCount = (Int32)axisCount;
				info.SegmentTops = new float[info.SegmentCount];
				info.SegmentBottoms = new float[info.SegmentCount];
				Int32 last = info.SegmentCount - 1;
				Int32 z = 0;
				while (z <= last)
				{ 
					info.SegmentTops[z] = m_listYAxes[z].RAC;
					info.SegmentBottoms[z] = info.SegmentTops[z] + m_listYAxes[z].QAC;
					z = z + 1;
				}
			}
			else if (layout == YAxesLayout.Segmented)
			{
				// Segmented layout reads the tops and heights from the layout's segment list, not
				// from the axes.
				info.SegmentCount = segmentCount;
				info.SegmentTops = new float[segmentCount];
				info.SegmentBottoms = new float[segmentCount];
				for (Int32 index = 0; index < segmentCount; index++)
				{
					info.SegmentTops[index] = m_axisLayout.m_listYAxisSegments[index].XQ;
					info.SegmentBottoms[index] = info.SegmentTops[index] + m_axisLayout.m_listYAxisSegments[index].WU;
				}
				info.FirstSegmentTop = m_axisLayout.m_listYAxisSegments[0].XQ;
			}
			// FirstSegmentTop always ends up equal to the first entry of SegmentTops.
			if (info.SegmentTops.Length > 0)
				info.FirstSegmentTop = info.SegmentTops[0];
			return info;
		}

		/// <summary>
		/// View autoscale.
		/// Fits all axes so that all series data is shown.
		/// </summary>
		[Description("View autoscale. Fits all axes so that all series data is shown.")]
		public void ZoomToFit()
		{
			if (O == null)
				return;

			// Paired with O.NLC() on both the early return for invalid aspect-ratio indices and
			// the normal exit.
			O.MLC();

			// Series draw data is freed before the axes change, so it is rebuilt for the new
			// ranges.
			SFC();

			// An active map takes precedence: the view is fitted to the map's own bounds, and the
			// axis fitting below is skipped.
			if (m_map != null && m_map.m_mapType != MapType.None)
			{
				Double minX = m_map.LOB;
				Double maxX = m_map.MOB;
				Double minY = m_map.NOB;
				Double maxY = m_map.OOB;
				
				m_map.QOB = true;
				m_map.Fit(minX, minY, maxX, maxY);
			}
			//No aspect ratio.
			else if (m_zoomPanOptions.m_aspectRatio.m_aspectRatio == ViewAspectRatio.None)
			{
				// Without an aspect ratio, every X axis and every Y axis is fitted on its own. Y
				// axes keep the configured pixel margin and the option to ignore zeros.
				foreach (Arction.WinForms.Charting.Axes.AxisX ax in m_listXAxes ?? A.FB<Arction.WinForms.Charting.Axes.AxisX>.A)
				{
					Boolean changed;
					ax.Fit(out changed, false);
				}
				foreach (Arction.WinForms.Charting.Axes.AxisY ay in m_listYAxes ?? A.FB<Arction.WinForms.Charting.Axes.AxisY>.A)
				{
					Boolean changed;
					Boolean ignoreZeros = m_zoomPanOptions.m_bIgnoreZerosInLogFit;
					ay.YME(true, 0, m_zoomPanOptions.m_iViewFitYMarginPixels, out changed, false, ignoreZeros, false, 0, 0);
				}
			}
			//Aspect ratio specified.
			else
			{
				AspectRatioOptions options = m_zoomPanOptions.m_aspectRatio;
				// Any index outside its axis list ends the fit before the axes are touched.
				if (options.m_iXAxisIndex < 0
				    || (m_listXAxes != null ? m_listXAxes.Count : 0) <= options.m_iXAxisIndex
				    || options.m_iYAxisIndex < 0
				    || (m_listYAxes != null ? m_listYAxes.Count : 0) <= options.m_iYAxisIndex)
				{
					//Arguments for aspect ratio are invalid. 
					//=>return immediately to avoid unexpected exceptions.
					O.NLC();
					return;
				}
				//=> Fit axes first so that all data is in the view.

				//Axes to use as base of aspect ratio.
				Arction.WinForms.Charting.Axes.AxisX axisX = m_listXAxes != null ? m_listXAxes[options.m_iXAxisIndex] : null;
				// Only the two base axes are fitted here; any other axes are left unchanged.
				Arction.WinForms.Charting.Axes.AxisY axisY = m_listYAxes != null ? m_listYAxes[options.m_iYAxisIndex] : null;

				Boolean changed;
				Boolean ignoreZeros = m_zoomPanOptions.m_bIgnoreZerosInLogFit;
				axisX.Fit(out changed, true);
				axisY.YME(true, 0, m_zoomPanOptions.m_iViewFitYMarginPixels, out changed, true, ignoreZeros, false, 0, 0);

				//1. Calculate aspect ratio.
				Double centerY = (axisY.m_dMaximum + axisY.m_dMinimum) / 2.0;
				//=> need the graph itself only, not axis end margins for the ratio
				Double ratio = (O.au - m_iMarginLeft - m_iMarginRight) / (double)(O.at - m_iMarginTop - m_iMarginBottom);
				// The base ratio is graph pixel width over height. Manual mode multiplies it by
				// the user's ratio, and AutoLatitude passes it through Map.TDE together with the Y
				// centre.
				ViewAspectRatio ratioMode = options.m_aspectRatio;
				if (ratioMode == ViewAspectRatio.Manual)
				{
					ratio = options.m_dManualAspectRatioWH * ratio;
				}
				else if (ratioMode == ViewAspectRatio.AutoLatitude)
				{
					ratio = Arction.WinForms.Charting.Maps.Map.TDE(ratio, centerY);
				}
				
				//2.Calculate view
				Double rangeX = axisX.m_dMaximum - axisX.m_dMinimum;
				// Ranges only grow, so all fitted data stays visible while newRangeX / newRangeY
				// becomes equal to the ratio. For example, ratio 2 with ranges 10 and 10 gives X
				// 20 and Y 10. Ratio 0.5 with ranges 10 and 30 first gives Y 20, which is below
				// 30, so Y becomes 30 and X becomes 15.
				Double rangeY = axisY.m_dMaximum - axisY.m_dMinimum;
				Double centerX = (axisX.m_dMaximum + axisX.m_dMinimum) / 2.0;
				Double newRangeX = rangeX;
				Double newRangeY = rangeY;
				if (ratio < 1)
				{
				   newRangeY = rangeX / ratio;
				}
				else
				{
					newRangeX = rangeY * ratio;
				}
				if (newRangeY < rangeY)
				{
					newRangeY = rangeY;
					newRangeX = newRangeY * ratio;
				}
				if (newRangeX < rangeX)
				{
					newRangeX = rangeX;
					newRangeY = newRangeX / ratio;
				}

				//3.Set view.
				axisX.m_dMinimum = centerX - newRangeX / 2.0;
				axisX.Maximum = centerX + newRangeX / 2.0;
				axisY.m_dMinimum = centerY - newRangeY / 2.0;
				axisY.Maximum = centerY + newRangeY / 2.0;
			}
			
			//
			//=> Call label locator to recalculate label positions.
			//
			if (m_autoLabelLocator != null)
				m_autoLabelLocator.DID();

			O.NLC();
		}

		/// <summary>
		/// Gets Y axes in vertical segment.
		/// </summary>
		/// <param name="segmentIndex"> Segment index. Note: this starts from zero! </param>
		/// <returns> Y axes vertical Y axes segment. </returns>
		public IList<Arction.WinForms.Charting.Axes.AxisY> GetYAxesInSegment(Int32 segmentIndex)
		{
			// Without a layout, or with Layered, the method returns the view's own Y-axis list,
			// not a filtered copy.
			if (m_axisLayout == null)
			{
				return m_listYAxes;
			}
			else if (m_axisLayout.m_YAxesLayout == YAxesLayout.Layered)
			{
				return m_listYAxes;
			}
			else if (m_axisLayout.m_YAxesLayout == YAxesLayout.Stacked)
			{
				// Stacked layout: segment N holds only axis N. An index outside the list gives an
				// empty list.
				List<Arction.WinForms.Charting.Axes.AxisY> stacked = new List<Arction.WinForms.Charting.Axes.AxisY>();
				if (segmentIndex >= 0
					&& segmentIndex < (m_listYAxes == null ? 0 : m_listYAxes.Count))
				{
					stacked.Add(m_listYAxes[segmentIndex]);
				}
				return stacked;
			}
			else if (m_axisLayout.m_YAxesLayout == YAxesLayout.Segmented)
			{
				// Segmented layout collects the axes whose m_iSegmentIndex matches; a negative
				// index gives an empty list.
				List<Arction.WinForms.Charting.Axes.AxisY> segmented = new List<Arction.WinForms.Charting.Axes.AxisY>();
				foreach (Arction.WinForms.Charting.Axes.AxisY ax in m_listYAxes ?? A.FB<Arction.WinForms.Charting.Axes.AxisY>.A)
				{
					if (segmentIndex >= 0
					    && ax.m_iSegmentIndex == segmentIndex)
					{
						segmented.Add(ax);
					}
				}
				return segmented;
			}
			// Any other layout value returns null, not an empty list.
			return null;
		}

		/// <summary>
		/// Frees triggering draw data of all X axes.
		/// </summary>
		internal void DND()
		{
			// Disposes both KQ and JQ on each X axis's triggering object and then nulls them, so
			// neither is disposed again.
			foreach (Arction.WinForms.Charting.Axes.AxisX ax in m_listXAxes ?? A.FB<Arction.WinForms.Charting.Axes.AxisX>.A)
			{
				if (ax.m_triggering != null)
				{
					Arction.RenderingEngine.DrawData.Dispose(ax.m_triggering.KQ);
					Arction.RenderingEngine.DrawData.Dispose(ax.m_triggering.JQ);
					ax.m_triggering.KQ = null;
					ax.m_triggering.JQ = null;
				}
			}
		}

		/// <summary>
		/// Returns the BU list itself, so changes made by the caller affect the view.
		/// </summary>
		public List<PersistentSeriesRenderingLayerBase> GetPersistentSeriesRenderingLayers()
		{
			return BU;
		}

		
		#region Protected methods

		/// <summary>
		/// After the base work, lets each 2D series update through XGC.
		/// </summary>
		internal override void UFC()
		{
			base.UFC();

			foreach(Arction.WinForms.Charting.SeriesXY.SeriesBaseXY series in GetAll2DSeries())
			{
				series.XGC();
			}
		}

		/// <summary>
		/// Frees the draw data of a changed axis.
		/// </summary>
		/// <param name="axis"> Axis. </param>
		internal void END(Arction.WinForms.Charting.Axes.AxisBase axis)
		{
			// Frees draw data only for X and Y axes; other axis types are left unchanged.
			if (axis is Arction.WinForms.Charting.Axes.AxisY)
			{
				axis.QEC();
			}
			else if (axis is Arction.WinForms.Charting.Axes.AxisX)
			{
				axis.QEC();
			}
		}

		#region Overrides

		///<summary>
		///Removes perishable draw data of the axes.
		///</summary>
		internal override void RFC()
		{
			// Frees every X and Y axis's draw data, then sets O.ML when ExtensionsClass.SB(O,
			// false) holds.
			if(m_listYAxes != null)
			{
				foreach(Arction.WinForms.Charting.Axes.AxisY ax in m_listYAxes)
					ax.QEC();
			}
			if(m_listXAxes != null)
			{
				foreach(Arction.WinForms.Charting.Axes.AxisX ax in m_listXAxes)
					ax.QEC();
			}
			if(ExtensionsClass.SB(O, false))
				O.ML = true;
		}

		///<summary>
		///Removes draw data.
		///</summary>
		internal void QEC(A.RB reason)
		{
			// The reason must be stored before QEC() runs, because QEC() reads it to choose a full
			// series dispose and to pass it on to the annotations.
			m_freeDrawDataReason = reason;
			QEC();
			if (O != null && O.m_rd is Arction.RenderingEngine.RenderingEngineBase && BU != null)
			{
				Arction.RenderingEngine.RenderingEngineBase engine2D = O.m_rd as Arction.RenderingEngine.RenderingEngineBase;
				foreach (PersistentSeriesRenderingLayerBase objSeriesRenderLayer in BU)
				{
					// KT is released for any reason; J is released only when the reason is A.RB.C.
					// Setting -1 marks a texture as freed, so a second call skips it.
					if (objSeriesRenderLayer.KT >= 0)
					{
						engine2D.DisposeTexture(objSeriesRenderLayer.KT);
						objSeriesRenderLayer.KT = -1;
					}
					if (reason == A.RB.C && objSeriesRenderLayer.J >= 0)
					{
						engine2D.DisposeTexture(objSeriesRenderLayer.J);
						objSeriesRenderLayer.J = -1;
					}
				}
			}
		}

		///<summary>
		///Removes draw data.
		///</summary>
		internal override void QEC()
		{
			// Frees, in order: bar series data, all series data (a full dispose for reason
			// A.RB.C), annotations, legend boxes, zoom options, cursor VS data, and finally the
			// base data.
			FND();

			SFC(m_freeDrawDataReason == A.RB.C);

			GND(m_freeDrawDataReason);

			//Free legend box draw datas. 
			foreach(LegendBoxXY leg in m_listLegendBoxes ?? A.FB<LegendBoxXY>.A)
			{
				if (leg != null)
					leg.QEC();
			}

			//Free zoom pan options draw data.
			if(m_zoomPanOptions != null)
				m_zoomPanOptions.QEC();

			//Free cursor draw data.
			foreach (LineSeriesCursor item in m_listCursors ?? A.FB<LineSeriesCursor>.A)
			{
				if(item.VS != null)
				{
					item.VS.Dispose();
					item.VS = null;
				}
			}

			base.QEC();
		}

		/// <summary>
		/// Frees the zoom rectangle fills before the base class frees its own zoom data.
		/// </summary>
		protected override void FreeZoomDrawData()
		{
			//=> free zoom rectangle fills.
			if(m_zoomPanOptions != null)
			{
				if(m_zoomPanOptions.ZoomOutRectFill != null)
					m_zoomPanOptions.ZoomOutRectFill.QEC();
				if(m_zoomPanOptions.ZoomRectFill != null)
					m_zoomPanOptions.ZoomRectFill.QEC();
			}
			
			base.FreeZoomDrawData();
		}

		#endregion
		
		///<summary>
		///Removes perishable series draw data.
		///</summary>
		internal void FND()
		{
			// Frees bar series data without a full dispose and flags the label locator to
			// recalculate.
			foreach (Arction.WinForms.Charting.SeriesXY.BarSeries series in m_listBarSeries ?? A.FB<Arction.WinForms.Charting.SeriesXY.BarSeries>.A)
				series.QEC(false);
			
			if(m_autoLabelLocator != null)
				m_autoLabelLocator.m_bRecalculate = true;
		}

		///<summary>
		///Removes series drawing data.
		///</summary>
		internal override void SFC(bool fullDispose = false)
		{
			//Dispose all series' draw data.
			foreach (Arction.WinForms.Charting.SeriesXY.SeriesBaseXY series in GetAll2DSeries())
			{
				// The fullDispose flag is passed on to every series; event markers further down
				// always get false.
				if(series != null)
					series.QEC(fullDispose);
			}

			// Free label locator data.
			if(m_autoLabelLocator != null)
				m_autoLabelLocator.EID();
			
			// Free text item drawing data.
            if (RT != null)
            {
                // Text items in RT and QT are disposed and then their lists are cleared, so later
                // draws start from empty lists.
                foreach (Arction.RenderingDefinitions.BatchTextDrawItem drawItem in RT)
                    drawItem.Dispose();
            }
            if (QT != null)
            {
                foreach (Arction.RenderingDefinitions.BatchTextDrawItem drawItem in QT)
                    drawItem.Dispose();
            }
            if (RT != null)
                RT.Clear();
            if (QT != null)
                QT.Clear();
			
			// O.ML is set after the series are freed.
			if(O != null)
				O.ML = true;

			if (m_autoLabelLocator != null)
			{
				m_autoLabelLocator.m_bRecalculate = true;
			}

			foreach (Arction.WinForms.Charting.EventMarkers.ChartEventMarker cm in m_listChartEventMarkers ?? A.FB<Arction.WinForms.Charting.EventMarkers.ChartEventMarker>.A)
			{
				cm.QEC(false);
			}
		}

		///<summary>
		///Removes annotation draw data.
		///</summary>
		internal void GND(A.RB reason)
		{
			// Passes the free reason on to each annotation.
			foreach (Arction.WinForms.Charting.Annotations.AnnotationXY annotation in m_listAnnotations ?? A.FB<Arction.WinForms.Charting.Annotations.AnnotationXY>.A)
				annotation.QEC(reason);
		}

		///<summary>
		///Needs updating because axis item changed.
		///</summary>
		private void HND(Arction.WinForms.Charting.Axes.AxisY axis)
		{
			//Free draw data of all series belonging to axis.
			
			foreach (Arction.WinForms.Charting.SeriesXY.SeriesBaseXY item in GetSeriesOfAxisY(axis))
				item.QEC(false);

			// After the Y axis's series are freed, O.ML is set when ExtensionsClass.SB(O, false)
			// holds, and the label locator is flagged to recalculate.
			if(ExtensionsClass.SB(O, false))
				O.ML = true;
			if (m_autoLabelLocator != null)
			{
				m_autoLabelLocator.m_bRecalculate = true;
			}
		}
		///<summary>
		///Needs updating because axis item changed.
		///</summary>
		/// <param name="specialRealtimehandling">
		/// Note: special handling flag!
		/// Do NOT clear the data of real-time shiftable series when this flag == true.
		/// </param>
		private void IND(Arction.WinForms.Charting.Axes.AxisX axis, Boolean specialRealtimehandling)
		{
			//Free draw data of all series belonging to axis.
			
			foreach (Arction.WinForms.Charting.SeriesXY.SeriesBaseXY item in GetSeriesOfAxisX(axis))
				if (!(item is Arction.WinForms.Charting.SeriesXY.IRealtimeShiftable && specialRealtimehandling))
					item.QEC(false);

			// Real-time shiftable series keep their data when the flag is set; every other series
			// of the X axis is freed.
			if(ExtensionsClass.SB(O, false))
				O.ML = true;
			if (m_autoLabelLocator != null)
			{
				m_autoLabelLocator.m_bRecalculate = true;
			}
		}

		protected RectangleZoomMode GetValidZoomDirection()
		{
			// Any aspect ratio other than None forces zooming in both directions, whatever
			// rectangle zoom mode is configured.
			RectangleZoomMode mode = m_zoomPanOptions.m_rectangleZoomMode;
			if (m_zoomPanOptions.m_aspectRatio.m_aspectRatio != ViewAspectRatio.None && mode != RectangleZoomMode.HorizontalAndVertical)
			{
				mode = RectangleZoomMode.HorizontalAndVertical;
			}
			return mode;
		}
		#endregion
		#endregion
	}

}
