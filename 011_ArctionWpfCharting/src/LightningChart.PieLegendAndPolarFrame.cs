/*
 * Renders the legend box of the 3D pie view and the whole polar view frame, including axes, grids,
 * axis titles and units, and series, plus a cached circle drawn into the stencil. dmwsw drives a
 * polar frame: it runs layout, then draws back grids, series, front grids and axis decorations in
 * a fixed order inside a try block, so a drawing failure is reported as a warning. dmwsu places
 * legend entries in a grid of cells and hands each slice to dmwsv. dmwsv draws the slice's
 * checkbox and icon at once but only queues its title into a text batch, which dmwsu draws under
 * the legend clip. All methods share the renderer m_rd and switch its anti-aliasing, clip
 * rectangle and stencil as they go.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Arction.Wpf.Charting;
using Arction.Wpf.Charting.Axes;
using Arction.Wpf.Charting.SeriesXY;
using Arction.Wpf.Charting.Titles;
using Arction.Wpf.Charting.SeriesPolar;
using Arction.Wpf.Charting.Views.ViewPolar;
using Arction.Wpf.Charting.Views.ViewXY;
using Arction.Wpf.Charting.Series3D;
using Arction.Wpf.Charting.Views.View3D;
using Arction.RenderingDefinitions;
using ColorRD = Arction.RenderingDefinitions.ColorRD;
using PointFloat = Arction.RenderingDefinitions.PointFloat;
using RectangleRD = Arction.RenderingDefinitions.RectangleRD;
using Arction.Wpf.Charting.Annotations;
using Arction.Wpf.Charting.Views.ViewPie3D;
using Arction.Wpf.Charting.Views;

namespace Arction.Wpf.Charting
{	
	/// <summary>LightningChart Ultimate control for WPF.</summary>
	public sealed partial class LightningChart : ContentControl, System.Windows.IWeakEventListener, IChartNode, IChartNodeInt, IDisposable
	{	
		
		private void dmwsu(NeticMethodOptimizer layout)
		{
			// Returns before touching the renderer when there is no renderer, or the pie legend
			// box is missing or hidden; later steps dereference lb without further checks.
			if(m_rd == null || m_viewPie3D.m_legendBox3DPie == null || !m_viewPie3D.m_legendBox3DPie.m_bVisible)
				return;
			// Legend checkboxes, icons and text are drawn with anti-aliasing off; it is switched
			// back on at the end of the method.
			m_rd.EnableAntiAlias(false);
			Arction.Wpf.Charting.Views.LegendBoxBase lb = m_viewPie3D.m_legendBox3DPie;
			lb?.yvwgk(m_viewPie3D);
			// dmwkw receives the same layout fields (esaow, esaox, esapa) that the cell
			// positioning calls use below, so box and entries share one geometry.
			dmwkw(lb, layout.esaow, layout.esaox, layout.esaoy, layout.esaoz, layout.esapa, false);
			// A null pie item list gives a count of zero, so no entries are placed and only the
			// box drawn by dmwkw appears.
			int count = m_viewPie3D.m_listPieItems == null ? 0 : m_viewPie3D.m_listPieItems.Count;
			for (int i = 0; i < count; i++)
			{
				int k = 0;
				List<BatchTextDrawItem> textBatchList;
				ColorRD fillColor;
				PointInt point;
				List<ConfigItem> listOfTitles = new List<ConfigItem>();
				List<Views.ViewPie3D.PieSlice> listOfTitleRows = new List<Views.ViewPie3D.PieSlice>();
				int numberOfTitlesToShow = 0;
				// listOfTitles and listOfTitleRows are filled together, so index k addresses the
				// same slice in both; slices without m_bShowInLegendBox take no cell.
				if (m_viewPie3D.m_listPieItems != null)
				{
					foreach (Views.ViewPie3D.PieSlice pie in m_viewPie3D.m_listPieItems)
					{
						Titles.SeriesTitle3DBase title = pie.m_title;
						if(pie.m_bShowInLegendBox)
						{
							listOfTitles.Add(new ConfigItem(title.m_strTitleText, RectangleRD.Empty, false));
							listOfTitleRows.Add(pie);
						}
					}
				}
				textBatchList = new List<BatchTextDrawItem>();
				point = new PointInt();
				// Horizontal layouts fill row by row. With 5 titles, 2 rows (esapb) and 3 columns
				// (esapd), row 0 gets items 0, 1, 2 and row 1 gets 3 and 4, leaving the sixth cell
				// empty.
				if (lb.m_layout == LegendBoxLayout.Horizontal || lb.m_layout == LegendBoxLayout.HorizontalRowSpan)
				{
					// Scroll offsets are the scrollbar values truncated to whole pixels, or 0 when
					// a scrollbar does not exist.
					int offsetX = lb.m_horizontalScrollBar != null ? (int)lb.m_horizontalScrollBar.Value : 0;
					int offsetY = lb.m_verticalScrollBar != null ? (int)lb.m_verticalScrollBar.Value : 0;
					
					for(int y = 0; y < layout.esapb; y++)
					{
						for(int x = 0; x < layout.esapd; x++)
						{
							// k and numberOfTitlesToShow always advance together. The break leaves
							// only the inner loop; every later outer pass breaks at once, so
							// remaining cells stay empty.
							if (numberOfTitlesToShow >= listOfTitles.Count) //All titles drawn
								break;
							// The legend fill is the default; with m_bUseSeriesTitlesColors each
							// entry takes the fill of its own slice title instead.
							fillColor = lb.m_fillStyle;
							if (lb.m_bUseSeriesTitlesColors)
								fillColor = listOfTitleRows[k].m_title.m_textStyle.m_fill;
							int titleX, titleY, checkBoxX, checkBoxY, iconX, iconY, itemWidth, itemHeight;
							// dmwjw returns the title, checkbox and icon positions of cell (x, y)
							// through out parameters; point is passed by ref and the same variable
							// is reused for every cell.
							dmwjw(lb, layout.esaow, layout.esaox, layout.esapa, offsetX, offsetY, y, x, layout.esapc, layout.esape, layout.esapf, false, false, out titleX, out titleY, out checkBoxX, out checkBoxY, out iconX, out iconY, out itemWidth, out itemHeight, ref point);
							dmwsv(listOfTitleRows[k], iconX, iconY, layout.esapy, layout.esapz, checkBoxX, checkBoxY, lb.cjkoe, lb.cjkog, titleX, titleY, fillColor, ref textBatchList);
							k++;	
							numberOfTitlesToShow++;
						}
					}
					// dmwzd yields the clip for the queued titles. A zero or negative width or
					// height skips the text entirely, although dmwsv has already drawn the
					// checkboxes and icons.
					RectangleRD drawClip = dmwzd(lb, false);
					if (drawClip.Height > 0 && drawClip.Width > 0) 
					{
						// The previous clip is restored after the batch, so drawing that follows
						// is not limited to the legend area.
						RectangleRD oldClip = m_rd.GetClipRect();
						m_rd.SetClipRect(drawClip);
						m_rd.DrawRotatedStringBatch (textBatchList, false);
						m_rd.SetClipRect(oldClip);
					}
				}
				else if (lb.m_layout == LegendBoxLayout.Vertical || lb.m_layout == LegendBoxLayout.VerticalColumnSpan)
				{
					int offsetX =  lb.m_horizontalScrollBar != null ? (int)lb.m_horizontalScrollBar.Value : 0;
					int offsetY =  lb.m_verticalScrollBar != null ? (int)lb.m_verticalScrollBar.Value : 0;

					// Vertical layouts fill column by column. With 5 titles, 2 rows and 3 columns,
					// column 0 gets items 0 and 1, column 1 gets 2 and 3, and column 2 gets 4.
					for(int x = 0; x < layout.esapd; x++)
					{
						for(int y = 0; y < layout.esapb; y++)
						{
							if (numberOfTitlesToShow >= listOfTitles.Count) //All titles drawn
								break;
							fillColor = lb.m_fillStyle;
							if (lb.m_bUseSeriesTitlesColors)
								fillColor = listOfTitleRows[k].m_title.m_textStyle.m_fill;
							int titleX, titleY, checkBoxX, checkBoxY, iconX, iconY, itemWidth, itemHeight;
							// dmwjx is the column-major counterpart of dmwjw and takes the same
							// arguments.
							dmwjx(lb, layout.esaow, layout.esaox, layout.esapa, offsetX, offsetY, y, x, layout.esapc, layout.esape, layout.esapf, false, false, out titleX, out titleY, out checkBoxX, out checkBoxY, out iconX, out iconY, out itemWidth, out itemHeight, ref point);
							dmwsv(listOfTitleRows[k], iconX, iconY, layout.esapy, layout.esapz, checkBoxX, checkBoxY, lb.cjkoe, lb.cjkog, titleX, titleY, fillColor, ref textBatchList);
							k++;
							numberOfTitlesToShow++;
						}
					}
					RectangleRD drawClip = dmwzd(lb, false);
					if (drawClip.Height > 0 && drawClip.Width > 0)
					{
						RectangleRD oldClip = m_rd.GetClipRect();
						m_rd.SetClipRect(drawClip);
						m_rd.DrawRotatedStringBatch (textBatchList, false);
						m_rd.SetClipRect(oldClip);
					}
				}
			}
			// The clip is cleared to Empty rather than restored to an earlier value, and
			// anti-aliasing is turned back on for the drawing that follows.
			m_rd.SetClipRect(RectangleRD.Empty);
			m_rd.EnableAntiAlias(true);
		}
		
		/// <summary>
		/// Draws one legend entry for a pie slice. Each part is first passed to dmwzc, which may
		/// shrink its rectangle by ref and reports whether any of it stays visible. The resulting
		/// rectangles are stored on item.cjktm, set to Empty when the part is hidden.
		/// </summary>
		private void dmwsv(Views.ViewPie3D.PieSlice item, int iconX, int iconY, int iconWidth, int iconHeight, int checkBoxX, int checkBoxY, int checkBoxSize, SharedFont font, int titleX, int titleY, ColorRD fillColor, ref List<BatchTextDrawItem> textBatchList)
		{
			RectangleRD legendTitleBounds;
			string text;
			// The checkbox shows item.m_bExplode, so a checked box marks an exploded slice.
			// Clipping to checkRC cuts a partly visible box at the legend edge.
			if (m_viewPie3D.m_legendBox3DPie.m_bShowCheckboxes)
			{
				RectangleRD checkRC = new RectangleRD(checkBoxX, checkBoxY, checkBoxSize, checkBoxSize);
				bool check = dmwzc(m_viewPie3D.m_legendBox3DPie, ref checkRC, false);
				if (check)
				{
					item.cjktm.vufjs = checkRC;
					RectangleRD oldClip = m_rd.GetClipRect();
					m_rd.SetClipRect(checkRC);	
					m_rd.DrawCheckBox(checkBoxX, checkBoxY, checkBoxSize, m_viewPie3D.m_legendBox3DPie.cjkno, item.m_bExplode, m_viewPie3D.m_legendBox3DPie.cjkni, m_viewPie3D.m_legendBox3DPie.cjknj);
					m_rd.SetClipRect(oldClip);
				}
				else
					item.cjktm.vufjs = RectangleRD.Empty;
			}
			if (m_viewPie3D.m_legendBox3DPie.m_bShowIcons)
			{
				// Icon draw data is built only while the slice has none, so later calls reuse it.
				// It is anchored at its centre (iconX + iconWidth / 2, iconY). For example, iconX
				// 10, width 16, height 12 and iconY 40 give centre (18, 40) and bounds (10, 34,
				// 16, 12) below.
				if (item.m_drawDataIcon == null && m_viewPie3D.m_legendBox3DPie.m_bShowIcons)
					m_rd.MakeRectangle(new PointFloat(0.5f, 0.5f), new PointFloat(iconX + iconWidth / 2, iconY), iconWidth, iconHeight, 0, item.m_legendIconColor, item.m_legendIconColor, ref item.m_drawDataIcon);
				RectangleRD titleIconBounds = new RectangleRD(iconX, iconY - iconHeight / 2, iconWidth, iconHeight);
				bool visible = dmwzc(m_viewPie3D.m_legendBox3DPie, ref titleIconBounds, false);
				if (visible)
					m_rd.DrawWithDrawData(item.m_drawDataIcon);
			}
			RectangleRD legendTitleClip = RectangleRD.Empty;
			// The mouse-highlight text fill replaces the entry fill when the mouse is over this
			// entry and highlighting on title hover is enabled, or whenever the slice reports
			// IsHighlighted.
			if ((item.m_legendBoxMouseState == UserInteractiveObject.InteractionState.IdleOver && m_viewPie3D.m_legendBox3DPie.m_bHighlightSeriesWhenMouseOverTitle) || item.IsHighlighted())
				fillColor = m_viewPie3D.m_legendBox3DPie.m_mouseHighlightTextStyle.m_fill;
			text = item.m_title.m_strTitleText;
			// The title is placed top-left at (titleX, titleY), with its bounds sized by the
			// measured text.
			RectangleRD stringBox = rd9MeasureText(text, font);
			legendTitleBounds = new RectangleRD(titleX, titleY, stringBox.Width, stringBox.Height);
			bool visibleTitle = dmwzc(m_viewPie3D.m_legendBox3DPie, ref legendTitleBounds, false);
			if (visibleTitle)
			{
				// If clipping made the bounds narrower than the measured text, dmwza shortens the
				// text in place to fit, and the shortened text is what gets queued.
				if (legendTitleBounds.Width < stringBox.Width)
					dmwza(ref text, font, rd9MeasureText, ref legendTitleBounds, titleX);
				textBatchList.Add(new BatchTextDrawItem(item.m_title, item.m_title, text, new PointFloat(titleX, titleY), font, fillColor, Alignment.TopLeft, Alignment.TopLeft, 0, ref legendTitleClip));
				// The stored title bounds are the clipped ones, not the full measured size.
				item.cjktm.vufjt = legendTitleBounds;
			}
			else
				item.cjktm.vufjt = RectangleRD.Empty;
		}

		/// <summary>
		///  Calls paint methods of rendering engine
		/// </summary>
		private void dmwsw()
		{
			// InitializeXYDraw runs before the null check, so it is called even when there is no
			// polar view.
			m_rd.InitializeXYDraw();
			if(m_viewPolar == null) return;
			m_viewPolar?.yvwgk(this);
			m_viewPolar.jtatp();
			// When the chart flags contain FrontOfSeries, wnaiv runs before layout and before any
			// drawing.
			if (m_viewPolar.cjkox.HasFlag(Views.ViewPolar.PolarViewChartFlags.FrontOfSeries))
				m_viewPolar.wnaiv();
			// Anti-aliasing is enabled only for levels above 1; levels 0 and 1 leave it off.
			m_rd.EnableAntiAlias(m_renderOptions.m_uiAntiAliasLevel > 1);
			if (m_viewPolar.wojnq())
				m_viewPolar.qhtbv();
			// Everything from layout to the data cursor sits inside the try block. An exception is
			// reported as a Warning of type DrawingOfImageFailed, and the cleanup after the catch
			// still runs.
			try
			{
				m_viewPolar.cjksy.Clear();
				dmwls();
				// Layout must come first, because the margins passed to SetMargins are read from
				// the view after it, and its result is handed to dmwth at the end.
				PerformLayoutPhaseOneResult layoutResult = m_viewPolar.wojng(ps, rd9MeasureText);
				m_rd.SetMargins(m_viewPolar.m_iMarginLeft, m_viewPolar.m_iMarginTop, m_viewPolar.m_iMarginRight, m_viewPolar.m_iMarginBottom);
				dmwsx();
				RectangleRD clip = m_viewPolar.jtatv();
				dmwtj(m_viewPolar);
				// dmwsz(true) draws axes whose grid is behind the series, dmwtb draws the series,
				// and dmwsz(false) draws axes whose grid is in front. GridVisibilityOrder
				// therefore decides what overlaps; dmwtd(true/false) brackets dmwtb and dmwti the
				// same way.
				dmwsz(true);
				// Anti-aliasing is set again because dmwsz leaves it at the setting of the last
				// axis it drew.
				m_rd.EnableAntiAlias(m_renderOptions.m_uiAntiAliasLevel > 1);
				dmwtd(true);
				dmwtb();
				dmwti(m_viewPolar);
				dmwtd(false);
				dmwsz(false);
				dmwta();
				dmwte();
				// The clip taken from jtatv before drawing is handed back to jtatw once series and
				// axes are done.
				m_viewPolar.jtatw(clip);
				m_viewPolar.qhtbh();
				dmwtg();
				dmwth(layoutResult);
				// The data cursor is drawn last, and only when the device is valid, the cursor is
				// visible and a mouse position is known. The mouse position is converted to a
				// float pixel point.
				if (m_rd != null && m_rd.IsValidDevice() && m_viewPolar != null && m_viewPolar.m_dataCursor != null && m_viewPolar.m_dataCursor.m_bVisible && m_bHaveMousePosition)
				{
					PointFloat point = new PointFloat((float)m_mousePosition.X, (float)m_mousePosition.Y);
					m_viewPolar.m_dataCursor.yvwgk(m_viewPolar);
					dmwqg(m_viewPolar.m_dataCursor, point, false);
				}
				m_viewPolar.jtaug();
			}
			catch (Exception e)
			{
				dmwob(MessageSeverity.Warning, MessageType.DrawingOfImageFailed, this, e.ToString(),
				    e.StackTrace, false, e);
			}
			
			// Anti-aliasing is turned off and qhtbe is called whether or not drawing threw.
			m_rd.EnableAntiAlias(false);
			m_viewPolar.qhtbe();
		}

		private void dmwsx()
		{
			// The radius is copied only when the scope is a ViewRoundBase; otherwise
			// m_radiusForMarginAdjust keeps its previous value.
			if (!(m_scope is Views.ViewRound.ViewRoundBase)) return;
			m_radiusForMarginAdjust = m_viewPolar.khcca;
		}

		/// <summary>
		/// Puts a circle-sector shape around center into the stencil. Its draw data wtelx is cached
		/// together with the inputs that built it (wtely, wtelz, wtema, wtemb) and rebuilt only
		/// when it is missing or any input differs. Otherwise each call only clears the stencil
		/// with wteif and draws the cached shape again.
		/// </summary>
		private void dmwsy(PointFloat center, float radius,
			double centerX, double centerY)
		{
			if (wtelx == null
				|| wtely != center //Center point has changed
				|| wtelz != radius //Radius has changed
				|| wtema != centerX //Center point of the axis has changed
				|| wtemb != centerY
				)
			{
				Arction.RenderingDefinitions.PointFloat[] circleOutlinePointsArray = null;
				RectangleRD bbox = new RectangleRD();
				m_rd.MakeCircleSectorDrawData(center, centerX, centerY, 0, 0, radius, ColorRD.White, ColorRD.White, radius,
					ref circleOutlinePointsArray, ref bbox, ref wtelx);
				//current data changed
				wtely = center;
				wtelz = radius;
				wtema = centerX;
				wtemb = centerY;
			}

			// If building leaves wtelx null, the stencil is neither cleared nor drawn.
			if (wtelx != null) {
				m_rd.ClearStencil(wteif, 0);
				m_rd.DrawDataAsStencil(wtelx);
			}
		}

		/// <summary>
		///  Draws AxisPolar lines, grid and ticks.
		/// </summary>
		/// <param name="drawInFront">True draws the axes whose grid is not in front of the series, false those whose grid is in front of the series.</param>
		private void dmwsz(bool drawInFront)
		{
			if (m_viewPolar == null || m_viewPolar.m_listAxesPolar == null) return;

			for (int i = 0; i < m_viewPolar.m_listAxesPolar.Count; i++)
			{
				Axes.AxisPolar axisPolar = m_viewPolar.m_listAxesPolar[i];
				// Hidden axes are skipped, and so is each axis whose grid belongs to the other
				// pass of the draw order.
				if (!axisPolar.m_bVisible || (axisPolar.GridVisibilityOrder == GridVisibilityOrder.FrontOfSeries) == drawInFront)
					continue;
				// When cjlye is set, ublsj runs first, and desij(false) runs before any of the
				// axis draw data below is used.
				if (axisPolar.cjlye)
					axisPolar.ublsj();
				axisPolar.desij(false);
				// Anti-aliasing follows each axis's own setting and is left at the last axis's
				// value for the caller.
				m_rd.EnableAntiAlias(axisPolar.m_bAntialiasing);
				// The angular grid is drawn only if its options exist and are visible and its draw
				// data has been built.
				if (axisPolar.m_gridOptionsAngular != null && axisPolar.m_gridOptionsAngular.m_bVisible 
				                                           && axisPolar.cjlyg != null) 
				{
					m_rd.DrawWithDrawData(axisPolar.cjlyg);
				}
				if (axisPolar.m_bAngularAxisCircleVisible && axisPolar.cjlyi != null)
					m_rd.DrawWithDrawData(axisPolar.cjlyi);
				// cjkna and cjkmz are collections; each item is drawn in list order.
				if (axisPolar.cjkna != null)
					foreach (Arction.RenderingEngine.DrawData drawData in axisPolar.cjkna)
						m_rd.DrawWithDrawData(drawData);
				if (axisPolar.cjkmz != null)
					foreach (Arction.RenderingEngine.DrawData drawData in axisPolar.cjkmz)
						m_rd.DrawWithDrawData(drawData);
				if (axisPolar.cjlyh != null)
					m_rd.DrawWithDrawData(axisPolar.cjlyh);
				// The cjlyl text batch is drawn after the line draw data of the axis, so its
				// labels lie on top.
				if (axisPolar.cjlyl != null)
					m_rd.DrawRotatedStringBatch(axisPolar.cjlyl, false);
			}
		}

		/// <summary> Draws axes to viewPolars coordinate system.</summary>
		/// <remarks> Also tick labels and axis line.</remarks>
		private void dmwta()
		{
			// Returns when there are no polar axes; the other steps need at least one axis.
			if(m_viewPolar.m_listAxesPolar == null || m_viewPolar.m_listAxesPolar.Count < 1) return;
			ViewPolar lView = m_viewPolar;
			PointFloat pointTitleAndUnitBoxSize = lView.khcbz;
			// cjksx is emptied on each call and refilled with the axis title and unit text items
			// added below.
			lView.cjksx.Clear();

			int lChildCount = 0;
			foreach(AxisPolar axisPolar in lView.m_listAxesPolar)
			{
				lChildCount++;
				if(axisPolar.m_bVisible == false) continue;
				axisPolar?.yvwgk(lView);
				List<BatchTextDrawItem> textBatchList = new List<BatchTextDrawItem>();
				double dAmplitudeAxisRenderedAngleRad = axisPolar.m_dAmplitudeAxisRenderedAngleRad;
				double dAngularAxisRenderedAngleRad = axisPolar.m_dAngularAxisRenderedAngleRad;
				if (axisPolar.m_title != null && axisPolar.m_title.m_bVisible)
				{	
					// Text size is measured only while the cached bounds are Empty, and later
					// frames reuse the cached size.
					if (axisPolar.m_title.titleBoundsAxisTitleOlyLocal==RectangleRD.Empty)
						axisPolar.m_title.titleBoundsAxisTitleOlyLocal = rd9MeasureText(axisPolar.m_title.m_strTitleText, axisPolar.m_title.m_textStyle.GetSharedFont);
					// dmwtk positions the title and appends its text items to textBatchList, which
					// is drawn at the end of this axis's pass. The returned item gives the centre
					// through dmwph.
					BatchTextDrawItem axisTitleDrawItem = dmwtk(lView, axisPolar, axisPolar.m_title, pointTitleAndUnitBoxSize, 
						axisPolar.cjlyk, dAmplitudeAxisRenderedAngleRad, axisPolar.m_innerCircleRadiusPercentage, ref textBatchList);
					lView.cjksx.AddRange(textBatchList);
					var axisTitleCenter = dmwph(axisTitleDrawItem, rd9MeasureText);
					// The background rectangle is centred on that point using the cached size:
					// centre (100, 50) and size 40x10 give (80, 45, 40, 10). cjkzq holds an
					// integer-truncated copy.
					RectangleRD axisTitleBounds = new RectangleRD((axisTitleCenter.X - axisPolar.m_title.titleBoundsAxisTitleOlyLocal.Width / 2),
						(axisTitleCenter.Y - axisPolar.m_title.titleBoundsAxisTitleOlyLocal.Height / 2),
						axisPolar.m_title.titleBoundsAxisTitleOlyLocal.Width, axisPolar.m_title.titleBoundsAxisTitleOlyLocal.Height);
					axisPolar.m_title.cjkzq = new RectangleRD((int)axisTitleBounds.Left, (int)axisTitleBounds.Top, (int)axisTitleBounds.Width, (int)axisTitleBounds.Height);
					double axisTitleAngle = axisPolar.m_title.m_dAngle;//m_title.m_dAngle is the initial angle
					// A reversed axis negates the title angle. The background is rotated by this
					// angle plus the rendered amplitude axis angle in degrees, so 10 reversed on
					// an axis at π/2 rad gives -10 + 90 = 80. m_dDrawAngle keeps -10, without the
					// axis angle.
					if (axisPolar.m_bReversed) axisTitleAngle = -axisPolar.m_title.m_dAngle;
					dmwvx(axisTitleBounds, new PointFloat(0.5f, 0.5f), axisPolar.m_title.m_fill, false, RectangleRD.Empty, axisTitleAngle + Extensions.Extensions.RadToDeg(dAmplitudeAxisRenderedAngleRad), axisPolar.m_title.m_border.m_style, (float)axisPolar.m_title.m_border.m_dWidth, axisPolar.m_title.m_border.m_fill, axisPolar.m_title.m_border.m_outlineFill, false);
					axisPolar.m_title.m_dDrawAngle = axisTitleAngle;
				}

				if (axisPolar.m_units != null && axisPolar.m_units.m_bVisible)
				{
					if (axisPolar.m_units.titleBoundsAxisTitleOlyLocal == RectangleRD.Empty)
						axisPolar.m_units.titleBoundsAxisTitleOlyLocal = rd9MeasureText(axisPolar.m_units.m_strTitleText, axisPolar.m_units.m_textStyle.GetSharedFont);
					// Units follow the same steps as the title, but they are positioned and
					// rotated with the angular axis rendered angle instead of the amplitude one.
					BatchTextDrawItem axisUnitDrawItem = dmwtk(lView, axisPolar, axisPolar.m_units, pointTitleAndUnitBoxSize,
						axisPolar.cjlyk, dAngularAxisRenderedAngleRad, axisPolar.m_innerCircleRadiusPercentage, ref textBatchList);
					lView.cjksx.AddRange(textBatchList);
					var axisUnitCenter = dmwph(axisUnitDrawItem, rd9MeasureText);
					RectangleRD axisUnitBounds = new RectangleRD((axisUnitCenter.X - axisPolar.m_units.titleBoundsAxisTitleOlyLocal.Width / 2), 
						(axisUnitCenter.Y - axisPolar.m_units.titleBoundsAxisTitleOlyLocal.Height / 2),
						axisPolar.m_units.titleBoundsAxisTitleOlyLocal.Width, axisPolar.m_units.titleBoundsAxisTitleOlyLocal.Height);
					axisPolar.m_units.cjkzq = new RectangleRD((int)axisUnitBounds.Left, (int)axisUnitBounds.Top, (int)axisUnitBounds.Width, (int)axisUnitBounds.Height);

					double axisUnitAngle = axisPolar.m_units.m_dAngle;//m_title.m_dAngle is the initial angle
					if (axisPolar.m_bReversed) axisUnitAngle = -axisPolar.m_units.m_dAngle;
					dmwvx(axisUnitBounds, new PointFloat(0.5f, 0.5f), axisPolar.m_units.m_fill, false, RectangleRD.Empty, axisUnitAngle + Arction.Wpf.Charting.Extensions.Extensions.RadToDeg(dAngularAxisRenderedAngleRad), axisPolar.m_units.m_border.m_style, (float)axisPolar.m_units.m_border.m_dWidth, axisPolar.m_units.m_border.m_fill, axisPolar.m_units.m_border.m_outlineFill, false);
					axisPolar.m_units.m_dDrawAngle = axisUnitAngle;
				}

				// ublsm runs when the stack scale is visible or mouse scaling is allowed, before
				// the axis bar and nibs use their rectangles.
				if (axisPolar.m_bStackscaleVisible || axisPolar.m_bAllowMouseScaling)
					axisPolar.ublsm();
				if (axisPolar.m_bDiamAxisLineVisible)
				{	
					m_rd.EnableAntiAlias(axisPolar.m_bAntialiasing);
					if (axisPolar.cjlxu != null) 
						m_rd.DrawWithDrawData(axisPolar.cjlxu);
					if (axisPolar.cjlxt != null) 
						m_rd.DrawWithDrawData(axisPolar.cjlxt);
					if (axisPolar.cjlyj != null) 
						m_rd.DrawWithDrawData(axisPolar.cjlyj);
					
					// The axis bar rectangle cjlym is rotated about its own centre by
					// AmplitudeAxisRenderedAngle.
					var pointRotationCenter = new PointFloat(.5f, .5f);
					PointFloat position = new PointFloat(axisPolar.cjlym.X, axisPolar.cjlym.Y);
					SizeFloat size = new SizeFloat(axisPolar.cjlym.Width, axisPolar.cjlym.Height);

					ColorRD lFillColor;
					// The bar is highlighted when it is interactive, its highlight is not None,
					// and either cjlya is ycsny, or the mouse-over state is xoboa with cjlya at
					// its default and scrolling allowed. Simple highlighting mixes m_fillHover
					// with white at 50; other modes use the blink colour. Without highlight it is
					// mixed with black.
					if (axisPolar.m_bUserInteraction && axisPolar.m_mouseHighlight != MouseOverHighlight.None
			            && (
				            axisPolar.cjlya == AxisRoundBase.awfyp.ycsny
				            || (axisPolar.m_mouseOverState == AxisRoundBase.awfyq.xoboa && axisPolar.cjlya == default(AxisRoundBase.awfyp) 
				                && axisPolar.m_bAllowMouseScrolling))
			           )
			        {
				        if (axisPolar.m_mouseHighlight == MouseOverHighlight.Simple)
			                lFillColor = axisPolar.m_fillHover.CalculateGradient(ColorRD.White, 50);
			            else 
			            {
				            // fotPaint counts paints made with the blink colour; dmwtb increments
				            // it the same way.
				            fotPaint++;
							lFillColor = axisPolar.m_fillHover.CalculateGradient(m_blinkColor, 50);
			            }
			        }
			        else
			            lFillColor = axisPolar.m_fillHover.CalculateGradient(ColorRD.Black, 50);
						
					m_rd.DrawRotatedRectBordered(pointRotationCenter, position, size, lFillColor, lFillColor, Arction.RenderingDefinitions.Direction.Horizontal, axisPolar.AmplitudeAxisRenderedAngle, Arction.RenderingDefinitions.BorderType.Full, 0, axisPolar.m_fillHover, axisPolar.m_fillHover);

					// Nib and knob are drawn only when mouse scaling is allowed, both rotated by
					// m_dAngleScaleNib. Each is mixed with white when cjlya names that part, or
					// when the mouse-over state names it while cjlya is default; otherwise it is
					// mixed with black.
					if (axisPolar.m_bAllowMouseScaling)
					{
						pointRotationCenter = new PointFloat(.5f, .5f);
						position = new PointFloat(axisPolar.m_rdNib.Left, axisPolar.m_rdNib.Top);
						size = new SizeFloat(axisPolar.m_rdNib.Size.Width, axisPolar.m_rdNib.Size.Height);
				        if (axisPolar.m_bUserInteraction && (
					            axisPolar.cjlya == AxisRoundBase.awfyp.ycsoa 
					            || (axisPolar.m_mouseOverState == AxisRoundBase.awfyq.xoboc && axisPolar.cjlya == default(AxisRoundBase.awfyp)) 
				            ))
							lFillColor = axisPolar.m_scaleNib.m_fill.CalculateGradient(ColorRD.White, 50);
				        else
							lFillColor = axisPolar.m_scaleNib.m_fill.CalculateGradient(ColorRD.Black, 50);
				
				        m_rd.DrawRotatedRectBordered(pointRotationCenter, position, size, lFillColor, lFillColor, Arction.RenderingDefinitions.Direction.Horizontal, axisPolar.m_dAngleScaleNib, Arction.RenderingDefinitions.BorderType.Full, 1, axisPolar.m_scaleNib.m_fill, axisPolar.m_scaleNib.m_fill);

				        position = new PointFloat(axisPolar.m_rdKnob.Left, axisPolar.m_rdKnob.Top);
				        if (axisPolar.m_bUserInteraction && (
					            axisPolar.cjlya == AxisRoundBase.awfyp.ycsob
					            || (axisPolar.m_mouseOverState == AxisRoundBase.awfyq.xobod && axisPolar.cjlya == default(AxisRoundBase.awfyp))
				            ))
					       lFillColor = axisPolar.m_scaleNib.m_fill.CalculateGradient(ColorRD.White, 50);		
				        else
					       lFillColor = axisPolar.m_scaleNib.m_fill.CalculateGradient(ColorRD.Black, 50);		
				        size = new SizeFloat(axisPolar.m_rdKnob.Size.Width, axisPolar.m_rdKnob.Size.Height);
				        m_rd.DrawRotatedRectBordered(pointRotationCenter, position, size, lFillColor, lFillColor, Arction.RenderingDefinitions.Direction.Horizontal, axisPolar.m_dAngleScaleNib, Arction.RenderingDefinitions.BorderType.Full, 1, axisPolar.m_scaleNib.m_fill, axisPolar.m_scaleNib.m_fill);
					}
				}
				// cjlxv is drawn before this axis's title and unit batch, so titles and units lie
				// on top.
				if (axisPolar.cjlxv != null && 0 < axisPolar.cjlxv.Count)
					m_rd.DrawRotatedStringBatch(axisPolar.cjlxv, false);
				if(textBatchList.Count > 0)
					m_rd.DrawRotatedStringBatch(textBatchList, false);
			}
		}
		
		/// <summary> Draws series to viewPolars coordinate system.</summary>
		private void dmwtb()
		{
			if(m_viewPolar == null || m_viewPolar.m_listAxesPolar == null)	return;
			// Axes form the outer loop and series the inner one, so series are drawn grouped by
			// the axis in cjklt, in axis order.
			List<SeriesBasePolar> seriesList = m_viewPolar.wnair();

			SeriesBasePolar seriesCursor = null;
			// A non-null seriesCursor forces every series to rebuild its draw data further down.
			if(m_viewPolar.cjkoz.axugp is SeriesBasePolar)
				seriesCursor = m_viewPolar.cjkoz.axugp as SeriesBasePolar;
			for(int axisI = 0; axisI < m_viewPolar.m_listAxesPolar.Count; axisI++)
			{
				AxisPolar axisPolar = m_viewPolar.m_listAxesPolar[axisI];
				for(int seriesI = 0; seriesI < seriesList.Count; seriesI++)
				{
					SeriesBasePolar series = seriesList[seriesI];
					if(series.m_bVisible == false || series.cjklt != axisPolar) continue;//not visible or not right axis

					series?.yvwgk(m_viewPolar);
					bool addClip = false, usePaletted = false;
					// Violet is only an initial value: every highlighted path overwrites
					// highlightFill, and an unhighlighted series never uses it.
					ColorRD highlightFill = ColorRD.Violet;
					bool highlighted = series.IsHighlighted();
					ColorRD blinkFill = highlightFill;
					if(highlighted)
					{
						addClip = true;
						highlightFill = series.m_lineStyle.m_fill;
						// Blink mixes with m_blinkColor and Simple with a colour derived from
						// DefaultColors. Any other mode clears highlighted, so the series is
						// neither recoloured nor restored.
						if (series.m_mouseHighlight == MouseOverHighlight.Blink)
						{
							fotPaint++;
							series.m_bClipForMouseHighlight = true;
							blinkFill = m_blinkColor;
						}
						else if (series.m_mouseHighlight == MouseOverHighlight.Simple)
						{
							series.m_bClipForMouseHighlight = true;
							blinkFill = ExtensionsClass.qiqsc(DefaultColors.SeriesForWhiteChartBackground);
						}
						else
						{
							series.m_bClipForMouseHighlight = false;
							blinkFill = highlightFill;
							highlighted = false;
						}
						// The original fill is saved in highlightFill (the area fill for area
						// series, the line fill otherwise) and then replaced by a 50 mix with
						// blinkFill. It is restored after drawing.
						if (series is AreaSeriesPolar)
						{
							AreaSeriesPolar areaSeriesPulse = (series as AreaSeriesPolar);
							highlightFill = areaSeriesPulse.m_areaStyle.m_fillArea;
							if (highlighted)
								areaSeriesPulse.m_areaStyle.m_fillArea = highlightFill.CalculateGradient(blinkFill, 50);
						}
						else
						{
							if (highlighted)
								series.m_lineStyle.m_fill = highlightFill.CalculateGradient(blinkFill, 50);
						}
					}
					else
						series.m_bClipForMouseHighlight = false;
					// m_bMouseHighlightUpdateDD is set to addClip at the end of the previous pass.
					// A series highlighted in one frame is therefore rebuilt again in the next,
					// after its colours have been restored.
					if ((series.m_bMouseHighlightUpdateDD || !series.m_bModified || seriesCursor != null) || highlighted)
						series.wyorf(0);
					// Clipping uses the stencil. ClipInsideGraph keeps only the area of
					// radiusClipData.
					if (series.ClipInsideGraph || series.CenterClipping == CenterClipping.InnerCircle)
					{
						m_viewPolar.jtatr();
						Arction.RenderingEngine.DrawData radiusClipData = ViewPolar.jtatu(axisPolar, series.ClipInsideGraph, series.CenterClipping == CenterClipping.InnerCircle);
						m_rd.ClearStencil(wteif, 0);
						if (series.ClipInsideGraph)
							m_rd.DrawDataAsStencil(radiusClipData);
						else
						{
							m_rd.DrawDataAsStencil(wtemn);
							m_rd.ClearDataFromStencil(radiusClipData);
						}
					}
					m_rd.EnableAntiAlias(true);
					// The line draw data is drawn before the palette effect begins, so it keeps
					// its own colours.
					if (series.m_drawDataLine != null)
						m_rd.DrawWithDrawData(series.m_drawDataLine);
					// The palette is used only when ColorStyle is not LineStyle and the palette
					// has at least one step.
					usePaletted = series.ColorStyle != PolarColorStyle.LineStyle && series.m_palette != null && series.m_palette.Steps.Count > 0;
					if (usePaletted)
					{
						m_rd.SetPrimitiveVerticesPalettedByValue(true);
						// Steps are sorted before dmwtc computes pixel offsets, so offsets and
						// colours are passed with the same sorted index.
						series.m_palette.SortSteps();
						m_rd.CurrentEffectSet(m_rd.LoadEffect(EffectFlags.PaletteLine, series.m_palette.m_listSteps.Count));
						m_rd.CurrentEffectSetTechnique("PaletteLine");
						m_rd.CurrentEffectSetValue("VisualizationStyle", series.m_palette.m_type == PaletteType.Gradient ? (int)Visualization.Gradient : (int)Visualization.Discrete);
						float[] pointStepsInPixels = dmwtc(series.m_palette);
						m_rd.CurrentEffectSetValue("PaletteStepsCount",  series.m_palette.m_listSteps.Count);
						for (int iPaletteSteps = 0; iPaletteSteps < series.m_palette.m_listSteps.Count; iPaletteSteps++)
						{
							m_rd.CurrentEffectSetValue("PaletteStepsPointPixelOffset[" + iPaletteSteps.ToString() + "]", pointStepsInPixels[iPaletteSteps]);
							ColorRD tempColor = series.m_palette.m_listSteps[iPaletteSteps].m_fill;
							if (highlighted)
							{
								tempColor = tempColor.CalculateGradient(blinkFill, 50);
							}
							m_rd.CurrentEffectSetValue("PaletteStepsColors[" + iPaletteSteps.ToString() + "]", tempColor.RawColor());
						}
						m_rd.CurrentEffectCommitChanges();
						// The effect pass is opened just before m_dataPoints and closed right
						// after it, so only the data points are palette-shaded; m_rectSteps is
						// drawn without the effect.
						m_rd.CurrentEffectBegin();
						m_rd.CurrentEffectBeginPass(0);
					}
					m_rd.EnableAntiAlias(series.m_lineStyle.m_enumAntiAliasing == Arction.RenderingDefinitions.LineAntialias.Normal);
                    double amplitudeStart, amplitudeEnd, amplitudeOffset, amplitudeScale;
                    // The amplitude range is taken over the whole angle range, from
                    // double.MinValue to double.MaxValue.
                    series.GetMinMaxFromAngleRange(out amplitudeStart, out amplitudeEnd, double.MinValue, double.MaxValue);
					axisPolar.bgvwq(out amplitudeOffset, out amplitudeScale);
					// With inner-circle clipping the series is hidden only when its whole range
					// lies past the axis minimum: for example, min 0 and an amplitude end of -3
					// hide it. On a reversed axis it is hidden when the start exceeds the maximum.
					bool isSeriesVisibleWhenInnerCircle = series.CenterClipping != CenterClipping.InnerCircle
						|| (axisPolar.m_bAmplitudeReversed
							? !(amplitudeStart > axisPolar.m_dMaxAmplitude)
							: !(amplitudeEnd < axisPolar.m_dMinAmplitude));

					// With centre clipping the threshold moves by cjlyk / 2 / amplitudeScale. With
					// cjlyk 20, scale 2, min 0 and max 100 on an unreversed axis it is 95, so a
					// series ending at 90 is not drawn.
					bool isSeriesVisibleWhenCenter = series.CenterClipping != CenterClipping.Center
						|| (axisPolar.m_bAmplitudeReversed
							? !(amplitudeStart > axisPolar.cjlyk / 2d / amplitudeScale + axisPolar.m_dMinAmplitude)
							: !(amplitudeEnd < axisPolar.cjlyk / 2d / -amplitudeScale + axisPolar.m_dMaxAmplitude));
					
					bool isSeriesVisible = isSeriesVisibleWhenInnerCircle && isSeriesVisibleWhenCenter;
					if (series.m_dataPoints != null && isSeriesVisible)
						m_rd.DrawWithDrawData(series.m_dataPoints);
					
					if (usePaletted)
					{
						m_rd.SetPrimitiveVerticesPalettedByValue(false);
						m_rd.CurrentEffectEndPass();
						m_rd.CurrentEffectEnd();
					}
					if (series.m_rectSteps != null && isSeriesVisible)
						m_rd.DrawWithDrawData(series.m_rectSteps);
					
					m_rd.EnableAntiAlias(false);
					// The series title is drawn through dmwtm only when both the title and the
					// series are visible.
					if (series.m_title.m_bVisible && isSeriesVisible)
					{
						series.m_title?.yvwgk(series);
						dmwtm(axisPolar, series);
					}

					// The fill replaced for the highlight is put back, so the series keeps its own
					// colours outside drawing.
					if (highlighted)
					{
						if (series is AreaSeriesPolar)
						{
							AreaSeriesPolar areaSeriesPulse = (series as AreaSeriesPolar);
							areaSeriesPulse.m_areaStyle.m_fillArea = highlightFill;
						}
						else
							series.m_lineStyle.m_fill = highlightFill;
					}
					
					// The stencil is disabled only for series that enabled it above.
					if (series.ClipInsideGraph || series.CenterClipping == CenterClipping.InnerCircle)
						m_rd.DisableStencil();
					// This records the highlight for the next frame's rebuild check.
					series.m_bMouseHighlightUpdateDD = addClip;
				}
			}
		}
	}
}
