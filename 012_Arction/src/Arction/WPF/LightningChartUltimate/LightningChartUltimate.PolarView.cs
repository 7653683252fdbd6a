/*
 * Draws the polar view of the chart, one frame at a time. IZC runs the drawing passes in a fixed
 * order: axis layout, background fill, axis grids and ticks, sectors marked as behind, series,
 * sectors in front, then axis titles and lines. LCB is set from the available width and height
 * during axis layout. Each later pass starts from LCB and subtracts each axis's JU, so successive
 * axes sit on smaller radii. Titles become HH text fragments, placed by HZC from an anchor, an
 * alignment and a rotation, and are collected in the view's OGB and NGB lists. The file also
 * reports hardware rendering state and gives the host window handle.
 */
using System;
using System.Collections.Generic;
using A;
using Arction.WPF.LightningChartUltimate.Titles;
using Arction.WPF.LightningChartUltimate.Axes;
using System.Xml.Serialization;
using Arction.WPF.LightningChartUltimate.SeriesY;
using Arction.WPF.LightningChartUltimate.Series;
using Arction.WPF.LightningChartUltimate.Cursors;
using SharpDX.Direct3D9;
using System.Drawing;
using Arction.WPF.LightningChartUltimate.SeriesPolar;
using System.Windows.Controls;
using System.Windows;
using Arction.WPF.LightningChartUltimate.Views.ViewXY;
using System.Windows.Markup;
using Arction.WPF.LightningChartUltimate.Views;

namespace Arction.WPF.LightningChartUltimate
{
	using Polar = Views.ViewPolar;
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : System.Windows.Controls.ContentControl, IChartNode
	{
		/// <summary>
		/// Returns the center point of the fragment, accounting for the rotation and the width, height and alignment of the fragment.
		/// </summary>
		internal PointFloat HZC(HH fragment, YC measureText)
		{
			// The text size is measured once through the supplied delegate and stored back in
			// fragment.J, so later calls with the same fragment reuse it.
			if (fragment.J == Rectangle.Empty)
			{
				fragment.J = (RectangleF)measureText(fragment.A, fragment.C);
			}

			// Unrotated case: with a 40x20 text anchored at (100,50), Near horizontally gives X 80
			// and Far vertically gives Y 60; Center leaves that axis on the anchor.
			if (fragment.I == 0) //no rotation
			{
				PointFloat result = new PointFloat(fragment.B.X, fragment.B.Y);

				// Near places the anchor on the right edge of the text, so the center moves left
				// by half the width; Far mirrors this.
				if (fragment.G == Alignment.Near)
				{
					result.X = result.X - (fragment.J.Width / 2);
				}
				else if (fragment.G == Alignment.Far)
				{
					result.X = result.X + (fragment.J.Width / 2);
				}

				if (fragment.H == Alignment.Near)
				{
					result.Y = result.Y - (fragment.J.Height / 2);
				}
				else if (fragment.H == Alignment.Far)
				{
					result.Y = result.Y + (fragment.J.Height / 2);
				}

				return result;
			}
			else
			{
				float width = (float)fragment.J.Width;
				float height = (float)fragment.J.Height;
				// The angle in degrees is negated and converted to radians before building the Z
				// rotation.
				float angle = -(float)(Math.PI / 180 * fragment.I);
				SharpDX.Matrix zMatrix = SharpDX.Matrix.RotationZ(angle);

				// The four corners of a text box centred on the origin are rotated, so the shift
				// can be read from their bounding box.
				int vectorCount = 4;
				SharpDX.Vector2[] vectorArray = new SharpDX.Vector2[vectorCount];
				vectorArray[0].X = -(width / 2); vectorArray[0].Y = -(height / 2);
				vectorArray[1].X = (width / 2); vectorArray[1].Y = -(height / 2);
				vectorArray[2].X = (width / 2); vectorArray[2].Y = (height / 2);
				vectorArray[3].X = -(width / 2); vectorArray[3].Y = (height / 2);

				vectorArray = SharpDX.Vector2.TransformCoordinate(vectorArray, ref zMatrix);

				// Min and max start at opposite float extremes so that the first corner always
				// replaces them.
				float iMaxX = float.MinValue;
				float iMinX = float.MaxValue;
				float iMaxY = float.MinValue;
				float iMinY = float.MaxValue;

				for (int i = 0; i < vectorCount; i++)
				{
					if (vectorArray[i].X > iMaxX)
					{
						iMaxX = vectorArray[i].X;
					}
					if (vectorArray[i].X < iMinX)
					{
						iMinX = vectorArray[i].X;
					}
					if (vectorArray[i].Y > iMaxY)
					{
						iMaxY = vectorArray[i].Y;
					}
					if (vectorArray[i].Y < iMinY)
					{
						iMinY = vectorArray[i].Y;
					}
				}

				float xShift = 0;
				float yShift = 0;

				// Near shifts by minus the rightmost (or lowest) rotated corner, and Far by minus
				// the opposite one. For a 40x20 text turned 90 degrees the box becomes 20x40, so
				// horizontal Near moves the center 10 left.
				if (fragment.G == Alignment.Near)
				{
					xShift = -iMaxX;
				}
				else if (fragment.G == Alignment.Far)
				{
					xShift = -iMinX;
				}

				if (fragment.H == Alignment.Near)
				{
					yShift = -iMaxY;
				}
				else if (fragment.H == Alignment.Far)
				{
					yShift = -iMinY;
				}

				// Center alignment leaves both shifts at zero, so the anchor itself is returned.
				return new PointFloat(fragment.B.X + xShift, fragment.B.Y + yShift);
			}
		}


        #region Growing areas

        /// <summary>
        /// Runs one frame of polar rendering. JZC must run before the fill and axis passes because
        /// it sets LCB and each axis's draw center. RZC runs once before OZC and once after, so
        /// sectors flagged as behind are drawn under the series and the others over them.
        /// </summary>
        private void IZC()
		{
			if (m_viewPolar == null)
			{
				return;
			}
			// Owners are assigned on first use when either owner link is still missing.
			if (m_viewPolar.A == null || m_viewPolar.B == null)
			{
				m_viewPolar.SetSubNodeOwners(this);
			}

            m_viewPolar.m_drawRoundMarginsRect = m_viewPolar.GetMarginsRect();

            m_rd.DG(1 < m_renderOptions.m_uiAntiAliasLevel);



            // MOB runs only when PAC reports true, before any drawing pass.
            if (m_viewPolar.PAC())
			{
				m_viewPolar.MOB();
			}

			try
			{
				// OGB is emptied each frame because PZC and the sector title code append fragments
				// to it.
				m_viewPolar.OGB.Clear();

				EYC();
				JZC();
				LZC();

				MZC();

				m_rd.DG(1 < m_renderOptions.m_uiAntiAliasLevel);

				// The true argument draws sectors whose m_bIsBehind is set; the false call after
				// OZC draws the remaining ones.
				RZC(true);
				OZC();
				RZC(false);

				SZC();

				NZC();

                UZC();

                VZC();
			}
			catch (Exception)
			{

			}
			// Any exception from the passes is caught and dropped, so this final m_rd.DG(false)
			// call still runs.
			m_rd.DG(false);

		}

		/// <summary>
		/// Lays out the axes from the outside in. LCB comes from the available width and height,
		/// and each axis receives the shared draw center. The running radius shrinks by that axis's
		/// JU, so with LCB 400 and a first axis JU of 50, the second axis starts at 350. Here every
		/// axis is counted, visible or not.
		/// </summary>
		private void JZC()
		{
			int iAvailWidth = m_viewPolar.GetAvailWidth();
			int iAvailHeight = m_viewPolar.GetAvailHeight();
			LCB = Polar.ViewPolar.GetDiameter(iAvailWidth, iAvailHeight);
			PointFloat drawCenter = m_viewPolar.GetCenterPoint(iAvailWidth, iAvailHeight);

			double fAxisRadius = LCB;
			for (int i = 0; i < m_viewPolar.m_listAxesPolar.Count; i++)
			{
				Axes.AxisPolar axis = (Axes.AxisPolar)m_viewPolar.m_listAxesPolar[i];

				axis.m_drawCenter = drawCenter;
				axis.IU = axis.THC(fAxisRadius);

                // The WinForms font is created on demand, because the measuring call needs it.
                if (axis.m_labelsFont.m_fontWinforms == null)
                {
                    axis.m_labelsFont.VLD();
                }

                // The height of the measured text is handed to MFD.
                RectangleF rectF = (RectangleF)m_rd.FJ(DK.B(27945), axis.m_labelsFont.m_fontWinforms);
				axis.MFD(rectF.Height);
				fAxisRadius -= axis.JU;
			}
		}

		/// <summary>
		/// Prepares a white fill shape around the given center before a fill is drawn: a rectangle,
		/// an enlarged sector area, or a disc sector from beginAngle to endAngle.
		/// </summary>
		private void KZC(PointFloat anchor, PointFloat center, int width, int height, double beginAngle, double endAngle, bool extendedArea, bool rectangular)
		{
			int iTempWidth = width, iTempHeight = height;
			double angle = 0;

			PointFloat centerPointInTempSurface = new PointFloat(center.X, center.Y);
			// With angle fixed at 0, the rotation returns rotationPoint unchanged. A 0.5/0.5
			// anchor therefore adds no offset to the center.
			PointFloat rotationPoint = new PointFloat((0.5f - anchor.X) * width, (anchor.Y - 0.5f) * height);
			PointFloat rotationPointShift = ChartTools.Rotate(new PointFloat(rotationPoint.X, rotationPoint.Y), MathRoutines.DegreesAsRadians(angle));

			centerPointInTempSurface.X += (int)rotationPointShift.X;
			centerPointInTempSurface.Y -= (int)rotationPointShift.Y;

			PointFloat fillCenter = new PointFloat((float)0.5, (float)0.5);
			XI fillData = null;

			if (rectangular == true)
			{
				fillData = m_rd.FI(fillCenter, centerPointInTempSurface, width, height, (float)angle, Color.White, Color.White);
			}
			else
			{
				// The shorter side of the area is used as the size for the round shapes.
				int radius = width < height ? width : height;

				if (extendedArea == true)
				{
					// The extended area is enlarged by the square root of two plus one pixel; a
					// width of 100 becomes 142.
					iTempWidth = (int)(width * Math.Sqrt(2)) + 1;
					iTempHeight = (int)(height * Math.Sqrt(2)) + 1;

					fillData = m_rd.II(centerPointInTempSurface, beginAngle, endAngle, MathRoutines.DegreesAsRadians(angle), iTempWidth, iTempHeight, Color.White, Color.White, radius);
				}
				else
				{
					PointFloat[] discArray = null;
					RectangleF discBBox = new RectangleF();

					// Half the shorter side is passed as both radius arguments, so a 300x200 area
					// yields 100.
					fillData = m_rd.HI(centerPointInTempSurface, beginAngle, endAngle, 0, 0, radius / 2,
			Color.White, Color.White, radius / 2, ref discArray, ref discBBox);

				}//if
			}//if
			if (fillData != null)
			{
				// The Direct3D stencil buffer is cleared to 0 before the prepared shape is passed
				// to m_rd.UG.
				m_rd.TD.Clear(ClearFlags.Stencil, DBB, 1.0f, 0);

				m_rd.UG(fillData);
			}//if
		}

		/// <summary>
		/// Fills the polar background with m_fillGraph. It does nothing when no fill is set.
		/// </summary>
		private void LZC()
		{
			if(m_viewPolar.m_fillGraph==null)
			{
				return;
			}
			PointFloat a =new PointFloat(0.5f,0.5f);

			int iAvailWidth = m_viewPolar.GetAvailWidth();
			int iAvailHeight = m_viewPolar.GetAvailHeight();
			PointFloat drawCenter = ViewPolar.GetCenterPoint(iAvailWidth, iAvailHeight);
			// LCB is truncated to an int and used as the side of a square centred on the draw
			// center.
			int fBackgroundSpace = (int)LCB;
			RectangleF outerRect = new RectangleF(drawCenter.X - fBackgroundSpace / 2f, drawCenter.Y - fBackgroundSpace / 2f, fBackgroundSpace, fBackgroundSpace);
			
			// A full circle from 0 to 2π is prepared, and NMC then fills the square against the
			// rounded margins rectangle.
			KZC(a,drawCenter,(int)fBackgroundSpace,(int)fBackgroundSpace,0,2 * Math.PI,false,false);
				NMC(outerRect, 
					this.m_viewPolar.m_fillGraph, false, (RectangleF)new Rectangle((int)m_viewPolar.m_drawRoundMarginsRect.X, (int)m_viewPolar.m_drawRoundMarginsRect.Y, (int)m_viewPolar.m_drawRoundMarginsRect.Width,(int)m_viewPolar.m_drawRoundMarginsRect.Height));
			
			// m_rd.WG closes the KZC and NMC sequence, in the same pattern RZC uses around its
			// sector fills.
			m_rd.WG();
		}

		/// <summary>
		/// Draws the prepared geometry of each visible axis in list order: angular grid, then the
		/// other axis parts, then the label fragments.
		/// </summary>
		private void MZC()
		{
			double fAxisRadius = LCB;

			for (int i = 0; i < m_viewPolar.m_listAxesPolar.Count; i++)
			{
				Axes.AxisPolar axis = (Axes.AxisPolar)m_viewPolar.m_listAxesPolar[i];

				if ( axis.m_bVisible == true )
				{
					// KFD is called with the current radius only when ZT is set, before the radius
					// is reduced for the next axis.
					if (axis.ZT == true)
					{
						axis.KFD(fAxisRadius);
					}
					// Unlike JZC, only visible axes reduce the radius here.
					fAxisRadius -= axis.JU;

					m_rd.DG(axis.m_bAntialiasing);

					if ((axis.m_gridOptionsAngular != null) && (axis.m_gridOptionsAngular.m_bVisible))
					{
						if (axis.CU != null)
						{
							m_rd.WI(axis.CU);
						}//if
					}//if

					if (axis.FU != null)
					{
						m_rd.WI(axis.FU);
					}
					if (axis.BU != null)
					{
						foreach (XI fragment in axis.BU)
						{
							m_rd.WI(fragment);
						}
					}

					if (axis.AU != null)
					{
						foreach (XI fragment in axis.AU)
						{
							m_rd.WI(fragment);
						}
					}
					if (axis.EU != null)
					{
						m_rd.WI(axis.EU);
					}
					if (axis.LU != null)
					{
						m_rd.QJ(axis.LU);
					}
				}
			}
		}

		/// <summary>
		/// Places and draws each visible axis's title, units, axis line and scale nibs, and
		/// rebuilds NGB from the title and units fragments. Nothing is drawn when there are no
		/// axes.
		/// </summary>
		private void NZC()
		{
			if (m_viewPolar.m_listAxesPolar.Count < 1)
			{
				return;
			}

			int iAvailWidth = m_viewPolar.GetAvailWidth();
			int iAvailHeight = m_viewPolar.GetAvailHeight();
			PointFloat drawCenter = ViewPolar.GetCenterPoint(iAvailWidth, iAvailHeight);
			double fAxisRadius = LCB;

			double fOffSetAxisWindRot = 0;
			double fOffSetRadians = 0;

			int iAxesCount = m_viewPolar.m_listAxesPolar.Count;
			// The full circle is divided evenly between all axes, visible or not; with 4 axes the
			// step is π/2.
			double alignmentStep = (2 * Math.PI) / iAxesCount;

			// NGB is rebuilt on every call.
			m_viewPolar.NGB.Clear();
			
			
			foreach (Arction.WPF.LightningChartUltimate.Axes.AxisPolar iterator in m_viewPolar.m_listAxesPolar)
			{
				if (iterator.m_bVisible)
				{
					if (iterator.A == null || iterator.B == null)
					{
						iterator.SetSubNodeOwners(m_viewPolar);
					}

					// A reversed axis uses the negated OU offset.
					if (iterator.m_bReversed == false)
					{
						fOffSetRadians = iterator.OU;
					}
					else
					{
						fOffSetRadians = -iterator.OU;
					}//if
				
					//Set title and units position
					float fontSize = 0;
					if (iterator.m_title != null)
					{
						fontSize = m_title.Font.Height;
					}
					List<HH> fragments = new List<HH>();

					// The title angle is the axis offset plus the accumulated step angle of
					// earlier axes.
					double fLoopAngle = fOffSetRadians + fOffSetAxisWindRot;

					if (iterator.m_title != null && iterator.m_title.m_bVisible == true)
					{
						// The title text is measured only while GC is still empty.
						if (iterator.m_title.GC == Rectangle.Empty)
						{
							iterator.m_title.GC = (RectangleF)m_rd.FJ(iterator.m_title.m_strTitleText, iterator.m_title.m_font.m_fontWinforms);
						}
						
						HH tempFrag = XZC(iterator, iterator.m_title, drawCenter, fAxisRadius, fLoopAngle, ref fragments);
						m_viewPolar.NGB.AddRange(fragments);
						// HZC turns the fragment from XZC into a center, and the title rectangle
						// of size GC is centred on it.
						PointFloat sdf = HZC(tempFrag, new YC(m_rd.FJ));

						RectangleF rectTemp = new RectangleF(sdf.X - iterator.m_title.GC.Width / 2f, sdf.Y - iterator.m_title.GC.Height / 2f,iterator.m_title.GC.Width, iterator.m_title.GC.Height);
						iterator.m_title.m_rectDraw = new Rectangle((int)rectTemp.Left, (int)rectTemp.Top, (int)rectTemp.Width, (int)rectTemp.Height);

						iterator.m_title.RRB();

						// For a reversed axis only the title's own angle is negated; the loop
						// angle in degrees is then added. The units below never negate their
						// angle.
						double fDrawAngle = iterator.m_title.m_dAngle;
						if (iterator.m_bReversed == true)
						{
							fDrawAngle = -iterator.m_title.m_dAngle;
						}

						fDrawAngle += MathRoutines.RadiansAsDegrees(fLoopAngle);


						OMC(rectTemp, new PointFloat(0.5f, 0.5f), iterator.m_title.m_fill, false, RectangleF.Empty, fDrawAngle, iterator.m_title.m_border.m_style, iterator.m_title.m_border.m_fWidth, iterator.m_title.m_border.m_color1, iterator.m_title.m_border.m_color2, false);

						iterator.m_title.m_dDrawAngle = fDrawAngle;
					}

					if (iterator.m_units != null && iterator.m_units.m_bVisible == true)
					{
						if (iterator.m_units.GC == Rectangle.Empty)
						{
							iterator.m_units.GC = (RectangleF)m_rd.FJ(iterator.m_units.m_strTitleText, iterator.m_units.m_font.m_fontWinforms);
						}

						HH tempFrag = XZC(iterator, iterator.m_units, drawCenter, fAxisRadius, fLoopAngle, ref fragments);
						m_viewPolar.NGB.AddRange(fragments);
						PointFloat sdf = HZC(tempFrag, new YC(m_rd.FJ));

						RectangleF rectTemp = new RectangleF(sdf.X - iterator.m_units.GC.Width / 2f, sdf.Y - iterator.m_units.GC.Height / 2f,iterator.m_units.GC.Width, iterator.m_units.GC.Height);
						iterator.m_units.m_rectDraw = new Rectangle((int)rectTemp.Left, (int)rectTemp.Top, (int)rectTemp.Width, (int)rectTemp.Height);

						iterator.m_units.RRB();

						double fDrawAngle = iterator.m_units.m_dAngle + MathRoutines.RadiansAsDegrees(fLoopAngle);

						OMC(rectTemp, new PointFloat(0.5f, 0.5f), iterator.m_units.m_fill, false, RectangleF.Empty, fDrawAngle, iterator.m_units.m_border.m_style, iterator.m_units.m_border.m_fWidth, iterator.m_units.m_border.m_color1, iterator.m_units.m_border.m_color2, false);

						iterator.m_units.m_dDrawAngle = fDrawAngle;
					}

					bool bLoopIncrementAngle = false;
					// When YT or mouse scaling is on, CQB updates the step offset through the ref
					// argument. Otherwise the fixed step is added at the end of this pass.
					if (iterator.YT == true || iterator.m_bAllowMouseScaling == true)
					{
						iterator.CQB(fAxisRadius, iAxesCount, ref fOffSetAxisWindRot);
					}
					else
					{
						bLoopIncrementAngle = true;
					}

					// The radius shrinks by JU before drawing, the same as in the other passes.
					fAxisRadius -= iterator.JU;

					m_rd.DG(iterator.m_bAntialiasing);

					if (iterator.m_bAmplitudeAxisLineVisible == true)
					{
						if (iterator.GU != null)
						{
							m_rd.WI(iterator.GU);
						}
						if (iterator.DU != null)
						{
							m_rd.WI(iterator.DU);
						}
						if (iterator.HU != null)
						{
							m_rd.WI(iterator.HU);
						}

						PointFloat fCenter = new PointFloat(0.5f, 0.5f);
						PointInt offset = new PointInt((int)iterator.m_rectAxisLine.X, (int)iterator.m_rectAxisLine.Y);
						SizeInt extent = new SizeInt((int)iterator.m_rectAxisLine.Width, (int)iterator.m_rectAxisLine.Height);

						Color col;
						// The axis line is lightened halfway toward white while it is being
						// dragged, or while the mouse is over it with nothing dragged and
						// scrolling allowed. Otherwise it is darkened halfway toward black.
						if ((iterator.m_bMouseInteraction) && ((iterator.VT == Axes.AxisPolarBase.ZB.B)
							|| ((iterator.m_mouseOverState == AxisPolarBase.AC.B) && (iterator.VT == Axes.AxisPolarBase.ZB.None) && iterator.m_bAllowMouseScrolling)))
						{
							col = ChartTools.CalcGradient(iterator.m_axisColor, Color.White, 50);
						}
						else
						{
							col = ChartTools.CalcGradient(iterator.m_axisColor, Color.Black, 50);
						}
						m_rd.XJ(fCenter, offset, extent, col, col, Direction.None, MathRoutines.RadiansAsDegrees(iterator.m_dAngleAxisDraw), BorderType.Outer, 0f,
							iterator.m_axisColor, iterator.m_axisColor);

						//draw scale nibs
						if (iterator.m_bAllowMouseScaling == true)
						{
							//draw nib for min scale
							fCenter = new PointFloat(0.5f, 0.5f);
							// The minimum nib follows the same rule as the line, using the F
							// states; the maximum nib uses the G states.
							offset = new PointInt((int)iterator.m_rectScaleNibMin.Left, (int)iterator.m_rectScaleNibMin.Top);
							SizeInt size = new SizeInt((int)iterator.m_rectScaleNibMin.Size.Width, (int)iterator.m_rectScaleNibMin.Size.Height);

							if ((iterator.m_bMouseInteraction) && ((iterator.VT == Axes.AxisPolarBase.ZB.F)
								|| ((iterator.m_mouseOverState == AxisPolarBase.AC.F) && (iterator.VT == Axes.AxisPolarBase.ZB.None))))
							{
								col = ChartTools.CalcGradient(iterator.m_scaleNib.m_color, Color.White, 50);
							}
							else
							{
								col = ChartTools.CalcGradient(iterator.m_scaleNib.m_color, Color.Black, 50);
							}
							m_rd.XJ(fCenter, offset, size, col, col, Direction.None, iterator.m_dAngleScaleNib, BorderType.Outer, 1f,
								iterator.m_scaleNib.m_color, iterator.m_scaleNib.m_color);

							//draw nib for max scale
							offset = new PointInt((int)iterator.m_rectScaleNibMax.Left, (int)iterator.m_rectScaleNibMax.Top);

							if ((iterator.m_bMouseInteraction) && ((iterator.VT == Axes.AxisPolarBase.ZB.G)
								|| ((iterator.m_mouseOverState == AxisPolarBase.AC.G) && (iterator.VT == Axes.AxisPolarBase.ZB.None))))
							{
								col = ChartTools.CalcGradient(iterator.m_scaleNib.m_color, Color.White, 50);
							}
							else
							{
								col = ChartTools.CalcGradient(iterator.m_scaleNib.m_color, Color.Black, 50);
							}
							size = new SizeInt((int)iterator.m_rectScaleNibMax.Size.Width, (int)iterator.m_rectScaleNibMax.Size.Height);

							m_rd.XJ(fCenter, offset, size, col, col, Direction.None, iterator.m_dAngleScaleNib, BorderType.Outer, 1f,
								iterator.m_scaleNib.m_color, iterator.m_scaleNib.m_color);
						}
					}

					// KU fragments are drawn before this axis's title and units fragments.
					if (iterator.KU != null && 0 < iterator.KU.Count)
					{
						m_rd.QJ(iterator.KU);
					}

					if (fragments.Count > 0)
					{
						m_rd.QJ(fragments);
					}

					// The step is added only for axes that did not call CQB.
					if(bLoopIncrementAngle)
					fOffSetAxisWindRot += alignmentStep;

					}//if
			}//foreach
		}

		/// <summary>
		/// Draws each visible series on its own axis, walking axes in list order and series within
		/// each axis. Highlighted series get colors mixed 50% toward the highlight color for this
		/// draw only; the original colors are restored afterwards.
		/// </summary>
		private void OZC()
		{
			double fAxisRadius = LCB;
		
			List<SeriesBasePolar> seriesList = m_viewPolar.GetAllPolarSeries();
			// Used to set highlight style.
			SeriesBasePolar mouseOverSeries = null;
			// mouseOverSeries stays null unless the item under the mouse is a polar series.
			if (m_viewPolar.VB.Item is SeriesBasePolar)
			{
				mouseOverSeries = (SeriesBasePolar)m_viewPolar.VB.Item;
			}

			for (int i = 0; i < m_viewPolar.m_listAxesPolar.Count; i++)
			{
				Axes.AxisPolar axis = (Axes.AxisPolar)m_viewPolar.m_listAxesPolar[i];

				for (int j = 0; j < seriesList.Count; j++)
				{
					SeriesBasePolar series = (SeriesBasePolar)seriesList[j];
					if (series.m_bVisible == true)
					{
						// A series is drawn only during its own axis's pass.
						if (series.KB == axis)
						{
							if (series.A == null || series.B == null)
							{
								series.SetSubNodeOwners(m_viewPolar);
							}

							// THC maps the running radius for this series' axis, and that value is
							// passed to EPB.
							fAxisRadius = series.KB.THC(fAxisRadius);

						
							bool mouseOverHighlighted = false;
							Color color = Color.Violet;

							// A series counts as highlighted when it is under the mouse with
							// highlighting enabled, or when SE is set.
							bool highlight = (((m_viewPolar.VB.Item == series) && (series.m_mouseHighlight != MouseOverHighlight.None)) || series.SE);
							if (highlight)
							{
								mouseOverHighlighted = true;

								color = series.m_lineStyle.m_color;	//get correct color
							

								Color mouseColor;
								// Blink advances the QZ counter and mixes toward BZ; Simple mixes
								// toward the default color I. A MouseOverHighlight of None clears
								// highlight, so no color is changed or restored.
								if (series.m_mouseHighlight == MouseOverHighlight.Blink)
								{
									QZ++;
									series.RE = true;
									mouseColor = BZ;
								}
								else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
								{
									series.RE = true;
									mouseColor = DefaultColors.I;
								}
								else
								{
									series.RE = false;
									mouseColor = color;
									highlight = false;
								}

								//Apply highlight colors to series
								if (series is AreaSeriesPolar)
								{
									// For area series the fill color is mixed and saved, while the
									// line color is left as it is.
									color = (series as AreaSeriesPolar).m_fillColor;

									if (highlight && ((mouseOverSeries == series && series.K != RolloverEnabled.None) || series.SE))
									{
										(series as AreaSeriesPolar).m_fillColor = ChartTools.CalcGradient(color, mouseColor, 50);
									}
								}
								else
								{
									if (highlight && ((mouseOverSeries == series && series.K != RolloverEnabled.None) || series.SE))
									{
										series.m_lineStyle.m_color = ChartTools.CalcGradient(color, mouseColor, 50);
									}
								}

							}//if highlight
							else
							{
								series.RE = false;
							}//if highlight

							// EPB rebuilds the geometry when the series was highlighted last frame
							// (SD), when any series is under the mouse, or when it is highlighted
							// now. A highlight that ends is therefore rebuilt once more.
							if ((series.SD == true) || (mouseOverSeries != null) || highlight == true)
							{
								series.EPB(fAxisRadius);
							}
							
							//Actually, draw line
							m_rd.DG(true);

							if (series.SDB != null)
							{
								m_rd.WI(series.SDB);
							}

							// TDB and UDB are drawn with a flag set from the series' line
							// anti-aliasing setting, while SDB before them used true.
							m_rd.DG(series.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
							
							if (series.TDB != null)
							{
								m_rd.WI(series.TDB);
							}
							if (series.UDB != null)
							{
								m_rd.WI(series.UDB);
							}
							
							m_rd.DG(false);

							if(series.m_title.m_bVisible == true)
							{
								if (series.m_title.A == null || series.m_title.B == null)
								{
									series.m_title.SetSubNodeOwners(series);
								}
								PZC(series.WDB, series.m_title);
							}

							//Set old colors back to series
							if (highlight)
							{
								// The saved color is written back, so the mixed color never stays
								// on the series.
								if (series is AreaSeriesPolar)
								{
									(series as AreaSeriesPolar).m_fillColor = color;
								}
								else
								{
									series.m_lineStyle.m_color = color;
								}
							}

							// SD records this frame's highlight state for the rebuild check on the
							// next frame.
							series.SD = mouseOverHighlighted;
							
						}//series in correct axis

					}//visible


				}//for - series

				fAxisRadius -= axis.JU;
			}//for - axis
		}

		/// <summary>
		/// Draws a series title at the series' WDB point plus the title offset. When HB is set, the
		/// position comes from QZC instead. The title fragment and its shadow fragments are added
		/// to OGB and drawn.
		/// </summary>
		private void PZC(PointFloat position, PolarSeriesTitle title)
		{
			List<HH> tempFragments = new List<HH>();
			if (title.GC == Rectangle.Empty)
			{
				title.GC = (RectangleF)m_rd.FJ(title.m_strTitleText, title.m_font.m_fontWinforms);
			}
			
			PointFloat fPosition = new PointFloat(position.X + title.m_pointOffset.m_iX, position.Y + title.m_pointOffset.m_iY);
			Alignment hAlignment = Alignment.Center;
			Alignment vAlignment = Alignment.Center;
			// With HB set, GB.X is used as the angle for QZC, and the pixel offset applied above
			// is discarded.
			if (title.HB)
			{
				fPosition = QZC(title, title.GB.X);
			}
			
			// The alignment is always Center, so HZC returns fPosition itself for an unrotated
			// title.
			HH fragment = new HH(title, title,
				title.m_strTitleText,
				fPosition,
				title.m_font.m_fontWinforms,
				title.m_color,
				hAlignment,
				vAlignment,
				title.m_dAngle,
				ref title.GC);
        
			if (m_viewPolar.VB.Item == title && title.m_mouseHighlight != MouseOverHighlight.None)
			{
				fragment.F = SMC(title);
			}
			// Shadow fragments are added to the list ahead of the title fragment.
			tempFragments.AddRange(title.m_shadow.VRB(fragment));
			tempFragments.Add(fragment);
			// The title's m_rectDraw is a GC-sized rectangle centred on the center that HZC
			// computes.
			PointFloat sdf = HZC(fragment, new YC(m_rd.FJ));

			RectangleF rectTemp = new RectangleF(sdf.X - title.GC.Width / 2f, sdf.Y - title.GC.Height / 2f, title.GC.Width, title.GC.Height);
			title.m_rectDraw = new Rectangle((int)rectTemp.Left, (int)rectTemp.Top, (int)rectTemp.Width, (int)rectTemp.Height);

			title.RRB();

			OMC(rectTemp, new PointFloat(0.5f, 0.5f), title.m_fill, false, RectangleF.Empty, title.m_dAngle, title.m_border.m_style, title.m_border.m_fWidth, title.m_border.m_color1, title.m_border.m_color2, false);

			// These fragments are appended to the OGB list that IZC clears at the start of each
			// frame.
			m_viewPolar.OGB.AddRange(tempFragments);
			m_rd.QJ(tempFragments);

		}

		/// <summary>
		/// Converts a title's angle and GB.Y into a point on a polar axis. It uses the title's own
		/// axis if it has one, otherwise the axis of its owning axis, series or sector, and
		/// otherwise the first axis in the view.
		/// </summary>
		private PointFloat QZC(Titles.BorderedFilledTitle title, double angle)
		{
			Axes.AxisPolar tempAxis = title.KB;
			if (tempAxis == null)
			{
				if (title.A is AxisPolar)
				{
					tempAxis = (title.A as AxisPolar);
				}
				else if (title.A is SeriesBasePolar)
				{
					tempAxis = (title.A as SeriesBasePolar).KB;
				}
				else if (title.A is Sector)
				{
					tempAxis = (title.A as Sector).KB;
				}
				if (tempAxis == null)
				{
					tempAxis = m_viewPolar.m_listAxesPolar[0];
				}
			}

			Sector tempSector = title.A as Sector;

			// For a sector title the angle is measured from the sector's begin angle, subtracted
			// on a reversed axis and added otherwise.
			if (tempSector != null)
			{
				if (tempAxis.m_bReversed == true)
				{
					angle -= tempSector.m_dBeginAngle;
				}
				else
				{
					angle += tempSector.m_dBeginAngle;
				}
			}

			// YFC gives the point on the axis, which is then moved by the title's IC and JC values
			// and, for sectors, by the sector title's point offset.
			PointFloat result = tempAxis.YFC(angle, title.GB.Y);
			result.X += title.IC;
			result.Y += title.JC;
			if (tempSector != null)
			{
				result.X += tempSector.m_title.m_pointOffset.X;
				result.Y += tempSector.m_title.m_pointOffset.Y;
			}
			return result;
		}

		/// <summary>
		/// Draws the sectors (pies) whose m_bIsBehind equals behind, each during the pass over the
		/// axis it belongs to. Each drawn sector gets its fill, an optional highlight overlay, its
		/// border and its title.
		/// </summary>
		private void RZC(bool behind)
		{
			double fAxisRadius = LCB;
		
			if (m_viewPolar == null)
			{
				return;
			}


			//Pie
			foreach (Axes.AxisPolar axis in m_viewPolar.m_listAxesPolar)
			{
				foreach (Sector pie in m_viewPolar.m_listSectors)
				{
					if (pie.A == null || pie.B == null)
					{
						pie.SetSubNodeOwners(m_viewPolar);
					}

					// A sector without an axis is bound to the axis at m_iAssignPolarAxisIndex,
					// when that index is inside the list.
					if (pie.KB == null && pie.m_iAssignPolarAxisIndex >= 0 && pie.m_iAssignPolarAxisIndex <= m_viewPolar.m_listAxesPolar.Count - 1)
					{
						pie.KB = m_viewPolar.m_listAxesPolar[pie.m_iAssignPolarAxisIndex];
					}
					if (pie.KB != null)
					{
						// The radius is computed again from LCB for each sector, so its value does
						// not carry over from one sector to the next.
						fAxisRadius = pie.KB.THC(LCB);
						// Sectors on other axes, hidden sectors and those on the other side of the
						// behind flag are skipped for this pass.
						if (!(pie.KB == axis && pie.m_bVisible == true && pie.m_bIsBehind == behind))
						{
							if (pie.KB != null)
							{
								fAxisRadius -= pie.KB.JU;
							}
							continue;
						}
						
						bool fillSelection = false;

						if ((pie.K != RolloverEnabled.None) && (m_viewPolar.VB.Item == null))
						{
							m_viewPolar.VB.Item = pie;
						}

						if (m_viewPolar.VB.Item == pie || pie.SE)
						{
							fillSelection = true;
							if (pie.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								pie.RE = true;
								MZ.m_color = EZ;
							}
							else if (pie.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								pie.RE = true;
								MZ.m_color = Color.FromArgb(128, DefaultColors.I);
							}
							else
							{
								pie.RE = false;
							}
						}
						else
						{
							pie.RE = false;
						}

						// EPB rebuilds the sector when it was selected last frame, when M is set,
						// or when it is selected now.
						if ((pie.SD == true) || (pie.M == true) || (fillSelection == true))
						{
							pie.EPB(fAxisRadius);
						}
						if (pie.KB != null)
						{
							fAxisRadius -= pie.KB.JU;
						}

						

						//Actually, draw pie
						if (pie.GKB != null)
						{
							// The stencil buffer is cleared before the sector shape GKB is passed
							// to m_rd.UG. The fill and any MZ overlay are then drawn in the IKB
							// bounds, followed by m_rd.WG.
							m_rd.DG(true);

							m_rd.TD.Clear(ClearFlags.Stencil, DBB, 1.0f, 0);

							m_rd.UG(pie.GKB);
							Rectangle drawRect = new Rectangle((int)pie.IKB.X, (int)pie.IKB.Y, (int)pie.IKB.Width, (int)pie.IKB.Height);
							NMC(pie.IKB, pie.m_fill, false, drawRect);
							if (((pie.K != RolloverEnabled.None) && (pie.m_mouseHighlight != MouseOverHighlight.None)) || pie.SE)
							{
								NMC(pie.IKB, MZ, false, drawRect);
							}
							m_rd.WG();
						}
						m_rd.DG(pie.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal);
					
						if (pie.HKB != null)
						{
							m_rd.WI(pie.HKB);
							
						}
						m_rd.DG(false);





						#region Pie Title - sample: Series title.
						// The sector title follows the same steps as PZC, but it places the
						// fragment at pie.JKB and adds it straight into OGB.
						Arction.WPF.LightningChartUltimate.Titles.PolarSectorTitle sectorTitle = pie.m_title;
						if (sectorTitle.m_bVisible == true)
						{
							List<HH> tempFragments = m_viewPolar.OGB;
							Font font = sectorTitle.m_font.m_fontWinforms;
							if (sectorTitle.GC == Rectangle.Empty)
							{
								sectorTitle.GC = (RectangleF)m_rd.FJ(sectorTitle.m_strTitleText, font);
							}

							Alignment hAlignment = Alignment.Center;
							Alignment vAlignment = Alignment.Center;
							// With HB set, pie.JKB is recomputed from the title's angle and stored
							// on the sector.
							if (sectorTitle.HB)
							{
								pie.JKB = QZC(sectorTitle, sectorTitle.GB.X);
							}

							HH fragment = new HH(pie, sectorTitle,
								sectorTitle.m_strTitleText,
								pie.JKB,
								font,
								sectorTitle.m_color,
								hAlignment,
								vAlignment,
								sectorTitle.m_dAngle,
								ref sectorTitle.GC);
					
							if (m_viewPolar.VB.Item == sectorTitle && sectorTitle.m_mouseHighlight != MouseOverHighlight.None)
							{
								fragment.F = SMC(sectorTitle);
							}
							tempFragments.AddRange(sectorTitle.m_shadow.VRB(fragment));
							tempFragments.Add(fragment);
							PointFloat sdf = HZC(fragment, new YC(m_rd.FJ));

							RectangleF rectTemp = new RectangleF(sdf.X - sectorTitle.GC.Width / 2f, sdf.Y - sectorTitle.GC.Height / 2f, sectorTitle.GC.Width, sectorTitle.GC.Height);
							sectorTitle.m_rectDraw = new Rectangle((int)rectTemp.Left, (int)rectTemp.Top, (int)rectTemp.Width, (int)rectTemp.Height);

							sectorTitle.RRB();

							OMC(rectTemp, new PointFloat(0.5f, 0.5f), sectorTitle.m_fill, false, RectangleF.Empty, sectorTitle.m_dAngle, sectorTitle.m_border.m_style, sectorTitle.m_border.m_fWidth, sectorTitle.m_border.m_color1, sectorTitle.m_border.m_color2, false);
							m_rd.QJ(tempFragments);
						}
						#endregion


						// SD keeps this frame's selection state for the rebuild check in the next
						// pass.
						pie.SD = fillSelection;

					}//if
				}//foreach - dim 2
			}//foreach - dim 1
		}
		
		

		#endregion
	
		
		

		#region static Methods


		/// <summary>
		/// Reports whether or not chart control is using hardware rendering at the moment.
		/// </summary>
		/// <returns></returns>
		public bool IsUsingHardwareRendering()
		{
			// Returns false when no renderer exists yet.
			return (m_rd != null && m_rd.JL());
		}



		/// <summary>
		/// Returns information wether or not hardware rendering is supported.
		/// </summary>
		/// <remarks>
		/// It is possible that adapter supports hardware rendering alhtough tier level is too low.
		/// </remarks>
		/// <param name="isHardwareEnabledByRegistryFlag">Is hardware rendering enabled by the registry flag.</param>
		/// <param name="isSufficientLevelHardwareAvailableByTierTest">Returns true if hardware devide tier is 2 or higher.</param>
		/// <param name="isHardwareAvailableByAdapterInfo">Returns true if adapter provides hardware rendering features.</param>
		/// <returns>True if hardware devide tier is 2 or higher, adapter supports hardware rendering and adapter capabilities are queried successfully.</returns>
		public static bool IsHardwareRenderingSupported(out bool isHardwareEnabledByRegistryFlag, out bool isSufficientLevelHardwareAvailableByTierTest, out bool isHardwareAvailableByAdapterInfo)
		{
			// The registry result is taken as the negation of JJ.VF().
			isHardwareEnabledByRegistryFlag = !JJ.VF();
			// The WPF rendering tier is stored in the high word of RenderCapability.Tier; 2 means
			// full hardware acceleration.
			isSufficientLevelHardwareAvailableByTierTest = ((System.Windows.Media.RenderCapability.Tier >> 16) >= 2);			
			isHardwareAvailableByAdapterInfo = JJ.KL(new IntPtr(0));

			// The result is true only when the adapter check passes, the tier is at least 2 and
			// the registry flag allows hardware. All three out values are set in every case.
			if (isHardwareAvailableByAdapterInfo)
			{
				if (isSufficientLevelHardwareAvailableByTierTest)
				{//If tier provides sufficient support
						return isHardwareEnabledByRegistryFlag;
				}//if
			}//if

			return false;
		}

		#endregion

        #region IChartNode Members


        public IntPtr Handle
        {
            get 
            {
                // Returns the Win32 handle of the WPF window that contains this control.
                return new System.Windows.Interop.WindowInteropHelper(Window.GetWindow(this)).Handle;
            }
        }
        #endregion
    }

}
