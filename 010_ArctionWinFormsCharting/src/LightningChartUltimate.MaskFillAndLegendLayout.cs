/*
 * Draws filled shapes and lays out legend boxes for the chart. The two JMC overloads turn a Fill
 * into draw data for a rectangle, cylinder, ellipse or circle. If an outline mask is requested,
 * they first draw an outline shape through the stencil calls, then draw the fill, then disable the
 * stencil. KMC, LMC and the two PositionLegendBoxAtGraph helpers write position values into each
 * legend box's QS fields, using margin borders, the graph area and per-segment tops and bottoms.
 * OMC and PMC compute where a legend entry's checkbox, icon, text and title go, and QMC emits a
 * series title, its scale and units text as batch text items and records the title rectangle on
 * the series.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Arction.RenderingDefinitions;

using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewXY;
using Arction.RenderingEngine;

namespace Arction.WinForms.Charting
{
    /// <summary>
    /// Chart control.
    /// </summary>
    public sealed partial class LightningChartUltimate : System.Windows.Forms.UserControl, IChartNode
    {
        /// <summary>
        /// Fills rect with fill, rotated by angle degrees, with the reference point given by
        /// relativeCenter, where (0.5, 0.5) is the rect's middle. If bOutlineMask is set, an
        /// outline shape is built into fill.U and drawn as stencil before the fill, which is built
        /// into fill.T and drawn after. bRectangle chooses a rectangle outline over a full circle
        /// or ellipse, and for the Circular style it also widens the size to the rectangle's
        /// diagonal.
        /// </summary>
        internal void JMC(System.Drawing.RectangleF rect, PointFloat relativeCenter, double angle, Fill fill, bool bRectangle, bool bOutlineMask)
		{
			// A null fill or a NoFill style draws nothing and leaves fill.U and fill.T untouched.
			if(fill == null || fill.m_enumStyle == RectFillStyle.NoFill)
			{
				return;
			}

			//Background ellipse / Rect
			float gg = rect.Width;
			float hh = rect.Height;

			#region Outline mask fill

			PointFloat center = relativeCenter;
			if(bOutlineMask)
			{
				// newCenter starts at the rectangle's middle and is then shifted by
				// relativeCenter's distance from 0.5, scaled to pixels and rotated by angle.
				Arction.RenderingDefinitions.PointFloat newCenter = new Arction.RenderingDefinitions.PointFloat(rect.X + rect.Width / 2.0f, rect.Y + rect.Height / 2.0f);

				// X uses 0.5 - relativeCenter.X and Y uses relativeCenter.Y - 0.5; the rotated X
				// is then added and the rotated Y subtracted. For a 200 x 100 rect with
				// relativeCenter (0.25, 0.5) the unrotated offset is (50, 0). The (int) casts
				// below truncate the rotated offset toward zero.
				Arction.RenderingDefinitions.PointFloat relative = new Arction.RenderingDefinitions.PointFloat((0.5f - relativeCenter.X) * gg, (relativeCenter.Y - 0.5f) * hh);
				PointFloat relativeR = MathRoutines.Rotate(new PointFloat(relative.X, relative.Y), MathRoutines.DegreesAsRadians(angle));
				newCenter.X = newCenter.X + (int)relativeR.X;
				newCenter.Y = newCenter.Y - (int)relativeR.Y;

				Arction.RenderingDefinitions.PointFloat center50 = new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f);

				if(bRectangle) //ellipse/rect
				{
					// The rect-based overload is used only when the angle is a multiple of 90 and
					// the center is exactly (0.5, 0.5); any other case goes through the
					// center-and-size overload with the shifted center.
					if(angle % 90 == 0.0 && center.X == 0.5 && center.Y == 0.5)
					{
						m_rd.MakeRectangle(rect, angle, Color.White, Color.White, ref fill.U);
					}
					else
					{
						m_rd.MakeRectangle(center50, newCenter, gg, hh, (float)angle, Color.White, Color.White, ref fill.U);
					}
				}
				else		//ellipse sector / ring sector
				{
					// fMin is the smaller side, so for a 120 x 80 rect the first size argument
					// passed to the circle call is 40.
					float fMin = gg < hh ? gg : hh;

					if(fill.m_enumGradientFillType == GradientFill.RadialStretched)
					{
						// RadialStretched scales both axes by sqrt(2) and adds 1, in float math
						// here, so 100 becomes about 142.4.
						gg = (float)(gg * Math.Sqrt(2)) + 1;
						hh = (float)(hh * Math.Sqrt(2)) + 1;

						m_rd.MakeEllipseSectorDrawData(newCenter,
							0.0, Math.PI * 2.0, MathRoutines.DegreesAsRadians(angle),
							gg, hh, fill.m_color, fill.m_colorGradient, fMin, ref fill.U);
					}
					else
					{
						Arction.RenderingDefinitions.PointFloat[] points = null;
						RectangleF boundRect = new RectangleF();
						// A full turn from 0 to 2π; fMin / 2 and fMin / 2 + 1 are passed as the
						// size arguments, and points and boundRect are ref outputs not read
						// afterwards in this method.
						m_rd.MakeCircleSectorDrawData(newCenter, 0.0, Math.PI * 2.0, 0.0, 0.0,
							fMin / 2, fill.m_color, fill.m_colorGradient, fMin / 2 + 1, ref points, ref boundRect, ref fill.U);
					}
				}
				// The stencil is cleared with AF and 0 before fill.U is drawn as stencil; the
				// matching DisableStencil runs at the end of the method, after the fill.
				m_rd.ClearStencil(AF, 0);
				m_rd.DrawDataAsStencil(fill.U);
			} //if(bOutlineMask)

            #endregion
            
            // Sizes and center are reset from rect because the RadialStretched mask branch above
            // may have enlarged gg and hh.
            float width = rect.Width;
			float height = rect.Height;

			gg = rect.Width;
			hh = rect.Height;

			// gCenter is the rectangle's middle; the gradient styles shift it by relativeCenter
			// the same way newCenter was shifted above.
			Arction.RenderingDefinitions.PointFloat gCenter = new Arction.RenderingDefinitions.PointFloat(rect.X + width / 2.0f, rect.Y + height / 2.0f);

			// MakeDrawData 
			GradientFill useFillStyle = fill.m_enumGradientFillType;

			switch(useFillStyle)
			{
				case GradientFill.None:
				{
					// For a solid fill the test reads center, which still equals relativeCenter
					// here because center is only reset to 0.5 inside the gradient branch.
					if(angle % 90 == 0.0 && center.X == 0.5 && center.Y == 0.5)
					{
						m_rd.MakeRectangle(rect, angle, fill.m_color, fill.m_color, ref fill.T);
					}
					else
					{
						// The relative center is passed to the drawing call together with the
						// unshifted gCenter, unlike the gradient branch, which shifts gCenter
						// itself and passes (0.5, 0.5).
						m_rd.MakeRectangle(new Arction.RenderingDefinitions.PointFloat(relativeCenter.X, relativeCenter.Y), gCenter, gg, hh, (float)angle, fill.m_color, fill.m_color, ref fill.T);	
					}
					break;
				}
				case GradientFill.Cylindrical:
				case GradientFill.RadialStretched:
				case GradientFill.Linear:
				case GradientFill.Circular:
				{
					// Same offset as for the mask center: relativeCenter measured from 0.5, scaled
					// by gg and hh, rotated by angle and truncated to whole pixels.
					PointFloat relative = new PointFloat((0.5f - relativeCenter.X) * gg, (relativeCenter.Y - 0.5f) * hh);
					PointFloat relativeR = MathRoutines.Rotate(new PointFloat(relative.X, relative.Y), MathRoutines.DegreesAsRadians(angle));
					gCenter.X += (int)relativeR.X;
					gCenter.Y -= (int)relativeR.Y;
				
					// Because gCenter already carries the offset, the reference point passed to
					// the Make calls becomes the middle (0.5, 0.5).
					center.X = 0.5f;
					center.Y = 0.5f;

					double gDirection = 0.0;
					double origAngle = 0.0;
					if(fill.m_enumGradientFillType == GradientFill.Cylindrical || fill.m_enumGradientFillType == GradientFill.Linear)
					{
						// origAngle combines the shape rotation and gradient direction, each
						// reduced modulo 360; for angle 350 and direction 30 it is (350 + 30) %
						// 360 = 20. C# % keeps the dividend's sign, so negative inputs give
						// negative results.
						origAngle = ((angle % 360.0) + fill.m_dGradientDirection % 360.0) % 360.0;
						// A circle keeps the same extent under rotation, so the bounds are only
						// enlarged for a rectangle or a non-square shape. When this is skipped,
						// width and height keep their initial values.
						if(bRectangle || rect.Width != rect.Height)
						{
							// The gradient direction is folded into 0..90 degrees, swapping width
							// and height for the second and fourth quarter turns, so one sine and
							// cosine formula gives the extent of the turned box.
							gDirection = fill.m_dGradientDirection % 360.0;
							float w1 = rect.Width;
							float h1 = rect.Height;
							if(gDirection < 0)
							{
								// A negative remainder such as -30 becomes 330 here, which lands
								// in the last quarter and is reduced to 60 with the sides swapped.
								gDirection += 360.0;
							}

							if(gDirection > 90.0)
							{
								if(gDirection <= 180.0)
								{
									float dTemp = h1;
									h1 = w1;
									w1 = dTemp;
									gDirection -= 90.0;
								}
								else if(gDirection <= 270.0)
								{
									gDirection -= 180.0;
								}
								else
								{
									float dTemp = h1;
									h1 = w1;
									w1 = dTemp;
									gDirection -= 270.0;
								}
							}
					
							gDirection = MathRoutines.DegreesAsRadians(gDirection);
							double dSinGDir = Math.Sin(gDirection);
							double dCosGDir = Math.Cos(gDirection);
							// Bounding size of a w1 x h1 box turned by gDirection, rounded up. For
							// 100 x 50 at 30 degrees, width = ceil(86.6 + 25) = 112 and height =
							// ceil(50 + 43.3) = 94. At 120 degrees the sides swap first and the
							// results are 94 and 112.
							width = (int)Math.Ceiling(w1 * dCosGDir + h1 * dSinGDir);
							height = (int)Math.Ceiling(w1 * dSinGDir + h1 * dCosGDir);
						}
					}

					if(fill.m_enumGradientFillType == GradientFill.Cylindrical)
					{
						// width and height are the enlarged extents only when the block above ran;
						// otherwise they are still rect's size.
						m_rd.MakeCylinder(new Arction.RenderingDefinitions.PointFloat(center.X, center.Y), gCenter, width, height, (float)origAngle,
							fill.m_colorGradient, fill.m_color, fill.m_colorGradient, ref fill.T);
					}
					else if(fill.m_enumGradientFillType == GradientFill.Linear)
					{
						m_rd.MakeRectangle(new Arction.RenderingDefinitions.PointFloat(center.X, center.Y), gCenter, width, height,
							(float)origAngle, fill.m_color, fill.m_colorGradient, ref fill.T);
					}
					else
					{
						// Circular and RadialStretched use the raw gg and hh, not the enlarged
						// width and height. fMin is the smaller side, or for bRectangle the
						// diagonal plus 2, truncated to an int: 30 x 40 gives 52, so fMin / 2 = 26
						// exceeds the half diagonal of 25.
						float fMin = gg < hh ? gg : hh;
						if(bRectangle)
						{
							fMin = (int)Math.Sqrt(gg * gg + hh * hh) + 2;
						}

						if(fill.m_enumGradientFillType == GradientFill.RadialStretched)
						{
							// Unlike the mask branch, these products are truncated to int before
							// adding 1, so 100 becomes 142.
							gg = (int)(gg * Math.Sqrt(2)) + 1;
							hh = (int)(hh * Math.Sqrt(2)) + 1;

							m_rd.MakeEllipseSectorDrawData(gCenter,
								0.0, Math.PI * 2.0, MathRoutines.DegreesAsRadians(angle),
								gg, hh, fill.m_color, fill.m_colorGradient, fMin, ref fill.T);
						}
						else
						{
							Arction.RenderingDefinitions.PointFloat[] points = null;
							RectangleF boundRect = new RectangleF();
							m_rd.MakeCircleSectorDrawData(gCenter, 0.0, Math.PI * 2.0, 0.0, 0.0,
								fMin / 2, fill.m_color, fill.m_colorGradient, fMin / 2 + 1, ref points, ref boundRect, ref fill.T);
						}
					}
					break;
				}
			} //switch(useFillStyle)

			// Draws whatever fill.T holds after the switch; a style value with no case leaves
			// fill.T as it was on entry.
			if(fill.T != null)
			{
				m_rd.DrawWithDrawData(fill.T);
			}

			// Turns the stencil off only when the mask block above ran, pairing with its
			// ClearStencil call.
			if(bOutlineMask)
			{
				m_rd.DisableStencil();
			}
		}

		/// <summary>
		/// Same fill drawing as the other overload, but with the reference point fixed at the
		/// rect's middle. No center offset is applied, and the rect-based overload is chosen by the
		/// angle test alone.
		/// </summary>
		internal void JMC(System.Drawing.RectangleF rect, double angle, Fill fill, bool bRectangle, bool bOutlineMask)
		{
			if(fill == null || fill.m_enumStyle == RectFillStyle.NoFill)
			{
				return;
			}

			//Background ellipse / Rect
			float width = rect.Width;
			float height = rect.Height;

			#region Outline mask fill

			if(bOutlineMask)
			{
				// The mask is centred in the rect; unlike the other overload there is no
				// relative-center shift.
				Arction.RenderingDefinitions.PointFloat newCenter = new Arction.RenderingDefinitions.PointFloat(rect.X + rect.Width / 2.0f, rect.Y + rect.Height / 2.0f);

				if(bRectangle) //ellipse/rect
				{
					if(angle % 90.0 == 0.0)
					{
						m_rd.MakeRectangle(rect, angle, Color.White, Color.White, ref fill.U);
					}
					else
					{
						m_rd.MakeRectangle(new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f), newCenter, width,
							height, (float)angle, Color.White, Color.White, ref fill.U);
					}
				}
				else		//ellipse sector / ring sector
				{
					// Same circle sizing as the other overload: the smaller side, with both axes
					// enlarged by sqrt(2) plus 1 for RadialStretched.
					float fMin = width < height ? width : height;

					if(fill.m_enumGradientFillType == GradientFill.RadialStretched)
					{
						width = (float)(width * Math.Sqrt(2)) + 1;
						height = (float)(height * Math.Sqrt(2)) + 1;

						m_rd.MakeEllipseSectorDrawData(newCenter,
							0.0, Math.PI * 2.0, MathRoutines.DegreesAsRadians(angle),
							width, height, fill.m_color, fill.m_colorGradient, fMin, ref fill.U);
					}
					else
					{
						Arction.RenderingDefinitions.PointFloat[] points = null;
						RectangleF boundRect = new RectangleF();
						m_rd.MakeCircleSectorDrawData(newCenter, 0.0, Math.PI * 2.0, 0.0, 0.0,
							fMin / 2, fill.m_color, fill.m_colorGradient, fMin / 2 + 1, ref points, ref boundRect, ref fill.U);
					}
				}
				m_rd.ClearStencil(AF, 0);
				m_rd.DrawDataAsStencil(fill.U);
			} // if(bOutlineMask)

			#endregion

			// In this overload gg and hh receive the enlarged extents while width and height are
			// reset to the rect size, the reverse of the other overload; temp1 and temp2 are the
			// sides that may be swapped.
			float gg = rect.Width;
			float hh = rect.Height;

			width = rect.Width;
			height = rect.Height;
			float temp1 = gg;
			float temp2 = hh;
			Arction.RenderingDefinitions.PointFloat gCenter = new Arction.RenderingDefinitions.PointFloat(rect.X + temp1 / 2.0f, rect.Y + temp2 / 2.0f);

			// The direction and origAngle are computed here for every fill style, but only the
			// Cylindrical and Linear cases read gg, hh and origAngle.
			double gDirection = fill.m_dGradientDirection % 360.0;

			double origAngle = (angle % 360.0 + gDirection) % 360.0;
			// When this block is skipped, gg and hh stay equal to rect's width and height.
			if(bRectangle || rect.Width != rect.Height)
			{
				if(gDirection < 0)
				{
					gDirection += 360.0;
				}

				if(gDirection > 90.0)
				{
					if(gDirection <= 180.0)
					{
						float dTemp = temp2;
						temp2 = temp1;
						temp1 = dTemp;
						gDirection -= 90.0;
					}
					else if(gDirection <= 270.0)
					{
						gDirection -= 180.0;
					}
					else
					{
						float dTemp = temp2;
						temp2 = temp1;
						temp1 = dTemp;
						gDirection -= 270.0;
					}
				}
				
				gDirection = MathRoutines.DegreesAsRadians(gDirection);
				double sinGrDir = Math.Sin(gDirection);
				double cosGrDir = Math.Cos(gDirection);
				// Same quarter-turn folding and rounding as the other overload: 100 x 50 with
				// direction 30 gives 112 x 94.
				gg = (int)Math.Ceiling(temp1 * cosGrDir + temp2 * sinGrDir);
				hh = (int)Math.Ceiling(temp1 * sinGrDir + temp2 * cosGrDir);
			}

			// MakeDrawData 
			GradientFill useFillStyle = fill.m_enumGradientFillType;
			switch(useFillStyle)
			{
				case GradientFill.None:
				{
					// Solid fills pick the rect-based overload whenever the angle is a multiple of
					// 90, since the center here is always the middle.
					if(angle % 90.0 == 0.0)
					{
						m_rd.MakeRectangle(rect, angle, fill.m_color, fill.m_color, ref fill.T);
					}
					else
					{
						Arction.RenderingDefinitions.PointFloat center50 = new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f);
						m_rd.MakeRectangle(center50, gCenter, width, height, (float)angle, fill.m_color, fill.m_color, ref fill.T);	
					}
					break;
				}
				case GradientFill.Cylindrical:
				case GradientFill.RadialStretched:
				case GradientFill.Linear:
				case GradientFill.Circular:
				{
					Arction.RenderingDefinitions.PointFloat center50 = new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f);

					if(fill.m_enumGradientFillType == GradientFill.Cylindrical)
					{
						m_rd.MakeCylinder(center50, gCenter, gg, hh, (float)origAngle,
							fill.m_colorGradient, fill.m_color, fill.m_colorGradient, ref fill.T);
					}
					else if(fill.m_enumGradientFillType == GradientFill.Linear)
					{
						m_rd.MakeRectangle(center50, gCenter, gg, hh, (float)origAngle, fill.m_color, fill.m_colorGradient, ref fill.T);
					}
					else
					{
						// The circle size comes from the unenlarged width and height; with
						// bRectangle it is the diagonal plus 2, as in the other overload.
						float fMin = width < height ? width : height;
						if(bRectangle)
						{
							fMin = (int)Math.Sqrt(width * width + height * height) + 2;
						}

						if(fill.m_enumGradientFillType == GradientFill.RadialStretched)
						{
							// (int) truncation then +1, so 100 becomes 142.
							width = (int)(width * Math.Sqrt(2)) + 1;
							height = (int)(height * Math.Sqrt(2)) + 1;

							m_rd.MakeEllipseSectorDrawData(gCenter,
								0.0, Math.PI * 2.0, MathRoutines.DegreesAsRadians(angle),
								width, height, fill.m_color, fill.m_colorGradient, fMin, ref fill.T);
						}
						else
						{
							Arction.RenderingDefinitions.PointFloat[] points = null;
							RectangleF boundRect = new RectangleF();
							m_rd.MakeCircleSectorDrawData(gCenter, 0.0, Math.PI * 2.0, 0.0, 0.0,
								fMin / 2, fill.m_color, fill.m_colorGradient, fMin / 2 + 1, ref points, ref boundRect, ref fill.T);
						}
					}
					break;
				}
			} //switch(useFillStyle)

			if(fill.T != null)
			{
				m_rd.DrawWithDrawData(fill.T);
			}
			// Pairs with the ClearStencil call in the mask block.
			if(bOutlineMask)
			{
				m_rd.DisableStencil();
			}
		}

        #region AxisLayout

        /// <summary>
        /// Aligns legend boxes placed in the left and right margins into shared columns. A first
        /// pass over visible boxes without CP set computes left-column and right-column borders
        /// from QS.A and QS.A + QS.F. A second pass sets each box's QS.A by its
        /// m_alignmentInVerticalMargin: the column's left border, its midpoint minus half of QS.F,
        /// or its right border minus QS.F. Top-center and bottom-center boxes are skipped in both
        /// passes.
        /// </summary>
        private void KMC()
		{
			//borders of the legend boxes in the left and right margins
			int iLeftBoxesLeftBorder = 0;
			// The right-column left border starts at Int32.MaxValue so the first right box's QS.A
			// replaces it through the minimum test.
			int iLeftBoxesRightBorder = 0;
			int iRightBoxesLeftBorder = Int32.MaxValue;
			int iRightBoxesRightBorder = 0;

			//adjust left and right axis legend boxes
			for(int i = 0, n = m_viewXY.m_listLegendBoxes.Count; i < n; i++)
			{
				LegendBoxXY legendBox = m_viewXY.m_listLegendBoxes[i];
				if(!legendBox.m_bVisible || legendBox.CP)
				{
					continue;
				}

				switch(legendBox.m_position)
				{
					case LegendBoxPosition.TopCenter:
						continue;
					case LegendBoxPosition.BottomCenter:
						continue;

					case LegendBoxPosition.TopLeft:
					case LegendBoxPosition.LeftCenter:
					case LegendBoxPosition.BottomLeft:
					case LegendBoxPosition.GraphLeftMarginCenter:
							
						// For left boxes the left border takes the QS.A of the last such box in
						// list order, while the right border is the largest QS.A + QS.F seen.
						iLeftBoxesLeftBorder = legendBox.QS.A;
						if(iLeftBoxesRightBorder < legendBox.QS.A + legendBox.QS.F)
						{
							iLeftBoxesRightBorder = legendBox.QS.A + legendBox.QS.F;
						}
						break;

					case LegendBoxPosition.TopRight:
					case LegendBoxPosition.RightCenter:
					case LegendBoxPosition.BottomRight:

						// For right boxes the right border takes the last box's QS.A + QS.F, while
						// the left border is the smallest QS.A seen.
						iRightBoxesRightBorder = legendBox.QS.A + legendBox.QS.F;
						if(legendBox.QS.A < iRightBoxesLeftBorder)
						{
							iRightBoxesLeftBorder = legendBox.QS.A;
						}
						break;

					case LegendBoxPosition.GraphRightMarginCenter:

						// GraphRightMarginCenter boxes anchor the right border at au - 1 and pull
						// the left border to au - 1 - QS.F when that is further left.
						iRightBoxesRightBorder = au - 1;
						if(iRightBoxesRightBorder - legendBox.QS.F < iRightBoxesLeftBorder)
						{
							iRightBoxesLeftBorder = iRightBoxesRightBorder - legendBox.QS.F;
						}
						break;
					default:
						continue;
				}
			} //for

			// Column midpoints use integer division. With left borders 10 and 110 the midpoint is
			// 60, so a centred box with QS.F 40 gets QS.A = 60 - 20 = 40, and a right-aligned one
			// gets 110 - 40 = 70.
			int textOffsetX = (iLeftBoxesLeftBorder + iLeftBoxesRightBorder) / 2;
			int textOffsetRightX = (iRightBoxesLeftBorder + iRightBoxesRightBorder) / 2;

			for(int i = 0, n = m_viewXY.m_listLegendBoxes.Count; i < n; i++)
			{
				LegendBoxXY legendBox = m_viewXY.m_listLegendBoxes[i];
				if(!legendBox.m_bVisible || legendBox.CP)
				{
					continue;
				}

				switch(legendBox.m_position)
				{
					case LegendBoxPosition.TopCenter:
						continue;
					case LegendBoxPosition.BottomCenter:
						continue;

					case LegendBoxPosition.TopLeft:
					case LegendBoxPosition.LeftCenter:
					case LegendBoxPosition.BottomLeft:
					case LegendBoxPosition.GraphLeftMarginCenter:

						// An alignment value not listed leaves QS.A unchanged.
						switch(legendBox.m_alignmentInVerticalMargin)
						{
							case AlignmentInVerticalMargin.Left:
								legendBox.QS.A = iLeftBoxesLeftBorder;
								break;
							case AlignmentInVerticalMargin.Center:
								legendBox.QS.A = textOffsetX - legendBox.QS.F / 2;
								break;
							case AlignmentInVerticalMargin.Right:
								legendBox.QS.A = iLeftBoxesRightBorder - legendBox.QS.F;
								break;
						}
						break;

					case LegendBoxPosition.TopRight:
					case LegendBoxPosition.RightCenter:
					case LegendBoxPosition.BottomRight:
					// In this pass GraphRightMarginCenter shares the branch with the other right
					// positions and is aligned by the same borders.
					case LegendBoxPosition.GraphRightMarginCenter:

						//Vertical align
						switch(legendBox.m_alignmentInVerticalMargin)
						{
							case AlignmentInVerticalMargin.Left:
								legendBox.QS.A = iRightBoxesLeftBorder;
								break;
							case AlignmentInVerticalMargin.Center:
								legendBox.QS.A = textOffsetRightX - legendBox.QS.F / 2;
								break;
							case AlignmentInVerticalMargin.Right:
								legendBox.QS.A = iRightBoxesRightBorder - legendBox.QS.F;
								break;
						}
						break;
				}
			} //for
		} //KMC()

		/// <summary>
		/// Positions one legend box relative to the graph. For the graph top and bottom positions
		/// it sets QS.A from CN, AU and QS.F, then QS.C through the top or bottom helper. For the
		/// margin-center positions it sets only QS.C, centred on the segment. Boxes with CP set, or
		/// whose position's integer value is outside 9 to 16, are left unchanged.
		/// </summary>
		private void LMC(LegendBoxXY legendBox)
		{
			if(legendBox.CP)
			{
				return;
			}

			if(!(9 <= (int)legendBox.m_position && (int)legendBox.m_position <= 16))
			{
				return;
			}

			// segmentIndex starts as the box's own index and may be replaced by 0 below; the
			// helpers receive the adjusted value.
			GraphSegmentInfo graphSegmentInfo = m_viewXY.WT;
			bool bIsAutoPositioning = m_viewXY.m_bAutoSpaceLegendBoxes;
			int segmentIndex = legendBox.m_iSegmentIndex; 
			YAxesLayout yAxesLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
			// Layered layouts, stacked layouts whose segment index is past the last Y axis, and
			// segmented layouts whose segment index is no segment, fall back to segment 0 so the
			// SegmentTops and SegmentBottoms lookups stay in range.
			if(yAxesLayout == YAxesLayout.Layered || (yAxesLayout == YAxesLayout.Stacked && m_viewXY.m_listYAxes.Count-1 < segmentIndex)
				|| (yAxesLayout == YAxesLayout.Segmented && !(0 <= segmentIndex && segmentIndex < graphSegmentInfo.SegmentTops.Length)))
			{
				segmentIndex = 0;
			}

			switch(legendBox.m_position)
			{
				case LegendBoxPosition.GraphTopLeft:
					// Left-anchored boxes start at (int)CN + 1 but never left of m_iMarginLeft +
					// 1.
					legendBox.QS.A = (int)CN + 1;
					if(legendBox.QS.A  < m_viewXY.m_iMarginLeft + 1)
					{
						legendBox.QS.A = m_viewXY.m_iMarginLeft + 1;
					}
					PositionLegendBoxAtGraphTop(legendBox, graphSegmentInfo, bIsAutoPositioning, segmentIndex, yAxesLayout);
					break;

				case LegendBoxPosition.GraphTopCenter:
					// Centred on AU: for AU.X 100, width 400 and QS.F 80 the box gets QS.A = 100 +
					// 200 - 40 = 260.
					legendBox.QS.A = m_viewXY.AU.X + m_viewXY.AU.Width / 2 - legendBox.QS.F / 2;
					PositionLegendBoxAtGraphTop(legendBox, graphSegmentInfo, bIsAutoPositioning, segmentIndex, yAxesLayout);
					break;

				case LegendBoxPosition.GraphTopRight:
					// QS.A is AU.Right minus QS.F, so the sum QS.A + QS.F equals AU.Right.
					legendBox.QS.A = m_viewXY.AU.Right - legendBox.QS.F;
					PositionLegendBoxAtGraphTop(legendBox, graphSegmentInfo, bIsAutoPositioning, segmentIndex, yAxesLayout);
					break;

				case LegendBoxPosition.GraphLeftMarginCenter:
					// Centres QS.H on the segment's vertical midpoint: top 100, bottom 300 and
					// QS.H 50 give 200 - 25 = 175. QS.H / 2 is integer division before the float
					// subtraction.
					legendBox.QS.C = (int)((graphSegmentInfo.SegmentTops[segmentIndex] + graphSegmentInfo.SegmentBottoms[segmentIndex])/2.0f - legendBox.QS.H / 2);
					break;

				case LegendBoxPosition.GraphRightMarginCenter:
					legendBox.QS.C = (int)((graphSegmentInfo.SegmentTops[segmentIndex] + graphSegmentInfo.SegmentBottoms[segmentIndex])/2.0f - legendBox.QS.H / 2);
					break;

				case LegendBoxPosition.GraphBottomLeft:
					legendBox.QS.A = (int)CN + 1;
					if(legendBox.QS.A  < m_viewXY.m_iMarginLeft + 1)
					{
						legendBox.QS.A = m_viewXY.m_iMarginLeft + 1;
					}
					PositionLegendBoxAtGraphBottom(legendBox, graphSegmentInfo, bIsAutoPositioning, segmentIndex, yAxesLayout);
					break;

				case LegendBoxPosition.GraphBottomCenter:
					legendBox.QS.A = m_viewXY.AU.X + m_viewXY.AU.Width / 2 - legendBox.QS.F / 2;
					PositionLegendBoxAtGraphBottom(legendBox, graphSegmentInfo, bIsAutoPositioning, segmentIndex, yAxesLayout);
					break;

				case LegendBoxPosition.GraphBottomRight:
					legendBox.QS.A = m_viewXY.AU.Right - legendBox.QS.F;
					PositionLegendBoxAtGraphBottom(legendBox, graphSegmentInfo, bIsAutoPositioning, segmentIndex, yAxesLayout);
					break;
			}
		}

		/// <summary>
		/// Sets QS.C from the segment's top. With auto spacing the box is placed above the top by
		/// its QS.H, half the segment gap and its border width: top 100, QS.H 30, gap 10 and border
		/// 1 give 64. The first segment or a layered layout adds the half gap back, giving 69.
		/// Without auto spacing only segment 0 moves down by one.
		/// </summary>
		private void PositionLegendBoxAtGraphTop(LegendBoxXY currentLegendBox, GraphSegmentInfo graphSegmentInfo, bool autoPositioning, int segmentIndex, YAxesLayout yAxesLayout)
		{
			currentLegendBox.QS.C = (int)graphSegmentInfo.SegmentTops[segmentIndex];
			if(autoPositioning)
			{
				currentLegendBox.QS.C = currentLegendBox.QS.C - currentLegendBox.QS.H - (m_viewXY.m_axisLayout.m_iSegmentsGap / 2) - currentLegendBox.m_iBorderWidth;
				if(yAxesLayout == YAxesLayout.Layered || segmentIndex == 0)
				{
					currentLegendBox.QS.C += m_viewXY.m_axisLayout.m_iSegmentsGap / 2;
				}
			}
			else
			{
				if(segmentIndex == 0)
				{
					currentLegendBox.QS.C++;
				}
			}
			// Centre alignment in a non-layered layout moves the box down by its border width,
			// plus half the gap when the box's own m_iSegmentIndex is above 0. This test reads the
			// field, not the possibly reset segmentIndex argument.
			if(currentLegendBox.m_alignmentInSegmentGap == AlignmentInSegmentGap.Center && yAxesLayout != YAxesLayout.Layered)
			{
				currentLegendBox.QS.C += currentLegendBox.m_iBorderWidth;
				if(0 < currentLegendBox.m_iSegmentIndex)
				{
					currentLegendBox.QS.C += m_viewXY.m_axisLayout.m_iSegmentsGap / 2;
				}
			}
		}

		/// <summary>
		/// Sets QS.C from the segment's bottom. With auto spacing, bottom 300, gap 10 and border 1
		/// give 306. In non-layered layouts, centre alignment takes that back to 300, and the last
		/// segment of a Segmented or Stacked layout takes back the half gap, giving 301. A layered
		/// layout also gives 301. Without auto spacing QS.C is reduced by m_iHeight, and by one
		/// more for the last Y axis in a non-layered layout.
		/// </summary>
		private void PositionLegendBoxAtGraphBottom(LegendBoxXY currentLegendBox, GraphSegmentInfo graphSegmentInfo, bool autoPositioning, int segmentIndex, YAxesLayout yAxesLayout)
		{
			currentLegendBox.QS.C = (int)graphSegmentInfo.SegmentBottoms[segmentIndex];
			if(autoPositioning)
			{
				currentLegendBox.QS.C += m_viewXY.m_axisLayout.m_iSegmentsGap / 2 + currentLegendBox.m_iBorderWidth;
				if(yAxesLayout != YAxesLayout.Layered)
				{
					if(currentLegendBox.m_alignmentInSegmentGap == AlignmentInSegmentGap.Center)
					{
						currentLegendBox.QS.C -= m_viewXY.m_axisLayout.m_iSegmentsGap / 2 + currentLegendBox.m_iBorderWidth;
					}
					else if((yAxesLayout == YAxesLayout.Segmented && currentLegendBox.m_iSegmentIndex == m_viewXY.m_axisLayout.m_listYAxisSegments.Count-1) 
						||  (yAxesLayout == YAxesLayout.Stacked && currentLegendBox.m_iSegmentIndex == m_viewXY.m_listYAxes.Count-1))
					{
						currentLegendBox.QS.C -= m_viewXY.m_axisLayout.m_iSegmentsGap / 2;
					}
				}
				else
				{
					currentLegendBox.QS.C -= m_viewXY.m_axisLayout.m_iSegmentsGap / 2;
				}
			}
			else
			{
				currentLegendBox.QS.C -= currentLegendBox.m_iHeight;
				if(yAxesLayout != YAxesLayout.Layered && segmentIndex == m_viewXY.m_listYAxes.Count-1)
				{
					currentLegendBox.QS.C--; 
				}
			}
		}

		/// <summary>
		/// Computes the points of one legend entry laid out on a row and column grid: checkbox,
		/// icon and text positions, the cell corner, and, when not top-aligned, the title offset.
		/// Each shown element pushes the next one right, and the text and checkbox are centred on a
		/// shared line.
		/// </summary>
		private static void OMC(LegendBoxBase legendBox, int x, int y, int padding, int offsetX, int offsetY, int row, int column, int rowHeight, 
			int columnWidth, int textHeight, bool bAlignedTop, bool bTitleNotLeftAligned, out int textX, out int textY, out int checkboxX, out int checkboxY, 
			out int iconX, out int checkboxCenterY, out int itemX, out int itemY, ref PointInt titleOffset)
		{
			// With x 10, padding 4, column 1, columnWidth 100 and offsetX 0, checkboxX is 114, or
			// 122 when JFC() is true.
			checkboxX = x + padding + column * columnWidth - offsetX;
            if (legendBox.JFC())
            {
                checkboxX = checkboxX + 8;
            }

			// Each shown element moves the next one right by its size plus 4: with RQ 12 and SQ
			// 16, iconX is checkboxX + 16 and textX is iconX + 20.
			iconX = checkboxX;
			if(legendBox.m_bShowCheckboxes)
			{
				iconX = iconX + (legendBox.RQ + 4);
			}

            textX = iconX;
            if (legendBox.m_bShowIcons)
            {
                textX = textX + (legendBox.SQ + 4);
            }

            textY = y + padding + row * rowHeight - offsetY;
            if (bAlignedTop)
            {
                textY = textY + 2;
            }
            // When the checkbox is taller than the text, the text moves down by half the
            // difference so both share a middle line; RQ 12 and textHeight 8 add 2.
            if (legendBox.m_bShowCheckboxes && textHeight < legendBox.RQ)
            {
                textY = textY + (legendBox.RQ - textHeight) / 2;
            }

			// Centres the checkbox on the text line: textY + textHeight / 2 - RQ / 2, all in
			// integer division.
			checkboxY = textY + textHeight / 2 - legendBox.RQ / 2;

			checkboxCenterY = checkboxY + legendBox.RQ / 2;
			// itemX and itemY are the cell's corner without padding.
			itemX = x + column * columnWidth - offsetX;
			itemY = y + row * rowHeight - offsetY;

			// titleOffset is a ref argument and is replaced only when bAlignedTop is false;
			// otherwise the caller's value is kept.
			if(!bAlignedTop)
			{
				if(legendBox.m_bShowCheckboxes && legendBox.m_bShowIcons)
				{
                    // The title X offset is textX - checkboxX. Its Y offset includes the
                    // checkbox-driven text shift when the checkbox is taller than the text.
                    titleOffset = new PointInt(textX - checkboxX, textHeight < legendBox.RQ ? textY - checkboxY + padding : padding);
					if(bTitleNotLeftAligned) //if title is not alinged to left of visible items
					{
						titleOffset.X -= legendBox.SQ;
					}
				}
				else if(legendBox.m_bShowCheckboxes && !legendBox.m_bShowIcons)
				{
                    titleOffset = new PointInt(textX - checkboxX + 4, textHeight < legendBox.RQ ? textY - checkboxY + padding : padding);
				}
				else if(!legendBox.m_bShowCheckboxes && legendBox.m_bShowIcons)
				{
					// With icons but no checkboxes, Vertical and HorizontalRowSpan layouts put the
					// title at the padding, while other layouts start it at textX - iconX.
					if(legendBox.m_layout == LegendBoxLayout.Vertical
                        || legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan)
					{
                        titleOffset = new PointInt(padding, padding);
					}
					else
					{
                        titleOffset = new PointInt(textX - iconX, padding);
					}
				}
				else
				{
                    titleOffset = new PointInt(padding, padding);
				}

				// The same 8 that JFC() adds to checkboxX is added to the title offset, keeping
				// the two in step.
				if(legendBox.JFC())
				{
					titleOffset.X += 8;
				}
			} //if(!bAlignedTop)
		}

		/// <summary>
		/// Same layout as OMC, except icons can be suppressed through bHideIcons and top-aligned
		/// text moves down by 4 instead of 2. The title offsets also differ: 8 extra after a lone
		/// checkbox, 4 + padding + SQ after a lone icon, and 8 when neither is shown. There is no
		/// bTitleNotLeftAligned adjustment.
		/// </summary>
		private static void PMC(LegendBoxBase legendBox, int x, int y, int padding, int offsetX, int offsetY, int row, int column, int rowHeight, 
			int columnWidth, int textHeight, bool bAlignedTop, bool bHideIcons, out int textX, out int textY, out int checkboxX, out int checkboxY, 
			out int iconX, out int checkboxCenterY, out int itemX, out int itemY, ref PointInt titleOffset)
		{
			// bShowIcons replaces m_bShowIcons in every later test, so bHideIcons removes the icon
			// width from textX as well as the icon-based title offset.
			bool bShowIcons = legendBox.m_bShowIcons && !bHideIcons;
			checkboxX = x + padding + column * columnWidth - offsetX;
            if (legendBox.JFC())
            {
                checkboxX = checkboxX + 8;
            }

			iconX = checkboxX;
			if(legendBox.m_bShowCheckboxes)
			{
				iconX = iconX + (legendBox.RQ + 4);
			}

            textX = iconX;
            if (bShowIcons)
            {
                textX = textX + (legendBox.SQ + 4);
            }
			textY = y + padding + row * rowHeight - offsetY;
            if (bAlignedTop)
            {
                textY = textY + 4;
            }
            if (legendBox.m_bShowCheckboxes && textHeight < legendBox.RQ)
            {
                textY = textY + (legendBox.RQ - textHeight) / 2;
            }

			checkboxY = textY + textHeight / 2 - legendBox.RQ / 2;

			checkboxCenterY = checkboxY + legendBox.RQ / 2;
			itemX = x + column * columnWidth - offsetX;
			itemY = y + row * rowHeight - offsetY;

			if(!bAlignedTop)
			{
				if(legendBox.m_bShowCheckboxes & bShowIcons)
				{
                    titleOffset = new PointInt(textX - checkboxX, textHeight < legendBox.RQ ? textY - checkboxY + padding : padding);
				}
				else if(legendBox.m_bShowCheckboxes && !bShowIcons)
				{
                    titleOffset = new PointInt(textX - checkboxX + 8, textHeight < legendBox.RQ ? textY - checkboxY + padding : padding);
				}
				else if(!legendBox.m_bShowCheckboxes & bShowIcons)
				{
                    titleOffset = new PointInt(4 + padding + legendBox.SQ, padding);
				}
				else
				{
                    titleOffset = new PointInt(8, padding);
				}

				if(legendBox.JFC())
				{
					titleOffset.X += 8;
				}
			}
		}

		/// <summary>
		/// Emits the text for one series title in a legend box. It then emits the legend scale and
		/// units when the legend returned by TMC is visible, and calls ANC when checkboxes are
		/// shown. Each text line adds one item to textItems and one BatchTextDrawItem that takes a
		/// ref to that new item's C field. The title rectangle is stored on the series for the
		/// three series kinds handled below. Nothing is emitted when bShowTitle is false.
		/// </summary>
		private void QMC(int x, int y, object series, Font titleFont, int scaleSize, bool bScaleOption, int checkboxX, int checkboxY, bool bOption, bool bShowTitle,
			double dScaleValue, Color scaleColor, SurfaceFillStyle fillStyle, Arction.WinForms.Charting.Titles.BorderedFilledTitle title, ValueRangePalette palette,
			string unitsText, int scaleY, int lineCount, ref PointInt titleOffset, ref PointInt scaleOffset, ref PointInt unitsOffset, List<global::A.JD> textItems,
			List<Arction.RenderingDefinitions.BatchTextDrawItem> batchItems, LegendBoxBase legendBox)
		{
			if(!bShowTitle)
			{
				return;
			}

			LegendBoxSurfaces legend = TMC(legendBox);
            string[] seriesOwTitleText = title.m_strTitleText.Split('\n');

            Font unitsFont = legendBox.m_fontUnitsText;
            int valueTextHeight;
            Rectangle rectangle;
            int lineHeight;
            int firstLineIndex;
            Color seriesOwTitleTextColor;
            int titleX;
            int titleY;
            int titleWidth;
            int titleHeight;

            // valueTextHeight is the measured height, in the value font, of the string from
            // global::A.HM.C(12287). It is later halved to offset the units text, and set to 0 for
            // series whose palette fails the YB test.
            Rectangle rectT = BG(global::A.HM.C(12287), legendBox.m_fontValueText);
            valueTextHeight = rectT.Height;

            rectangle = BG(seriesOwTitleText[0], titleFont);
            lineHeight = rectangle.Height;
            // Titles with fewer lines than lineCount start lower: with lineCount 3 and a one-line
            // title, firstLineIndex is 2 and the title begins two line heights down. Line height
            // is measured from the first line only.
            firstLineIndex = (lineCount - seriesOwTitleText.Length);

            // The title colour is the per-series colour from LNC when m_bUseSeriesTitlesColors is
            // set, otherwise m_colorSeriesTitle; the highlight checks below can override it.
            seriesOwTitleTextColor = legendBox.m_bUseSeriesTitlesColors ? LNC(series, legendBox.m_colorSeriesTitle) : legendBox.m_colorSeriesTitle;

            if(series is Arction.WinForms.Charting.SeriesXY.IntensitySeriesBase)
            {
                Arction.WinForms.Charting.SeriesXY.IntensitySeriesBase intensitySeries =
                    series as Arction.WinForms.Charting.SeriesXY.IntensitySeriesBase;
                // && binds tighter than ||, so the highlight colour applies when the mouse is over
                // the series with highlighting enabled, or whenever IsHighlighted() is true.
                if(intensitySeries.LO == MouseItemBase.ObjectMouseState.IdleMouseOver
                    && legendBox.m_bHighlightSeriesWhenMouseOverTitle
                    || intensitySeries.IsHighlighted())
                {
                    seriesOwTitleTextColor = legendBox.m_colorHighlightSeriesTitle;
                }
                if(!global::A.WE.YB(intensitySeries.m_palette))
                {
                    valueTextHeight = 0;
                }
            }
            else if(series is Arction.WinForms.Charting.Series3D.SurfaceSeries3DBase)
            {
                Arction.WinForms.Charting.Series3D.SurfaceSeries3DBase surfaceSeries =
                    series as Arction.WinForms.Charting.Series3D.SurfaceSeries3DBase;
                if(surfaceSeries.LO == MouseItemBase.ObjectMouseState.IdleMouseOver
                    && legendBox.m_bHighlightSeriesWhenMouseOverTitle
                    || surfaceSeries.IsHighlighted())
                {
                    seriesOwTitleTextColor = legendBox.m_colorHighlightSeriesTitle;
                }
                if(!global::A.WE.YB(surfaceSeries.m_palette))
                {
                    valueTextHeight = 0;
                }
            }
            else if (series is Arction.WinForms.Charting.SeriesPolar.PointLineSeriesPolar)
            {
                Arction.WinForms.Charting.SeriesPolar.PointLineSeriesPolar polar = series as Arction.WinForms.Charting.SeriesPolar.PointLineSeriesPolar;
                if (polar.LO == MouseItemBase.ObjectMouseState.IdleMouseOver
                    && legendBox.m_bHighlightSeriesWhenMouseOverTitle || polar.IsHighlighted())
                {
                    seriesOwTitleTextColor = legendBox.m_colorHighlightSeriesTitle;
                }
                if (!global::A.WE.YB(polar.m_palette))
                {
                    valueTextHeight = 0;
                }
            }

            titleX = 0;
            titleY = 0;
            titleWidth = 0;
            titleHeight = 0;
            // The horizontal layout is used when the legend is hidden or its title position is
            // Top; otherwise each line is placed rotated by 90 degrees.
            if(!legend.m_bVisible || legend.m_bVisible && legend.m_surfaceScaleTitlePosition == SurfaceLegendBoxTitlePosition.Top)
            {
                titleX = x + titleOffset.X;
                titleY = y + firstLineIndex * lineHeight + titleOffset.Y;
                for(int i = 0, n = seriesOwTitleText.Length; i < n; i++)
                {
                    string text = seriesOwTitleText[i];
                    Rectangle r = BG(text, titleFont);
                    RectangleF rect = new RectangleF(titleX, titleY, r.Width, r.Height);

                    // A line for which EZC returns false is skipped and counts toward neither
                    // titleHeight nor titleWidth. A line whose rect comes back narrower than its
                    // measured width is passed to CZC with that rect.
                    if(!EZC(legendBox, ref rect, false))
                    {
                        continue;
                    }
                    if(rect.Width < r.Width)
                    {
                        CZC(ref text, titleFont, BG, ref rect, titleX);
                    }
                    // The JD item is added first so textItems[textItems.Count - 1] is this line's
                    // item when its C field is passed by ref.
                    textItems.Add(new global::A.JD(text, RectangleF.Empty, false));
                    batchItems.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legend,
                        null,
                        text,
                        new Arction.RenderingDefinitions.PointFloat(x + titleOffset.X, y + (i + firstLineIndex) * lineHeight + titleOffset.Y),
                        titleFont, seriesOwTitleTextColor,
                        Arction.RenderingDefinitions.Alignment.Far, Arction.RenderingDefinitions.Alignment.Far,
                        0.0,
                        ref textItems[textItems.Count - 1].C));
                    titleHeight += lineHeight;

                    // The width is measured again because CZC takes text by ref and may have
                    // changed it.
                    r = BG(text, titleFont);
                    int currentTextDrawWidth = r.Width;
                    if(titleWidth < currentTextDrawWidth)
                    {
                        titleWidth = currentTextDrawWidth;
                    }
                }
            }
            else
            {
                // checkboxY is a value parameter, so this shift by the difference between
                // scaleSize and m_iScaleSizeDim1 only affects the ANC call at the end.
                if(legend.m_iScaleSizeDim1 < scaleSize)
                {
                    checkboxY = checkboxY + (scaleSize - legend.m_iScaleSizeDim1);
                }

                // Rotated lines step along X by lineHeight, starting half a line before the first
                // line's slot. The title's width is the sum of line heights, and its height is the
                // longest line width.
                titleX = x + firstLineIndex * lineHeight + titleOffset.X - lineHeight / 2;
                titleY = y + titleOffset.Y;
                for(int j = 0, n = seriesOwTitleText.Length; j < n; j++)
                {
                    string text = seriesOwTitleText[j];
                    textItems.Add(new global::A.JD(text, RectangleF.Empty, false));
                    batchItems.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legend,
                        null,
                        text,
                        new Arction.RenderingDefinitions.PointFloat(x + (j + firstLineIndex) * lineHeight + titleOffset.X - lineHeight / 2, y + titleOffset.Y),
                        titleFont, seriesOwTitleTextColor,
                        Arction.RenderingDefinitions.Alignment.Left, Arction.RenderingDefinitions.Alignment.Center,
                        90.0,
                        ref textItems[textItems.Count - 1].C));
                    rectangle = BG(text, titleFont);
                    titleWidth += rectangle.Height;
                    int currentTextDrawWidth = rectangle.Width;
                    if(titleHeight < currentTextDrawWidth)
                    {
                        titleHeight = currentTextDrawWidth;
                    }
                }

                // titleY is moved up by the longest line width, so the stored rectangle ends at y
                // + titleOffset.Y.
                titleY = titleY - titleHeight;
            }
            // The title rectangle is stored in XV.C only for SeriesBaseXY, SeriesBase3D and
            // PointLineSeriesPolar; other series types get no rectangle.
            if(series is Arction.WinForms.Charting.SeriesXY.SeriesBaseXY)
            {
                (series as Arction.WinForms.Charting.SeriesXY.SeriesBaseXY).XV.C =
                    new Rectangle(titleX, titleY, titleWidth, titleHeight);
            }
            else if(series is Arction.WinForms.Charting.Series3D.SeriesBase3D)
            {
                (series as Arction.WinForms.Charting.Series3D.SeriesBase3D).XV.C =
                    new Rectangle(titleX, titleY, titleWidth, titleHeight);
            }
            else if (series is Arction.WinForms.Charting.SeriesPolar.PointLineSeriesPolar)
            {
                (series as Arction.WinForms.Charting.SeriesPolar.PointLineSeriesPolar).XV.C =
                    new Rectangle(titleX, titleY, titleWidth, titleHeight);
            }

            if(legend != null && legend.m_bVisible)
            {
                SMC(x, y, scaleY, series, bScaleOption, dScaleValue, scaleColor, fillStyle, palette, legendBox, scaleOffset, textItems, batchItems);

                if(!string.IsNullOrEmpty(unitsText))
                {
                    string[] scaleUnitsText = unitsText.Split('\n');
                    Rectangle r = BG(scaleUnitsText[0], unitsFont);
                    int scaleUnitsTextLineHeight = r.Height;
                    int unitsX = unitsOffset.X;
                    // Units lines start half a value-text height below scaleY plus unitsOffset.Y
                    // and step down by the first units line's height.
                    int unitsY = unitsOffset.Y + scaleY + valueTextHeight / 2;
                    for(int i = 0, n = scaleUnitsText.Length; i < n; i++)
                    {
                        string text = scaleUnitsText[i];
                        textItems.Add(new global::A.JD(text, RectangleF.Empty, false));
                        batchItems.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(
                            legend,
                            null,
                            text,
                            new Arction.RenderingDefinitions.PointFloat(x + unitsX, y + unitsY),
                            unitsFont, legendBox.m_colorUnits,
                            Arction.RenderingDefinitions.Alignment.Far, Arction.RenderingDefinitions.Alignment.Far,
                            0.0,
                            ref textItems[textItems.Count - 1].C));
                        unitsY = unitsY + scaleUnitsTextLineHeight;
                    }
                }
            }
            // ANC receives checkboxY including any shift applied in the rotated title branch.
            if(legendBox.m_bShowCheckboxes)
            {
                ANC(series, checkboxX, checkboxY, scaleY, legendBox);
            }
        }
		#endregion AxisLayout
	}
}
