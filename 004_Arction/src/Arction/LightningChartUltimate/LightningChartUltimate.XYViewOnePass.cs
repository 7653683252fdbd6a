/*
 * Renders the XY view in one pass onto the ER object created from the MC context. YJC bails out
 * early when there is no view or no axes, then sets up margins and graph rectangles and draws the
 * map tile layers below and above the map content. Next it sorts annotations into behind and front
 * lists, and runs a fixed sequence of drawing calls for each X axis. In sweeping mode that
 * sequence runs over two segments. Afterwards it restores the saved Y axis alignments and tears ER
 * down. ZJC, AKC, BKC, CKC, DKC and EKC are helpers that YJC calls at fixed points, and several of
 * them share the ER, DR, VP, XP and m_viewXY state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using A;
using Arction.LightningChartUltimate;
using Arction.LightningChartUltimate.Axes;
using Arction.LightningChartUltimate.Views.ViewXY;
using Arction.LightningChartUltimate.Annotations;
using Arction.LightningChartUltimate.SeriesXY;

namespace Arction.LightningChartUltimate
{
	/// <summary>
	/// Chart control.
	/// </summary>
    public sealed partial class LightningChartUltimate : UserControl, IChartNode
    {
		/// <summary>
		/// Relies on the fields set during the pass (ER, GM, JP, RP, VP, XP, the view rectangles)
		/// and puts back GM and ER at the end, so the helpers it calls may only be used between its
		/// setup and teardown.
		/// </summary>
		private void YJC(MC context)
		{
			if(m_viewXY == null)
			{
				return;
			}
			
			// Owners are wired up lazily here, before any axis or series is touched below.
			if(m_viewXY.A == null || m_viewXY.B == null)
			{
				m_viewXY.SetSubNodeOwners(this);
			}

			// At least one X axis and one Y axis must exist; without them the per-axis loops and
			// ValueToCoord calls below have nothing to work against.
			if(m_viewXY.m_listXAxes == null || m_viewXY.m_listXAxes.Count < 1 
			   || m_viewXY.m_listYAxes == null || m_viewXY.m_listYAxes.Count < 1)
			{
				return;
			}

			EZB();
			ER = new PC(context, this);
			// GM is replaced by the context's mode for the whole pass and restored from
			// previousMode just before returning.
			LC previousMode = GM;
			GM = context.A;
			if (m_viewXY.m_autoLabelLocator != null)
			{
				m_viewXY.m_autoLabelLocator.m_bRecalculate = true;
			}

			ER.M = false;
			GDIRectFEmpty = RectangleF.Empty;
			AKC();
			BFC(false);
			// The four m_rd values take the view margins as they are at the start of the pass.
			m_rd.GD = m_viewXY.m_iMarginLeft;
			m_rd.HD = m_viewXY.m_iMarginTop;
			m_rd.ID = m_viewXY.m_iMarginRight;
			m_rd.JD = m_viewXY.m_iMarginBottom;
			// In mode LC.B the existing drawing state is shifted by GN. In any other mode it is
			// reset, and GDIRectFEmpty takes the client rectangle, so later ER.NB(GDIRectFEmpty)
			// calls pass that rectangle rather than an empty one.
			if (GM == LC.B)
			{
				if (ER.B != null)
				{
					ER.B.TranslateTransform(GN.X, GN.Y);
				}
				if (ER.C != null)
				{
					ER.C.O(GN.X, GN.Y);
				}
			}
			else
			{
				GDIRectFEmpty = ClientRectangle;
		        ER.JB(RM);
				if (ER.B != null)
				{
					ER.B.ResetTransform();
				}
				if (ER.C != null)
				{
					ER.C.L();
				}
			}

			ER.NB(GDIRectFEmpty);
			m_viewXY.YOB = m_viewXY.GetMarginsRect();
			m_viewXY.XOB = m_viewXY.GetGraphSegmentInfo();
			// Remembers how many axes this pass saw, so that later code can tell when axes were
			// added or removed between passes.
			m_viewXY.m_iPreviousTimerRoundYAxisCount = m_viewXY.m_listYAxes.Count;
			m_viewXY.m_iPreviousTimerRoundXAxisCount = m_viewXY.m_listXAxes.Count;
		    m_viewXY.ZOB = new Rectangle(m_viewXY.YOB.X, m_viewXY.YOB.Y, m_viewXY.YOB.Width, m_viewXY.YOB.Height);
			CMC();
			BMC();
			// The margins rectangle is kept before AMC so that, in mode LC.B, YOB can be set back
			// to it and AMC rerun near the end.
			Rectangle marginsRect = m_viewXY.YOB;
	        AMC();
			// Insets both rectangles after AMC. For example, YOB (50,20,400,300) gives ZOB
			// (51,21,398,298) and YOB (51,21,399,299), so ZOB loses a pixel on every side and YOB
			// only on the left and top.
			m_viewXY.ZOB = new Rectangle(m_viewXY.YOB.X + 1, m_viewXY.YOB.Y + 1, m_viewXY.YOB.Width - 2, m_viewXY.YOB.Height - 2);
			m_viewXY.YOB = new Rectangle(m_viewXY.YOB.X + 1, m_viewXY.YOB.Y + 1, m_viewXY.YOB.Width - 1, m_viewXY.YOB.Height - 1);

			JP = true;
			PFC();
			ER.NB(m_viewXY.ZOB);

			// The matrix is taken from ER.C.VC when DR.A is LC.H, otherwise from ER.B.Transform,
			// and is written back after the map drawing so later axis drawing starts from the same
			// transform.
			Matrix matrix = null;
			if(DR.A == LC.H)
			{
				matrix = ER.C.VC;
			}
			else
			{
				matrix = ER.B.Transform;
			}

			CKC(false);
			// A negative layer index draws the map through EKC before any axis and later runs BNC
			// and IKC inside each axis segment. Otherwise KKC draws it here and IKC runs once per
			// axis in the loop below, before annotations are sorted.
			bool bBelowEverything = true;
			if (m_viewXY.m_map.m_iRenderIntensitySeriesBeforeLayerIndex < 0)
			{
				EKC();
			}
			else
			{
				bBelowEverything = false;
				KKC();
			}

			// Tile layers flagged above the vector map are drawn only after the map content, and
			// the layers without that flag were drawn before it.
			CKC(true);
			DKC();

			JP = true;
			if(DR.A == LC.H)
			{
				ER.C.VC = matrix;
			}
			else
			{
				ER.B.Transform = matrix;
			}
			
			ER.NB(m_viewXY.ZOB);

	        // For triggering axes with visible static major grid, the minor and major grids
	        // flagged as behind are drawn here, ahead of every axis segment.
	        foreach(AxisX axX in m_viewXY.m_listXAxes)
			{
				if(axX.m_enumScrollMode == XAxisScrollMode.Triggering && axX.m_triggering.m_staticXGridMajorOptions.m_bVisible)
				{
					if(axX.m_triggering.m_staticXGridMinorOptions.m_bVisible && axX.m_triggering.m_staticXGridMinorOptions.m_bBehind)
					{
						ZLC();
					}
					if(axX.m_triggering.m_staticXGridMajorOptions.m_bBehind)
					{
						YLC();
					}
				}

				if(bBelowEverything == false)
				{
					IKC(axX);
				}
			}

			SLC(false, true);
	        RP.Clear();
		    // Only visible annotations are kept, and inside-margin ones are queued ahead of
		    // outside ones. RP ends up ordered behind-inside, behind-outside, front-inside,
		    // front-outside, and ZJC reads VP for behind and XP for front.
		    int count = m_viewXY.m_listAnnotations.Count;
		    var insideAnnotations = new List<Annotations.AnnotationXY>(count);
		    var outsideAnnotations = new List<Annotations.AnnotationXY>(count);
		    foreach(Annotations.AnnotationXY annotation in m_viewXY.m_listAnnotations)
		    {
		        if(annotation.m_bVisible)
		        {
		            if (annotation.m_bLimitInsideGraphMargins)
		            {
		                insideAnnotations.Add(annotation);
		            }
		            else
		            {
		                outsideAnnotations.Add(annotation);
		            }
		        }
		    }

		    VP.Clear();
		    XP.Clear();
		    foreach(Annotations.AnnotationXY insideAnnotation in insideAnnotations)
		    {
		        if(insideAnnotation.m_bBehind)
		        {
		            VP.Add(insideAnnotation);
		        }
		        else
		        {
		            XP.Add(insideAnnotation);
		        }
		    }

		    foreach (Annotations.AnnotationXY outsideAnnotation in outsideAnnotations)
		    {
		        if (outsideAnnotation.m_bBehind)
		        {
		            VP.Add(outsideAnnotation);
		        }
		        else
		        {
		            XP.Add(outsideAnnotation);
		        }
		    }

		    RP.AddRange(VP);
		    RP.AddRange(XP);

	        foreach(AxisX axX2 in m_viewXY.m_listXAxes)
			{
				if(axX2.A == null || axX2.B == null)
				{
					axX2.SetSubNodeOwners(m_viewXY);
				}

				// Every axis that is not sweeping, triggering included, takes the single-segment
				// path in the else branch.
				bool bScrolling = false;
				bScrolling = axX2.m_enumScrollMode == XAxisScrollMode.Sweeping;
				if(bScrolling)
				{
					double dEndPos;
					int sweepPart = 1;
					// Example: minimum 0, maximum 10, gap 10 % gives range 10 and gap 1. A scroll
					// position of 9.5 exceeds 9, so the second sweep part is used.
					double range = axX2.m_dMaximum - axX2.m_dMinimum;
					double gap = axX2.m_dSweepingGapPercents * range / 100.0;
					if(axX2.m_dScrollPos > axX2.m_dMaximum - gap)
					{
						sweepPart = 2;
					}

					if(sweepPart == 1)
					{
						// Sweep part 1 draws the whole graph area as one segment, the same as the
						// non-sweeping path but passing sweepPart to BNC.
						axX2.RI = m_viewXY.ZOB;
						if(!m_viewXY.m_bGraphBordersOverSeries)
						{
							axX2.RI.X -= 1;
							axX2.RI.Y -= 1;
							axX2.RI.Width += 2;
							axX2.RI.Height += 2;
						}

						ER.NB(axX2.RI);
						// Each drawing call is preceded by ER.NB with the segment rectangle or a
						// full-height strip (X and width of RI, Y 0, height PM). The calls marked
						// true run before the series and those marked false or EC.B run after
						// them.
						ILC(axX2, axX2.m_dMinimum, axX2.m_dMaximum);
						ER.NB(axX2.RI);
						ZJC(axX2, axX2.m_dMinimum, axX2.m_dMaximum, 0, 1, axX2.RI, true);
						ER.NB(new Rectangle(axX2.RI.X, 0, axX2.RI.Width, PM));
						PKC(axX2, axX2.m_dMinimum, axX2.m_dMaximum, true);
						ER.NB(axX2.RI);
						LLC(axX2, EC.A, axX2.m_dMinimum, axX2.m_dMaximum, axX2.RI);
						ELC(axX2, EC.A, axX2.m_dMinimum, axX2.m_dMaximum, axX2.RI);
						DLC(axX2, EC.A, axX2.RI);
						ZKC(axX2);
						ER.NB(axX2.RI);
						if(bBelowEverything)
						{
							BNC(axX2, axX2.m_dMinimum, axX2.m_dMaximum, 0, axX2.m_dMinimum, sweepPart);
							IKC(axX2);
						}

						WKC(axX2, axX2.m_dMinimum, axX2.m_dMaximum);
						TKC(axX2, axX2.m_dMinimum, axX2.m_dMaximum);
						SKC(axX2, axX2.m_dMinimum, axX2.m_dMaximum);
						OLC(axX2, axX2.m_dMinimum, axX2.m_dMaximum, 0, axX2.RI);
						DLC(axX2, EC.B, axX2.RI);
						ER.NB(axX2.RI);
						ELC(axX2, EC.B, axX2.m_dMinimum, axX2.m_dMaximum, axX2.RI);
						LLC(axX2, EC.B, axX2.m_dMinimum, axX2.m_dMaximum, axX2.RI);
                        // The GH groups gathered in KOB during this segment's drawing are handled
                        // by NLC against the segment rectangle, then cleared so the next segment
                        // or axis starts empty.
                        foreach (GH group in m_viewXY.KOB)
                        {
                            NLC(axX2.RI, group);
                        }

						m_viewXY.KOB.Clear();
						ER.NB(new Rectangle(axX2.RI.X, 0, axX2.RI.Width, PM));
						QKC(axX2, axX2.m_dMinimum, axX2.m_dMaximum);
						ER.NB(new Rectangle(axX2.RI.X, 0, axX2.RI.Width, PM));
						PKC(axX2, axX2.m_dMinimum, axX2.m_dMaximum, false);
						ER.NB(GDIRectFEmpty);
						ZJC(axX2, axX2.m_dMinimum, axX2.m_dMaximum, 0, 1, axX2.RI, false);
					}
					else
					{
						// The first segment starts at the value one sweep before the scroll
						// position plus the gap. With the numbers above, 9.5 − 10 + 1 = 0.5, and
						// it runs to the right edge, or from the left edge when reversed.
						dEndPos = axX2.m_dScrollPos - range + gap;
						axX2.RI.X = MathRoutines.RoundToInt(axX2.ValueToCoord(dEndPos));
						axX2.RI.Y = m_viewXY.ZOB.Y;
						axX2.RI.Height = m_viewXY.ZOB.Height;
						// The right edge is QM minus the right margin, less one pixel.
						axX2.RI.Width = QM - m_viewXY.m_iMarginRight - axX2.RI.X - 1;
						if(axX2.m_bReversed)
						{
							var graphRect = m_viewXY.ZOB;
							axX2.RI.X = graphRect.X;
							axX2.RI.Width = MathRoutines.RoundToInt(axX2.ValueToCoord(dEndPos)) - graphRect.X - 1;
						}
						else
						{
							axX2.RI.X = MathRoutines.RoundToInt(axX2.ValueToCoord(dEndPos));
							axX2.RI.Width = QM - m_viewXY.m_iMarginRight - axX2.RI.X - 1;
						}

						axX2.RI.Y = m_viewXY.ZOB.Y;
						axX2.RI.Height = m_viewXY.ZOB.Height;
						if(!m_viewXY.m_bGraphBordersOverSeries)
						{
							axX2.RI.Y -= 1;
							axX2.RI.Height += 2;
							axX2.RI.Width += 1;
						}

						// DLC with EC.A must run once per axis across both segments, so the flag
						// lets the second segment draw it only when the first was skipped for zero
						// width.
						bool bYAxisDrawn = false;
						if(axX2.RI.Width > 0)
						{
							ER.NB(axX2.RI);
							ILC(axX2, axX2.m_dMinimum, axX2.m_dMaximum);
							ER.NB(axX2.RI);
							ZJC(axX2, axX2.m_dMinimum, axX2.m_dMaximum, 0, sweepPart, axX2.RI, true);
							ER.NB(new Rectangle(axX2.RI.X, 0, axX2.RI.Width, PM));
							PKC(axX2, axX2.m_dMinimum, axX2.m_dMaximum, true);
							ER.NB(axX2.RI);
							LLC(axX2, EC.A, axX2.m_dMinimum, axX2.m_dMaximum, axX2.RI);
							ELC(axX2, EC.A, axX2.m_dMinimum, axX2.m_dMaximum, axX2.RI);
							ER.NB(m_viewXY.YOB);
							DLC(axX2, EC.A, axX2.RI);
							bYAxisDrawn = true;
							ZKC(axX2);
							ER.NB(axX2.RI);
							if(bBelowEverything)
							{
								BNC(axX2, axX2.m_dMinimum, axX2.m_dMaximum, 0, dEndPos, sweepPart);
								IKC(axX2);
							}

							WKC(axX2, axX2.m_dMinimum, axX2.m_dMaximum);
							ER.NB(axX2.RI);
							TKC(axX2, axX2.m_dMinimum, axX2.m_dMaximum);
							SKC(axX2, axX2.m_dMinimum, axX2.m_dMaximum);
							OLC(axX2, axX2.m_dMinimum, axX2.m_dMaximum, 0, axX2.RI);
							// SI is assigned only further down, so this test sees the second
							// segment width left by the previous pass. When that was empty, DLC
							// with EC.B runs here instead of after the second segment.
							if(axX2.SI.Width <= 0)
							{
								ER.NB(m_viewXY.ZOB);
								DLC(axX2, EC.B, axX2.RI);
							}

							ER.NB(axX2.RI);
							ELC(axX2, EC.B, axX2.m_dMinimum, axX2.m_dMaximum, axX2.RI);
							LLC(axX2, EC.B, axX2.m_dMinimum, axX2.m_dMaximum, axX2.RI);

                            foreach (GH group in m_viewXY.KOB)
                            {
                                NLC(axX2.RI, group);
                            }
						    m_viewXY.KOB.Clear();

							ER.NB(new Rectangle(axX2.RI.X, 0, axX2.RI.Width, PM));
							QKC(axX2, axX2.m_dMinimum, axX2.m_dMaximum);
							ER.NB(new Rectangle(axX2.RI.X, 0, axX2.RI.Width, PM));
							PKC(axX2, axX2.m_dMinimum, axX2.m_dMaximum, false);
							ER.NB(GDIRectFEmpty);
							ZJC(axX2, axX2.m_dMinimum, axX2.m_dMaximum, 0, sweepPart, axX2.RI, false);
							ER.NB(GDIRectFEmpty);
							// After drawing, RI is widened to full height and to the right edge
							// (non-reversed) or to QM minus its right (reversed).
							axX2.RI.Y = 0;
							axX2.RI.Height = PM;
							if(axX2.m_bReversed)
							{
								axX2.RI.Width = QM - axX2.RI.Right;
							}
							else
							{
								axX2.RI.Width = QM - axX2.RI.X;
							}

							ER.NB(GDIRectFEmpty);
						}

						Rectangle graphArea = m_viewXY.ZOB;
						// The gap in pixels uses the plot width between margins, e.g. QM 600,
						// margins 50 and 50, 10 % gives 50 pixels.
						int gapPixels = MathRoutines.RoundToInt((QM - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * axX2.m_dSweepingGapPercents / 100.0);
						if(axX2.m_bReversed)
						{
							int reversedScrollCoord = MathRoutines.RoundToInt(axX2.ValueToCoord(axX2.m_dScrollPos - range));
							axX2.SI.X = reversedScrollCoord;
							if(reversedScrollCoord - gapPixels < graphArea.Left)
							{
								axX2.SI.Width = graphArea.Right - graphArea.Left - gapPixels;
							}
							else
							{
								axX2.SI.Width = graphArea.Right - reversedScrollCoord;
							}
						}
						else
						{
							int scrollCoord = MathRoutines.RoundToInt(axX2.ValueToCoord(axX2.m_dScrollPos - range));
							axX2.SI.X = graphArea.X;
							// Non-reversed: if the scroll coordinate plus the gap passes the right
							// edge, the second segment's left edge moves right by the overflow.
							// With X 50, edge 550, scroll 520 and gap 50, X becomes 70 and width
							// 450.
							if(scrollCoord + gapPixels > QM - m_viewXY.m_iMarginRight)
							{
								axX2.SI.X += scrollCoord + gapPixels - (QM - m_viewXY.m_iMarginRight);
							}

							axX2.SI.Width = scrollCoord - axX2.SI.X;
						}

						axX2.SI.Y = graphArea.Y;
						axX2.SI.Height = graphArea.Height;
						if(!m_viewXY.m_bGraphBordersOverSeries)
						{
							axX2.SI.X -= 1;
							axX2.SI.Y -= 1;
							axX2.SI.Height += 2;
							axX2.SI.Width += 1;
						}

						// The second segment draws values shifted up by one range (10 to 20 in the
						// example) with segment index 1, so the same data span is mapped onto the
						// earlier part of the graph.
						if(axX2.SI.Width > 0)
						{
							ER.NB(axX2.SI);
							ILC(axX2, axX2.m_dMinimum + range, axX2.m_dMaximum + range);
							ER.NB(axX2.SI);
							ZJC(axX2, axX2.m_dMinimum + range, axX2.m_dMaximum + range, 1, sweepPart, axX2.SI, true);
							Rectangle secondPartRect = new Rectangle(axX2.SI.X, 0, axX2.SI.Width, PM);
							ER.NB(secondPartRect);
							PKC(axX2, axX2.m_dMinimum + range, axX2.m_dMaximum + range, true);
							ER.NB(axX2.SI);
							LLC(axX2, EC.A, axX2.m_dMinimum + range, axX2.m_dMaximum + range, axX2.SI);
							ELC(axX2, EC.A, axX2.m_dMinimum + range, axX2.m_dMaximum + range, axX2.SI);
							// Falls back to drawing DLC with EC.A here only if the first segment
							// had no width.
							if(!bYAxisDrawn)
							{
								ER.NB(m_viewXY.YOB);
								DLC(axX2, EC.A, axX2.SI);
								bYAxisDrawn = true;
							}

							ER.NB(axX2.SI);
							if(bBelowEverything)
							{
								BNC(axX2, axX2.m_dMinimum + range, axX2.m_dMaximum + range, 1, axX2.m_dMinimum + range, sweepPart);
								IKC(axX2);
							}

							WKC(axX2, axX2.m_dMinimum + range, axX2.m_dMaximum + range);
							TKC(axX2, axX2.m_dMinimum + range, axX2.m_dMaximum + range);
							SKC(axX2, axX2.m_dMinimum + range, axX2.m_dMaximum + range);
							ER.NB(m_viewXY.ZOB);
							OLC(axX2, axX2.m_dMinimum + range, axX2.m_dMaximum + range, 1, axX2.SI);
							DLC(axX2, EC.B, axX2.SI);
							ER.NB(secondPartRect);
							ELC(axX2, EC.B, axX2.m_dMinimum + range, axX2.m_dMaximum + range, secondPartRect);
							LLC(axX2, EC.B, axX2.m_dMinimum + range, axX2.m_dMaximum + range, secondPartRect);
                            foreach (GH group in m_viewXY.KOB)
                            {
                                NLC(secondPartRect, group);
                            }

							m_viewXY.KOB.Clear();
							ER.NB(GDIRectFEmpty);
							ER.NB(secondPartRect);
							QKC(axX2, axX2.m_dMinimum + range, axX2.m_dMaximum + range);
							ER.NB(secondPartRect);
							PKC(axX2, axX2.m_dMinimum + range, axX2.m_dMaximum + range, false);
							ER.NB(GDIRectFEmpty);
							ZJC(axX2, axX2.m_dMinimum + range, axX2.m_dMaximum + range, 1, sweepPart, axX2.SI, false);
							ER.NB(GDIRectFEmpty);
							axX2.SI.Height = PM;
							ER.NB(GDIRectFEmpty);
						}
					}
				}
				else
				{
					axX2.RI = m_viewXY.ZOB;
					if(!m_viewXY.m_bGraphBordersOverSeries)
					{
						axX2.RI.X -= 1;
						axX2.RI.Y -= 1;
						axX2.RI.Width += 2;
						axX2.RI.Height += 2;
					}

					ER.NB(axX2.RI);
					ILC(axX2, axX2.m_dMinimum, axX2.m_dMaximum);
					ER.NB(axX2.RI);
					ZJC(axX2, axX2.m_dMinimum, axX2.m_dMaximum, 0, 1, axX2.RI, true);
					ER.NB(new Rectangle(axX2.RI.X, 0, axX2.RI.Width, PM));
					PKC(axX2, axX2.m_dMinimum, axX2.m_dMaximum, true);
					ER.NB(axX2.RI);
					LLC(axX2, EC.A, axX2.m_dMinimum, axX2.m_dMaximum, axX2.RI);
					ELC(axX2, EC.A, axX2.m_dMinimum, axX2.m_dMaximum, m_viewXY.ZOB);
					DLC(axX2, EC.A, axX2.RI);
					ZKC(axX2);
					ER.NB(axX2.RI);
					if(bBelowEverything)
					{
						BNC(axX2, axX2.m_dMinimum, axX2.m_dMaximum, 0, axX2.m_dMinimum, 1);
						IKC(axX2);
					}

					WKC(axX2, axX2.m_dMinimum, axX2.m_dMaximum);
					ER.NB(axX2.RI);
					TKC(axX2, axX2.m_dMinimum, axX2.m_dMaximum);
					SKC(axX2, axX2.m_dMinimum, axX2.m_dMaximum);
					OLC(axX2, axX2.m_dMinimum, axX2.m_dMaximum, 0, axX2.RI);
					DLC(axX2, EC.B, axX2.RI);
					ER.NB(axX2.RI);
					ELC(axX2, EC.B, axX2.m_dMinimum, axX2.m_dMaximum, m_viewXY.ZOB);
					LLC(axX2, EC.B, axX2.m_dMinimum, axX2.m_dMaximum, axX2.RI);

                    foreach (GH group in m_viewXY.KOB)
                    {
                        NLC(axX2.RI, group);
                    }

					m_viewXY.KOB.Clear();
					ER.NB(new Rectangle(axX2.RI.X, 0, axX2.RI.Width, PM));
					QKC(axX2, axX2.m_dMinimum, axX2.m_dMaximum);
					ER.NB(new Rectangle(axX2.RI.X, 0, axX2.RI.Width, PM));
					PKC(axX2, axX2.m_dMinimum, axX2.m_dMaximum, false);
					ER.NB(GDIRectFEmpty);
					ZJC(axX2, axX2.m_dMinimum, axX2.m_dMaximum, 0, 1, axX2.RI, false);
					ER.NB(GDIRectFEmpty);
				}
			}

			// Annotations are drawn again with SLC(true, false) after all axes, mirroring the
			// SLC(false, true) call made before them.
			OKC();
			SLC(true, false);
			int titleIndex = 0;
			int unitsIndex = 0;
			int majorTickIndex = 0;
			int minorTickIndex = 0;
			// Puts back the Y axis alignments saved earlier, then clears the flag. The title,
			// units, major tick and minor tick indexes move only when that element exists.
			if (ZQ)
			{
				ZQ = false;
				titleIndex = 0;
				unitsIndex = 0;
				majorTickIndex = 0;
				minorTickIndex = 0;
				for(int i = 0; i < XQ; i++)
				{
					var axY = PQ[i];
					if(axY.m_title != null)
					{
						axY.m_title.m_enumHorizAlign = RQ[titleIndex++];
					}

					if(axY.m_units != null)
					{
						axY.m_units.m_enumHorizAlign = SQ[unitsIndex++];
					}

					axY.m_enumAlignment = TQ[i];
					if(axY.m_majorTickStyle != null)
					{
						axY.m_majorTickStyle.m_enumAlignment = UQ[majorTickIndex++];
					}

					if(axY.m_minorTickStyle != null)
					{
						axY.m_minorTickStyle.m_enumAlignment = VQ[minorTickIndex++];
					}
				}
			}

			// The value returned by ER.MB is not used here.
			ER.MB();
			// In mode LC.B the pre-inset margins rectangle is put back, and AMC runs again on it.
			if (GM == LC.B)
			{
				m_viewXY.YOB = marginsRect;
				AMC();
			}

			ER.NB(GDIRectFEmpty);
			NKC();
			LKC();
	        foreach (PolygonSeries polygonSeries in m_viewXY.m_listPolygonSeries)
	        {
	            polygonSeries.CQB();
	        }

			BKC();
			FMC();
			MKC(m_viewXY);

			// ABC runs only when YL is YE.B or YE.C.
			if (YL == YE.B || YL == YE.C)
			{
				ABC();
			}

			// ER is finished with U and cleared, so the helpers below must not be called again
			// until the next pass creates a new ER.
			ER.U();
			ER = null;
			GM = previousMode;
			m_viewXY.TAC();
			EZB();
	        AKC();
		}

		/// <summary>
		/// Renders the annotations attached to one axis, in one segment, on one side of the series.
		/// behind selects VP, otherwise XP. Each matching annotation's VD list is cleared and
		/// refilled by FLC. The VD entries of layer-grouping annotations are gathered into one
		/// list, which goes to ER.LB, even when it is empty.
		/// </summary>
		private void ZJC(Axes.AxisX axis,double minimum,double maximum,int segmentIndex,int sweepPart,Rectangle clipRect,bool behind)
		{
			var hp = new List<GH>();
			if(behind)
			{
				foreach(Annotations.AnnotationXY annotation in VP)
				{
					if(annotation.CB==axis)
					{
						annotation.VD.Clear();
						FLC(minimum,maximum,segmentIndex,sweepPart,clipRect,annotation);
						if(annotation.m_bLayerGrouping)
						{
							hp.AddRange(annotation.VD);
						}
					}
				}
			}
			else
			{
				foreach(Annotations.AnnotationXY annotation in XP)
				{
					if(annotation.CB==axis)
					{
						annotation.VD.Clear();
						FLC(minimum,maximum,segmentIndex,sweepPart,clipRect,annotation);
						if(annotation.m_bLayerGrouping)
						{
							hp.AddRange(annotation.VD);
						}
					}
				}
			}

			ER.LB(hp);
		}

        /// <summary>
        /// Sets VT to -1 on the title of every visible X and Y axis. It runs at the start and end
        /// of YJC, and hidden axes keep their value.
        /// </summary>
        private void AKC()
		{
			if(m_viewXY != null)
			{
				foreach(AxisX xAxis in m_viewXY.m_listXAxes)
				{
					if(xAxis.m_bVisible)
					{
						xAxis.m_title.VT = -1f;
					}
				}

				foreach(AxisY yAxis in m_viewXY.m_listYAxes)
				{
					if(yAxis.m_bVisible)
					{
						yAxis.m_title.VT = -1f;
					}
				}
			}
		}

		/// <summary>
		/// Calls VRC on each visible tile layer of the map, and does nothing when there is no view
		/// or map.
		/// </summary>
		private void BKC()
		{
			if(m_viewXY != null && m_viewXY.m_map != null)
			{
				var map = m_viewXY.m_map;
				foreach(var tileLayer in map.m_listTileLayers)
				{
					if(tileLayer.m_bVisible)
					{
						tileLayer.VRC();
					}
				}
			}
		}

		/// <summary>
		/// Draws the visible tile layers whose above-vector-map flag equals aboveVectorMap, with
		/// ZOB passed to ER.NB and the transform reset unless DR.A is LC.B. The transform and the
		/// value returned by ER.MB are put back afterwards.
		/// </summary>
		private void CKC(bool aboveVectorMap)
		{
			if(m_viewXY != null && m_viewXY.m_map != null && m_viewXY.m_map.m_listTileLayers != null)
			{
				var previousClip = ER.MB();
				ER.NB(m_viewXY.ZOB);
				Matrix matrix;
				if(DR.A == LC.H)
				{
					matrix = ER.C.VC;
				}
				else
				{
					matrix = ER.B.Transform;
				}

				if(DR.A != LC.B)
				{
					if(DR.A == LC.H)
					{
						ER.C.L();
					}
					else
					{
						ER.B.ResetTransform();
					}
				}

				foreach(var tileLayer in m_viewXY.m_map.m_listTileLayers)
				{
					if(tileLayer.m_bVisible && tileLayer.m_bAboveVectorMap == aboveVectorMap)
					{
						tileLayer.SRC(false);
					}
				}

				if(DR.A == LC.H)
				{
					ER.C.VC = matrix;
				}
				else
				{
					ER.B.Transform = matrix;
				}

				ER.NB(previousClip);
			}
		}

		/// <summary>
		/// Builds the BR annotation text from the kinds of visible tile layers, lays it out near
		/// the bottom-right, draws it through FLC, and finally restores the transform it saved.
		/// </summary>
		private void DKC()
		{
			Matrix matrix = null;
			if(DR.A == LC.H)
			{
				matrix = ER.C.VC;
			}
			else
			{
				matrix = ER.B.Transform;
			}

			// Layers that are neither satellite nor streets count as other, and hasOtherNotice
			// becomes true when any of them has LY set.
			bool hasSatellite = false;
			bool hasStreets = false;
			bool hasOther = false;
			bool hasOtherNotice = false;
			if(m_viewXY != null && m_viewXY.m_map != null && m_viewXY.m_map.m_listTileLayers.Count > 0)
			{
				foreach(var tileLayer in m_viewXY.m_map.m_listTileLayers)
				{
					if(tileLayer.m_bVisible)
					{
						if(tileLayer.m_layerType == Maps.TileLayer.LayerType.Satellite)
						{
							hasSatellite = true;
						}
						else if(tileLayer.m_layerType == Maps.TileLayer.LayerType.Streets)
						{
							hasStreets = true;
						}
						else
						{
							hasOther = true;
							if(tileLayer.LY)
							{
								hasOtherNotice = true;
							}
						}
					}
				}
			}

		    // Text choice: satellite alone, streets alone and both each pick their own string.
		    // Other layers append to that text, or replace it when there is no satellite or street
		    // layer. The notice string is appended last.
		    if(hasSatellite || hasStreets || hasOther)
			{
				string strText = "";
				if(hasSatellite && !hasStreets)
				{
					strText = TI.B(20880);
				}

				if(hasStreets)
				{
					if(hasSatellite)
					{
						strText = TI.B(20985);
					}
					else
					{
						strText = TI.B(21104);
					}
				}

				BR.m_strText = strText;
				if(hasOther)
				{
					if(hasSatellite || hasStreets)
					{
						BR.m_strText += TI.B(25343);
					}
					else
					{
						BR.m_strText = TI.B(21203);
					}

					if(hasOtherNotice)
					{
						BR.m_strText += TI.B(21272);
					}
				}

				// The fixed text style is set only while BR has no owners, since SetSubNodeOwners
				// at the end of this block fills them.
				if(BR.A == null || BR.B == null)
				{
					BR.m_textStyle.m_font = new Font(FontFamily.GenericSansSerif, 8f, FontStyle.Regular);
					BR.m_locationCoordSystem = CoordinateSystem.ScreenCoordinates;
					BR.m_sizing = AnnotationXYSizing.ScreenCoordinates;
					BR.m_shadow.m_bVisible = false;
					BR.m_textStyle.m_color = Color.Black;
					BR.m_textStyle.m_shadow.m_style = TextShadowStyle.HighContrast;
					BR.m_textStyle.m_shadow.m_contrastColor = Color.FromArgb(100, 255, 255, 255);
					BR.m_bMoveByMouse = false;
					BR.m_fill.m_enumStyle = RectFillStyle.None;
					BR.m_bBorderVisible = false;
					BR.m_lineStyleArrow.m_color = Color.Transparent;
					BR.SetSubNodeOwners(m_viewXY);
				}

				// The box is the measured text plus 5 pixels each way. Its X centre is e.g. QM
				// 600, right margin 30, width 100 → 600 − 30 − 50 − 5 = 515.
				var stringPixelSize = ER.WB(BR.m_strText, BR.m_textStyle.m_font);
				BR.m_sizeScreenCoords = new SizeFloatXY(BR, stringPixelSize.Width + 5f, stringPixelSize.Height + 5f);
				float fX = QM - m_viewXY.m_iMarginRight - BR.m_sizeScreenCoords.m_fWidth / 2f - 5f;
				float fY = PM - m_viewXY.m_iMarginBottom - stringPixelSize.Height / 2 - 5;
				BR.m_pnLocationScreenCoords = new PointFloatXY(BR, fX, fY);
				BR.JC[0] = true;
				// BR is drawn over its own axis's full value range with an empty rectangle and
				// sweep part 1.
				FLC(BR.CB.m_dMinimum, BR.CB.m_dMaximum, 0, 1, Rectangle.Empty, BR);
			}

			// Restores the transform saved at the top. The early return skips the ER.B path when
			// DR.A is LC.H.
			if(DR.A == LC.H)
			{
				ER.C.VC = matrix;
				return;
			}

			ER.B.Transform = matrix;
		}

		/// <summary>
		/// Runs the map drawing steps FKC, GKC and JKC in order. GKC receives the full index range
		/// of map.OS, and nothing runs when there is no view, no ER or no OS array.
		/// </summary>
		private void EKC()
		{
			if(m_viewXY == null || ER == null)
			{
				return;
			}

			Maps.Map map = m_viewXY.m_map;
			if (map.OS == null)
				return;

			FKC(map);
			ER.NB(m_viewXY.ZOB);
			// For an empty OS array the range passed is 0 to −1.
			GKC(map, 0, map.OS.Length - 1);
			JKC(map);
		}
	}
}
