/*
 * Draws one 3D pie legend entry (checkbox, colour icon and title) and renders the complete polar
 * view through the renderer m_rd. Draw_Polar is the polar entry point: it lays out m_viewPolar,
 * then calls the other Draw_Polar helpers in a fixed back-to-front order so that grids, sectors
 * and axes marked as behind the series are drawn first and the rest are drawn over them. Series
 * drawing uses stencil clipping per amplitude axis, temporarily tints highlighted series and
 * restores their colours, and feeds palette ranges from GetPaletteMaxRangeValues to a paletted
 * effect. Several helpers cache draw data or last-used rectangles on the items they draw and reuse
 * them on later frames.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Security.Permissions;
using System.Security.Principal;
using System.Diagnostics;
using System.Runtime.Versioning;
using Arction.RenderingDefinitions;
namespace Arction.WinForms.Charting {
	public sealed partial class LightningChartUltimate: System.Windows.Forms.UserControl, IChartNode, System.IDisposable {
		#region DrawingFunctions

		#region Pie 3D

		/// <summary>
		/// Each of the three parts (checkbox, icon, title) is drawn only if Pie_CanDrawLegendItem
		/// accepts its rectangle. That rectangle is passed by ref, so the stored and clipped bounds
		/// are the ones the check left behind, not the requested ones. A part that is not drawn
		/// gets an empty last-used rectangle, so a rectangle from an earlier frame does not
		/// survive.
		/// </summary>
		private void Pie_DrawLegendItem(Arction.WinForms.Charting.Views.ViewPie3D.PieSlice slice, int drawX, int drawY, int drawSizeX, int drawSizeY, int drawTextX, int drawTextY, int textMaxLength, System.Drawing.Font font, int textMaxSizeX, int textSizeY, System.Drawing.Color color, ref System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> rgBatch) {
			// Draw legend checkbox.
			if (this.m_viewPie3D.m_legendBox3DPie.m_bShowCheckboxes == true) {
				// Draw check box for toggling visibility of series.
				System.Drawing.RectangleF rectCheckBox = new System.Drawing.RectangleF(drawTextX, drawTextY, textMaxLength, textMaxLength);
				// See if allowed to draw.
				if (this.Pie_CanDrawLegendItem(this.m_viewPie3D.m_legendBox3DPie, ref rectCheckBox, false) == true) {
					// Store last used check box rect.
					slice.m_lastUsedRects.CheckBox = new System.Drawing.Rectangle((int)rectCheckBox.X, (int)rectCheckBox.Y, (int)rectCheckBox.Width, (int)rectCheckBox.Height);
					// The current clip is saved so that clipping to the checkbox affects only
					// DrawCheckBox and is undone straight afterwards; without the restore, every
					// later legend item would be clipped to this box.
					System.Drawing.RectangleF rectClip = this.m_rd.GetClipRect();
					this.m_rd.SetClipRect(rectCheckBox);
					// The box is square, with side textMaxLength, and its checked state mirrors
					// slice.m_bExplode.
					this.m_rd.DrawCheckBox(drawTextX, drawTextY, textMaxLength, this.m_viewPie3D.m_legendBox3DPie.Font, slice.m_bExplode, this.m_viewPie3D.m_legendBox3DPie.m_colorCheckBox, this.m_viewPie3D.m_legendBox3DPie.m_colorCheckMark);
					// Restore clip rect.
					this.m_rd.SetClipRect(rectClip);
				} else {
					// Clear last drawn information.
					slice.m_lastUsedRects.CheckBox = System.Drawing.Rectangle.Empty;
				}
			}
			// Draw legend value icon.
			if (this.m_viewPie3D.m_legendBox3DPie.m_bShowIcons == true) {
				// Icon draw data is built only once, while slice.m_drawData is still null, using
				// the position and size of that first call; later calls reuse the existing data
				// unchanged.
				if (slice.m_drawData == null && this.m_viewPie3D.m_legendBox3DPie.m_bShowIcons == true) {
					// Create icon
					this.m_rd.MakeRectangle(new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f), new Arction.RenderingDefinitions.PointFloat(drawX + drawSizeX/2, drawY), drawSizeX, drawSizeY, 0, slice.m_colorPie, slice.m_colorPie, ref slice.m_drawData);
				}
				// See if allowed to draw.
				System.Drawing.RectangleF rectIcon = new System.Drawing.RectangleF(drawX, drawY - drawSizeY / 2, drawSizeX, drawSizeY);
				// The test rectangle is vertically centred on drawY, matching the 0.5/0.5 anchor
				// used when the icon was created.
				if (this.Pie_CanDrawLegendItem(this.m_viewPie3D.m_legendBox3DPie, ref rectIcon, false) == true) {
					// Draw icon
					this.m_rd.DrawWithDrawData(slice.m_drawData);
				}
			}
			// Draw series title.
			System.Drawing.RectangleF rectMouseOver = System.Drawing.RectangleF.Empty;
			// The title switches to the highlight colour either when the mouse is idle over the
			// slice and the legend option is on, or when the slice reports itself highlighted,
			// whatever the mouse state.
			if ((slice.MouseOverState == MouseItemBase.ObjectMouseState.IdleMouseOver && this.m_viewPie3D.m_legendBox3DPie.m_bHighlightSeriesWhenMouseOverTitle == true) || slice.IsHighlighted() == true) {
				// Draw with highlighted series title color.
				color = this.m_viewPie3D.m_legendBox3DPie.m_colorHighlightSeriesTitle;
			}
			// Draw legend title.
			string title = slice.m_title.m_strTitleText;
			// Calculate allowed and required space for title.
			System.Drawing.Rectangle rectSizeRequired = this.BG(title, font);
			// The title rectangle starts at (textMaxSizeX, textSizeY) with the full size returned
			// by BG; the check may narrow it, and this code only looks at the width.
			System.Drawing.RectangleF rectTitle = new System.Drawing.RectangleF(textMaxSizeX, textSizeY, rectSizeRequired.Size.Width, rectSizeRequired.Size.Height);
			// See if allowed to draw.
			if (this.Pie_CanDrawLegendItem(this.m_viewPie3D.m_legendBox3DPie, ref rectTitle, false) == true) {
				// Clip title?
				if (rectTitle.Size.Width < rectSizeRequired.Width) {
					// Runs only when the allowed width came back smaller than the required width,
					// for example 80 allowed against 120 required, so the string is shortened to
					// fit rectTitle.
					this.ClipString_Rev3(ref title, font, this.BG, ref rectTitle, textMaxSizeX);
				}
				// Save mouse over rect.
				rgBatch.Add(new Arction.RenderingDefinitions.BatchTextDrawItem(slice.m_title, slice.m_title, title, new Arction.RenderingDefinitions.PointFloat(textMaxSizeX, textSizeY), font, color, Arction.RenderingDefinitions.Alignment.BottomLeft, Arction.RenderingDefinitions.Alignment.BottomLeft, 0, ref rectMouseOver));
				// The label rectangle comes from the possibly narrowed rectTitle, not from
				// rectMouseOver, which the batch item receives by ref.
				slice.m_lastUsedRects.Label = new System.Drawing.Rectangle((int)rectTitle.X, (int)rectTitle.Y, (int)rectTitle.Width, (int)rectTitle.Height);
			} else {
				// Clear last drawn information.
				slice.m_lastUsedRects.Label = System.Drawing.Rectangle.Empty;
			}
		} // Pie_DrawLegendItem

		#endregion Pie 3D

		#region Polar

		/// <summary>
		/// Renderer coordinates are initialised even when there is no polar view. In that case the
		/// method returns right after, so neither anti-alias reset nor the completion calls run.
		/// </summary>
		private void Draw_Polar() {
			// Set coordinate system used.
			this.m_rd.InitializeXYDraw();
			// Only a null view is checked here; the later steps rely on m_viewPolar being set.
			if (m_viewPolar == null) return;
			// Set owner of view.
			this.m_viewPolar.SetOwner(this);
			// Set angle begin.
			this.m_viewPolar.SetAngleDefaults_PreDefinedAngleRanges();
			// The amplitude axis order is inverted only when InvertAngleDirection includes the
			// AmplitudeAxisOrder flag, after the predefined angle defaults have been applied.
			if (this.m_viewPolar.InvertAngleDirection.HasFlag(InvertAngleDirections.AmplitudeAxisOrder) == true) {
				// Update amplitude axis order.
				this.m_viewPolar.InvertAmplitudeAxisOrder();
			}
			// Anti aliasing on?
			this.m_rd.EnableAntiAlias(this.m_renderOptions.m_uiAntiAliasLevel > 1);
			// Update render angle if linked ?
			if (this.m_viewPolar.IsAngleRangeLinkedToView() == true) this.m_viewPolar.UpdateLinkedAngleRange();
			// Any exception from the layout or draw steps is reported as a warning instead of
			// being thrown. The anti-alias reset and DrawingOrAxisSizingFinished after the catch
			// still run on failure.
			try {
				// Clear mouse item data.
				this.m_viewPolar.m_mouseItems.Clear();
				// Update chart item instance.
				this.Update_ChartItem();
				// Update graph for resizing.
				var updateInfo = this.m_viewPolar.UpdateGraphForResize(this.FF, this.BG);
				// The margins calculated by UpdateGraphForResize go to the renderer, and listeners
				// are notified before the view is deployed for its graph area.
				this.m_rd.SetMargins(this.m_viewPolar.m_iMarginLeft, this.m_viewPolar.m_iMarginTop, this.m_viewPolar.m_iMarginRight, this.m_viewPolar.m_iMarginBottom);
				this.m_viewPolar.RaiseMarginsChangedEvent();
				// Lay the view out for its graph area (natural diameter, axes, series) before it is drawn.
				this.m_viewPolar.UpdateDeploymentForResize();
				// Store last used diameter.
				this.Draw_Polar_SetLastUsedDiameter();
				// The amplitude axis boundaries are saved before drawing and put back at the end.
				// Layout is then redone from those saved values, so the steps that build mouse
				// items do not see anything the drawing steps changed.
				System.Drawing.RectangleF tempAmplitudeAxisBoundaries = this.m_viewPolar.GetAmplitudeAxisBoundaries();
				// Drawing order sets what overlaps what. Background, back polar axes, back
				// sectors, series and title are drawn first, then front sectors, front polar axes,
				// amplitude axes and border on top.
				this.Draw_Polar_DrawBackground(this.m_viewPolar);
				this.Draw_Polar_DrawPolarAxes(true);
				// Draw_Polar_DrawPolarAxes leaves anti-aliasing at the last visible axis's own
				// setting, so it is set back to the chart-wide level before sectors and series.
				this.m_rd.EnableAntiAlias(this.m_renderOptions.m_uiAntiAliasLevel > 1);
				this.Draw_Polar_DrawSectors(true);
				this.Draw_Polar_DrawSeries();
				this.Draw_Polar_DrawTitle(this.m_viewPolar);
				this.Draw_Polar_DrawSectors(false);
				this.Draw_Polar_DrawPolarAxes(false);
				this.Draw_Polar_DrawAxes();
				this.Draw_Polar_DrawBorder();
				// Restore amplitude axis boundaries.
				this.m_viewPolar.SetAmplitudeAxisBoundaries(tempAmplitudeAxisBoundaries);
				// Layout is recomputed after the restore so that the missing items and mouse items
				// created next use the restored boundaries.
				this.m_viewPolar.UpdateDeploymentForResize();
				this.Draw_Polar_CreateMissingItems();
				// updateInfo, returned by UpdateGraphForResize at the start of this pass, is
				// handed to the mouse-item step.
				this.Draw_Polar_MouseItems_Draw(updateInfo);
				this.m_viewPolar.DrawingCompleted();
			} catch (System.Exception exc) {
				// Error, shouldn't happen.
				this.HandleMessage(MessageSeverity.Warning, MessageType.DrawingOfImageFailed, this, exc.ToString(), exc.StackTrace, false, exc);
			}
			// Anti aliasing off.
			this.m_rd.EnableAntiAlias(false);
			// Method should be called when ViewPolar has been completely drawn.
			this.m_viewPolar.DrawingOrAxisSizingFinished();
		} // Draw_Polar

		/// <summary> Stores ViewPolar.Diameter as last used diameter. </summary>
		private void Draw_Polar_SetLastUsedDiameter() {
			// Only when SB is a ViewRoundBase is the polar diameter copied into FL; otherwise FL
			// keeps its earlier value.
			if (!(this.SB is Arction.WinForms.Charting.Views.ViewRound.ViewRoundBase)) return;
			this.FL = this.m_viewPolar.Diameter;
		}

		/// <summary>
		/// Fills the stencil with a circle sector given by centre, radius, start angle and sweep.
		/// The sector draw data in GL is rebuilt only when GL is null or any of the four parameters
		/// differs from the values cached in HL, IL, JL and KL; the old data is disposed first.
		/// </summary>
		private void Draw_Polar_GetClipDrawable(Arction.RenderingDefinitions.PointFloat centerPoint, float ampAxisRadius, double startAngleAmplitudeAxis, double sweepAngle) {
			// Does the data need to be updated?
			if (this.GL == null || this.HL != centerPoint || this.IL != ampAxisRadius || this.JL != startAngleAmplitudeAxis || this.KL != sweepAngle) {
				// Dispose old clipdrawable
				if (this.GL != null) Arction.RenderingEngine.DrawData.Dispose(this.GL);
				// The point array and stencil rectangle filled by MakeCircleSectorDrawData are not
				// used afterwards; only the draw data in GL is kept.
				Arction.RenderingDefinitions.PointFloat[] pts = null;
				System.Drawing.RectangleF rectToStencil;
				rectToStencil = new System.Drawing.RectangleF();
				this.m_rd.MakeCircleSectorDrawData(centerPoint, startAngleAmplitudeAxis, sweepAngle, 0, 0, ampAxisRadius, System.Drawing.Color.White, System.Drawing.Color.White, ampAxisRadius, ref pts, ref rectToStencil, ref this.GL);
				// Store last info.
				this.HL = centerPoint;
				// The cache keys are updated only after GL has been rebuilt, so the next call with
				// the same arguments skips construction.
				this.IL = ampAxisRadius;
				this.JL = startAngleAmplitudeAxis;
				this.KL = sweepAngle;
			}
			// Set stencil draw data.
			if (this.GL != null) {
				// Clear stencil buffer
				this.m_rd.ClearStencil(this.AF, 0);
				// Draw to stencil
				this.m_rd.DrawDataAsStencil(this.GL);
			}
		} // Draw_Polar_GetClipDrawable

		/// <summary>
		/// Draws polar axis items.
		/// </summary>
		/// <param name="drawOnlyBack">Only draw axes that are in back of series.</param>
		private void Draw_Polar_DrawPolarAxes(bool drawOnlyBack) {
			// [AmplitudeAxisGeometries]
			if (this.m_viewPolar == null || this.m_viewPolar.m_rgYAxis == null) return;
			// Called twice per frame. With drawOnlyBack true, axes whose GridVisibilityOrder is
			// FrontOfSeries are skipped; with false, only those axes are drawn. This way each
			// visible axis's grid is drawn exactly once, either behind or in front of the series.
			for (int iAmpAxis = 0; iAmpAxis < this.m_viewPolar.m_rgYAxis.Count; iAmpAxis++) {
				Arction.WinForms.Charting.Axes.AxisPolar ampAxis = this.m_viewPolar.m_rgYAxis[iAmpAxis];
				// Should this be drawn now.
				if (ampAxis.m_bVisible == false) continue;
				// Check if item should be drawn at draw order cycle.
				if (((ampAxis.GridVisibilityOrder == GridVisibilityOrder.FrontOfSeries) == drawOnlyBack) == true) continue;
				// Update mouse interaction rects if needed.
				if (ampAxis.m_bMouseInteractionRectListsInvalid == true) ampAxis.AmplitudeAxisItemGeometry_UpdateMouseInteractionRectListsIfInvalid();
				// Grid geometry is updated on every pass before the cached draw items are used, so
				// gridlines and ticks match the current layout.
				ampAxis.AmplitudeAxisItemGeometry_UpdateGridGeometries(false); // Updates amplitude axis gridlines and ticks.
				// Anti-aliasing is set per axis and left at the last axis's value when the loop
				// ends.
				this.m_rd.EnableAntiAlias(ampAxis.m_bAntialiasing);
				// The grid axis line is drawn only when angular grid options exist and are
				// visible.
				if (ampAxis.m_gridOptionsAngular != null && ampAxis.m_gridOptionsAngular.m_bVisible == true && ampAxis.GridAxisLineDrawItem != null) this.m_rd.DrawWithDrawData(ampAxis.GridAxisLineDrawItem);
				if (ampAxis.m_geomAngAxis != null) this.m_rd.DrawWithDrawData(ampAxis.m_geomAngAxis);
				if (ampAxis.m_bAngularAxisCircleVisible == true && ampAxis.m_geomCirAxis != null) this.m_rd.DrawWithDrawData(ampAxis.m_geomCirAxis);
				// Gridlines on X and Y are stored as lists of separate draw-data objects and drawn
				// one by one.
				if (ampAxis.m_rgGridLineListX != null) foreach (object dataX in ampAxis.m_rgGridLineListX) this.m_rd.DrawWithDrawData(dataX);
				if (ampAxis.m_rgGridLineListY != null) foreach (object dataY in ampAxis.m_rgGridLineListY) this.m_rd.DrawWithDrawData(dataY);
				if (ampAxis.m_tickListTickStrips != null) this.m_rd.DrawWithDrawData(ampAxis.m_tickListTickStrips);
				// Draw all strings with rotation.
				if (ampAxis.m_tickListStripLabels != null) this.m_rd.DrawRotatedStringBatch(ampAxis.m_tickListStripLabels, false);
			}
		}

		/// <summary>
		/// Draws the title, units label, diameter line, scale nibs and tick labels of every visible
		/// amplitude axis. m_axisTextItems is cleared and refilled on each call with the text
		/// batches computed here.
		/// </summary>
		private void Draw_Polar_DrawAxes() {
			if (m_viewPolar.m_rgYAxis == null || m_viewPolar.m_rgYAxis.Count < 1) return;
			// Local references.
			Arction.WinForms.Charting.Views.ViewPolar.ViewPolar viewPoler = this.m_viewPolar;
			// All axis text is placed relative to the view's drawing centre.
			Arction.RenderingDefinitions.PointFloat centerPoint = viewPoler.DrawingCenter;
			viewPoler.m_axisTextItems.Clear();
			int iTmpID = 0;
			// Let's get to the drawing.
			foreach (Arction.WinForms.Charting.Axes.AxisPolar ampAxis in viewPoler.m_rgYAxis) {
				// iTmpID counts every axis, visible or not, and is not read afterwards.
				iTmpID++;
				// If ampAxis is visible
				if (ampAxis.m_bVisible == true) {
					// Set owner of axis.
					if (ampAxis != null) ampAxis.SetOwner(viewPoler);
					// Prepare local temporary variables for drawing.
					System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem> rgBatch = new System.Collections.Generic.List<Arction.RenderingDefinitions.BatchTextDrawItem>();
					// The title is placed along the amplitude axis angle and the units along the
					// angular axis angle; both are in radians.
					double ampAxisAngle = ampAxis.m_dAmplitudeAxisRenderedAngleRad;
					double tmpAngle = ampAxis.m_dAngularAxisRenderedAngleRad;
					// [Title]
					if (ampAxis.m_title != null && ampAxis.m_title.m_bVisible == true) {
						// Update title's size if not updated.
						if (ampAxis.m_title.m_rectCalculatedSize == System.Drawing.Rectangle.Empty) ampAxis.m_title.m_rectCalculatedSize = this.BG(ampAxis.m_title.m_strTitleText, ampAxis.m_title.m_font);
						// Calculate title's position
						Arction.RenderingDefinitions.BatchTextDrawItem resBatch = this.Drawing_CalculatePolarText(viewPoler, ampAxis, ampAxis.m_title, centerPoint, ampAxis.m_dRadiusDrawingRenderedInPixels, ampAxisAngle, ampAxis.m_innerCircleRadiusPercentage, ref rgBatch);
						// rgBatch collects title and units items. It is appended to
						// m_axisTextItems after each part and drawn in one batch at the end of the
						// axis.
						viewPoler.m_axisTextItems.AddRange(rgBatch);
						PointFloat p = this.GetDrawingPoint(resBatch, this.BG);
						// The draw rectangle is centred on the computed text point. For example, a
						// 60×20 size at point (200,100) gives a rectangle from (170,90) to
						// (230,110).
						System.Drawing.RectangleF drawRect = new System.Drawing.RectangleF(p.X - ampAxis.m_title.m_rectCalculatedSize.Width / 2, p.Y - ampAxis.m_title.m_rectCalculatedSize.Height / 2, ampAxis.m_title.m_rectCalculatedSize.Width, ampAxis.m_title.m_rectCalculatedSize.Height);
						ampAxis.m_title.m_rectDraw = new System.Drawing.Rectangle((int)drawRect.Left, (int)drawRect.Top, (int)drawRect.Width, (int)drawRect.Height);
						double temp = ampAxis.m_title.m_dAngle;
						// On a reversed axis the title's own angle is negated. The bevel is
						// rotated by this angle plus the axis angle in degrees, while m_dDrawAngle
						// keeps only the title part.
						if (ampAxis.m_bReversed == true) temp = -ampAxis.m_title.m_dAngle;
						// The background bevel is drawn now; the title text itself is drawn later
						// from rgBatch.
						this.Views_DrawBevelRectVSIMGL(drawRect, new PointFloat(0.5f, 0.5f), ampAxis.m_title.m_fill, false, System.Drawing.RectangleF.Empty, temp + Arction.WinForms.Charting.Extensions.Extensions.RadToDeg(ampAxisAngle), ampAxis.m_title.m_border.m_style, ampAxis.m_title.m_border.m_fWidth, ampAxis.m_title.m_border.m_color1, ampAxis.m_title.m_border.m_color2, false);
						ampAxis.m_title.m_dDrawAngle = temp;
					}
					// [Units]
					if (ampAxis.m_units != null && ampAxis.m_units.m_bVisible == true) {
						// Update units title's size if not updated.
						if (ampAxis.m_units.m_rectCalculatedSize == System.Drawing.Rectangle.Empty) ampAxis.m_units.m_rectCalculatedSize = this.BG(ampAxis.m_units.m_strTitleText, ampAxis.m_units.m_font);
						// Calculate title's position
						Arction.RenderingDefinitions.BatchTextDrawItem resBatch = this.Drawing_CalculatePolarText(viewPoler, ampAxis, ampAxis.m_units, centerPoint, ampAxis.m_dRadiusDrawingRenderedInPixels, tmpAngle, ampAxis.m_innerCircleRadiusPercentage, ref rgBatch);
						viewPoler.m_axisTextItems.AddRange(rgBatch);
						PointFloat pt = this.GetDrawingPoint(resBatch, this.BG);
						System.Drawing.RectangleF drawRect = new System.Drawing.RectangleF(pt.X - ampAxis.m_units.m_rectCalculatedSize.Width / 2, pt.Y - ampAxis.m_units.m_rectCalculatedSize.Height / 2, ampAxis.m_units.m_rectCalculatedSize.Width, ampAxis.m_units.m_rectCalculatedSize.Height);
						ampAxis.m_units.m_rectDraw = new System.Drawing.Rectangle((int)drawRect.Left, (int)drawRect.Top, (int)drawRect.Width, (int)drawRect.Height);
						double temp = ampAxis.m_units.m_dAngle;
						if (ampAxis.m_bReversed == true) temp = -ampAxis.m_units.m_dAngle;
						// Same centring and angle rule as the title, using the angular axis angle
						// and the units' own size.
						this.Views_DrawBevelRectVSIMGL(drawRect, new PointFloat(0.5f, 0.5f), ampAxis.m_units.m_fill, false, System.Drawing.RectangleF.Empty, temp + Arction.WinForms.Charting.Extensions.Extensions.RadToDeg(tmpAngle), ampAxis.m_units.m_border.m_style, ampAxis.m_units.m_border.m_fWidth, ampAxis.m_units.m_border.m_color1, ampAxis.m_units.m_border.m_color2, false);
						ampAxis.m_units.m_dDrawAngle = temp;
					}
					// [Decorating axis' diameter's line]
					if (ampAxis.m_bWasIncrement == true || ampAxis.m_bAllowMouseScaling == true) ampAxis.UpdateScaleNibData();
					// The min and max bricks, axis line, diameter bar and scale nibs are all
					// skipped when the diameter axis line is hidden; tick texts and titles are
					// still drawn.
					if (ampAxis.m_bDiamAxisLineVisible == true) { // Draw diameter axis only if visible
						this.m_rd.EnableAntiAlias(ampAxis.m_bAntialiasing);
						// Draw cached axis line items.
						if (ampAxis.m_minBrickDrawData != null) this.m_rd.DrawWithDrawData(ampAxis.m_minBrickDrawData);
						if (ampAxis.m_maxBrickDrawData != null) this.m_rd.DrawWithDrawData(ampAxis.m_maxBrickDrawData);
						if (ampAxis.m_axisLineDrawData != null) this.m_rd.DrawWithDrawData(ampAxis.m_axisLineDrawData);
						// Draw diameter line
						Arction.RenderingDefinitions.PointFloat axisCenterPoint_ = new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f);
						Arction.RenderingDefinitions.PointFloat axisPoint = new Arction.RenderingDefinitions.PointFloat(ampAxis.m_rectAxisLine.X, ampAxis.m_rectAxisLine.Y);
						Arction.RenderingDefinitions.SizeFloat axisSizeOfRect = new Arction.RenderingDefinitions.SizeFloat(ampAxis.m_rectAxisLine.Width, ampAxis.m_rectAxisLine.Height);
						System.Drawing.Color lightFillColor;
						if (ampAxis.m_bMouseInteraction == true && ampAxis.m_mouseHighlight != MouseOverHighlight.None) {
							// Because && binds tighter than ||, the bar lights up either when the
							// mouse is over the whole axis area, or when the state is
							// NithBecomingDrawn_AxisWholeArea with no current area and scrolling
							// allowed.
							if (ampAxis.m_mouseOverAreaType == Arction.WinForms.Charting.Axes.AxisRoundBase.ExecMouseStateOverAreaTypes.AxisWholeArea || ampAxis.m_mouseOverState == Arction.WinForms.Charting.Axes.AxisRoundBase.ExecMouseStateStates.NithBecomingDrawn_AxisWholeArea && ampAxis.m_mouseOverAreaType == Arction.WinForms.Charting.Axes.AxisRoundBase.ExecMouseStateOverAreaTypes.None && ampAxis.m_bAllowMouseScrolling == true) {
								// If axis is highlighted in simple mode, use lighter gradient, else use blink color
								if (ampAxis.m_mouseHighlight == MouseOverHighlight.Simple) {
									// Simple highlight mixes the axis colour 50 % toward white.
									// Any other highlight mode mixes it toward ad, and every other
									// case mixes it 50 % toward black.
									lightFillColor = ExtensionsClass.CalculateGradient(ampAxis.m_axisColor, System.Drawing.Color.White, 50);
								} else {
									// BLINK
									this.ar++;
									lightFillColor = ExtensionsClass.CalculateGradient(ampAxis.m_axisColor, this.ad, 50);
								}
							} else {
								lightFillColor = ExtensionsClass.CalculateGradient(ampAxis.m_axisColor, System.Drawing.Color.Black, 50);
							}
						} else {
							lightFillColor = ExtensionsClass.CalculateGradient(ampAxis.m_axisColor, System.Drawing.Color.Black, 50);
						}
						// The diameter bar is rotated to the amplitude axis angle, with its border
						// in the plain axis colour.
						this.m_rd.DrawRotatedRectBordered(axisCenterPoint_, axisPoint, axisSizeOfRect, lightFillColor, lightFillColor, Arction.RenderingDefinitions.Direction.Horizontal, ampAxis.AmplitudeAxisRenderedAngle, Arction.RenderingDefinitions.BorderType.RoundedLine, 0, ampAxis.m_axisColor, ampAxis.m_axisColor);
						// Check if scaling is enabled, then draw scaling bevel rectanges.
						if (ampAxis.m_bAllowMouseScaling == true) {
							// Minimum scale nib.
							axisCenterPoint_ = new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f);
							// The min nib uses its own rectangle but the shared m_dAngleScaleNib
							// rotation. It is lightened when the mouse is over it, or when its
							// becoming-drawn state is set with no current area.
							axisPoint = new Arction.RenderingDefinitions.PointFloat(ampAxis.m_rectScaleNibMin.Left, ampAxis.m_rectScaleNibMin.Top);
							axisSizeOfRect = new Arction.RenderingDefinitions.SizeFloat(ampAxis.m_rectScaleNibMin.Size.Width, ampAxis.m_rectScaleNibMin.Size.Height);
							// Get fill color.
							if (ampAxis.m_bMouseInteraction == true) {
								// Is mouse over object?
								if (ampAxis.m_mouseOverAreaType == Arction.WinForms.Charting.Axes.AxisRoundBase.ExecMouseStateOverAreaTypes.AmpAxisScaleNibMin || ampAxis.m_mouseOverState == Arction.WinForms.Charting.Axes.AxisRoundBase.ExecMouseStateStates.NithBecomingDrawn_AmpAxisScaleNibMin && ampAxis.m_mouseOverAreaType == Arction.WinForms.Charting.Axes.AxisRoundBase.ExecMouseStateOverAreaTypes.None) {
									// Create new light color
									lightFillColor = ExtensionsClass.CalculateGradient(ampAxis.m_scaleNib.m_color, System.Drawing.Color.White, 50);
								} else {
									lightFillColor = ExtensionsClass.CalculateGradient(ampAxis.m_scaleNib.m_color, System.Drawing.Color.Black, 50);
								}
							} else lightFillColor = ExtensionsClass.CalculateGradient(ampAxis.m_scaleNib.m_color, System.Drawing.Color.Black, 50);
							// Nibs are drawn with a border width of 1, unlike the diameter bar,
							// which uses 0.
							this.m_rd.DrawRotatedRectBordered(axisCenterPoint_, axisPoint, axisSizeOfRect, lightFillColor, lightFillColor, Arction.RenderingDefinitions.Direction.Horizontal, ampAxis.m_dAngleScaleNib, Arction.RenderingDefinitions.BorderType.RoundedLine, 1, ampAxis.m_scaleNib.m_color, ampAxis.m_scaleNib.m_color);
							// Maximum scale nib.
							axisPoint = new Arction.RenderingDefinitions.PointFloat(ampAxis.m_rectScaleNibMax.Left, ampAxis.m_rectScaleNibMax.Top);
							// Get fill color.
							if (ampAxis.m_bMouseInteraction == true) {
								// Is mouse over object?
								if (ampAxis.m_mouseOverAreaType == Arction.WinForms.Charting.Axes.AxisRoundBase.ExecMouseStateOverAreaTypes.AmpAxisScaleNibMax || ampAxis.m_mouseOverState == Arction.WinForms.Charting.Axes.AxisRoundBase.ExecMouseStateStates.NithBecomingDrawn_AmpAxisScaleNibMax && ampAxis.m_mouseOverAreaType == Arction.WinForms.Charting.Axes.AxisRoundBase.ExecMouseStateOverAreaTypes.None) {
									// Create new light color
									lightFillColor = ExtensionsClass.CalculateGradient(ampAxis.m_scaleNib.m_color, System.Drawing.Color.White, 50);
								} else {
									lightFillColor = ExtensionsClass.CalculateGradient(ampAxis.m_scaleNib.m_color, System.Drawing.Color.Black, 50);
								}
							} else lightFillColor = ExtensionsClass.CalculateGradient(ampAxis.m_scaleNib.m_color, System.Drawing.Color.Black, 50);
							// The max nib keeps the centre anchor set for the min nib and follows
							// the same hover rule with its own area and state values.
							axisSizeOfRect = new Arction.RenderingDefinitions.SizeFloat(ampAxis.m_rectScaleNibMax.Size.Width, ampAxis.m_rectScaleNibMax.Size.Height);
							this.m_rd.DrawRotatedRectBordered(axisCenterPoint_, axisPoint, axisSizeOfRect, lightFillColor, lightFillColor, Arction.RenderingDefinitions.Direction.Horizontal, ampAxis.m_dAngleScaleNib, Arction.RenderingDefinitions.BorderType.RoundedLine, 1, ampAxis.m_scaleNib.m_color, ampAxis.m_scaleNib.m_color);
						}
					} // If m_bDiamAxisLineVisible
					// Draw tick texts.
					if (ampAxis.m_rgTickStringsTextCoordinates != null && ampAxis.m_rgTickStringsTextCoordinates.Count > 0) this.m_rd.DrawRotatedStringBatch(ampAxis.m_rgTickStringsTextCoordinates, false);
					// Draw axis title and units.
					if (rgBatch.Count > 0) this.m_rd.DrawRotatedStringBatch(rgBatch, false);
				}
			}
		}

		/// <summary>
		/// Series are drawn grouped by amplitude axis, in the order of m_rgYAxis, and within each
		/// axis in GetPolarSeries order. A series is drawn only under the axis its m_ampAxis refers
		/// to, so one whose axis is not in m_rgYAxis is never drawn.
		/// </summary>
		private void Draw_Polar_DrawSeries() {
			// Draw polar series.
			if (this.m_viewPolar == null || this.m_viewPolar.m_rgYAxis == null) return;
			System.Collections.Generic.List<Arction.WinForms.Charting.SeriesPolar.SeriesBasePolar> rgSeries = this.m_viewPolar.GetPolarSeries();
			Arction.WinForms.Charting.SeriesPolar.SeriesBasePolar hoverSeries = null;
			// Any polar series under the mouse forces component updates for every series in this
			// pass, not only for the hovered one.
			if ((this.m_viewPolar.m_mouseOverTracker.Item is Arction.WinForms.Charting.SeriesPolar.SeriesBasePolar) == true) hoverSeries = (Arction.WinForms.Charting.SeriesPolar.SeriesBasePolar)this.m_viewPolar.m_mouseOverTracker.Item;
			for (int iAmpAxis = 0; iAmpAxis < this.m_viewPolar.m_rgYAxis.Count; iAmpAxis++) {
				Arction.WinForms.Charting.Axes.AxisPolar ampAxis = this.m_viewPolar.m_rgYAxis[iAmpAxis];
				for (int sI = 0; sI < rgSeries.Count; sI++) {
					Arction.WinForms.Charting.SeriesPolar.SeriesBasePolar ser = rgSeries[sI];
					// Is series visible?
					if (ser.m_bVisible == false || ser.m_ampAxis != ampAxis) continue;
					// Set owner of series.
					if (ser != null) ser.SetOwner(this.m_viewPolar);
					// wasHighlighted is written to m_bWasHighlighted at the end of the series, so
					// the frame after a highlight ends still refreshes components.
					bool wasHighlighted = false;
					System.Drawing.Color hiddenColor = System.Drawing.Color.Violet;
					// Highlight.
					bool bHighlighted = ser.IsHighlighted();
					if (bHighlighted == true) {
						wasHighlighted = true;
						// The original colour is kept in hiddenColor and restored after drawing.
						// For area series the fill colour is kept instead of the line colour.
						hiddenColor = ser.m_lineStyle.m_color;
						System.Drawing.Color highLightCol;
						if (ser.m_mouseHighlight == MouseOverHighlight.Blink) {
							this.ar++;
							ser.m_bBlinking = true;
							highLightCol = this.ad;
						} else if (ser.m_mouseHighlight == MouseOverHighlight.Simple) {
							ser.m_bBlinking = true;
							highLightCol = DefaultColors.SimpleHighlightGradient;
						} else {
							ser.m_bBlinking = false;
							highLightCol = hiddenColor;
							// A highlight mode other than Blink or Simple clears bHighlighted, so
							// no tint is applied and nothing needs restoring.
							bHighlighted = false;
						}
						if (ser is Arction.WinForms.Charting.SeriesPolar.AreaSeriesPolar == true) {
							hiddenColor = ((Arction.WinForms.Charting.SeriesPolar.AreaSeriesPolar)ser).m_fillColor;
							// The tint is a 50 % mix of the original colour and the highlight
							// colour, written straight into the series for this draw only.
							if (bHighlighted == true) ((Arction.WinForms.Charting.SeriesPolar.AreaSeriesPolar)ser).m_fillColor = ExtensionsClass.CalculateGradient(hiddenColor, highLightCol, 50);
						} else {
							if (bHighlighted == true) ser.m_lineStyle.m_color = ExtensionsClass.CalculateGradient(hiddenColor, highLightCol, 50);
						}
					} else {
						ser.m_bBlinking = false;
					}
					// Components are refreshed when the series is out of date (IZ), was highlighted
					// last frame, is highlighted now, or any polar series is under the mouse.
					if (ser.IZ || ser.m_bWasHighlighted || hoverSeries != null || bHighlighted == true) {
						ser.ImageAndGradient_BevelOutline_Components_UpdateIfNeeded(0);
					}
					// With ClipInsideGraph, the stencil holds the axis clip area. With only
					// inner-circle clipping, it holds WL and then has the clip area removed from
					// it. The same condition disables the stencil after the series is drawn.
					if (ser.ClipInsideGraph == true || (ser.CenterClipping == CenterClipping.InnerCircle)) {
						// Update amplitude axis start and end angles.
						m_viewPolar.GetAmplitudeAxisStartAndEndAngle();
						// Get clip data of amplitude axis.
						Arction.RenderingEngine.DrawData clipDrawData = this.ViewPolar.GetAmplitudeAxisClipDrawData(ampAxis, ser.ClipInsideGraph, ser.CenterClipping == CenterClipping.InnerCircle);
						this.m_rd.ClearStencil(this.AF, 0);
						if (ser.ClipInsideGraph == true) {
							this.m_rd.DrawDataAsStencil(clipDrawData);
						} else {
							this.m_rd.DrawDataAsStencil(this.WL);
							this.m_rd.ClearDataFromStencil(clipDrawData);
						}
					}
					// The fill is always drawn with anti-aliasing on and is not limited by the
					// amplitude-circle test below; the line and overlay are.
					this.m_rd.EnableAntiAlias(true);
					if (ser.m_drawDataFill != null) {
						this.m_rd.DrawWithDrawData(ser.m_drawDataFill);
					}
					// Draw with palette if needed.
					bool bUsePaletteDraw = (ser.ColorStyle != PolarColorStyle.LineStyle) && (ser.m_palette != null) && (ser.m_palette.Steps.Count > 0);
					// Paletted drawing needs a non-LineStyle colour style and a palette with at
					// least one step. The effect is set up with one value and one colour per
					// range, and the values come from GetPaletteMaxRangeValues in the same order.
					if (bUsePaletteDraw == true) {
						this.m_rd.SetPrimitiveVerticesPalettedByValue(true);
						ser.m_palette.UpdateAll();
						this.m_rd.CurrentEffectSet(this.m_rd.LoadEffect(Arction.RenderingDefinitions.EffectFlags.ExtensionPaletted, new int[] {
							ser.m_palette.m_rgRanges.Count
						}));
						this.m_rd.CurrentEffectSetTechnique(Arction.SH.S(Arction.SH.DK));
						// The technique value passed differs between Gradient palettes and all
						// other palette types.
						this.m_rd.CurrentEffectSetValue(Arction.SH.S(Arction.SH.BT), ser.m_palette.m_type == PaletteType.Gradient ? 6 : 7);
						// Create array of palette color items
						SharpDX.Color4[] arrRangeColors = new SharpDX.Color4[ser.m_palette.m_rgRanges.Count];
						for (int iPalette = 0; iPalette < arrRangeColors.Length; iPalette++) {
							if (ser.IsHighlighted() == true) {
								// A highlighted series brightens each palette channel: a channel
								// at or below 0.5 gets 0.5 added, a higher one becomes 1, and
								// alpha is unchanged. For example, R 64 (0.251) becomes 0.751 and
								// R 200 (0.784) becomes 1.
								arrRangeColors[iPalette] = new SharpDX.Color4((ser.m_palette.m_rgRanges[iPalette].m_color.R / 255f <= 0.5f) ? (ser.m_palette.m_rgRanges[iPalette].m_color.R / 255f + 0.5f) : 1f, (ser.m_palette.m_rgRanges[iPalette].m_color.G / 255f <= 0.5f) ? (ser.m_palette.m_rgRanges[iPalette].m_color.G / 255f + 0.5f) : 1f, (ser.m_palette.m_rgRanges[iPalette].m_color.B / 255f <= 0.5f) ? (ser.m_palette.m_rgRanges[iPalette].m_color.B / 255f + 0.5f) : 1f, ser.m_palette.m_rgRanges[iPalette].m_color.A / 255f);
							} else {
								arrRangeColors[iPalette] = new SharpDX.Color4(ser.m_palette.m_rgRanges[iPalette].m_color.R / 255f, ser.m_palette.m_rgRanges[iPalette].m_color.G / 255f, ser.m_palette.m_rgRanges[iPalette].m_color.B / 255f, ser.m_palette.m_rgRanges[iPalette].m_color.A / 255f);
							}
						}
						float[] arrValueRanges = this.GetPaletteMaxRangeValues(ser.m_palette);
						// Set palette steps amount (count)
						this.m_rd.CurrentEffectSetValue(Arction.SH.S(Arction.SH.BU), ser.m_palette.m_rgRanges.Count);
						for (int iPaletteStep = 0; iPaletteStep < ser.m_palette.m_rgRanges.Count; iPaletteStep++) {
							// Each range gets a numbered effect parameter for its maximum value
							// and one for its colour, from index 0 to Count − 1.
							this.m_rd.CurrentEffectSetValue(Arction.SH.S(Arction.SH.BW) + iPaletteStep.ToString() + Arction.SH.S(Arction.SH.CV), arrValueRanges[iPaletteStep]);
							this.m_rd.CurrentEffectSetValue(Arction.SH.S(Arction.SH.BX) + iPaletteStep.ToString() + Arction.SH.S(Arction.SH.CV), arrRangeColors[iPaletteStep]);
						}
						this.m_rd.CurrentEffectCommitChanges();
						this.m_rd.CurrentEffectBegin();
						// Always one pass
						this.m_rd.CurrentEffectBeginPass(0);
					}
					// The line is anti-aliased only when the line style asks for Normal
					// anti-aliasing.
					this.m_rd.EnableAntiAlias(ser.m_lineStyle.m_enumAntiAliasing == LineAntialias.Normal);
					double tmpStartAmplitudeRad, tmpEndAmplitudeRad;
					// Passing the full double range asks for the series' minimum and maximum
					// amplitude with no limit applied.
					ser.GetMinMaxFromAngleRange(out tmpStartAmplitudeRad, out tmpEndAmplitudeRad, double.MinValue, double.MaxValue);
					double angleSweepMultiplier, amplitudeSweepMultiplier;
					ampAxis.GetDirectionOfSweep(out angleSweepMultiplier, out amplitudeSweepMultiplier);
					// Set to false in four cases where the series' amplitude range lies entirely
					// on the clipped side: inner-circle clipping on a normal or reversed axis, and
					// centre clipping on a normal or reversed axis. A false result skips the line,
					// overlay and title but not the fill.
					bool shouldDrawAmplitudeCircle;
					// If inner circle clipping,
					if (ser.CenterClipping != CenterClipping.InnerCircle || ampAxis.m_bAmplitudeReversed || (tmpEndAmplitudeRad < ampAxis.m_dMinAmplitude) != true) {
						// Check if outer amplitude clipping circle needed and allow draw if needed.
						if (ser.CenterClipping != CenterClipping.InnerCircle || !ampAxis.m_bAmplitudeReversed || (tmpStartAmplitudeRad > ampAxis.m_dMaxAmplitude) != true) {
							// Check if inner amplitude clipping circle needed and allow draw if needed.
							if (ser.CenterClipping != CenterClipping.Center || ampAxis.m_bAmplitudeReversed || (tmpEndAmplitudeRad < ampAxis.m_dRadiusDrawingRenderedInPixels / 2d / -amplitudeSweepMultiplier + ampAxis.m_dMaxAmplitude) != true) {
								// Check if inner amplitude clipping circle needed and allow draw if needed.
								shouldDrawAmplitudeCircle = ser.CenterClipping != CenterClipping.Center || !ampAxis.m_bAmplitudeReversed || (tmpStartAmplitudeRad > ampAxis.m_dRadiusDrawingRenderedInPixels / 2d / amplitudeSweepMultiplier + ampAxis.m_dMinAmplitude) != true;
							} else shouldDrawAmplitudeCircle = false;
						} else shouldDrawAmplitudeCircle = false;
					} else shouldDrawAmplitudeCircle = false;
					// The paletted effect pass, if one is active, applies to this line draw only;
					// it is ended before the overlay.
					if (ser.m_drawDataLine != null && shouldDrawAmplitudeCircle) {
						this.m_rd.DrawWithDrawData(ser.m_drawDataLine);
					}
					if (bUsePaletteDraw == true) {
						this.m_rd.SetPrimitiveVerticesPalettedByValue(false);
						this.m_rd.CurrentEffectEndPass();
						this.m_rd.CurrentEffectEnd();
					}
					if (ser.m_drawDataOverlay != null && shouldDrawAmplitudeCircle) {
						this.m_rd.DrawWithDrawData(ser.m_drawDataOverlay);
					}
					this.m_rd.EnableAntiAlias(false);
					// Draw series title.
					if (ser.m_title.m_bVisible == true && shouldDrawAmplitudeCircle == true) {
						// Set owner of title.
						if (ser.m_title != null) ser.m_title.SetOwner(ser);
						// Draw series title
						this.DrawSeriesTitle(ampAxis, ser);
					}
					// Restores the colour saved in hiddenColor so that the tint does not remain in
					// the series after this frame.
					if (bHighlighted == true) {
						// Reverse color.
						if (ser is Arction.WinForms.Charting.SeriesPolar.AreaSeriesPolar == true) {
							((Arction.WinForms.Charting.SeriesPolar.AreaSeriesPolar)ser).m_fillColor = hiddenColor;
						} else {
							ser.m_lineStyle.m_color = hiddenColor;
						}
					}
					// The same condition that set up the stencil turns it off, so clipping does
					// not carry over to the next series.
					if (ser.ClipInsideGraph == true || (ser.CenterClipping == CenterClipping.InnerCircle)) {
						// Disable stencil.
						this.m_rd.DisableStencil();
					}
					ser.m_bWasHighlighted = wasHighlighted;
				}
			}
		}

		#endregion Polar

		#endregion DrawingFunctions

		#region RenderingHelpers

		#region Polar

		/// <summary>
		/// Returns each palette range's m_dMaxValue as a float, in range order, so index i matches
		/// range i. A null palette gives an empty array, and a palette with no ranges also gives an
		/// empty array.
		/// </summary>
		private float[] GetPaletteMaxRangeValues(ValueRangePalette palette) {
			if (palette == null) return new float[0];
			// Create new float array
			float[] arrToReturn;
			{
				// The array has exactly m_rgRanges.Count entries, the same count the caller uses
				// for its colour array and effect parameters.
				float[] arrToCopy = new float[palette.m_rgRanges.Count];
				for (int i = 0; i < palette.m_rgRanges.Count; i++) {
					arrToCopy[i] = (float)palette.m_rgRanges[i].m_dMaxValue;
				}
				arrToReturn = arrToCopy;
			}
			return arrToReturn;
		}
		#endregion Polar
		#endregion RenderingHelpers
	}
}
