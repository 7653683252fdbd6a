/*
 * Renders the chart's XY view in one paint pass. PaintEventCore checks the view and its axes, lays
 * out margins and graph segments, and prepares the render target. It then clips each X axis to its
 * graph segment and hands it to the PaintGridX overloads. The list overload splits an axis into
 * its grid sections, and the range overload draws every layer for one value range inside one clip
 * rectangle. A sweeping axis can be drawn as two regions, one on each side of the sweep gap. The
 * margin fields of the view and the chart are shared, mutable state: grid painting overwrites them
 * for each section and puts them back afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Arction.RenderingDefinitions;

namespace Arction.Wpf.Charting
{
	/// <summary>
	/// <para>Chart control rendering of the 2D XY chart (View) that encapsulates the axes and series</para>
	/// </summary>
	public sealed partial class LightningChart
	{
		/// <summary>
		/// Runs one full paint of the XY view. It returns without drawing if the view is gone, an
		/// axis list is empty, the plot rectangle has no area, neither of the two feature entries
		/// is positive, ZDD reports true, or no X axis has grid sections.
		/// </summary>
		private void PaintEventCore(global::A.OC paintArgs)
		{
			if (m_viewXY == null)
			{
				return;// Dispose() has been called, cannot render
			}
			if (m_viewXY.F == null || m_viewXY.H == null)
			{
				m_viewXY.TDC(this);
			}

			// Both axis lists must have at least one entry. The annotation pass below relies on
			// this when it reads m_listXAxes[0] without a bounds check.
			if (m_viewXY.m_listXAxes == null || m_viewXY.m_listXAxes.Count < 1 || m_viewXY.m_listYAxes == null || m_viewXY.m_listYAxes.Count < 1)
			{
				return;//Cannot render
			}
			ChartUpdateTypes updateType;
			// PXC supplies the update type for this pass, and it is copied to the render options
			// only when they exist.
			PXC(out updateType);
			if (m_renderOptions != null)
				m_renderOptions.UpdateType = updateType;

			UUC();

			global::A.NC prevState = BS;
			// The finally block always restores BS-related state through SID with prevState, on
			// early returns and exceptions too. On the path that calls SID before returning, QAB is
			// null, and finally does not run it a second time.
			try
			{
				// A new TC wraps the paint arguments on every pass. Because QAB is non-null from
				// here on, the finally block runs SID on every later exit.
				QAB = new global::A.TC(paintArgs, this);
				QUC(QAB);
				BS = global::A.NC.A;

				//Set autolabelling to be recalculated
				if (m_viewXY.m_autoLabelLocator != null)
				{
					// Flagging the label locator makes labels be recomputed against this pass's
					// layout rather than reused.
					m_viewXY.m_autoLabelLocator.m_bRecalculate = true;
				}

				QAB.Q = false;
				GDIRectFEmpty = RectangleF.Empty;
				VID();

				if (m_title != null && m_title.m_bVisible && !m_title.LB)
				{
					if (m_title.m_font.m_fontWinforms == null)
					{
						m_title.m_font.PNE();
					}
					if (m_title.UDB < 0f)
					{
						m_title.UDB = Arction.Wpf.Charting.Axes.AxisX.QPC(m_title.m_strTitleText, m_title.m_font.m_fontWinforms, m_title.m_dAngle, TV);
					}
				}

				// The cast truncates fractional margins, so 10.7 becomes 10. The values are kept
				// both as locals and in the view's integer margin fields.
				int marginLeft = m_viewXY.m_iMarginLeft = (int)m_viewXY.m_margins.Left;
				int marginRight = m_viewXY.m_iMarginRight = (int)m_viewXY.m_margins.Right;
				int marginTop = m_viewXY.m_iMarginTop = (int)m_viewXY.m_margins.Top;
				int marginBottom = m_viewXY.m_iMarginBottom = (int)m_viewXY.m_margins.Bottom;

				// The width passed is KS less QZ and SZ. For example, 800 − 50 − 30 gives 720.
				m_viewXY.INE(KS - QZ - SZ, TV);
				m_viewXY.JNE(KS - QZ - SZ, TV);
				LX.MB(m_viewXY, TV, KS, JS, 5, XU);
				m_viewXY.TCC = m_viewXY.GetGraphSegmentInfo();

				// A non-negative result is treated as the index of an invalid Y-axis segment. It
				// aborts the paint with a ChartException, and the finally block still restores
				// state.
				int invalidSegmentIndex = m_viewXY.FNE();
				if (invalidSegmentIndex >= 0)
				{
					throw new ChartException(this, MessageType.InvalidSegmentForYAxis, global::A.DM.C(27863) + invalidSegmentIndex.ToString(), false);
				}

				// Layered is used when the view has no axis layout object.
				YAxesLayout yAxesLayout = YAxesLayout.Layered;
				if (m_viewXY.m_axisLayout != null)
				{
					yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
				}
				m_viewXY.TCC = m_viewXY.GetGraphSegmentInfo();
				PDD(EAB, KAB, marginLeft, marginRight, marginTop, marginBottom, yAxesLayout);
				TR = true;

				// When BS equals NC.C, the existing transforms are shifted by GT. Any other state
				// clears the clip, fills the target with the clear colour and resets both
				// transforms.
				if (BS == global::A.NC.C)
				{
					if (QAB.C != null)
					{
						QAB.C.TranslateTransform(GT.X, GT.Y);
					}
					if (QAB.F != null)
					{
						QAB.F.Q(GT.X, GT.Y);
					}
				}
				else
				{
					QAB.YB(GDIRectFEmpty);
					QAB.UB(m_iColorRenderDeviceClear);
					if (QAB.C != null)
					{
						QAB.C.ResetTransform();
					}
					if (QAB.F != null)
					{
						QAB.F.O();
					}
				}

				IList<Arction.Wpf.Charting.Axes.AxisY> axisYList = m_viewXY.m_listYAxes;
				if (axisYList == null)
				{
					axisYList = new List<Arction.Wpf.Charting.Axes.AxisY>();
				}
				// Each Y axis starts the layout with ZL false and RF at -1.
				foreach (Arction.Wpf.Charting.Axes.AxisY tempAxisY in axisYList)
				{
					tempAxisY.ZL = false;
					tempAxisY.RF = -1;
				}
				m_viewXY.JNE(KS - QZ - SZ, TV);
				m_viewXY.HNE();
				m_viewXY.WCC = ExtensionsClass.SC(m_viewXY.IZD());

				// The previous SAB is disposed before it is replaced, so only one instance is held
				// at a time.
				if (SAB != null)
					SAB.Dispose();

				SAB = QAB.VB(m_viewXY.WCC, 0d, Color.White, Color.White, 0d);
				// A plot rectangle with zero or negative size ends the pass early. If margin
				// auto-adjustment is off, an information message is reported first.
				if (m_viewXY.WCC.Width <= 0 || m_viewXY.WCC.Height <= 0)
				{
					if (_featureNumbers[8] > 0)
					{
						ALD();
					}
					if (m_viewXY.m_axisLayout.m_bAutoAdjustMargins == false)
					{
						//Margin calculations are disabled
						CIC(MessageSeverity.Information, MessageType.InvalidPropertySetting, this, "PaintEventCore", "", false, null);
					}
					ODD();
					return;
				}
				m_viewXY.TCC = m_viewXY.GetGraphSegmentInfo();

				// Set number of axis after everything was calculated
				m_viewXY.m_iPreviousTimerRoundYAxisCount = m_viewXY.m_listYAxes == null ? 0 : m_viewXY.m_listYAxes.Count;
				m_viewXY.m_iPreviousTimerRoundXAxisCount = m_viewXY.m_listXAxes == null ? 0 : m_viewXY.m_listXAxes.Count;
				m_viewXY.XCC = new Rectangle(m_viewXY.WCC.X, m_viewXY.WCC.Y, m_viewXY.WCC.Width, m_viewXY.WCC.Height);

				int[] featureNumbers = _featureNumbers;
				XKD();
				if (featureNumbers[8] <= 0 && featureNumbers[9] <= 0)
				{
					SID(prevState, true);
					ODD();
					return;
				}

				WKD();

				// plotRect keeps the unshrunk rectangle so that WCC can be restored after the
				// series pass when BS equals NC.C.
				Rectangle plotRect = m_viewXY.WCC;
				if (NR.m_tbMarginBorder.XGC())
				{
					VKD();
				}
				//The plot area
				m_viewXY.XCC = new Rectangle(m_viewXY.WCC.X + 1, m_viewXY.WCC.Y + 1, m_viewXY.WCC.Width - 2, m_viewXY.WCC.Height - 2);
				m_viewXY.WCC = new Rectangle(m_viewXY.WCC.X + 1, m_viewXY.WCC.Y + 1, m_viewXY.WCC.Width - 1, m_viewXY.WCC.Height - 1);
				QAB.YB(m_viewXY.XCC);

				// The transform current at this point is saved and reassigned after the map block,
				// so later drawing starts from it again. Which transform is saved depends on
				// whether PAB.A equals NC.J.
				Matrix matrix = null;
				if (PAB.A == global::A.NC.J)
				{
					matrix = QAB.F.XC;
				}
				else
				{
					matrix = QAB.C.Transform;
				}

				if (ZDD())
				{
					ODD();
					return;
				}

				// Each X axis receives the current sizes through XPC. Painting continues only if
				// at least one axis then has a non-empty WK.A list.
				bool hasGridSections = false;
				IList<Arction.Wpf.Charting.Axes.AxisX> axisXList = m_viewXY.m_listXAxes;
				if (axisXList == null)
				{
					axisXList = new List<Arction.Wpf.Charting.Axes.AxisX>();
				}
				foreach (Arction.Wpf.Charting.Axes.AxisX tempAxisX in axisXList)
				{
					tempAxisX.XPC(KS, JS, QZ, RZ, SZ, TZ);
					if (tempAxisX.WK.A != null && 0 < tempAxisX.WK.A.Count)
					{
						hasGridSections = true;
					}
				}
				if (!hasGridSections)
				{
					ODD();
					return;
				}

				// mapRenderedBehind becomes false only when the map has a non-negative layer
				// index. In that case CJD is called per X axis below and inside PaintGridX
				// instead.
				bool mapRenderedBehind = true;
				if (m_viewXY.m_map != null && _featureNumbers[9] > 0)
				{
					VY = true;
					HED();
					WID(false);
					if (m_viewXY.m_map.m_iRenderIntensitySeriesBeforeLayerIndex < 0)
					{
						//at the back
						YID();
					}
					else
					{
						//in the middle of series
						mapRenderedBehind = false;
						EJD(true);
					}
					WID(true);
					XID();
					VY = true;
				}

				if (PAB.A == global::A.NC.J)
				{
					QAB.F.XC = matrix;
				}
				else
				{
					QAB.C.Transform = matrix;
				}
				QAB.YB(m_viewXY.XCC);

				axisXList = m_viewXY.m_listXAxes;
				if (axisXList == null)
				{
					axisXList = new List<Arction.Wpf.Charting.Axes.AxisX>();
				}
				// Static trigger grid lines drawn behind are considered only when the static major
				// grid is visible. The minor lines additionally need their own visibility and
				// behind flags.
				foreach (Arction.Wpf.Charting.Axes.AxisX x in axisXList)
				{
					if (x.m_enumScrollMode == XAxisScrollMode.Triggering && x.m_triggering.m_staticXGridMajorOptions.m_bVisible)
					{
						//Draw trigger grid lines behind - static grid lines
						if (x.m_triggering.m_staticXGridMinorOptions.m_bVisible && x.m_triggering.m_staticXGridMinorOptions.m_bBehind)
						{
							UKD(x);
						}
						if (x.m_triggering.m_staticXGridMajorOptions.m_bBehind)
						{
							TKD(x);
						}
					}

					if (!mapRenderedBehind && _featureNumbers[9] > 0)
					{
						CJD(x);
					}
				}

				// A single sweeping X axis is enough to turn off isGridOverLayers. Intensity maps
				// are then drawn per region inside PaintGridX rather than up front.
				bool isGridOverLayers = true;
				int axisCount = m_viewXY.m_listXAxes == null ? 0 : m_viewXY.m_listXAxes.Count;
				int i;
				Arction.Wpf.Charting.Axes.AxisX axis;
				for (i = 0; i < axisCount; i++)
				{
					axis = m_viewXY.m_listXAxes[i];
					if (axis.m_enumScrollMode == XAxisScrollMode.Sweeping)
					{
						isGridOverLayers = false;
					}
				}

				// With the zero visibility order, intensity maps and the NKD grid pass come before
				// the per-axis loop. With FrontOfSeries they come after it.
				if (m_viewXY.m_axisLayout.m_gridVisibilityOrder == 0)
				{
					if (isGridOverLayers)
					{
						PaintIntensityMapsXAxes(axisCount);
					}
					NKD(false, true);
				}

				IList<Arction.Wpf.Charting.SeriesXY.Band> bands = m_viewXY.m_listBands;
				if (bands == null)
				{
					bands = new List<Arction.Wpf.Charting.SeriesXY.Band>();
				}
				foreach (Arction.Wpf.Charting.SeriesXY.Band band in bands)
				{
					band.BOB = true;
				}
				IList<Arction.Wpf.Charting.SeriesXY.ConstantLine> constantlines = m_viewXY.m_listConstantLineSeries;
				if (constantlines == null)
				{
					constantlines = new List<Arction.Wpf.Charting.SeriesXY.ConstantLine>();
				}
				foreach (Arction.Wpf.Charting.SeriesXY.ConstantLine constantLine in constantlines)
				{
					constantLine.BOB = true;
				}

				// LS, MS, NS and PS take copies of JS, KS, QZ and SZ before the loop, which
				// temporarily overwrites QZ and SZ.
				XZC();
				LS = JS;
				MS = KS;
				NS = QZ;
				PS = SZ;

				bool isSweeping;
				int orientationOfShift;
				double visibleScrollLength;
				double sweepingGapX;
				int iOffset;
				RectangleF rectFloat;
				double dVal;
				int plotLeft;
				Rectangle backupPlotArea;
				int gapPixels;
				int scrollStartCoord;
				int leftMarginTemp;
				int rightMarginTemp;
				int tempPlotAreaLeftTemp;
				int tempPlotAreaRightTemp;
				for (i = 0; i < axisCount; i++)
				{
					axis = m_viewXY.m_listXAxes[i];
					if (axis.F == null || axis.H == null)
					{
						axis.TDC(m_viewXY);
					}
					isSweeping = axis.m_enumScrollMode == XAxisScrollMode.Sweeping;
					if (isSweeping)
					{
						//orientation values
						//1: left->right
						//2: right->left
						orientationOfShift = 1;

						// For example, with minimum 0, maximum 100 and a 10% gap, sweepingGapX is
						// 10. A scroll position of 95 exceeds 90 and selects orientation 2, while
						// 50 keeps orientation 1 and a single region.
						visibleScrollLength = axis.m_dMaximum - axis.m_dMinimum;
						sweepingGapX = axis.m_dSweepingGapPercents * visibleScrollLength / 100.0;
						if (axis.m_dScrollPos > axis.m_dMaximum - sweepingGapX)
						{
							orientationOfShift = 2;
						}

						if (orientationOfShift == 1)
						{
							axis.RK = m_viewXY.XCC;
							// With a margin border, the region grows by one pixel on each side so
							// the grid covers the border edges.
							if (m_viewXY.m_tbMarginBorder.WGC()) //when background margin is present, render grid on top of border edges
							{
								axis.RK.X -= 1;
								axis.RK.Y -= 1;
								axis.RK.Width += 2;
								axis.RK.Height += 2;
							}
							iOffset = axis.m_iGridSegmentIndex;
							if (iOffset >= 0 && iOffset < m_viewXY.TCC.SegmentCount)
							{
								rectFloat = new RectangleF(axis.RK.Left, m_viewXY.TCC.SegmentTops[iOffset], axis.RK.Width, m_viewXY.TCC.SegmentBottoms[iOffset] - m_viewXY.TCC.SegmentTops[iOffset]);
								QAB.YB(rectFloat);
							}
							else
							{
								QAB.YB(axis.RK);
							}
							PaintGridX(0, orientationOfShift, mapRenderedBehind, isGridOverLayers, i, axis, axis.WK.A);
						}
						else
						{
							//Use two areas for drawing
							dVal = axis.m_dScrollPos - visibleScrollLength + sweepingGapX;
							// dVal is the value where the older data begins. For example, 95 − 100
							// + 10 gives 5. RK runs from that coordinate to one pixel before the
							// right plot edge, or, when reversed, from the plot left to one pixel
							// before that coordinate.
							axis.RK.X = MathRoutines.RoundToInt(axis.ValueToCoord(dVal, true));
							axis.RK.Y = m_viewXY.XCC.Y;
							axis.RK.Height = m_viewXY.XCC.Height;
							axis.RK.Width = KS - m_viewXY.m_iMarginRight - axis.RK.X - 1;
							if (axis.m_bReversed)
							{
								plotLeft = m_viewXY.XCC.X;
								axis.RK.X = plotLeft;
								axis.RK.Width = MathRoutines.RoundToInt(axis.ValueToCoord(dVal, true)) - plotLeft - 1;
							}
							else
							{
								axis.RK.X = MathRoutines.RoundToInt(axis.ValueToCoord(dVal, true));
								axis.RK.Width = KS - m_viewXY.m_iMarginRight - axis.RK.X - 1;
							}
							axis.RK.Y = m_viewXY.XCC.Y;
							axis.RK.Height = m_viewXY.XCC.Height;
							if (m_viewXY.m_tbMarginBorder.WGC()) //when background margin is present, render grid on top of border edges
							{
								axis.RK.Y -= 1;
								axis.RK.Height += 2;
								axis.RK.Width += 1;
							}

							backupPlotArea = m_viewXY.XCC;
							// The gap in pixels is the plot width times the gap percentage. For
							// example, (800 − 50 − 50) × 10 / 100 gives 70. SK then covers the
							// newer data up to the scroll-start coordinate and is shifted right
							// when start plus gap passes the right edge.
							gapPixels = MathRoutines.RoundToInt((KS - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * axis.m_dSweepingGapPercents / 100.0);
							if (axis.m_bReversed)
							{
								scrollStartCoord = MathRoutines.RoundToInt(axis.IPC(axis.m_dScrollPos - visibleScrollLength, false));
								axis.SK.X = scrollStartCoord;
								if (scrollStartCoord - gapPixels < backupPlotArea.Left)
								{
									axis.SK.Width = backupPlotArea.Right - backupPlotArea.Left - gapPixels;
								}
								else
								{
									axis.SK.Width = backupPlotArea.Right - scrollStartCoord;
								}
							}
							else
							{
								scrollStartCoord = MathRoutines.RoundToInt(axis.IPC(axis.m_dScrollPos - visibleScrollLength, false));
								axis.SK.X = backupPlotArea.X;
								if (scrollStartCoord + gapPixels > KS - m_viewXY.m_iMarginRight)
								{
									axis.SK.X += scrollStartCoord + gapPixels - (KS - m_viewXY.m_iMarginRight);
								}
								axis.SK.Width = scrollStartCoord - axis.SK.X;
							}
							axis.SK.Y = backupPlotArea.Y;
							axis.SK.Height = backupPlotArea.Height;
							if (m_viewXY.m_tbMarginBorder.WGC())
							{
								axis.SK.X -= 1;
								axis.SK.Y -= 1;
								axis.SK.Height += 2;
								axis.SK.Width += 1;
							}

							// A region is painted only when its width is positive. RK uses screen
							// offset 0 with the WK.A sections, and SK uses offset 1 with WK.C.
							// After painting, each rectangle is stretched to full height JS and
							// the clip is cleared.
							if (axis.RK.Width > 0)
							{
								iOffset = axis.m_iGridSegmentIndex;
								if (iOffset >= 0 && iOffset < m_viewXY.TCC.SegmentCount)
								{
									rectFloat = new RectangleF(axis.RK.Left, m_viewXY.TCC.SegmentTops[iOffset], axis.RK.Width, m_viewXY.TCC.SegmentBottoms[iOffset] - m_viewXY.TCC.SegmentTops[iOffset]);
									QAB.YB(rectFloat);
								}
								else
								{
									QAB.YB(axis.RK);
								}

								axis.TK = 0;
								PaintGridX(0, orientationOfShift, mapRenderedBehind, isGridOverLayers, i, axis, axis.WK.A);
								axis.RK.Y = 0;
								axis.RK.Height = JS;
								if (axis.m_bReversed)
								{
									axis.RK.Width = KS - axis.RK.Right;
								}
								else
								{
									axis.RK.Width = KS - axis.RK.X;
								}
								QAB.YB(Rectangle.Empty);
							}

							if (axis.SK.Width > 0)
							{
								iOffset = axis.m_iGridSegmentIndex;
								if (iOffset >= 0 && iOffset < m_viewXY.TCC.SegmentCount)
								{
									rectFloat = new RectangleF(axis.SK.Left, m_viewXY.TCC.SegmentTops[iOffset], axis.SK.Width, m_viewXY.TCC.SegmentBottoms[iOffset] - m_viewXY.TCC.SegmentTops[iOffset]);
									QAB.YB(rectFloat);
								}
								else
								{
									QAB.YB(axis.SK);
								}

								PaintGridX(1, orientationOfShift, mapRenderedBehind, isGridOverLayers, i, axis, axis.WK.C);
								axis.SK.Height = JS;
								QAB.YB(Rectangle.Empty);
							}
						}
					}
					else
					{
						// Normal scrolling axes
						axis.RK = TDD(axis);
						iOffset = axis.m_iGridSegmentIndex;
						if (iOffset >= 0 && iOffset < m_viewXY.TCC.SegmentCount)
						{
							rectFloat = new RectangleF(axis.RK.Left, m_viewXY.TCC.SegmentTops[iOffset], axis.RK.Width, m_viewXY.TCC.SegmentBottoms[iOffset] - m_viewXY.TCC.SegmentTops[iOffset]);
							QAB.YB(rectFloat);
						}
						else
						{
							QAB.YB(axis.RK);
						}
						if (axis.WK.A != null && 0 < axis.WK.A.Count)
						{
							leftMarginTemp = QZ;
							rightMarginTemp = SZ;
							tempPlotAreaLeftTemp = m_viewXY.m_iMarginLeft;
							tempPlotAreaRightTemp = m_viewXY.m_iMarginRight;

							ZGC();
							YGC();

							PaintGridX(0, 1, mapRenderedBehind, isGridOverLayers, i, axis, axis.WK.A);

							QZ = leftMarginTemp;
							SZ = rightMarginTemp;

							m_viewXY.m_iMarginLeft = tempPlotAreaLeftTemp;
							m_viewXY.m_iMarginRight = tempPlotAreaRightTemp;
						}
						else
						{
							axis.TK = 0;
							// An axis without sections is painted over its whole
							// minimum-to-maximum range, with index -1 meaning no section.
							PaintGridX(0, 1, mapRenderedBehind, isGridOverLayers, i, axis.m_dMinimum, axis.m_dMaximum, axis.m_dMinimum, axis.RK, axis, -1);
						}
					}
				}

				//Second phase for Grid
				if (m_viewXY.m_axisLayout.m_gridVisibilityOrder == GridVisibilityOrder.FrontOfSeries)
				{
					if (isGridOverLayers)
					{
						PaintIntensityMapsXAxes(axisCount);
					}
					NKD(false, true);
				}

				IJD();

				NKD(true, false);

				// MAB is a one-shot flag: it is cleared, and ZQC then runs on the first KAB
				// entries of IAB.
				if (MAB)
				{
					MAB = false;
					for (int imravgi = 0; imravgi < KAB; imravgi++)
					{
						IAB[imravgi].ZQC();
					}
				}
				QAB.XB();
				// WCC gets back its unshrunk rectangle, and VKD reruns when the border test
				// passes.
				if (BS == global::A.NC.C)
				{
					m_viewXY.WCC = plotRect;
					if (NR.m_tbMarginBorder.XGC())
					{
						VKD();
					}
				}
				QAB.YB(GDIRectFEmpty);

				if (featureNumbers[8] > 0)
				{
					HJD();
					FJD();
				}

				IList<Arction.Wpf.Charting.Annotations.AnnotationXY> annotations = m_viewXY.m_listAnnotations;
				if (annotations == null)
				{
					annotations = new List<Arction.Wpf.Charting.Annotations.AnnotationXY>();
				}
				// Only visible annotations that are not behind the axes are drawn here. Each takes
				// its X range from its own MB when set, or otherwise from the first X axis, and is
				// then added to EZ.
				foreach (Arction.Wpf.Charting.Annotations.AnnotationXY related in annotations)
				{
					if (related.m_bVisible && related.m_bRenderBehindAxes == false)
					{
						if (related.MB != null)
						{
							AKD(related.MB.m_dMinimum, related.MB.m_dMaximum, 0, 1, Rectangle.Empty, related, null);
						}
						else
						{
							AKD(m_viewXY.m_listXAxes[0].m_dMinimum, m_viewXY.m_listXAxes[0].m_dMaximum, 0, 1, Rectangle.Empty, related, null);
						}
						EZ.Add(related);
					}
				}

				IList<Arction.Wpf.Charting.SeriesXY.PolygonSeries> arr = m_viewXY.m_listPolygonSeries;
				if (arr == null)
				{
					arr = new List<Arction.Wpf.Charting.SeriesXY.PolygonSeries>();
				}
				foreach (Arction.Wpf.Charting.SeriesXY.PolygonSeries polygonseries in arr)
				{
					// GEC is called through the SeriesBaseXY reference with false for every
					// polygon series.
					Arction.Wpf.Charting.SeriesXY.SeriesBaseXY baseSeries = polygonseries;
					baseSeries.GEC(false);
				}

				if (featureNumbers[8] > 0)
				{
					LX.MB(m_viewXY, TV, KS, JS, 5, XU);
					ALD();
					GJD(m_viewXY);
				}

				//Draw watermarks, if any
				if (KW.Status == 1)
				{
					if (QV)
					{
						JXC();
					}
					else if (KW.IsAcademic)
					{
						IXC();
					}
				}
				else if (KW.Status == 2)
				{
					GXC();
				}
			}
			finally
			{
				if (QAB != null)
					SID(prevState, false);
			}
		}

		/// <summary>
		/// When the list has sections, each section is painted with margins taken from its J
		/// rectangle. For example, with KS 800 and a J spanning 100 to 400, the left margin is 100
		/// and the right margin is 400. The section index goes to TK for offset 0 and to UK
		/// otherwise. Margins are restored after the loop.
		/// </summary>
		private void PaintGridX(int iScreenOffset, int orientationOfShift, bool paintMode, bool isGridOverLayers, int axisIndex, Axes.AxisX axis, List<global::A.VH> gridList)
		{
			if (gridList != null && 0 < gridList.Count)
			{
				int leftMarginTemp = QZ;
				int rightMarginTemp = SZ;
				int tempPlotAreaLeftTemp = m_viewXY.m_iMarginLeft;
				int tempPlotAreaRightTemp = m_viewXY.m_iMarginRight;
				YGC();
				ZGC();
				m_viewXY.HNE();
				for (int gridParamsi = 0; gridParamsi < gridList.Count; gridParamsi++)
				{
					global::A.VH gridParams = gridList[gridParamsi];

					QZ = m_viewXY.m_iMarginLeft = (int)gridParams.J.Left;
					SZ = m_viewXY.m_iMarginRight = (int)(KS - gridParams.J.Right);
					if (iScreenOffset == 0)
					{
						axis.TK = gridParamsi;
					}
					else
					{
						axis.UK = gridParamsi;
					}
					PaintGridX(iScreenOffset, orientationOfShift, paintMode, isGridOverLayers, axisIndex, gridParams.A, gridParams.C, gridParams.A, new Rectangle((int)gridParams.J.X, axis.RK.Y, (int)gridParams.J.Width, axis.RK.Height), axis, gridParamsi);
				}
				PYC();
				QZ = leftMarginTemp;
				SZ = rightMarginTemp;
				m_viewXY.m_iMarginLeft = tempPlotAreaLeftTemp;
				m_viewXY.m_iMarginRight = tempPlotAreaRightTemp;
				return;
			}

			// Without sections the whole axis range and RK are used, with TK set to 0 or UK set to
			// 1.
			if (iScreenOffset == 0)
			{
				axis.TK = 0;
			}
			else
			{
				axis.UK = 1;
			}
			PaintGridX(iScreenOffset, orientationOfShift, paintMode, isGridOverLayers, axisIndex, axis.m_dMinimum, axis.m_dMaximum, axis.m_dMinimum, axis.RK, axis, -1);
		}

		/// <summary>
		/// Draws every layer for the value range tempMin to tempMax inside sideScrollArea. A grid
		/// pass comes first and an overlay pass comes last, and most layers in between depend on
		/// feature entry 8. On exit, KS is put back to its entry value and QZ and SZ are copied
		/// into the view margins.
		/// </summary>
		private void PaintGridX(int iScreenOffset, int orientationOfShift, bool paintMode, bool isGridOverLayers, int axisIndex, double tempMin, double tempMax, double tempScrollPos, Rectangle sideScrollArea, Axes.AxisX axis, int vRectIndex = -1)
		{
			global::A.VH v = null;
			int leftMarginTemp = KS;
			int tempPlotAreaLeftTemp = QZ;
			int tempPlotAreaRightTemp = SZ;
			// GPC's result is evaluated once and passed to both KKD and XLD.
			bool intensityMapAxis = axis.GPC(iScreenOffset);
			if (iScreenOffset == 0)
			{
				axis.ZK = axis.WK.F;
			}
			else
			{
				axis.ZK = axis.WK.H;
			}
			// A negative vRectIndex means no section, so v stays null. Otherwise v comes from WK.A
			// for offset 0 or WK.C for offset 1.
			if (0 <= vRectIndex)
			{
				if (iScreenOffset == 0)
				{
					v = axis.WK.A[vRectIndex];
				}
				else
				{
					v = axis.WK.C[vRectIndex];
				}
			}
			axis.AL = v;
			// When any axis sweeps, intensity maps for this region are drawn here through DKD,
			// because PaintIntensityMapsXAxes was skipped.
			if (!isGridOverLayers)
			{
				DKD(axis, iScreenOffset, orientationOfShift, tempMin, tempMax, axisIndex, v);
			}
			QAB.YB(sideScrollArea);

			UID(axis, tempMin, tempMax, iScreenOffset, orientationOfShift, sideScrollArea, true, v);

			if (_featureNumbers[8] > 0)
			{
				QAB.YB(sideScrollArea);
				JJD(axis, tempMin, tempMax, true, iScreenOffset);
				QAB.YB(sideScrollArea);
				HKD(axis, global::A.BC.A, tempMin, tempMax, iScreenOffset, sideScrollArea);
				ZJD(axis, global::A.BC.A, tempMin, tempMax, iScreenOffset, sideScrollArea, vRectIndex);
				YJD(axis, global::A.BC.A, sideScrollArea);
				KKD(axis, tempMin, tempMax, iScreenOffset, sideScrollArea, true, intensityMapAxis);

				// UJD is skipped for the second region (offset 1) and for orientation 2.
				if (iScreenOffset != 1 && orientationOfShift != 2)
				{
					UJD(axis, sideScrollArea, v);
				}
			}

			QAB.YB(sideScrollArea);
			// paintMode carries mapRenderedBehind from the caller.
			if (paintMode)
			{
				if (_featureNumbers[8] > 0)
				{
					XLD(axis, tempMin, tempMax, iScreenOffset, tempScrollPos, orientationOfShift, intensityMapAxis);
				}
				if (_featureNumbers[9] > 0)
				{
					CJD(axis);
				}
				if (iScreenOffset != 1 && orientationOfShift != 2)
				{
					QAB.YB(sideScrollArea);
				}
			}

			if (_featureNumbers[8] > 0)
			{
				RJD(axis, tempMin, tempMax, iScreenOffset, tempScrollPos, orientationOfShift, false);
				NJD(axis, tempMin, tempMax, iScreenOffset, tempScrollPos, orientationOfShift, true);
				OJD(axis, tempMin, tempMax, iScreenOffset, tempScrollPos, orientationOfShift);
				NJD(axis, tempMin, tempMax, iScreenOffset, tempScrollPos, orientationOfShift, false);
				KKD(axis, tempMin, tempMax, iScreenOffset, sideScrollArea, false, intensityMapAxis);
				YJD(axis, global::A.BC.C, sideScrollArea);

				// fplaneTemp spans the region's width at full height from 0 to JS. KJD and the
				// second JJD are clipped to it.
				Rectangle fplaneTemp = new Rectangle(sideScrollArea.X, 0, sideScrollArea.Width, JS);
				QAB.YB(sideScrollArea);
				ZJD(axis, global::A.BC.C, tempMin, tempMax, iScreenOffset, sideScrollArea, vRectIndex);
				HKD(axis, global::A.BC.C, tempMin, tempMax, iScreenOffset, sideScrollArea);

				// Each batched text item in MCC is drawn through JKD against this region.
				foreach (Arction.RenderingDefinitions.BatchTextDrawItem textItem in m_viewXY.MCC)
				{
					JKD(sideScrollArea, textItem);
				}

				QAB.YB(fplaneTemp);
				KJD(axis, tempMin, tempMax, iScreenOffset);
				QAB.YB(fplaneTemp);
				JJD(axis, tempMin, tempMax, false, iScreenOffset);
			}
			QAB.YB(Rectangle.Empty);

			//Render grid overlay
			UID(axis, tempMin, tempMax, iScreenOffset, orientationOfShift, sideScrollArea, false, v);

			KS = leftMarginTemp;
			QZ = tempPlotAreaLeftTemp;
			SZ = tempPlotAreaRightTemp;

			m_viewXY.m_iMarginLeft = QZ;
			m_viewXY.m_iMarginRight = SZ;
		}

		/// <summary>
		/// Draws intensity maps for the first axisCount X axes. Each axis is clipped to its graph
		/// segment when that index is valid, and DKD then runs once per WK.A section with that
		/// section's range, or once over the whole axis. The clip is cleared afterwards only if a
		/// segment clip was set.
		/// </summary>
		private void PaintIntensityMapsXAxes(int axisCount)
		{
			for (int axesi = 0; axesi < axisCount; axesi++)
			{
				Arction.Wpf.Charting.Axes.AxisX axis = m_viewXY.m_listXAxes[axesi];

				int graphSegmentIndex = axis.m_iGridSegmentIndex;
				bool freeArea = false;

				QAB.YB(GDIRectFEmpty);

				if (graphSegmentIndex >= 0 && graphSegmentIndex < m_viewXY.TCC.SegmentCount)
				{
					axis.RK = TDD(axis);
					RectangleF segmentRect = new RectangleF(axis.RK.Left, m_viewXY.TCC.SegmentTops[graphSegmentIndex], axis.RK.Width, m_viewXY.TCC.SegmentBottoms[graphSegmentIndex] - m_viewXY.TCC.SegmentTops[graphSegmentIndex]);
					QAB.YB(segmentRect);
					freeArea = true;
				}

				if (axis.WK.A != null && 0 < axis.WK.A.Count)
				{
					for (int sectionIndex = 0; sectionIndex < axis.WK.A.Count; sectionIndex++)
					{
						axis.TK = sectionIndex;
						DKD(axis, 0, 1, axis.WK.A[sectionIndex].A, axis.WK.A[sectionIndex].C, axesi, axis.WK.A[sectionIndex]);
					}
				}
				else
				{
					axis.TK = 0;
					DKD(axis, 0, 1, axis.m_dMinimum, axis.m_dMaximum, axesi, null);
				}

				if (freeArea)
				{
					QAB.YB(RectangleF.Empty);
				}
			}
		}
	}
}
