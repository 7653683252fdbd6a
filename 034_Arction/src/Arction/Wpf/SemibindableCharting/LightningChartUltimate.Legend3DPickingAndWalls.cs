/*
 * Draws the 3D view's legend entries and computes minor tick positions for 3D axes. It also builds
 * a picking ray from a cursor position, orders walls by distance from the camera, and renders
 * volumes, walls and 3D series. Legend icons are built lazily as draw data stored on the series
 * and rebuilt when legendBoxSettings.LB is set. Icons, text and check boxes are drawn only inside
 * rectangles that HKD accepts, and the resulting hit rectangles are stored in the series' HIB. VDD
 * sets render state per series, loads a shared effect when the first surface series needs it, and
 * gathers the text items produced by XDD and WDD into one list.
 */
namespace Arction.Wpf.SemibindableCharting {
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using Arction.Wpf.SemibindableCharting.Series3D;
	using Arction.Wpf.SemibindableCharting.Views;
	using Arction.Wpf.SemibindableCharting.Views.View3D;
	using Arction.Wpf.SemibindableCharting.Axes;




	public sealed partial class LightningChartUltimate {
		/// <summary>
		/// Draws one legend row for a 3D series: an icon (bar shape, point shape and/or line
		/// sample), the title text and an optional visibility check box. Text items are only queued
		/// in listTextToDraw for later batch drawing, while icons and check boxes are drawn right
		/// away. Each part is clipped to the rectangle HKD returns and then the previous clip
		/// rectangle is restored, so later drawing is not clipped to the legend row.
		/// </summary>
		private void LDD(Arction.Wpf.SemibindableCharting.Views.LegendBoxBase legendBoxSettings, object series, string strText, System.Drawing.Color colorText, System.Drawing.Font fontText, int iCheckBoxX, int iCheckBoxY, int iCheckBoxSize, int iIconX, int iIconY, int iIconWidth, int iIconHeight, int iTextX, int iTextY, bool bShowCheck, ref List<Arction.RenderingDefinitions.BatchTextDrawItem> listTextToDraw) {
			if (legendBoxSettings.m_bShowIcons) {
				if (series is SeriesBase3D) {
					SeriesBase3D seriesBase3D = series as SeriesBase3D;
					if (series is BarSeries3D) {
						// The icon draw data is cached on the series and reused. It is rebuilt
						// only when none exists yet or LB is set, and the old draw data is
						// disposed before it is replaced.
						if ( seriesBase3D.GIB == null || legendBoxSettings.LB ) {
							Arction.RenderingEngine.DrawData.Dispose(seriesBase3D.GIB);
							seriesBase3D.GIB = m_rd.Make3DBarShape2DDrawData(new Arction.RenderingDefinitions.PointFloat(iIconX + iIconWidth / 2f, (float)iIconY), new Arction.RenderingDefinitions.SizeFloat(iIconWidth, iIconHeight), (series as BarSeries3D).m_shape, ConversionRoutines.C(seriesBase3D.m_material.DiffuseColor));
						}
						// The icon rectangle is centred vertically on iIconY, e.g. iIconY=50 and
						// iIconHeight=10 give a top of 45. Integer division means a height of 11
						// also gives 45.
						RectangleF dest = new RectangleF(iIconX, iIconY - iIconHeight / 2, iIconWidth, iIconHeight);
						// HKD receives dest by reference and may change it. The icon is drawn only
						// when HKD returns true, and the (possibly changed) dest becomes the clip
						// rectangle.
						if (HKD(legendBoxSettings, ref dest, false)) {
							RectangleF clip = m_rd.GetClipRect();
							m_rd.SetClipRect(dest);
							m_rd.DrawWithDrawData(seriesBase3D.GIB);
							m_rd.SetClipRect(clip);
						}
					}
					else if (series is PointLineSeries3D) {
						PointLineSeries3D pls3D = series as PointLineSeries3D;
						// Point-line series can show a point icon, a line icon, or both, each
						// cached in its own field and drawn under the same clipping steps.
						if (pls3D.m_bPointsVisible) {
							if (pls3D.WIB == null || legendBoxSettings.LB ) {
								Arction.RenderingEngine.DrawData.Dispose(pls3D.WIB);
								pls3D.WIB = m_rd.MakeShapeDrawData(new Arction.RenderingDefinitions.PointFloat(iIconX + iIconWidth / 2, iIconY), iIconWidth, iIconHeight, pls3D.m_pointStyle.m_shape, ConversionRoutines.C(pls3D.m_material.DiffuseColor));
							}
							RectangleF dest = new RectangleF(iIconX, iIconY - iIconHeight/ 2, iIconWidth, iIconHeight);
							if (HKD(legendBoxSettings, ref dest, false)) {
								RectangleF clip = m_rd.GetClipRect();
								m_rd.SetClipRect(dest);
								m_rd.DrawWithDrawData(pls3D.WIB);
								m_rd.SetClipRect(clip);
							}
						}
						if (pls3D.m_bLineVisible) {
							if (pls3D.VIB == null || legendBoxSettings.LB ) {
								Arction.RenderingEngine.DrawData.DisposeAndNull(ref pls3D.VIB);
								// The line sample is a horizontal segment from iIconX to iIconX +
								// iIconWidth at height iIconY, drawn with the series' own width,
								// pattern and anti-aliasing.
								pls3D.VIB = m_rd.MakeLegendIconLineDrawData(iIconWidth, new Arction.RenderingDefinitions.PointFloat[] { new Arction.RenderingDefinitions.PointFloat(iIconX, iIconY), new Arction.RenderingDefinitions.PointFloat(iIconX + iIconWidth, iIconY) }, false, pls3D.m_lineStyle.m_fWidth, pls3D.m_lineStyle.m_enumPattern, pls3D.m_lineStyle.m_enumAntiAliasing, pls3D.m_lineStyle.JBB, Arction.RenderingDefinitions.LineJointMitering.Angle, true, false);
							}
							RectangleF dest = new RectangleF(iIconX, iIconY - iIconHeight / 2, iIconWidth, iIconHeight);
							if (HKD(legendBoxSettings, ref dest, false)) {
								RectangleF clip = m_rd.GetClipRect();
								m_rd.SetClipRect(dest);
								m_rd.DrawWithDrawData(pls3D.VIB);
								m_rd.SetClipRect(clip);
							}
						}
					}
				}
			}


			SeriesBase3D sb3D = series as SeriesBase3D;
			// HIB.C keeps the measured text size from the first measurement; only its position is
			// updated on every call.
			if (sb3D.HIB.C == Rectangle.Empty) sb3D.HIB.C = TV(strText, fontText);
			sb3D.HIB.C.X = iTextX;	sb3D.HIB.C.Y = iTextY;
			RectangleF textRow = Rectangle.Empty;
			// The highlight colour replaces the title colour when the mouse is idling over the
			// series and the legend highlights on title hover, or when the series reports itself
			// as highlighted.
			if ((sb3D.I == MouseItemBase.ObjectMouseState.IdleMouseOver && legendBoxSettings.m_bHighlightSeriesWhenMouseOverTitle) || sb3D.IsHighlighted()) colorText = legendBoxSettings.m_colorHighlightSeriesTitle;
			Rectangle sizeText = TV(strText, fontText);
			RectangleF dest2 = new RectangleF(iTextX, iTextY, sizeText.Width, sizeText.Height);
			// When HKD narrows dest2 below the measured text width, FKD is given the text and the
			// narrowed rectangle so the text can be adjusted to fit.
			if ( HKD (legendBoxSettings, ref dest2, false )) {
				if (dest2.Width < sizeText.Width)
					FKD(ref strText, fontText, TV, ref dest2);
				listTextToDraw.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(legendBoxSettings, null, strText, new Arction.RenderingDefinitions.PointFloat(iTextX, iTextY), fontText, colorText, Arction.RenderingDefinitions.Alignment.Near, Arction.RenderingDefinitions.Alignment.Near, 0, ref textRow));
				// The accepted text rectangle is stored with its values truncated to int. When HKD
				// rejects the text, HIB.C is set to empty instead.
				sb3D.HIB.C = new Rectangle((int) dest2.X, (int) dest2.Y, (int) dest2.Width, (int) dest2.Height);
			}
			else
				sb3D.HIB.C = Rectangle.Empty;
			// The check box shows the series' m_bVisible state. HIB.A receives the accepted check
			// box rectangle, or Rectangle.Empty when HKD rejects it.
			if (bShowCheck) {
				bool seriesVisible = false;
				SeriesBase3D bs = series as SeriesBase3D;
				RectangleF dest = new RectangleF((float) iCheckBoxX, (float) iCheckBoxY, (float) iCheckBoxSize, (float) iCheckBoxSize);
				if (HKD(legendBoxSettings, ref dest, false)) {
					if (bs != null) {
						seriesVisible = bs.m_bVisible;
						bs.HIB.A = new Rectangle((int) dest.X, (int) dest.Y, (int) dest.Width, (int) dest.Height);
					}
					RectangleF originalClipRectangle2 = m_rd.GetClipRect();
					m_rd.SetClipRect(dest);
					m_rd.DrawCheckBox(iCheckBoxX, iCheckBoxY, iCheckBoxSize, legendBoxSettings.OTB, seriesVisible, m_view3D.m_legendBox3D.m_colorCheckBox, m_view3D.m_legendBox3D.m_colorCheckMark);
					m_rd.SetClipRect(originalClipRectangle2);
				}
				else {
					if (bs != null) {
						seriesVisible = bs.m_bVisible;
						bs.HIB.A = Rectangle.Empty;
					}
				}
			}
		}

		/// <summary>
		/// Returns minor tick values for an axis, given its major label values. With labels
		/// {0,10,20}, 5 minor divisions and visible major ticks, it yields 2,4,6,8 and 12,14,16,18
		/// between labels. It then adds -2,-4,-6,-8,-10 below the first label where they are &gt;=
		/// m_dMinimum, and 22,24,26,28 above the last label where they are &lt;= m_dMaximum.
		/// </summary>
		private double[] MDD(double[] darrLabels, Axis3DBase axis) {
			if (darrLabels == null) return new double[0];
			int iLabelCount = darrLabels.Length;
			// Minor spacing is derived from the gap between neighbouring labels, so a single label
			// or none gives no minor ticks.
			if (iLabelCount < 2) return new double[0];
			// Capacity covers every interval plus one extra block below the first label and one
			// above the last. Three labels with 5 divisions give 2*5 + 2*5 = 20 slots.
			int iMinorCount = (iLabelCount - 1) * axis.m_iMinorDivCount + 2 * axis.m_iMinorDivCount;
			double[] arrvalue = new double[iMinorCount];
			int iValueCount = 0;

			double dValue;
			double dMinorDelta = 0;
			double dStart, dDelta;
			int iStart = 0;
			// With visible major ticks the loops start at 1, so no minor tick is placed on a
			// label's own value. The loop below the first label does not use iStart because it
			// starts one step away from the label.
			if (axis.m_majorTickStyle != null && axis.m_majorTickStyle.m_bVisible) iStart = 1;
			for (int i = 0; i < iLabelCount - 1; i++) {
				dStart = darrLabels[i];
				dDelta = darrLabels[i + 1] - dStart;
				dMinorDelta = dDelta / axis.m_iMinorDivCount;
				for (int j = iStart; j < axis.m_iMinorDivCount; j++) {
					dValue = dStart + j * dMinorDelta;
					arrvalue[iValueCount] = dValue;
					iValueCount++;
				}
			}
			// On a logarithmic axis the step below the first label is that label divided by the
			// division count. For a first label of 1 and 5 divisions the step is 0.2, giving 0.8,
			// 0.6, 0.4, 0.2 and 0.
			if (axis.m_scaleType == ScaleType.Logarithmic)
				dMinorDelta = darrLabels[0] / axis.m_iMinorDivCount;
			else
				dMinorDelta = (darrLabels[1] - darrLabels[0]) / axis.m_iMinorDivCount;
			for (int i = 0; i < axis.m_iMinorDivCount; i++) {
				dValue = darrLabels[0] - dMinorDelta - i * dMinorDelta;
				if (dValue >= axis.m_dMinimum) {
					arrvalue[iValueCount] = dValue;
					iValueCount++;
				}
			}
			// On a logarithmic axis the step above the last label is label * m_dLogBase /
			// divisions. A last label of 100 with base 10 and 5 divisions gives a step of 200, so
			// the values are 300, 500, 700 and 900.
			if (axis.m_scaleType == ScaleType.Logarithmic)
				dMinorDelta = darrLabels[iLabelCount - 1] * axis.m_dLogBase / axis.m_iMinorDivCount;
			else
				dMinorDelta = (darrLabels[iLabelCount - 1] - darrLabels[iLabelCount - 2]) / axis.m_iMinorDivCount;
			for (int i = iStart; i < axis.m_iMinorDivCount; i++) {
				dValue = darrLabels[iLabelCount - 1] + i * dMinorDelta;
				if (dValue <= axis.m_dMaximum) {
					arrvalue[iValueCount] = dValue;
					iValueCount++;
				}
			}

			// Shortens the array to the number of values actually written, so the range-filtered
			// values leave no zero-filled slots at the end.
			if (iValueCount < iMinorCount * 2) Array.Resize(ref arrvalue, iValueCount);

			return arrvalue;
		}

		/// <summary>
		/// Builds a world-space picking ray through a cursor position. The cursor is mapped from
		/// the drawing area to -1..1 with Y flipped, and then divided by the projection's X and Y
		/// scale factors to get a view-space direction at z = 1. A cursor at the exact centre gives
		/// vx = vy = 0, so the ray runs straight along the view's forward axis.
		/// </summary>
		internal SharpDX.Mathematics.Ray NDD(SharpDX.Mathematics.Vector2 vecCursorPosWindow2D, SharpDX.Mathematics.Matrix mtxView, SharpDX.Mathematics.Matrix mtxProjection) {
			float fWidth = KS - QZ - SZ, fHeight = JS - RZ - TZ;
			float xx = mtxProjection[0, 0], yy = mtxProjection[1, 1];
			float vx = (2.0f * vecCursorPosWindow2D.X / fWidth - 1) / xx;
			float vy = (-2.0f * vecCursorPosWindow2D.Y / fHeight + 1) / yy ;

			SharpDX.Mathematics.Vector3 vecOrigin = new SharpDX.Mathematics.Vector3();
			SharpDX.Mathematics.Vector3 vecDir = new SharpDX.Mathematics.Vector3();

			SharpDX.Mathematics.Vector3 vecPosWorldSpace = new SharpDX.Mathematics.Vector3(0, 0, 0);	//Original position: 'eye' position
			SharpDX.Mathematics.Vector3 vecCursor = new SharpDX.Mathematics.Vector3(vx, vy, 1.0f);
			// The inverted view matrix moves the eye at the view-space origin to its world
			// position. TransformNormal applies only rotation and scale, so the direction is not
			// shifted by the camera's translation.
			SharpDX.Mathematics.Matrix view = SharpDX.Mathematics.Matrix.Invert(mtxView);
			vecOrigin = SharpDX.Mathematics.Vector3.TransformCoordinate(vecPosWorldSpace, ref view);
			vecDir = SharpDX.Mathematics.Vector3.TransformNormal(vecCursor, view);
			vecDir.Normalize();

			return new SharpDX.Mathematics.Ray(vecOrigin, vecDir);
		}

		/// <summary>
		/// Stores in each wall's VZB its distance to the camera eye IVB. It then leaves out the
		/// walls for which UKE(vecEye) is true and sorts the rest by distance, farthest first.
		/// </summary>
		private List<WallBase> ODD(List<WallBase> arrWall, float scale) {
			SharpDX.Mathematics.Vector3 vecEye = m_view3D.m_camera.IVB;
			foreach (WallBase wl in arrWall)
				m_rd.CalculateWallDistance(wl.QZB, ref vecEye, ref wl.VZB);

			List<WallBase> fixedObjects = new List<WallBase>();
			foreach (WallBase wl2 in arrWall)
				if (!wl2.UKE(vecEye))
					fixedObjects.Add(wl2);

			Comparison<WallBase> comparison = new Comparison<WallBase>(PDD);
			fixedObjects.Sort(comparison);

			return fixedObjects;
		}
		/// <summary>
		/// Sorts by VZB in descending order: a wall at distance 5 compared with one at 3 returns
		/// -1, so the farther wall comes first. Equal distances return 0.
		/// </summary>
		private static int PDD(WallBase wl1, WallBase wl2) {
			if (wl1.VZB > wl2.VZB)
				return -1;
			else if (wl1.VZB == wl2.VZB)
				return 0;
			else
				return 1;
		}
		/// <summary>
		/// Rebuilds volume draw data where needed and draws every visible volume that has draw
		/// data. View and projection are set only when the camera matrices differ from the cached
		/// m_oldView/m_oldProjection, and that change is passed to DrawVolume. The world transform
		/// is reset to identity at the end so later drawing is not moved by the last volume's
		/// transform.
		/// </summary>
		private void QDD() {
			List<VolumeModel> volumeModels = m_view3D.QIE();
			int drawableCount = 0;
			foreach (VolumeModel volume in volumeModels) {
				if (volume.m_bVisible) {
					// A volume counts as highlighted only when it is the item recorded in VUB and
					// its highlight mode is not None.
					bool highlighted = m_view3D.VUB.Item == (object) volume && volume.m_mouseHighlight != MouseOverHighlight.None;
					PointRGB darkness = volume.Darkness;
					if (volume.VG || volume.PZB == null) {
						// While a highlighted volume is rebuilt, its darkness is lowered by 0.1
						// per channel. The temporary value is disposed and the original restored
						// right after HKE, so only the built draw data carries the highlight.
						if (highlighted)
							volume.Darkness = new PointRGB(darkness.R - 0.1f, darkness.G - 0.1f, darkness.B - 0.1f);
						if (volume.F == null || volume.H == null) volume.XDC(m_view3D);
						volume.HKE();
						if (highlighted) {
							if (volume.Darkness != null) volume.Darkness.Dispose();
							volume.Darkness = darkness;
						}
					}
					if (volume.PZB != null) drawableCount++;
				}
			}
			if (drawableCount > 0) {
				bool transformChanged = false;
				m_rd.SetLighting(QCD(m_view3D), m_view3D.m_camera.IVB);
				if (m_view3D.m_camera.GVB != m_oldView || m_view3D.m_camera.JVB != m_oldProjection) {
					m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.View, m_view3D.m_camera.GVB);
					m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.Projection, m_view3D.m_camera.JVB);
					m_oldView = m_view3D.m_camera.GVB;
					m_oldProjection = m_view3D.m_camera.JVB;
					transformChanged = true;
				}
				foreach (VolumeModel volume in volumeModels) {
					if (!volume.m_bVisible || volume.PZB == null) continue;
					m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.World, volume.DXB);
					m_rd.DrawVolume(volume.PZB, transformChanged);
				}
				m_rd.SetTransform(Arction.RenderingDefinitions.TransformState.World, m_mtxIdentity);
			}
		}
		/// <summary>
		/// Draws a visible wall's main draw data with its material, after rebuilding the wall with
		/// IGC when VG is set. XDC is called first only when F or H is missing.
		/// </summary>
		private void RDD(WallBase wl) {
			if (wl.m_bVisible) {
				if (wl.VG) {
					if (wl.F == null || wl.H == null) wl.XDC(m_view3D);
					wl.IGC();
				}
				m_rd.SetMaterial(wl.m_material.DWB);
				m_rd.DrawWith3DDrawData(wl.QZB);
			}
		}
		/// <summary>
		/// Draws up to four further draw data of a visible wall, skipping any that are null, after
		/// the same conditional rebuild as RDD.
		/// </summary>
		private void SDD(WallBase wl) {
			if (wl.m_bVisible) {
				if (wl.VG) {
					if (wl.F == null || wl.H == null) wl.XDC(m_view3D);
					wl.IGC();
				}
				if (wl.SZB != null ) m_rd.DrawWith3DDrawData(wl.SZB);
				if (wl.UZB != null ) m_rd.DrawWith3DDrawData(wl.UZB);
				if (wl.RZB != null) m_rd.DrawWith3DDrawData(wl.RZB);
				if (wl.TZB != null) m_rd.DrawWith3DDrawData(wl.TZB);
			}
		}
		/// <summary>
		/// Uploads a value-range palette to the current effect as indexed parameters: each step's
		/// maximum value and colour, then the step count, then commits them.
		/// </summary>
		private void TDD(ValueRangePalette vrp) {
			if (vrp == null) return;
			int colorsCount = 0;
			//make sure that the value steps collection works
			if (vrp.KTB.Count != (vrp.m_listSteps != null ? vrp.m_listSteps.Count : 0)) {
				vrp.IBE();
			}

			//add new value steps.
			int count = vrp.KTB.Count;
			for (int i = 0; i < count; i++) {
				//add it to the effect.
				m_rd.CurrentEffectSetValue(global::A.FN.C(32855) + i.ToString() + global::A.FN.C(9867), (float) vrp.KTB[i].m_dMaxValue);
				m_rd.CurrentEffectSetValue(global::A.FN.C(32912) + i.ToString() + global::A.FN.C(9867), new SharpDX.Mathematics.Color4(vrp.KTB[i].m_color).ToVector4());

				colorsCount++;
			}

			//add color count.
			m_rd.CurrentEffectSetValue(global::A.FN.C(32963), colorsCount);
			m_rd.CurrentEffectCommitChanges();
    }
		/// <summary>
		/// Uploads the series palette's step values, colours and count to the current effect, but
		/// only for wireframe or dot styles paletted by Y or by value. Other series types and
		/// styles upload nothing, not even a count.
		/// </summary>
		private void UDD(SurfaceSeries3DBase ss3D) {
			//add new value steps.
			int colorsCount = 0;

			//this is required to set coloring color count.
			bool needPalettedColoring = false;

			//check the wireframe coloring type. there can be unused colors. but it does not much matter here..
			if (ss3D is WaterfallSeries3D) {
				WaterfallWireframeType waterfallWireframeType = ((WaterfallSeries3D) (ss3D)).m_wireframeStyle;
				if ((waterfallWireframeType == WaterfallWireframeType.WireframePalettedByY || waterfallWireframeType == WaterfallWireframeType.WireframePalettedByValue)) {
					needPalettedColoring = true;
				}
			}
			else {
				if (ss3D is SurfaceGridSeries3D) {
					SurfaceWireframeType3D wtype = ((SurfaceGridSeries3D) (ss3D)).m_wireframeType;
					if ((wtype == SurfaceWireframeType3D.DotsPalettedByY || wtype == SurfaceWireframeType3D.WireframePalettedByY || wtype == SurfaceWireframeType3D.DotsPalettedByValue || wtype == SurfaceWireframeType3D.WireframePalettedByValue)) {
						needPalettedColoring = true;
					}
				}
				else {
					if (ss3D is SurfaceMeshSeries3D) {
						SurfaceWireframeType3D wtype2 = ((SurfaceMeshSeries3D) (ss3D)).m_wireframeType;
						if ((wtype2 == SurfaceWireframeType3D.DotsPalettedByY || wtype2 == SurfaceWireframeType3D.WireframePalettedByY || wtype2 == SurfaceWireframeType3D.DotsPalettedByValue || wtype2 == SurfaceWireframeType3D.WireframePalettedByValue)) {
							needPalettedColoring = true;
						}
					}
				}
			}
			if (needPalettedColoring) {
				int length = ss3D.m_palette.KTB.Count;
				for (int i = 0; i < length; i++) {
					m_rd.CurrentEffectSetValue(global::A.FN.C(32855) + i.ToString() + global::A.FN.C(9867), (float) ss3D.m_palette.KTB[i].m_dMaxValue);
					m_rd.CurrentEffectSetValue(global::A.FN.C(32912) + i.ToString() + global::A.FN.C(9867), new SharpDX.Mathematics.Color4(ss3D.m_palette.KTB[i].m_color).ToVector4());

					colorsCount++;
				}

				//add color count.
				m_rd.CurrentEffectSetValue(global::A.FN.C(32963), colorsCount);
			}
		}
		/// <summary>
		/// Renders every 3D series and returns all their text items in one list. Each series starts
		/// with the same lights and alpha blending, and the Z buffer and VCD(false) are restored
		/// after it. Bar series are drawn last, all together, through FED and ZDD.
		/// </summary>
		private void VDD(out List<Arction.RenderingDefinitions.BatchTextDrawItem> listTextToDraw, int iLen, int count1, int count2) {
			List<SeriesBase3D> allSeries = m_view3D.GetAll3DSeries ();
			listTextToDraw = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
			List<Arction.RenderingDefinitions.Light3D> lights = default(List<Arction.RenderingDefinitions.Light3D>);
			lights = QCD(m_view3D);

			m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZEnable, Arction.RenderingDefinitions.ZBufferType.UseZBuffer);
			m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.BlendOperation, Arction.RenderingDefinitions.BlendOperation.Add);
			foreach (SeriesBase3D sb in allSeries) {
				m_rd.SetLighting(lights, m_view3D.m_camera.IVB);
				m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.AlphaBlendEnable, true);
				if (sb is PointLineSeries3D) {
					// When MY is set, culling is turned off while point-line series and bar series
					// are drawn and reset to counterclockwise afterwards.
					if (MY) m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CullMode, Arction.RenderingDefinitions.Cull.None);
					m_rd.SetRenderState (Arction.RenderingDefinitions.RenderState.ZEnable, Arction.RenderingDefinitions.ZBufferType.UseZBuffer);
					VCD(false);
					List<Arction.RenderingDefinitions.BatchTextDrawItem > listOfStringsToDraw = new List<Arction.RenderingDefinitions.BatchTextDrawItem >();
					XDD(sb as PointLineSeries3D, out listOfStringsToDraw, iLen, count1, count2);
					listTextToDraw.AddRange(listOfStringsToDraw);
					if (MY) m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CullMode, Arction.RenderingDefinitions.Cull.Counterclockwise);
				}
				else if (sb is SurfaceSeries3DBase) {
					// The effect is loaded only by the first surface series that finds none
					// loaded. It gets the technique, camera values, the negated half-extents of
					// the 3D dimensions and MY as 1 or 0, and then UCD runs.
					if( !m_rd.CurrentEffectLoaded() ) {
						m_rd.CurrentEffectSet (m_rd.LoadEffect(Arction.RenderingDefinitions.EffectFlags.Flags3D, new int[] { iLen, count1, count2, 0 }));	//Load as needed.
						if( m_rd.CurrentEffectLoaded() ) {
							m_rd.CurrentEffectSetTechnique(global::A.FN.C(32019));
							m_rd.CurrentEffectSetValue( global::A.FN.C(32042), m_view3D.m_camera.QVB );
							m_rd.CurrentEffectSetValue(global::A.FN.C(32081), m_view3D.m_camera.IVB);
							m_rd.CurrentEffectSetValue(global::A.FN.C(32104), 0	);
							m_rd.CurrentEffectSetValue(global::A.FN.C(9397), -m_view3D.m_dimensions.m_fX / 2f);
							m_rd.CurrentEffectSetValue(global::A.FN.C(9415), -m_view3D.m_dimensions.m_fY / 2f);
							m_rd.CurrentEffectSetValue(global::A.FN.C(32127), -m_view3D.m_dimensions.m_fZ / 2f);
							m_rd.CurrentEffectSetValue(global::A.FN.C(32136), MY ? 1 : 0);
							m_rd.CurrentEffectCommitChanges();
							UCD(m_view3D);
						}
					}

					List<Arction.RenderingDefinitions.BatchTextDrawItem > list2 = new List<Arction.RenderingDefinitions.BatchTextDrawItem >();

					m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CullMode, Arction.RenderingDefinitions.Cull.None);

					// When the effect still is not loaded, an information message is raised and
					// lighting and the view and projection transforms are set directly on the
					// renderer instead.
					if( !m_rd.CurrentEffectLoaded()) {
						//If shader model 3.0 is NOT supported.
						IIC(MessageSeverity.Information, MessageType.ShaderModel3NotSupported, this, global::A.FN.C(33012), OldPolygon.X("A"), false, null);
						m_rd.SetLighting( lights, m_view3D.m_camera.IVB );
						m_rd.SetTransform( Arction.RenderingDefinitions.TransformState.View, m_view3D.m_camera.GVB );
						m_rd.SetTransform( Arction.RenderingDefinitions.TransformState.Projection, m_view3D.m_camera.JVB );
					}

					SurfaceSeries3DBase ss3DB = sb as SurfaceSeries3DBase;
					// Each surface series chooses its own Z test and lighting mode, and culling
					// stays off until WDD has drawn it.
					if (ss3DB.m_bDisableZTest)
						m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZEnable, Arction.RenderingDefinitions.ZBufferType.DontUseZBuffer);
					else
						m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZEnable, Arction.RenderingDefinitions.ZBufferType.UseZBuffer);

					if (ss3DB.m_bSuppressLighting)
						VCD(true);
					else
						VCD(false);

					WDD(ss3DB, out list2);
					m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CullMode, Arction.RenderingDefinitions.Cull.Counterclockwise);

					listTextToDraw.AddRange(list2);
				}
				m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.ZEnable, Arction.RenderingDefinitions.ZBufferType.UseZBuffer);
				VCD(false);
			}

			List<BarSeries3D> barSeriesInScene = m_view3D.OIE();
			if (barSeriesInScene.Count > 0) {
				if (MY) m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CullMode, Arction.RenderingDefinitions.Cull.None);
				FED(barSeriesInScene);
				ZDD(barSeriesInScene);
				if (MY) m_rd.SetRenderState(Arction.RenderingDefinitions.RenderState.CullMode, Arction.RenderingDefinitions.Cull.Counterclockwise);
			}
		}
	}
}
