/*
 * Renders the layers of the Smith chart view through the renderer m_rd. These layers are the debug
 * centre cross and frame, the axis grid, the axis line with its title, units and nibs, the line
 * series, the axis label batches, the event markers and the annotations. Cached draw data held by
 * the view, axis, series and annotations is rebuilt first when it is flagged dirty or stale, and
 * then passed to the renderer. Text from each layer is gathered into BatchTextDrawItem lists and
 * drawn in one DrawRotatedStringBatch call after that layer's shapes, so labels sit on top of
 * them. Every Blink mouse highlight mixes its colour toward the shared colour ad and increments
 * the shared counter ar.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.EventMarkers;
using Arction.WinForms.Charting.SeriesRound;
using Arction.WinForms.Charting.SeriesSmith;
using Arction.WinForms.Charting.Views.ViewSmith;
using App = Arction.WinForms.Charting.DefaultColors;
	
namespace Arction.WinForms.Charting
{
	/// <summary>
	/// Chart control.
	/// </summary>
	public sealed partial class LightningChartUltimate : UserControl, IChartNode
	{
		#region Methods

		#region Internal Methods
		/// <summary>
		/// Draws a red cross through the center and a red frame around the view area, followed by the view's extra draw data.
		/// </summary>
		private void DrawCenterMarker()
		{
			// The rectangle is the view minus its margins. For example, a 400x300 view with
			// margins of 10 gives a 380x280 rectangle at (10,10) with its centre at (200,150).
			Padding m = this.m_viewSmith.Margins;
			var rect = new RectangleF(m.Left, m.Top, (this.m_viewSmith.ViewSize.Width - m.Right) - m.Left, (this.m_viewSmith.ViewSize.Height - m.Bottom) - m.Top);
			float centerX = (rect.Width / 2f) + rect.Left;
			float centerY = (rect.Height / 2f) + rect.Top;
			// The first two lines cross at the centre, and the next four trace the left, top,
			// bottom and right edges. DrawLineDirect makes and disposes separate draw data for
			// each line.
			this.DrawLineDirect(new PointFloat(centerX, rect.Top), new PointFloat(centerX, rect.Bottom), System.Drawing.Color.Red);
			this.DrawLineDirect(new PointFloat(rect.Left, centerY), new PointFloat(rect.Right, centerY), System.Drawing.Color.Red);
			this.DrawLineDirect(new PointFloat(rect.Left, rect.Top), new PointFloat(rect.Left, rect.Bottom), System.Drawing.Color.Red);
			this.DrawLineDirect(new PointFloat(rect.Left, rect.Top), new PointFloat(rect.Right, rect.Top), System.Drawing.Color.Red);
			this.DrawLineDirect(new PointFloat(rect.Left, rect.Bottom), new PointFloat(rect.Right, rect.Bottom), System.Drawing.Color.Red);
			this.DrawLineDirect(new PointFloat(rect.Right, rect.Top), new PointFloat(rect.Right, rect.Bottom), System.Drawing.Color.Red);

			// The entries in GV are drawn after the red lines, so they appear on top of the cross
			// and the frame.
			if (this.ViewSmith.GV != null)
			{
				foreach (DrawData datatest in this.ViewSmith.GV)
				{
					this.m_rd.DrawWithDrawData(datatest);
				}
			}
		}

		/// <summary>
		/// Stores the current value of the Smith view for later rendering.
		/// </summary>
		private void StoreViewSmithOffset()
		{
			this.LL = this.m_viewSmith.XU;
		}

		/// <summary>
		/// Draws the grid of the Smith axis when its visibility order matches the current drawing pass.
		/// </summary>
		private void DrawSmithGrid(bool behindSeries)
		{
			AxisSmith axis = this.m_viewSmith.Axis;

			// A hidden axis returns before the dirty check, so its grid draw data is not rebuilt
			// while it stays hidden.
			if (!axis.m_bVisible) { return; }

			// The grid draws in this pass only when the flag matches the axis order. With
			// GridVisibilityOrder.BehindSeries, a call with true draws and a call with false
			// skips. If both passes are called, the grid is drawn exactly once.
			bool drawInThisPass = behindSeries == (axis.GridVisibilityOrder == GridVisibilityOrder.BehindSeries);

			// The rebuild runs before the pass check, so the data is refreshed even on a pass that
			// draws nothing and is ready for the other pass.
			if (axis.IsGridDrawDataDirty)
			{
				axis.EJE();
			}

			if (!drawInThisPass) { return; }

			// This anti-aliasing setting covers every grid primitive below and is not reset
			// afterwards, so drawing that follows inherits it.
			this.m_rd.EnableAntiAlias(axis.m_bAntialiasing);

			// RXB and SXB are enumerated item by item, each collection checked for null first.
			if (axis.RXB != null)
			{
				foreach (object drawData in axis.RXB)
				{
					this.m_rd.DrawWithDrawData(drawData);
				}
			}

			if (axis.SXB != null)
			{
				foreach (object drawData in axis.SXB)
				{
					this.m_rd.DrawWithDrawData(drawData);
				}
			}

			// PXB and QXB are passed to the renderer with no null check, unlike the other grid
			// members.
			this.m_rd.DrawWithDrawData(axis.PXB);
			this.m_rd.DrawWithDrawData(axis.QXB);

			if (axis.CXB != null)
			{
				this.m_rd.DrawWithDrawData(axis.CXB);
			}

			// AXB is drawn only when the angular grid options exist and are visible, in addition
			// to its own null check.
			if (axis.m_gridOptionsAngular != null && axis.m_gridOptionsAngular.m_bVisible && axis.AXB != null)
			{
				this.m_rd.DrawWithDrawData(axis.AXB);
			}

			if (axis.BXB != null)
			{
				this.m_rd.DrawWithDrawData(axis.BXB);
			}

			if (axis.FXB != null)
			{
				// FXB is a text batch and is drawn last, so its strings sit over all the grid
				// lines.
				this.m_rd.DrawRotatedStringBatch(axis.FXB, false);
			}
		}

		/// <summary>
		/// Draws a single line immediately.
		/// </summary>
		internal void DrawLineDirect(PointFloat start, PointFloat end, Color color)
		{
			PointFloat[] points = new PointFloat[] { start, end };
			// The draw data is made fresh on every call from the two points, with the colour
			// converted to an ARGB integer. It is disposed right after drawing, so nothing is kept
			// between calls.
			DrawData drawData = this.m_rd.MakeLineDrawData(points, false, 5f, LinePattern.Solid, 1, Arction.RenderingDefinitions.LineAntialias.Normal, color.ToArgb(), LineJointMitering.Miter, false, false);
			this.m_rd.DrawWithDrawData(drawData);
			drawData.Dispose();
		}

		/// <summary>
		/// Draws the title, units, axis line and scale nib of the Smith axis.
		/// </summary>
		private void DrawAxisSmithLine()
		{
			ViewSmith viewSmith = m_viewSmith;

			AxisSmith dtAxis = viewSmith.Axis;

			// Without an axis nothing is drawn and no label batch is cleared.
			if (dtAxis == null) { return; }

			// Clearing the label batches keeps DrawTextItems from drawing the grid's labels while the
			// axis is hidden; the grid step makes them again when the axis is shown.
			if (!dtAxis.Visible)
			{
				dtAxis.TXB.Clear();
				dtAxis.UXB.Clear();
				dtAxis.YWB = true;
				return;
			}

			// The local named radius holds the view's Diameter and is passed to AUC in that form.
			PointFloat center = viewSmith.DrawingCenter;
			double radius = viewSmith.Diameter;

			double corr = 0.0;

			double lengthToAmplitude = 0.0;
			double fullCircle = Math.PI * 2;

			// YEC runs with the view before any title or units layout below.
			if (dtAxis != null) { dtAxis.YEC(viewSmith); }
			// AUC receives this list by ref for both the title and the units, so both append to
			// one list. After each call the list's contents are added to the view's JV. The list
			// itself is drawn once at the end, after the axis line and nibs.
			List<BatchTextDrawItem> localTextDrawItems = new List<BatchTextDrawItem>();
			// corr and lengthToAmplitude are both 0.0 here, so offSet is 0. The title and units
			// angles below therefore equal their own m_dAngle plus zero degrees.
			double offSet = corr + lengthToAmplitude;
			
			// Draw text items and their border and fill
			if (dtAxis.m_title != null && dtAxis.m_title.m_bVisible)
			{
				// cache textSize
				if (dtAxis.m_title.ICB == RectangleF.Empty)
				{
					// The text size is measured through BG only while ICB still equals
					// RectangleF.Empty. Later frames reuse the stored size.
					dtAxis.m_title.ICB = (RectangleF)this.BG.Invoke(dtAxis.m_title.m_strTitleText, dtAxis.m_title.m_font);
				}
				BatchTextDrawItem batch = AUC(viewSmith, dtAxis, dtAxis.m_title, center, radius, offSet, 0.0, ref localTextDrawItems);
				viewSmith.JV.AddRange(localTextDrawItems);
				PointFloat titlePoint = LQC(batch, this.BG);

				// The rectangle is centred on the point from LQC. For example, a 80x20 text size
				// at (200,50) gives (160,40,80,20).
				var titleRect = new RectangleF(titlePoint.X - (dtAxis.m_title.ICB.Width / 2.0f),
                    titlePoint.Y - (dtAxis.m_title.ICB.Height / 2.0f), dtAxis.m_title.ICB.Width,
					dtAxis.m_title.ICB.Height);
				// The int casts truncate toward zero, so a left edge of 160.7 becomes 160 in
				// m_rectDraw.
				dtAxis.m_title.m_rectDraw = new Rectangle((int)titleRect.Left, (int)titleRect.Top,
					(int)titleRect.Width, (int)titleRect.Height);
				
				double titleAngle = dtAxis.m_title.m_dAngle;
				titleAngle += MathRoutines.RadiansAsDegrees(offSet);
				// FWC receives the title rectangle, the ratio pair (0.5,0.5), the fill, the angle
				// and the border style, width and two colours.
				this.FWC(titleRect, new PointFloat(0.5f, 0.5f), dtAxis.m_title.m_fill, false, RectangleF.Empty, titleAngle, dtAxis.m_title.m_border.m_style, dtAxis.m_title.m_border.m_fWidth, dtAxis.m_title.m_border.m_color1, dtAxis.m_title.m_border.m_color2, false);
				// The final angle is stored back on the title after drawing.
				dtAxis.m_title.m_dDrawAngle = titleAngle;
			}

			if (dtAxis.m_units != null && dtAxis.m_units.m_bVisible)
			{
				// cache textSize
				if (dtAxis.m_units.ICB == RectangleF.Empty)
				{
					dtAxis.m_units.ICB = (RectangleF)this.BG.Invoke(dtAxis.m_units.m_strTitleText, dtAxis.m_units.m_font);
				}
				BatchTextDrawItem batch = AUC(viewSmith, dtAxis, dtAxis.m_units, center, radius, offSet, 0.0, ref localTextDrawItems);
				viewSmith.JV.AddRange(localTextDrawItems);
				
				PointFloat titlePoint = LQC(batch, this.BG);
				var titleRect = new RectangleF(titlePoint.X - (dtAxis.m_units.ICB.Width / 2.0f),
                    titlePoint.Y - (dtAxis.m_units.ICB.Height / 2.0f), dtAxis.m_units.ICB.Width,
					dtAxis.m_units.ICB.Height);
				dtAxis.m_units.m_rectDraw = new Rectangle((int)titleRect.Left, (int)titleRect.Top,
					(int)titleRect.Width, (int)titleRect.Height);
				
				// Same steps as the title block, with the angle computed in a single expression.
				double titleAngle = dtAxis.m_units.m_dAngle + MathRoutines.RadiansAsDegrees(offSet);
				this.FWC(titleRect, new PointFloat(0.5f, 0.5f), dtAxis.m_units.m_fill, false, RectangleF.Empty, titleAngle, dtAxis.m_units.m_border.m_style, dtAxis.m_units.m_border.m_fWidth, dtAxis.m_units.m_border.m_color1, dtAxis.m_units.m_border.m_color2, false);
				dtAxis.m_units.m_dDrawAngle = titleAngle;
			}

			var axisLineRenderDirectly = false;

			// When XWB is set, CIC is called. Otherwise the flag is raised, and its only effect is
			// adding a full circle to corr at the end of the method.
			if (dtAxis.XWB)
			{
				dtAxis.CIC();
			}
			else
			{
				axisLineRenderDirectly = true;
			}
			
			this.m_rd.EnableAntiAlias(dtAxis.m_bAntialiasing);

			// The axis line draw data and both nibs are drawn only while m_bDiamAxisLineVisible is
			// set.
			if (dtAxis.m_bDiamAxisLineVisible)
			{
				if (dtAxis.DXB != null)
				{
					this.m_rd.DrawWithDrawData(dtAxis.DXB);
				}

				var scopeNibCenter = new PointFloat(0.5f, 0.5f);
				var scopeNibBegin = new PointFloat(dtAxis.m_rectAxisLine.X, dtAxis.m_rectAxisLine.Y);
				var scopeNibSize = new SizeFloat(dtAxis.m_rectAxisLine.Width, dtAxis.m_rectAxisLine.Height);
				
				Color scopeColor = dtAxis.m_axisColor;

				// The line is highlighted when mouse interaction is on, a highlight mode is
				// chosen, and either UWB equals IL.C or the mouse state is JL.C while UWB is at
				// its default value and mouse scaling is allowed.
				if (dtAxis.m_bMouseInteraction && dtAxis.m_mouseHighlight != MouseOverHighlight.None
					&& (dtAxis.UWB == AxisRoundBase.IL.C || (dtAxis.m_mouseOverState == AxisRoundBase.JL.C && dtAxis.UWB == default(AxisRoundBase.IL) && dtAxis.m_bAllowMouseScaling)))
				{
					// axis line is under the mouse or being dragged
					if (dtAxis.m_mouseHighlight == MouseOverHighlight.Simple)
					{
						// CalculateGradient with 50 mixes the axis colour toward white for Simple
						// and toward ad for Blink. Any other highlight mode keeps the plain
						// m_axisColor.
						scopeColor = ExtensionsClass.CalculateGradient(dtAxis.m_axisColor, Color.White, 50);
					}
					else if (dtAxis.m_mouseHighlight == MouseOverHighlight.Blink)
					{
						this.ar++;
						scopeColor = ExtensionsClass.CalculateGradient(dtAxis.m_axisColor, this.ad, 50);
					}
				}
				else
				{
					// When not highlighted, the nib is the axis colour mixed 50 toward black, so
					// hovering makes it visibly lighter.
					scopeColor = ExtensionsClass.CalculateGradient(dtAxis.m_axisColor, Color.Black, 50);
				}
				
				// The rectangle is rotated by AmplitudeAxisRenderedAngle, with a border width of
				// 0f in the axis colour.
				this.m_rd.DrawRotatedRectBordered(scopeNibCenter, scopeNibBegin, scopeNibSize, scopeColor, scopeColor, Arction.RenderingDefinitions.Direction.Angular, dtAxis.AmplitudeAxisRenderedAngle, Arction.RenderingDefinitions.BorderType.Normal, 0f, dtAxis.m_axisColor, dtAxis.m_axisColor);

				// The scale nib exists only when mouse scaling is allowed. Its test uses IL.I and
				// JL.I, and it switches only between white and black mixes, without checking the
				// highlight mode.
				if (dtAxis.m_bAllowMouseScaling)
				{
					scopeNibBegin = new PointFloat(dtAxis.m_rectScaleNibMax.Left, dtAxis.m_rectScaleNibMax.Top);
					scopeNibCenter = new PointFloat(0.5f, 0.5f);
					scopeNibSize = new SizeFloat(dtAxis.m_rectScaleNibMin.Size.Width, dtAxis.m_rectScaleNibMin.Size.Height);

					if (dtAxis.m_bMouseInteraction && (dtAxis.UWB == AxisRoundBase.IL.I || (dtAxis.m_mouseOverState == AxisRoundBase.JL.I && dtAxis.UWB == default(AxisRoundBase.IL))))
					{
						scopeColor = ExtensionsClass.CalculateGradient(dtAxis.m_scaleNib.m_color, Color.White, 50);
					}
					else
					{
						scopeColor = ExtensionsClass.CalculateGradient(dtAxis.m_scaleNib.m_color, Color.Black, 50);
					}

					scopeNibSize = new SizeFloat(dtAxis.m_rectScaleNibMax.Size.Width, dtAxis.m_rectScaleNibMax.Size.Height);
					// The scale nib is drawn at m_dAngleScaleNib with a 1f border in the nib's own
					// colour.
					this.m_rd.DrawRotatedRectBordered(scopeNibCenter, scopeNibBegin, scopeNibSize, scopeColor, scopeColor, Arction.RenderingDefinitions.Direction.Angular, dtAxis.m_dAngleScaleNib, Arction.RenderingDefinitions.BorderType.Normal, 1f, dtAxis.m_scaleNib.m_color, dtAxis.m_scaleNib.m_color);
				}
			}

			if (localTextDrawItems.Count > 0)
			{
				this.m_rd.DrawRotatedStringBatch(localTextDrawItems, false);
			}
			
			if (axisLineRenderDirectly)
			{
				corr += fullCircle;
			}
		}

		/// <summary>
		/// Draws the line series of the Smith view.
		/// </summary>
		private void DrawLineSeries()
		{
			// scrSeries is non-null only when FS.Item is a SeriesBaseRound. Its only use is
			// forcing GHC for every matching series below.
			SeriesBaseRound scrSeries = null;

			if (m_viewSmith.FS.Item is SeriesBaseRound)
			{
				scrSeries = (SeriesBaseRound)m_viewSmith.FS.Item;
			}

			ViewSmith viewSmith = m_viewSmith;
			AxisSmith dtAxis = viewSmith.Axis;

			// When the axis is hidden, only TXB is emptied here. UXB is left as it is.
			if (!dtAxis.Visible)
			{
				dtAxis.TXB.Clear();
			}

			foreach (SeriesBaseSmith item in this.m_viewSmith.m_listSmithLineSeries)
			{
				// Only visible series whose GP is this axis are drawn.
				if (item.m_bVisible && item.GP == dtAxis)
				{
					if (item != null) { item.YEC(this.m_viewSmith); }

					bool highlighted = false;
					Color c = Color.Violet;

					// While highlighted, the series colour is swapped in place for a 50 mix toward
					// ad (Blink) or SimpleHighlightGradient. The original in c is put back after
					// drawing, so outside this method m_lineStyle.m_color holds the unhighlighted
					// colour.
					bool isHigh = item.IsHighlighted();
					
					// custom mouse highlighting logic
					if (isHigh)
					{
						highlighted = true;
						c = item.m_lineStyle.m_color;
						
						Color toGradient;

						if (item.m_mouseHighlight == MouseOverHighlight.Blink)
						{
							this.ar++;
							item.AB = true;
							toGradient = this.ad;
						}
						else
						{
							item.AB = true;
							toGradient = App.SimpleHighlightGradient;
						}

						item.m_lineStyle.m_color = ExtensionsClass.CalculateGradient(c, toGradient, 50);
					}
					else
					{
						item.AB = false;
					}
					
					// GHC runs when IZ is set from the previous frame, when scrSeries exists, or
					// when the series is highlighted now. Since IZ takes the current highlight
					// state at the end of the iteration, GHC runs once more in the frame after
					// highlighting ends.
					if ((item.IZ || scrSeries != null) | isHigh)
					{
						item.GHC(0.0);
					}
					
					if (item.ClipInsideGraph)
					{
						// The stencil is cleared to 0 and WOD's draw data is written into it. It
						// stays active for the series data and the title until DisableStencil at
						// the end of this iteration.
						DrawData serR = ViewSmith.WOD(dtAxis, true, false);
						this.m_rd.ClearStencil(this.AF, 0);
						this.m_rd.DrawDataAsStencil(serR);
					}

					// Anti-aliasing is on only for LineAntialias.Normal and is switched off again
					// before the title, so the title is drawn without it.
					this.m_rd.EnableAntiAlias(item.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
					
					if (item.GLB != null)
					{
						this.m_rd.DrawWithDrawData(item.GLB);
					}

					if (item.HLB != null)
					{
						this.m_rd.DrawWithDrawData(item.HLB);
					}

					this.m_rd.EnableAntiAlias(false);

					if (item.m_title.m_bVisible)
					{
						if (item.m_title != null) { item.m_title.YEC(item); }
						CUC(dtAxis, item);
					}

					if (isHigh)
					{
						// restore original color
						item.m_lineStyle.m_color = c;
					}
					
					if (item.ClipInsideGraph)
					{
						this.m_rd.DisableStencil();
					}

					item.IZ = highlighted;
				}
			}
		}

		/// <summary>
		/// Draws both label batches of the Smith axis (the grid's real and imaginary labels, over
		/// everything else). Both are emptied while the axis is hidden.
		/// </summary>
		private void DrawTextItems()
		{
			AxisSmith dtAxis = m_viewSmith.Axis;

			// Render text items
			if (dtAxis.TXB != null)
			{
				this.m_rd.DrawRotatedStringBatch(dtAxis.TXB, false);
			}

			if (dtAxis.UXB != null)
			{
				this.m_rd.DrawRotatedStringBatch(dtAxis.UXB, false);
			}
		}
		
		/// <summary>
		/// Draws the event markers.
		/// </summary>
		private void DrawingEventMarkers()
		{
			// localBatch gathers the text items of all markers, so every marker symbol is drawn
			// before any marker text.
			List<BatchTextDrawItem> localBatch = new List<BatchTextDrawItem>();
			PointFloat defaultTextRatio = new PointFloat(0.5f, 0.5f);

			// CGC recomputes marker positions once, before the loop, and only when they are
			// flagged dirty.
			if (m_viewSmith.EventMarkerPositionsDirty)
			{
				this.m_viewSmith.CGC();
			}

			foreach (RoundEventMarkerBase item in m_viewSmith.m_listEventMarkers)
			{
				if (item != null) { item.YEC(this.m_viewSmith); }
				// YEC still runs for hidden markers, which are skipped only afterwards.
				if (!item.m_bVisible) { continue; }
				List<BatchTextDrawItem> listBatch = new List<BatchTextDrawItem>();
				// Each marker gets its own list, whose items are then appended to localBatch.
				DrawSeriesMarker(item as SmithEventMarker, listBatch, defaultTextRatio);
				localBatch.AddRange(listBatch);
			}

			if (localBatch.Count > 0)
			{
				this.m_rd.DrawRotatedStringBatch(localBatch, false);
			}
		}

		/// <summary>
		/// Draws one Smith event marker at HUB shifted by its offset, converted through XB.
		/// Disposed markers are skipped. A marker with ClipInsideGraph is skipped when the SqSum of
		/// its mapped position exceeds 1.0, so 1.21 is skipped while exactly 1.0 is still drawn.
		/// </summary>
		private void DrawSeriesMarker(SmithEventMarker em, List<BatchTextDrawItem> scrBatches, PointFloat defaultTextRatio)
		{
			if (em.IsDisposed) { return; }

			PointFloat center = em.HUB + ExtensionsClass.XB(em.m_offset);
			
			if (em.ClipInsideGraph && ViewSmith.QOD(center, false).AED().SqSum() > 1.0)
			{
				return;
			}

			// YYC receives the centre, the marker and the text list by ref. WTB and XTB then take
			// the truncated X and Y of m_rectSymbolPage0 as read after that call.
			this.YYC<PointShapeStyle>(center.X, center.Y, em, 0, ref scrBatches, false, true, null);
			em.WTB = (int)em.m_rectSymbolPage0.X;
			em.XTB = (int)em.m_rectSymbolPage0.Y;
		}

		/// <summary>
		/// Draws the annotations.
		/// </summary>
		private void DrawingAnnotations()
		{
			// batchList receives text only from annotations with layer grouping. It is drawn once
			// after every annotation, even when it is empty.
			List<BatchTextDrawItem> batchList = new List<BatchTextDrawItem>();
			AnnotationSmith ann;
			int j;

			for (ann = null, j = 0; j < this.m_viewSmith.m_listAnnotations.Count; j++)
			{
				ann = this.m_viewSmith.m_listAnnotations[j];

				if (ann != null) { ann.YEC(m_viewSmith); }

				// YEC runs before the visibility test, and annotations that are hidden or have no
				// GP are skipped.
				if (!ann.m_bVisible || ann.GP == null) { continue; }
				// GHC runs before the cached draw data is copied below, so the copies reflect its
				// result.
				if (ann.HCC[0]) { ann.GHC(-1.0, -1.0, 0); }
				object fillDrawData = null;

				// Reset the clip region, if the shadow is about to be drawed.
				this.m_rd.SetClipRect(RectangleF.Empty);
				object shadowDrawData = null;
				object shapeArrowLineDrawData = null;
				object shapeArrowEndDrawData = null;
				object shapeArrowMidDrawData = null;
				object borderDrawData = null;
				object shapeMarkerDrawData = null;
				object roundedRectangleCallOutClip = null;
				object shapeMarkerSelectedDrawData = null;
				object basicArrowsDrawData = null;
				object[] basicArrowsSelectedDrawData = null;
				object trendArrowsDrawData = null;
				// position0 and size0 define the body rectangle used for the shadow, fill and
				// highlight. position2 and position4 go to OYC for the text.
				PointFloat position0 = ann.IDC;
				SizeFloat size0 = ann.KDC;
				PointFloat position2 = ann.XCC;
				PointFloat position4 = ann.ZCC;

				// These are local copies of references. Setting a local to null later does not
				// clear the annotation's own fields, so the annotation keeps its draw data.
				shadowDrawData = ann.PBC;
				shapeArrowLineDrawData = ann.HBC;
				shapeArrowEndDrawData = ann.JBC;
				shapeArrowMidDrawData = ann.LBC;
				borderDrawData = ann.KJB;
				shapeMarkerDrawData = ann.MJB;
				roundedRectangleCallOutClip = ann.NBC;
				shapeMarkerSelectedDrawData = ann.YBC;
				basicArrowsDrawData = ann.UBC;
				basicArrowsSelectedDrawData = ann.SBC;
				trendArrowsDrawData = ann.WBC;

				// The shadow shape is written into a cleared stencil, then filled with a solid
				// shadow colour. The shadow rectangle is the body shifted by the offset: position
				// (100,50), size 40x20 and offset (3,4) give (83,44,40,20).
				if (ann.m_shadow.m_bVisible && shadowDrawData != null)
				{
					this.m_rd.EnableAntiAlias(true);
					this.m_rd.ClearStencil(this.AF, 0);
					this.m_rd.DrawDataAsStencil(shadowDrawData);

					if (fillDrawData != null) { this.m_rd.DrawDataAsStencil(fillDrawData); }

					RectangleF rectTemp = new RectangleF(position0.X - (size0.Width / 2.0f) + ann.m_shadow.m_offset.m_iX,
						position0.Y - (size0.Height / 2.0f) + ann.m_shadow.m_offset.m_iY, size0.Width, size0.Height);

					var fillTemp = new Fill(null);
					fillTemp.m_color = ann.m_shadow.m_color;
					fillTemp.m_enumGradientFillType = GradientFill.Solid;
					this.FWC(rectTemp, ann.MDC, fillTemp, false, RectangleF.Empty, ann.m_dAngle, BorderType.None, 0f, Color.Transparent, Color.Transparent, true);
					
					this.m_rd.DisableStencil();
					this.m_rd.EnableAntiAlias(false);
					// The temporary fill is disposed only after the stencil and anti-aliasing are
					// switched off.
					fillTemp.Dispose();
				}

				if (shapeArrowLineDrawData != null)
				{
					bool antiAliasingTemp = ann.m_lineStyleArrow.m_enumAntiAliasing != LineAntialias.None;
					
					if (antiAliasingTemp)
					{
						this.m_rd.EnableAntiAlias(true);
					}

					// With a border present, the stencil is filled from VL and the border shape is
					// then cleared from it before the arrow line, end and middle parts are drawn.
					if (borderDrawData != null)
					{
						this.m_rd.ClearStencil(this.AF, 0);
						this.m_rd.DrawDataAsStencil(this.VL);
						this.m_rd.ClearDataFromStencil(borderDrawData);
					}

					this.m_rd.DrawWithDrawData(shapeArrowLineDrawData);

					if (shapeArrowEndDrawData != null) { this.m_rd.DrawWithDrawData(shapeArrowEndDrawData); }
					if (shapeArrowMidDrawData != null) { this.m_rd.DrawWithDrawData(shapeArrowMidDrawData); }

					if (borderDrawData != null)
					{
						this.m_rd.DisableStencil();
					}

					if (antiAliasingTemp)
					{
						this.m_rd.EnableAntiAlias(false);
					}
				}
				
				if (borderDrawData != null)
				{
					bool antiAliasingTemp = ann.m_bBorderVisible && ann.m_lineStyleBorder.m_enumAntiAliasing == LineAntialias.Normal;

					if (!antiAliasingTemp)
					{
						this.m_rd.EnableAntiAlias(true);
					}

					// The stencil is built from the border shape. For the three rounded styles it
					// also gets the rounded clip, and the body fill is then drawn through it.
					this.m_rd.ClearStencil(this.AF, 0);
					this.m_rd.DrawDataAsStencil(borderDrawData);

					if (fillDrawData != null)
					{
						this.m_rd.DrawDataAsStencil(fillDrawData);
					}

					if (roundedRectangleCallOutClip != null)
					{
						if (ann.m_style == AnnotationStyle.RoundedCallout || ann.m_style == AnnotationStyle.RoundedRectangle || ann.m_style == AnnotationStyle.RoundedRectangleArrow)
						{
							this.m_rd.DrawDataAsStencil(roundedRectangleCallOutClip);
						}
					}

					if (!antiAliasingTemp)
					{
						this.m_rd.EnableAntiAlias(false);
					}

					RectangleF rectTemp = new RectangleF(position0.X - size0.Width / 2.0f, position0.Y - size0.Height / 2.0f, size0.Width, size0.Height);

					this.FWC(rectTemp, ann.MDC, ann.m_fill, false, RectangleF.Empty, ann.m_dAngle, BorderType.None, 0f, Color.Transparent, Color.Transparent, true);
					
					// While the mouse state is not Idle and OO is false, the body is overlaid with
					// the highlight colour at alpha 100. Blink uses ad and increments ar, while
					// Simple uses SimpleHighlightGradient.
					if (ann.LO != MouseItemBase.ObjectMouseState.Idle && ann.OO == false)
					{
						if (ann.m_mouseHighlight == MouseOverHighlight.Blink || ann.m_mouseHighlight == MouseOverHighlight.Simple)
						{
							Color blinkColor = App.SimpleHighlightGradient;

							if (ann.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								blinkColor = this.ad;
								this.ar++;
							}
							else if (ann.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								blinkColor = App.SimpleHighlightGradient;
							}
							
							var fillTemp = new Fill(null);
							fillTemp.m_color = Color.FromArgb(100, blinkColor);
							fillTemp.m_enumStyle = RectFillStyle.ColorOnly;
							fillTemp.m_enumGradientFillType = GradientFill.Solid;
							this.FWC(rectTemp, ann.MDC, fillTemp, false, RectangleF.Empty, ann.m_dAngle, BorderType.None, 0f, Color.Transparent, Color.Transparent, true);
							fillTemp.Dispose();
							fillTemp = null;
						}
					}
					
					this.m_rd.DisableStencil();
				}
				
				if (shapeMarkerDrawData != null)
				{
					bool antiAliasingTemp = ann.m_lineStyleBorder.m_enumAntiAliasing != LineAntialias.None;

					if (antiAliasingTemp)
					{
						this.m_rd.EnableAntiAlias(true);
					}

					// FOC draws the shape marker with index 0, with anti-aliasing on unless the
					// border style's anti-aliasing is None.
					this.FOC(0, ann, shapeMarkerDrawData);
					
					shapeMarkerDrawData = null;

					if (antiAliasingTemp)
					{
						this.m_rd.EnableAntiAlias(false);
					}
				}
				
				if (ann.m_textStyle.m_bVisible == true)
				{
					// TDC is emptied before OYC runs with the two text positions. Only with layer
					// grouping are its items added to batchList.
					ann.TDC.Clear();
					this.OYC(ann, position2, position4);

					if (ann.m_bLayerGrouping == true)
					{
						batchList.AddRange(ann.TDC);
					}
				}

				// Handles are drawn only while OO is set, all with anti-aliasing. Any highlighted
				// copy made for a handle group is disposed immediately after drawing.
				if (ann.OO == true)
				{
					this.m_rd.EnableAntiAlias(true);
					
					if (shapeMarkerSelectedDrawData != null)
					{
						object highlightedDrawData = null;

						// The marker handles are highlighted when ICC is XL.J or MCC is YL.J. With
						// another highlight mode, no copy is made and the plain data is drawn.
						if (ann.ICC == AnnotationBase.XL.J || ann.MCC == AnnotationBase.YL.J)
						{
							if (ann.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								highlightedDrawData = this.m_rd.MakeHighlightedTriangleDrawData(shapeMarkerSelectedDrawData, App.SimpleHighlightGradient, 50.0);
							}
							else if (ann.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								highlightedDrawData = this.m_rd.MakeHighlightedTriangleDrawData(shapeMarkerSelectedDrawData, this.ad, 50.0);
								this.ar++;
							}
						}
						if (highlightedDrawData != null)
						{
							this.m_rd.DrawWithDrawData(highlightedDrawData);
							DrawData.DisposeAndNull(ref highlightedDrawData);
						}
						else
						{
							this.m_rd.DrawWithDrawData(shapeMarkerSelectedDrawData);
							shapeMarkerSelectedDrawData = null;
						}
					}

					if (basicArrowsDrawData != null)
					{
						object highlightedDrawData = null;

						// Same highlight test as above for the basic arrows, using the XL.I and
						// YL.I members.
						if (ann.ICC == AnnotationBase.XL.I || ann.MCC == AnnotationBase.YL.I)
						{
							if (ann.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								highlightedDrawData = this.m_rd.MakeHighlightedTriangleDrawData(basicArrowsDrawData, App.SimpleHighlightGradient, 50.0);
							}
							else if (ann.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								highlightedDrawData = this.m_rd.MakeHighlightedTriangleDrawData(basicArrowsDrawData, this.ad, 50.0);
								this.ar++;
							}
						}

						if (highlightedDrawData != null)
						{
							this.m_rd.DrawWithDrawData(highlightedDrawData);
							DrawData.DisposeAndNull(ref highlightedDrawData);
						}
						else
						{
							this.m_rd.DrawWithDrawData(basicArrowsDrawData);
							basicArrowsDrawData = null;
						}
					}

					if (basicArrowsSelectedDrawData != null)
					{
						int iTemp = 0;
						foreach (var item in basicArrowsSelectedDrawData)
						{
							object highlightedDrawData = null;

							// iTemp counts the selected arrows. XL.H highlights all of them;
							// otherwise, only the arrow whose index equals KCC is highlighted, so
							// a KCC of 2 highlights just the third.
							if (ann.ICC == AnnotationBase.XL.H || ann.KCC == iTemp)
							{
								if (ann.m_mouseHighlight == MouseOverHighlight.Simple)
								{
									highlightedDrawData = this.m_rd.MakeHighlightedTriangleDrawData(item, App.SimpleHighlightGradient, 50.0);
								}
								else if (ann.m_mouseHighlight == MouseOverHighlight.Blink)
								{
									highlightedDrawData = this.m_rd.MakeHighlightedTriangleDrawData(item, this.ad, 50.0);
									this.ar++;
								}
							}
							
							if (highlightedDrawData != null)
							{
								this.m_rd.DrawWithDrawData(highlightedDrawData);
								DrawData.DisposeAndNull(ref highlightedDrawData);
							}
							else
							{
								this.m_rd.DrawWithDrawData(item);
							}

							iTemp++;
						}

						basicArrowsSelectedDrawData = null;
					}
					
					if (trendArrowsDrawData != null)
					{
						object highlightedDrawData = null;

						// Same highlight test for the trend arrows, using the XL.F and YL.F
						// members.
						if (ann.ICC == AnnotationBase.XL.F || ann.MCC == AnnotationBase.YL.F)
						{
							if (ann.m_mouseHighlight == MouseOverHighlight.Simple)
							{
								highlightedDrawData = this.m_rd.MakeHighlightedTriangleDrawData(trendArrowsDrawData, App.SimpleHighlightGradient, 50.0);
							}
							else if (ann.m_mouseHighlight == MouseOverHighlight.Blink)
							{
								highlightedDrawData = this.m_rd.MakeHighlightedTriangleDrawData(trendArrowsDrawData, this.ad, 50.0);
								this.ar++;
							}
						}

						if (highlightedDrawData != null)
						{
							this.m_rd.DrawWithDrawData(highlightedDrawData);
							DrawData.DisposeAndNull(ref highlightedDrawData);
						}
						else
						{
							this.m_rd.DrawWithDrawData(trendArrowsDrawData);
							trendArrowsDrawData = null;
						}
					}

					this.m_rd.EnableAntiAlias(false);
				}
			}
			
			// All grouped annotation text is drawn here in one batch, above every annotation
			// shape.
			this.m_rd.DrawRotatedStringBatch(batchList, false);
		}

		#endregion Internal Methods

		#endregion Methods
	}
}
