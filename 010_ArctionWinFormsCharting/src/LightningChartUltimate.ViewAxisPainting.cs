using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesXY;

namespace Arction.WinForms.Charting
{
	public sealed partial class LightningChartUltimate : UserControl, IChartNode, IDisposable
	{
        #region Methods

        /// <summary>
        /// Prepare <see cref="m_viewXY"/> for painting.
        /// </summary>
        /// <param name="prevWidth">Previous width.</param>
        /// <param name="prevHeight">Previous height.</param>
        /// <param name="prevMarginLeft">Previous left margin.</param>
        /// <param name="prevMarginRight">Previous right margin.</param>
        /// <param name="prevMarginTop">Previous top margin.</param>
        /// <param name="prevMarginBottom">Previous bottom margin.</param>
        /// <param name="yLayout">Current Y-axes layout to use during painting.</param>
        private void PrepareView(int prevWidth, int prevHeight, int prevMarginLeft, int prevMarginRight, int prevMarginTop, int prevMarginBottom, YAxesLayout yLayout)
		{
			YUC(yLayout);
			
			// Layout work here runs only when the size or a margin differs from the previous
			// values. Otherwise only a pending ac triggers recalculation.
			if (TM != prevWidth || ZM != prevHeight || 
				prevMarginLeft != this.m_viewXY.m_iMarginLeft || prevMarginTop != this.m_viewXY.m_iMarginTop || 
				prevMarginRight != this.m_viewXY.m_iMarginRight || prevMarginBottom != this.m_viewXY.m_iMarginBottom)
			{
				this.m_viewXY.RFC();

				if (this.m_viewXY.VND())
				{
					this.m_viewXY.SFC(false);
					// Setting ac makes the block below recalculate in this same call.
					ac = true;
				}
				if (this.m_viewXY.m_bAutoSpaceLegendBoxes)
				{
					AK.OB();
					ac = true;
				}
			}

			// ac is cleared after recalculating, so later calls redo this only when something sets
			// it again.
			if (ac)
			{
				this.m_viewXY.RFC();
				this.m_viewXY.WT = this.m_viewXY.GetGraphSegmentInfo();

				YUC(yLayout);
				
				// WT is read again after the second YUC(yLayout), so it matches what that call
				// leaves.
				this.m_viewXY.WT = this.m_viewXY.GetGraphSegmentInfo();

				ac = false;
			}
		}

		/// <summary>
		///	Paint <paramref name="x_axis"/> once for each of the given Y axes layouts.
		/// </summary>
		/// <param name="iAxis">0 or 1.</param>
		/// <param name="iMode">Painting mode.</param>
		/// <param name="bPaintOverlays">True to paint the additional overlay items.</param>
		/// <param name="bSkipScalePaint">True to skip painting the axis scale.</param>
		/// <param name="xAxisIndex">Index of the X axis.</param>
		/// <param name="x_axis">X Axis to be used.</param>
		/// <param name="yLayouts">Y Axes layouts currently being used.</param>
		private void PaintViewAxisX_v42(int iAxis, int iMode, bool bPaintOverlays, bool bSkipScalePaint, int xAxisIndex, AxisX x_axis, List<global::A.FE> yLayouts)
		{
			if (yLayouts != null && 0 < yLayouts.Count)
			{
				int margin_Left = this.GM;
				int margin_Right = this.IM;

				// Both margin sets are saved because the loop overwrites them for each layout.
				int prevMargin_x_left = this.m_viewXY.m_iMarginLeft;
				int prevMargin_x_right = this.m_viewXY.m_iMarginRight;

				bool layoutRecalculated = false;
				if (x_axis.JLE(iAxis))
				{
					this.RFC();
					this.SFC();

					layoutRecalculated = true;
				}
				else
				{
					this.m_viewXY.FND();
				}
				this.m_viewXY.VND();

				// Each layout temporarily sets both margins from J. For example, au 800 and
				// J.Right 750 give a right margin of 50. The values saved above are restored after
				// the loop.
				for (int i = 0; i < yLayouts.Count; i++)
				{
					global::A.FE yLayout = yLayouts[i];

					this.GM = this.m_viewXY.m_iMarginLeft = (int)yLayout.J.Left;
					this.IM = this.m_viewXY.m_iMarginRight = (int)(this.au - yLayout.J.Right);
					
					Rectangle graph_rectangle;

					//Calculate axis graph area
					if (iAxis == 0)
					{
						// OYB records, for iAxis 0, which layout index is being painted. PYB does
						// the same for iAxis 1.
						x_axis.OYB = i;
						if (layoutRecalculated)
						{
							graph_rectangle = new Rectangle((int)yLayout.J.X, x_axis.MYB.Y, (int)yLayout.J.Width, x_axis.MYB.Height);
						}
						else
						{
							graph_rectangle = x_axis.MYB;
						}
					}
					else
					{
						x_axis.PYB = i;
						if (layoutRecalculated)
						{
							graph_rectangle = new Rectangle((int)yLayout.J.X, x_axis.MYB.Y, (int)yLayout.J.Width, x_axis.MYB.Height);
						}
						else
						{
							graph_rectangle = x_axis.NYB;
						}
					}

					//Draw axis
					PaintViewAxisX2D_v42(iAxis, iMode, bPaintOverlays, bSkipScalePaint, xAxisIndex, yLayout.A, yLayout.C, yLayout.A, graph_rectangle, x_axis, i);
				}

				this.GM = margin_Left;
				this.IM = margin_Right;

				this.m_viewXY.m_iMarginLeft = prevMargin_x_left;
				this.m_viewXY.m_iMarginRight = prevMargin_x_right;
			}
		}

		/// <summary>
		/// Paint axis into <paramref name="graph_rectangle"/>.
		/// </summary>
		/// <param name="iAxis">0 or 1.</param>
		/// <param name="iMode">Painting mode.</param>
		/// <param name="bPaintOverlays">True to paint the additional overlay items.</param>
		/// <param name="bSkipScalePaint">True to skip painting the axis scale.</param>
		/// <param name="xAxisIndex">Index of the X axis.</param>
		/// <param name="dMinimum">Scale minimum.</param>
		/// <param name="dMaximum">Scale maximum.</param>
		/// <param name="dReference">Reference value.</param>
		/// <param name="graph_rectangle">Target area.</param>
		/// <param name="axisX">AxisX instance.</param>
		/// <param name="yAxisIndex">Index of the Y axes layout, negative if none.</param>
		private void PaintViewAxisX2D_v42(int iAxis, int iMode, bool bPaintOverlays, bool bSkipScalePaint, int xAxisIndex, double dMinimum, double dMaximum, double dReference, Rectangle graph_rectangle, AxisX axisX, int yAxisIndex)
		{
			// A zero or negative width returns before any state is saved or any clip is set, so
			// nothing needs restoring.
			if (graph_rectangle.Width < 1)
			{
				return;
			}
			
			global::A.FE scale = null;

			//Save current
			int prev_Width = this.au;
			int prev_m_margin_Left = this.GM;
			int prev_m_margin_Right = this.IM;

			bool isDefaultAxis = axisX.JLE(iAxis);
			if (iAxis == 0)
			{
				axisX.UYB = axisX.RYB.F;
			}
			else
			{
				axisX.UYB = axisX.RYB.H;
			}

			// A negative yAxisIndex leaves scale null. Otherwise the index is used directly in
			// RYB.A or RYB.C and must be within that list.
			if (yAxisIndex >= 0)
			{
				if (iAxis == 0)
				{
					scale = axisX.RYB.A[yAxisIndex];
				}
				else
				{
					scale = axisX.RYB.C[yAxisIndex];
				}
			}
			axisX.VYB = scale;

			RectangleF clipRect = graph_rectangle;
			
			if (!bSkipScalePaint)
			{
				UWC(axisX, iAxis, iMode, dMinimum, dMaximum, xAxisIndex, scale);
				// UWC runs under the clip left by the caller. The graph clip applies only to what
				// follows.
				m_rd.SetClipRect(clipRect);
			}

			this.PaintAxisAnnotations(axisX, dMinimum, dMaximum, iAxis, iMode, graph_rectangle, true, scale);
			
			if (_featureNumbers[1] > 0)
			{
				LXC(axisX, dMinimum, dMaximum, iAxis, dReference, iMode, isDefaultAxis);
				OXC(axisX, dMinimum, dMaximum, iAxis, dReference, iMode);
				m_rd.SetClipRect(clipRect);
				KZC(axisX, dMinimum, dMaximum, true, iAxis);
				m_rd.SetClipRect(clipRect);
				// These LB.A calls pair with the LB.C calls further down, which run after the
				// overlays.
				HVC(axisX, global::A.LB.A, dMinimum, dMaximum, iAxis, clipRect, isDefaultAxis);
				MYC(axisX, global::A.LB.A, dMinimum, dMaximum, iAxis, graph_rectangle, yAxisIndex);
				LYC(axisX, global::A.LB.A, iAxis, graph_rectangle);
				JVC(axisX, dMinimum, dMaximum, iAxis, clipRect, true, isDefaultAxis);
				if (iAxis != 1 && iMode != 2)
				{
					TYC(axisX, graph_rectangle, isDefaultAxis, scale);
				}
			}

			m_rd.SetClipRect(clipRect);

			if (bPaintOverlays)
			{
				if (_featureNumbers[1] > 0)
				{
					GXC(axisX, dMinimum, dMaximum, iAxis, dReference, iMode, isDefaultAxis);
				}
				if (_featureNumbers[2] > 0)
				{
					AWC(axisX);
				}
				if (iAxis != 1 && iMode != 2)
				{
					m_rd.SetClipRect(clipRect);
				}
			}

			if (_featureNumbers[1] > 0)
			{
				if (iAxis != 1 && iMode != 2)
				{
					CYC(axisX);
				}
				PZC(axisX, dMinimum, dMaximum, iAxis, dReference, iMode);
				IYC(axisX, dMinimum, dMaximum, iAxis, dReference, iMode, true);
				MXC(axisX, dMinimum, dMaximum, iAxis, dReference, iMode);
				IYC(axisX, dMinimum, dMaximum, iAxis, dReference, iMode, false);
				JVC(axisX, dMinimum, dMaximum, iAxis, clipRect, false, isDefaultAxis);
				LYC(axisX, global::A.LB.C, iAxis, graph_rectangle);

				// This rectangle keeps the graph's X extent but spans from y 0 down to at. For
				// example, graph X 60 and width 500 with at 400 give (60,0,500,400).
				RectangleF topClipRect = new Rectangle(graph_rectangle.X, 0, graph_rectangle.Width, this.at);
				m_rd.SetClipRect(clipRect);
				MYC(axisX, global::A.LB.C, dMinimum, dMaximum, iAxis, graph_rectangle, yAxisIndex);
				HVC(axisX, global::A.LB.C, dMinimum, dMaximum, iAxis, clipRect, isDefaultAxis);

				foreach (BatchTextDrawItem textItem in m_viewXY.PT)
				{
					IVC(clipRect, textItem);
				}

				m_rd.SetClipRect(topClipRect);
				WYC(axisX, dMinimum, dMaximum, iAxis, scale);
				m_rd.SetClipRect(topClipRect);
				KZC(axisX, dMinimum, dMaximum, false, iAxis);
			}

			//Reset clipping
			m_rd.SetClipRect(RectangleF.Empty);
			this.PaintAxisAnnotations(axisX, dMinimum, dMaximum, iAxis, iMode, graph_rectangle, false, scale);

			//Set width back to original
			this.au = prev_Width;
			this.GM = prev_m_margin_Left;
			this.IM = prev_m_margin_Right;
			this.m_viewXY.m_iMarginLeft = this.GM;
			this.m_viewXY.m_iMarginRight = this.IM;
		}

		/// <summary>
		/// Paint the first <paramref name="axisCount"/> X axes of <see cref="m_viewXY"/>, one pass per scale area.
		/// </summary>
		/// <param name="axisCount">Count of X axes to paint.</param>
		private void PaintViewAxisY_v42(int axisCount)
		{
			// axisCount must not exceed the count of m_listXAxes.
			for (int aaa = 0; aaa < axisCount; aaa++)
			{
				//Get X-Axis reference.
				AxisX axisY = m_viewXY.m_listXAxes[aaa];
				
				int segmentIndex = axisY.m_iGridSegmentIndex;
				bool segmentFound = false;
				// The segment clip is applied only for a valid segment index. Otherwise the
				// current clip stays in effect.
				if (segmentIndex >= 0 && segmentIndex < m_viewXY.WT.SegmentCount)
				{
					axisY.MYB = this.GetAxisYGridRectangle(axisY);
					RectangleF graph_rectangleF = new RectangleF(axisY.MYB.Left, m_viewXY.WT.SegmentTops[segmentIndex], axisY.MYB.Width, m_viewXY.WT.SegmentBottoms[segmentIndex] - m_viewXY.WT.SegmentTops[segmentIndex]);
					m_rd.SetClipRect(graph_rectangleF);
					segmentFound = true;
				}

				// Each scale area is painted with its own minimum and maximum. Otherwise the whole
				// axis range is used with no scale.
				if (axisY.RYB.A != null && 0 < axisY.RYB.A.Count)
				{
					for (int i = 0; i < axisY.RYB.A.Count; i++)
					{
						axisY.OYB = i;

						UWC(axisY, 0, 1, axisY.RYB.A[i].A, axisY.RYB.A[i].C, aaa, axisY.RYB.A[i]);
					}
				}
				else
				{
					axisY.OYB = 0;
					UWC(axisY, 0, 1, axisY.m_dMinimum, axisY.m_dMaximum, aaa, null);
				}
				// The clip is cleared only if it was set above.
				if(segmentFound)
				{
					m_rd.SetClipRect(RectangleF.Empty);
				}
			}
			
		}
		/// <summary>
		/// Get <see cref="m_viewXY"/> rectangle where a <paramref name="axis"/> grid lines are drawn.
		/// </summary>
		private Rectangle GetAxisYGridRectangle(AxisX axis)
		{
			Rectangle graphRect = m_viewXY.AU;
			// When MFC() is true, the rectangle grows by one pixel on each side. For example,
			// (10,10,100,50) becomes (9,9,102,52).
			if(m_viewXY.m_tbMarginBorder.MFC())
			{
				graphRect.X -= 1;
				graphRect.Y -= 1;
				graphRect.Width += 2;
				graphRect.Height += 2;
			}
			return graphRect;
		}

		/// <summary>
		/// Paint the annotations bound to <paramref name="axis"/> and draw their batched texts.
		/// </summary>
		/// <param name="axis">X axis the annotations are bound to.</param>
		/// <param name="dMinimum">Scale minimum.</param>
		/// <param name="dMaximum">Scale maximum.</param>
		/// <param name="iAxis">0 or 1.</param>
		/// <param name="iMode">Painting mode.</param>
		/// <param name="graph_rectangle">Target area.</param>
		/// <param name="bFirstPass">True for the annotations painted before the series, false for the ones painted after.</param>
		/// <param name="scale">Scale area, or null.</param>
		private void PaintAxisAnnotations(AxisX axis, double dMinimum, double dMaximum, int iAxis, int iMode, Rectangle graph_rectangle, bool bFirstPass, global::A.FE scale = null)
		{
			// DM is reused across calls. It collects text only from annotations with
			// m_bLayerGrouping and is drawn in one batch at the end.
			DM.Clear();

			// bFirstPass selects ZL, otherwise BM.
			List<AnnotationXY> annotations = bFirstPass ? ZL : BM;
			foreach (AnnotationXY annotation in annotations)
			{
				if (annotation != null)
				{
					annotation.YEC(m_viewXY);
				}
				if (annotation.DP == axis)
				{
					// TDC is cleared so it holds only this pass's items.
					annotation.TDC.Clear();
					NYC(dMinimum, dMaximum, iAxis, iMode, graph_rectangle, annotation, scale);
					if (annotation.m_bLayerGrouping)
					{
						DM.AddRange(annotation.TDC);
					}
				}
			}

			m_rd.DrawRotatedStringBatch(DM, false);
		}

		/// <summary>
		/// Create triangle draw data covering the clip areas of <paramref name="series"/>.
		/// </summary>
		/// <param name="series">Series with clip areas.</param>
		/// <param name="xMinimum">X scale minimum.</param>
		/// <param name="xMaximum">X scale maximum.</param>
		/// <param name="yRangeStart">First value passed to the Y axis conversion.</param>
		/// <param name="yRangeEnd">Second value passed to the Y axis conversion.</param>
		/// <returns>Draw data, or null if there is nothing to draw.</returns>
		private object CreateClipAreaDrawData(SeriesBaseXY series, double xMinimum, double xMaximum, float yRangeStart, float yRangeEnd)
		{
			ClipArea[] clipAreas = series.XJB;
			if (clipAreas == null || series.DP == null || series.EP == null)
			{
				return null;
			}
			int areaCount = clipAreas.Length;
			if (areaCount == 0)
			{
				return null;
			}

			double[] xValues = new double[areaCount * 2];
			int[] xMargins = new int[areaCount * 2];
			double[] yValues = new double[areaCount * 2];
			int[] yMargins = new int[areaCount * 2];
			int xCount = 0;
			int yCount = 0;

			// Bounds are one pixel beyond ZT on every side, so the bands reach past its edges.
			float top = m_viewXY.ZT.Top - 1;
			float bottom = m_viewXY.ZT.Bottom + 1;
			float left = m_viewXY.ZT.Left - 1;
			float right = m_viewXY.ZT.Right + 1;

			for (int index = 0; index < areaCount; index++)
			{
				double begin = clipAreas[index].Begin;
				double end = clipAreas[index].End;
				ClipDirection direction = clipAreas[index].ClipDirection;
				int margin = clipAreas[index].MarginPixels;

				if (direction == ClipDirection.X)
				{
					//Skip areas completely outside the X range
					if (!(begin < xMinimum && end < xMinimum) && !(begin > xMaximum && end > xMaximum))
					{
						xMargins[xCount] = margin;
						xValues[xCount++] = begin;
						xMargins[xCount] = margin;
						xValues[xCount++] = end;
					}
				}
				else if (direction == ClipDirection.Y)
				{
					yMargins[yCount] = margin;
					yValues[yCount++] = begin;
					yMargins[yCount] = margin;
					yValues[yCount++] = end;
				}
			}

			// Each kept area contributes two values and six vertices (two triangles). For example,
			// 3 kept areas give 6 values and 18 vertices.
			PointFloat[] vertices = new PointFloat[(xCount + yCount) / 2 * 6];
			int vertexIndex = 0;

			if (xCount > 0)
			{
				// Trim so the conversion receives only the kept values, paired begin/end.
				if (xCount != areaCount * 2)
				{
					Array.Resize(ref xValues, xCount);
					Array.Resize(ref xMargins, xCount);
				}
				float[] xCoords = series.DP.YMD(xValues, xMinimum, xMaximum);

				for (int index = 0; index < xCount; index += 2)
				{
					float margin = xMargins[index];
					float start, stop;
					// The converted coordinates can come out in either order, for example when
					// Begin is greater than End, so the smaller one becomes start.
					if (xCoords[index] < xCoords[index + 1])
					{
						// The margin widens the band on both sides. For example, coordinates 100
						// and 140 with margin 3 give 97..143.
						start = xCoords[index] - margin;
						stop = xCoords[index + 1] + margin;
					}
					else
					{
						start = xCoords[index + 1] - margin;
						stop = xCoords[index] + margin;
					}

					// A band with no extent adds no triangles.
					if (stop > start)
					{
						// Two triangles: (start,top),(stop,top),(stop,bottom) and
						// (start,top),(stop,bottom),(start,bottom).
						vertices[vertexIndex++] = new PointFloat { X = start, Y = top };
						vertices[vertexIndex++] = new PointFloat { X = stop, Y = top };
						vertices[vertexIndex++] = new PointFloat { X = stop, Y = bottom };
						vertices[vertexIndex++] = new PointFloat { X = start, Y = top };
						vertices[vertexIndex++] = new PointFloat { X = stop, Y = bottom };
						vertices[vertexIndex++] = new PointFloat { X = start, Y = bottom };
					}
				}
			}

			if (yCount > 0)
			{
				if (yCount != areaCount * 2)
				{
					Array.Resize(ref yValues, yCount);
					Array.Resize(ref yMargins, yCount);
				}
				float[] yCoords = series.EP.AND(yValues, yRangeStart, yRangeEnd, false);

				for (int index = 0; index < yCount; index += 2)
				{
					float margin = yMargins[index];
					float start, stop;
					if (yCoords[index] < yCoords[index + 1])
					{
						start = yCoords[index] - margin;
						stop = yCoords[index + 1] + margin;
					}
					else
					{
						start = yCoords[index + 1] - margin;
						stop = yCoords[index] + margin;
					}

					if (stop > start)
					{
						vertices[vertexIndex++] = new PointFloat { X = left, Y = start };
						vertices[vertexIndex++] = new PointFloat { X = right, Y = start };
						vertices[vertexIndex++] = new PointFloat { X = right, Y = stop };
						vertices[vertexIndex++] = new PointFloat { X = left, Y = start };
						vertices[vertexIndex++] = new PointFloat { X = right, Y = stop };
						vertices[vertexIndex++] = new PointFloat { X = left, Y = stop };
					}
				}
			}

			// Draw data is made only for a non-empty vertex array. Otherwise the result is null.
			if (vertices.Length != 0)
			{
				Arction.RenderingEngine.DrawData drawData = null;
				m_rd.MakeTriangleDrawData(ref drawData, vertices, -1, true);
				return drawData;
			}
			return null;
		}

		#endregion Methods
	}
}
