/*
 * Draws the legend box of the round view and renders a complete XY view frame. OUC collects the
 * titles of legend-enabled series from m_viewSmith and walks the legend grid in one of two orders:
 * row by row for horizontal layouts, column by column for vertical ones. Each cell's text is added
 * to one batch, which is drawn clipped to a strip at the end. PUC first initializes the engine,
 * validates the axes and lays out margins and the plot rectangle. It then draws the optional map,
 * grids, series per X axis (with sweeping axes split into two regions), cursors, zoom rectangles
 * and top-level annotations. QUC resets per-frame streamline state and is called on every exit of
 * PUC that follows layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using Arction.WinForms.Charting.Annotations;
using Arction.WinForms.Charting.Axes;
using Arction.WinForms.Charting.SeriesRound;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views.ViewRound;
using Arction.WinForms.Charting.Views.ViewXY;
using A;

namespace Arction.WinForms.Charting
{
	/// <summary>
	/// Chart component.
	/// </summary>
	public sealed partial class LightningChartUltimate
		:
		System.Windows.Forms.UserControl,
		Arction.WinForms.Charting.IChartNode
	{
/// <summary>
/// Draws the legend box of m_viewSmith using layout values in shapeData; it returns without drawing
/// when there is no rendering device or the legend box is missing or hidden.
/// </summary>
void OUC(A.XD shapeData)
{
	if (m_rd == null)
	{
		return;
	}
	if (m_viewSmith.m_legendBox == null || m_viewSmith.m_legendBox.m_bVisible == false)
	{
		return;
	}

	// Anti-aliasing is switched off for the whole legend pass, and nothing in this method switches
	// it back on.
	m_rd.EnableAntiAlias(false);

	LegendBoxRound legendBox = m_viewSmith.m_legendBox;
	if (legendBox != null)
	{
		legendBox.YEC(m_viewSmith);
	}

	// Create/get pre-calculated legend shape info.
	MNC(legendBox, shapeData.A, shapeData.C, shapeData.F, shapeData.H, shapeData.I, false);

	// iCurrentSerie indexes lst_ofSeries and advances only when a cell reports
	// bStripBatchSetFlushed, while iPureTitleCount indexes lst_textTitles and advances on every
	// filled cell.
	int iCurrentSerie = 0;

	List<A.JD> lst_textTitles = new List<A.JD>();
	List<object> lst_ofSeries = new List<object>();

	int iPureTitleCount = 0;

	// Only series returned by JGC are considered; an empty list skips all drawing and goes
	// straight to the final clip reset.
	List<Arction.WinForms.Charting.SeriesRound.SeriesBaseRound> listOfDrawnAndDataFittedSeries = m_viewSmith.JGC();

	if (listOfDrawnAndDataFittedSeries.Count > 0)
	{
		foreach (Arction.WinForms.Charting.SeriesRound.SeriesBaseRound sbr in listOfDrawnAndDataFittedSeries)
		{
			// A disposed series ends the whole method at once, before any legend text is drawn and
			// before the clip reset at the end.
			if (sbr.IsDisposed == true)
			{
				return;
			}

			// Series with m_bShowInLegendBox false get no title and no cell, so later series move
			// up into earlier cells.
			if (sbr.m_bShowInLegendBox == true)
			{
				lst_textTitles.Add(new A.JD(sbr.m_title.m_strTitleText, Rectangle.Empty, false));
				lst_ofSeries.Add(sbr);
			}
		} // End foreach

		int iWidthCount, iHeightCount;

		// pointScreenBoundary is passed by ref to OMC or PMC for every cell, so its value carries
		// over from one cell to the next.
		PointInt pointScreenBoundary = default(PointInt);

		LegendBoxLayout lbl = legendBox.m_layout;
		// Horizontal layouts fill the grid with the height index as the outer loop, and vertical
		// layouts swap the loops. Example with J = 2 and L = 3: here titles 0, 1 and 2 share
		// height index 0, while the vertical branch puts titles 0 and 1 at width index 0.
		if (lbl == LegendBoxLayout.Horizontal || lbl == LegendBoxLayout.HorizontalRowSpan)
		{
			// Scrollbar positions are 0 when the scrollbar object is null, and are truncated to
			// int before being used for cell placement.
			int iHorizontalScrollbarValue = (legendBox.m_horizontalScrollBar != null) ? (int)legendBox.m_horizontalScrollBar.Value : 0;
			int iVerticalScrollbarValue = (legendBox.m_verticalScrollBar != null) ? (int)legendBox.m_verticalScrollBar.Value : 0;

			// Text from every cell is gathered here and drawn in one batch after the loops, not
			// cell by cell.
			List<Arction.RenderingDefinitions.BatchTextDrawItem> textList = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();

			for (iHeightCount = 0; iHeightCount < shapeData.J; iHeightCount++)
			{
				for (iWidthCount = 0; iWidthCount < shapeData.L; iWidthCount++)
				{
					// The break leaves only the inner loop; every later outer pass breaks at once
					// too, so cells past the last title stay empty.
					if (iPureTitleCount >= lst_textTitles.Count)
					{
						break;
					}

					bool bStripBatchSetFlushed;

					// Entries with F set go to BNC, which also decides through
					// bStripBatchSetFlushed whether the series index moves on.
					if (lst_textTitles[iPureTitleCount].F)
					{
						BNC(
							legendBox,
							shapeData.A, shapeData.C,
							iWidthCount, iHeightCount,
							shapeData.M, shapeData.K,
							iHorizontalScrollbarValue, iVerticalScrollbarValue, shapeData.I, shapeData.HB, legendBox.m_colorCategory,
							lst_textTitles, iPureTitleCount,
							out bStripBatchSetFlushed,
							textList);
					}
					else
					{
						// A series title uses up one series, so the series index advances after
						// this cell.
						bStripBatchSetFlushed = true;
						Color colorTitle = legendBox.m_colorSeriesTitle;

						// With m_bUseSeriesTitlesColors the series' own title colour replaces
						// m_colorSeriesTitle; an entry that is not a SeriesBaseRound keeps the box
						// colour.
						if (legendBox.m_bUseSeriesTitlesColors)
						{
							SeriesBaseRound sbr = lst_ofSeries[iCurrentSerie] as SeriesBaseRound;
							if (sbr != null)
							{
								colorTitle = sbr.m_title.m_color;
							}
						}

						int screenX, screenY, boxScreenX, boxScreenY,
							x, y, boxWidth, boxHeight;

						#region Determine screen position.

						// OMC fills the text and box screen coordinates from the cell indexes, the
						// scroll offsets and the shapeData values, and BUC uses them next.
						OMC(legendBox,
							shapeData.A, shapeData.C, shapeData.I,
							iHorizontalScrollbarValue, iVerticalScrollbarValue,
							iHeightCount, iWidthCount,
							shapeData.K, shapeData.M,
							shapeData.O,
							false, false,
							out screenX, out screenY, out boxScreenX, out boxScreenY,
							out x, out y, out boxWidth, out boxHeight,
							ref pointScreenBoundary);

						// BUC gets the series, its title text and colour and the positions just
						// computed, and appends to textList by ref.
						BUC(m_viewSmith.m_legendBox, lst_ofSeries[iCurrentSerie],
							lst_textTitles[iPureTitleCount].A, colorTitle,
							shapeData.HB,
							boxScreenX, boxScreenY,
							legendBox.RQ,
							x, y,
							legendBox.SQ, legendBox.TQ,
							screenX, screenY,
							legendBox.m_bShowCheckboxes,
							ref textList);

						#endregion
					} // End not category title

					if (bStripBatchSetFlushed == true)
					{
						iCurrentSerie++;
					}

					iPureTitleCount++;
				}
			}

			// FZC gives the clip strip for the batch; when the strip has no area, the collected
			// text is not drawn at all.
			RectangleF strip = FZC(legendBox, false);
			if (strip.Height > 0 && strip.Width > 0)
			{
				// The previous clip is restored right after the batch, so later drawing is not
				// limited to the legend strip.
				RectangleF rOldClip = m_rd.GetClipRect();

				m_rd.SetClipRect(strip);
				m_rd.DrawRotatedStringBatch(textList, false);
				m_rd.SetClipRect(rOldClip);
			}
		}
		else if (lbl == LegendBoxLayout.Vertical || lbl == LegendBoxLayout.VerticalColumnSpan)
		{
			// Same steps as the horizontal branch, except that the width index is the outer loop
			// and PMC replaces OMC.
			int iHorizontalScrollbarValue = (legendBox.m_horizontalScrollBar != null) ? (int)legendBox.m_horizontalScrollBar.Value : 0;
			int iVerticalScrollbarValue = (legendBox.m_verticalScrollBar != null) ? (int)legendBox.m_verticalScrollBar.Value : 0;

			List<Arction.RenderingDefinitions.BatchTextDrawItem> textList = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();

			for (iWidthCount = 0; iWidthCount < shapeData.L; iWidthCount++)
			{
				for (iHeightCount = 0; iHeightCount < shapeData.J; iHeightCount++)
				{
					if (iPureTitleCount >= lst_textTitles.Count)
					{
						break;
					}

					bool bStripBatchSetFlushed;

					if (lst_textTitles[iPureTitleCount].F)
					{
						BNC(
							legendBox,
							shapeData.A, shapeData.C,
							iWidthCount, iHeightCount,
							shapeData.M, shapeData.K,
							iHorizontalScrollbarValue, iVerticalScrollbarValue, shapeData.I, shapeData.HB, legendBox.m_colorCategory,
							lst_textTitles, iPureTitleCount,
							out bStripBatchSetFlushed,
							textList);
					}
					else
					{
						bStripBatchSetFlushed = true;
						Color colorTitle = legendBox.m_colorSeriesTitle;

						if (legendBox.m_bUseSeriesTitlesColors)
						{
							SeriesBaseRound sbr = lst_ofSeries[iCurrentSerie] as SeriesBaseRound;
							if (sbr != null)
							{
								colorTitle = sbr.m_title.m_color;
							}
						}

						int screenX, screenY, boxScreenX, boxScreenY,
							x, y, boxWidth, boxHeight;

						#region Determine screen position.

						PMC(legendBox,
							shapeData.A, shapeData.C, shapeData.I,
							iHorizontalScrollbarValue, iVerticalScrollbarValue,
							iHeightCount, iWidthCount,
							shapeData.K, shapeData.M,
							shapeData.O,
							false, false,
							out screenX, out screenY, out boxScreenX, out boxScreenY,
							out x, out y, out boxWidth, out boxHeight,
							ref pointScreenBoundary);

						BUC(m_viewSmith.m_legendBox, lst_ofSeries[iCurrentSerie],
							lst_textTitles[iPureTitleCount].A, colorTitle,
							shapeData.HB,
							boxScreenX, boxScreenY,
							legendBox.RQ,
							x, y,
							legendBox.SQ, legendBox.TQ,
							screenX, screenY,
							legendBox.m_bShowCheckboxes,
							ref textList);

						#endregion
					} // End not category title

					if (bStripBatchSetFlushed == true)
					{
						iCurrentSerie++;
					}

					iPureTitleCount++;
				}
			}

			RectangleF strip = FZC(legendBox, false);
			if (strip.Height > 0 && strip.Width > 0)
			{
				RectangleF rOldClip = m_rd.GetClipRect();

				m_rd.SetClipRect(strip);
				m_rd.DrawRotatedStringBatch(textList, false);
				m_rd.SetClipRect(rOldClip);
			}
		}
	}

	// The clip rectangle is cleared on every path that gets past the early returns, including the
	// disposed-series return.
	m_rd.SetClipRect(Rectangle.Empty);
}

/// <summary>
/// XY view rendering routine.
/// </summary>
void PUC()
{
	// Init the rendering engine for an XY drawing.
	m_rd.InitializeXYDraw();

	// EOC runs before the null check on m_viewXY, so it runs even when there is no XY view.
	EOC();

	if (m_viewXY == null)
		return;
	// Without at least one X axis and one Y axis nothing is laid out or drawn, although the engine
	// has already been initialized for XY drawing.
	m_viewXY.YEC(this);
	if (m_viewXY.m_listXAxes == null || m_viewXY.m_listXAxes.Count < 1 || m_viewXY.m_listYAxes == null || m_viewXY.m_listYAxes.Count < 1)
		return;

	// Check if logarithmic scale and forced use of aspect ratio, then turn off.
	bool bLogarithmic = false;
	if (m_viewXY.m_listXAxes != null)
	{
		foreach (AxisX axis in m_viewXY.m_listXAxes ?? A.FB<AxisX>.A)
		{
			if (axis != null)
				axis.YEC(m_viewXY);
			// bLogarithmic becomes true when any visible X or Y axis uses a logarithmic scale;
			// hidden axes do not count.
			if (axis.m_bVisible)
				bLogarithmic |= (axis.m_scaleType == ScaleType.Logarithmic);

			// Any existing DZB is passed to ExtensionsClass.FB before it is replaced with the
			// result of BME over the full double range; both out values go into the same discarded
			// variable.
			if (axis.DZB != null)
			{
				ExtensionsClass.FB<ScaleBreak>(axis.DZB);
			}

			double value;

			axis.DZB = axis.BME(
				Double.MinValue, Double.MaxValue, out value, out value, true);
		}
	}
	if (m_viewXY.m_listYAxes != null)
	{
		foreach (AxisY axis in m_viewXY.m_listYAxes ?? A.FB<AxisY>.A)
		{
			if (axis != null)
				axis.YEC(m_viewXY);
			if (axis.m_bVisible)
				bLogarithmic |= (axis.m_scaleType == ScaleType.Logarithmic);
		}
	}

	// Aspect ratio is written back as Off in the options, so it stays off in later frames even if
	// the scales become linear again.
	if (bLogarithmic == true)
	{
		if (m_viewXY.m_zoomPanOptions != null)
		{
			if (m_viewXY.m_zoomPanOptions.m_aspectRatio != null)
			{
				if (m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio != ViewAspectRatio.Off)
				{
					m_viewXY.m_zoomPanOptions.m_aspectRatio.m_aspectRatio = ViewAspectRatio.Off;
				}
			}
		}
	}

	// TM and ZM are read once here and handed to RUC.
	int iValueIteratorSeries = TM;
	int iValueIteratorChunk = ZM;

	System.Collections.Generic.IList<SeriesBaseXY> listOfSeries = m_viewXY.GetAll2DSeries();
	// MT stores the total 2D series count and m_iCountVisibleSeries the result of MND; both are
	// refreshed every frame.
	m_viewXY.MT = listOfSeries.Count;
	m_viewXY.m_iCountVisibleSeries = m_viewXY.MND();

	foreach (SeriesBaseXY sbr in listOfSeries)
	{
		if (sbr is PointLineSeriesBase)
		{
			PointLineSeriesBase plsb = sbr as PointLineSeriesBase;
			// DIB holds each point-line series' event marker count, or 0 when its marker list is
			// null.
			plsb.DIB = plsb.m_listSeriesEventMarkers != null ? plsb.m_listSeriesEventMarkers.Count : 0;
		}
	}

	// UFC runs only when flag A.QB.F is set in DS.
	if (m_viewXY.DS.HasFlag(A.QB.F))
		m_viewXY.UFC();

	#region Update Lastly used counters...

	// Counts of annotations, cursors and chart event markers are stored every frame, with 0 for a
	// null list.
	m_viewXY.NT = m_viewXY.m_listAnnotations == null ? 0 : m_viewXY.m_listAnnotations.Count;
	m_viewXY.EU = m_viewXY.m_listCursors == null ? 0 : m_viewXY.m_listCursors.Count;
	m_viewXY.DU = m_viewXY.m_listChartEventMarkers == null ? 0 : m_viewXY.m_listChartEventMarkers.Count;

	#endregion

	#region Pre - allocate graph areas.
	// Copy property attribute values privately to local variables so that Predefined property get-commands wont be executed.
	int iOriginalMarginLeft = m_viewXY.m_iMarginLeft;
	int iOriginalMarginRight = m_viewXY.m_iMarginRight;
	int iOriginalMarginTop = m_viewXY.m_iMarginTop;
	int iOriginalMarginBottom = m_viewXY.m_iMarginBottom;
	// Copy original view margins to the run-time margins.
	m_viewXY.m_iMarginLeft = m_viewXY.m_margins.Left;
	m_viewXY.m_iMarginRight = m_viewXY.m_margins.Right;
	m_viewXY.m_iMarginTop = m_viewXY.m_margins.Top;
	m_viewXY.m_iMarginBottom = m_viewXY.m_margins.Bottom;

	// av and aw copy at and au, and az and ba copy GM and IM, before layout; the same copies are
	// made again before series rendering.
	av = at;
	aw = au;

	az = GM;
	ba = IM;

	// Reset auto axis label.
	if (m_viewXY.m_listXAxes != null)
		foreach (AxisX axis in m_viewXY.m_listXAxes ?? A.FB<AxisX>.A)
			axis.CZB = -1;

	// Measure title text width and height.
	if (m_title != null)
		if (m_title.m_bVisible == true)
			if (m_title.CP == false)
				if (m_title.OCB < 0)
					m_title.OCB = AxisX.QLE(m_title.m_strTitleText, m_title.m_font, m_title.m_dAngle, BG);

	// au - GM - IM is the width passed to WND and XND; with au = 800, GM = 10 and IM = 10 the
	// value is 780.
	m_viewXY.WND(au - GM - IM, BG);
	m_viewXY.XND(au - GM - IM, BG);

	AK.MB(m_viewXY, BG, au, at, 5, FF);

	m_viewXY.WT = m_viewXY.GetGraphSegmentInfo();
	// A non-negative result from TND throws a ChartException, with that index in the message, for
	// example "Axis 2".
	int i_YA = m_viewXY.TND();
	if (i_YA >= 0)
	{
		throw new ChartException(this, MessageType.InvalidSegmentForYAxis,
			"Axis " + i_YA.ToString(), false);
	}

	// The layout defaults to Layered when m_axisLayout is null.
	YAxesLayout
		multiYAxisLayout = YAxesLayout.Layered;
	if (m_viewXY.m_axisLayout != null)
	{
		multiYAxisLayout = m_viewXY.m_axisLayout.m_YAxesLayout;
	}
	// Need to make this again here because segmented & stacked..
	m_viewXY.WT = m_viewXY.GetGraphSegmentInfo();

	{
		// RUC receives the margins saved before the run-time margins were overwritten from
		// m_margins.
		RUC(iValueIteratorSeries, iValueIteratorChunk, iOriginalMarginLeft, iOriginalMarginRight, iOriginalMarginTop, iOriginalMarginBottom, multiYAxisLayout);
	}

	// PAC, NVB and SAC are reset on every Y axis after RUC; SAC is kept only when custom ticks are
	// enabled.
	if (m_viewXY.m_listYAxes != null)
	{
		foreach (AxisY axis in m_viewXY.m_listYAxes ?? A.FB<AxisY>.A)
		{
			axis.PAC = false;
			axis.NVB = -1;
			if (!axis.m_bCustomTicksEnabled)
			{
				axis.SAC = null;
			}
		}
	}
	m_viewXY.XND(au - GM - IM, BG);
	m_viewXY.VND();

	// If change set new margins to rendering engine.
	m_rd.SetMargins(m_viewXY.m_iMarginLeft,
		m_viewXY.m_iMarginTop,
		m_viewXY.m_iMarginRight,
		m_viewXY.m_iMarginBottom);
	// The frame has settled the view's margins: MarginsChanged once when they differ from the last reported.
	m_viewXY.RaiseMarginsChangedEvent();
	// ZT is the plot rectangle from AHD, converted by ExtensionsClass.RC; a zero or negative width
	// or height ends the frame.
	m_viewXY.ZT = ExtensionsClass.RC(m_viewXY.AHD());

	if (m_viewXY.ZT.Width <= 0 || m_viewXY.ZT.Height <= 0)
	{
		// _featureNumbers[1] gates AZC both here and at the end of a complete frame.
		if (_featureNumbers[1] > 0) AZC();

		m_viewXY.ZT = ExtensionsClass.RC(m_viewXY.AHD());

		// The information message is raised only when margins are not auto-adjusted and au and at
		// both exceed 1.
		if (m_viewXY.m_axisLayout.m_bAutoAdjustMargins == false
			&& au > 1 && at > 1
			)
		{
			GJC(MessageSeverity.Information,
				MessageType.InvalidPropertySetting,
				this,
				"Insufficient canvas size to draw anything, please make LightningChart bigger or possibly preferable",
				"AxisLayout.AutoAdjustMargins should be enabled",
				false,
				null);
		}

		// Every early return after layout calls QUC first.
		QUC();

		return;
	}

	m_viewXY.WT = m_viewXY.GetGraphSegmentInfo();

	m_viewXY.m_iPreviousTimerRoundYAxisCount = m_viewXY.m_listYAxes == null ? 0 : m_viewXY.m_listYAxes.Count;
	m_viewXY.m_iPreviousTimerRoundXAxisCount = m_viewXY.m_listXAxes == null ? 0 : m_viewXY.m_listXAxes.Count;

	// Set clipping graph rectangle.
	m_viewXY.AU.X = m_viewXY.ZT.X;
	m_viewXY.AU.Y = m_viewXY.ZT.Y;
	m_viewXY.AU.Width = m_viewXY.ZT.Width;
	m_viewXY.AU.Height = m_viewXY.ZT.Height;

	CWC();

	#region Calculate CLIPPING RECTANGLE.

	// rClip keeps ZT as it was before DWC and the one-pixel insets, and it is written back near
	// the end of the frame.
	Rectangle rClip = m_viewXY.ZT;

	DWC();

	// AU is inset by one pixel on every side, so its width and height shrink by 2, while ZT only
	// moves its origin and shrinks by 1. Example: if ZT after DWC is (50, 20, 400, 300), AU
	// becomes (51, 21, 398, 298) and ZT becomes (51, 21, 399, 299).
	m_viewXY.AU.X = m_viewXY.ZT.X + 1;
	m_viewXY.AU.Y = m_viewXY.ZT.Y + 1;
	m_viewXY.AU.Width = m_viewXY.ZT.Width - 2;
	m_viewXY.AU.Height = m_viewXY.ZT.Height - 2;

	m_viewXY.ZT.X = m_viewXY.ZT.X + 1;
	m_viewXY.ZT.Y = m_viewXY.ZT.Y + 1;
	m_viewXY.ZT.Width = m_viewXY.ZT.Width - 1;
	m_viewXY.ZT.Height = m_viewXY.ZT.Height - 1;

	#endregion

	#endregion

	int iTest = m_viewXY.m_listYAxes == null ? 0 : m_viewXY.m_listYAxes.Count;
	// m_iLastYAxisCount is updated only for stacked or segmented layouts, so JPC(false) runs once
	// per Y axis count change there; in layered layout the stored count is not updated.
	if (this.m_iLastYAxisCount != iTest)
	{
		if (multiYAxisLayout == YAxesLayout.Stacked || multiYAxisLayout == YAxesLayout.Segmented)
		{
			this.m_iLastYAxisCount = iTest;
			JPC(false);
		}
	}

	// When BVC returns true, the frame ends after QUC.
	if (BVC() == true)
	{
		// Need to recalculate if ticks didn't fit in exported size.
		QUC();
		return;
	}

	#region Update AxisX Gridstrip Width and Height.

	bool bAxisDataFound = false;
	if (m_viewXY.m_listXAxes != null)
	{
		foreach (AxisX axis in m_viewXY.m_listXAxes ?? A.FB<AxisX>.A)
		{
			// WLE receives the canvas size and GM, HM, IM and JM for each axis; if no X axis has
			// entries in RYB.A, the frame ends without drawing series.
			axis.WLE(au, at, GM, HM, IM, JM);
			if (axis.RYB.A != null && 0 < axis.RYB.A.Count)
			{
				bAxisDataFound = true;
			}
		}
	}

	if (bAxisDataFound == false)
	{
		QUC();
		return;
	}

	#endregion

	// bEmm stays true unless the map path takes the TVC branch; when it is false, AWC runs for
	// each X axis below.
	bool bEmm = true;
	// The map is rendered only when a map object exists and _featureNumbers[2] is positive.
	if (m_viewXY.m_map != null && _featureNumbers[2] > 0)
	{
		#region Render Map...

		KVC();
		LVC();
		CVC();
		DVC(false);
		// A negative m_iRenderIntensitySeriesBeforeLayerIndex selects SVC; otherwise TVC(true)
		// runs and bEmm is cleared.
		if (m_viewXY.m_map.m_iRenderIntensitySeriesBeforeLayerIndex < 0)
		{
			SVC();
		}
		else
		{
			bEmm = false;
			TVC(true);
		}
		DVC(true);
		EVC();

		#endregion
	}

	m_viewXY.m_autoLabelLocator.GID();

	// Grids and series are clipped to the inset AU rectangle.
	m_rd.SetClipRect(m_viewXY.AU);

	// If grids BEHIND Cursors and Series, draw them first.
	if (m_viewXY.m_listXAxes != null)
	{
		foreach (AxisX axis in m_viewXY.m_listXAxes ?? A.FB<AxisX>.A)
		{
			// Triggering grids flagged m_bBehind are drawn now, before any series; those with
			// m_bBehind false are drawn after each axis' series further down.
			if (axis.m_enumScrollMode == XAxisScrollMode.Triggering
				&& axis.m_triggering.m_staticXGridMajorOptions.m_bVisible == true
				)
			{
				if (axis.m_triggering.m_staticXGridMinorOptions.m_bVisible == true
					&& axis.m_triggering.m_staticXGridMinorOptions.m_bBehind == true
					)
				{
					// Draw minor grid first.
					VWC(axis);
				}

				// Draw axis grid strips.
				if (axis.m_triggering.m_staticXGridMajorOptions.m_bBehind == true)
				{
					WWC(axis);
				}
			}

			if (bEmm == false && _featureNumbers[2] > 0)
			{
				AWC(axis);
			}
		}
	}

	#region "Z-gridstrips" if needed.
	// bNoSweepingXAxis is true when no X axis is in Sweeping mode, including when there are no X
	// axes.
	bool bNoSweepingXAxis = true;
	int iXAxisCount = m_viewXY.m_listXAxes == null ? 0 : m_viewXY.m_listXAxes.Count;
	for (int index = 0; index < iXAxisCount; index++)
	{
		if (m_viewXY.m_listXAxes[index].m_enumScrollMode == XAxisScrollMode.Sweeping)
		{
			bNoSweepingXAxis = false;
			break;
		}
	}
	// For BehindSeriesExceptScaleSweep, UUC runs only when no axis sweeps, but OWC(false, true)
	// runs in both cases.
	if (m_viewXY.m_axisLayout.m_gridVisibilityOrder == GridVisibilityOrder.BehindSeriesExceptScaleSweep)
	{
		if (bNoSweepingXAxis == true)
		{
			// Draws "Z-gridstrips".
			UUC(iXAxisCount);
		}

		OWC(false, true);
	}
	#endregion

	// Setup layer for line series for mouse-over expansion to prevent lower overlapping
	// stuff from burning into expanded highlight.
	IList<PointLineSeriesBase> listOfLineSeries = m_viewXY.GetAllLineSeries();
	IList<HighLowSeriesBase> listOfHighLowSeries = m_viewXY.GetAllHighLowSeries();

	// Point-line series in Blink mode that are not idle or are highlighted get QEC(false) before
	// series are drawn.
	foreach (PointLineSeriesBase plse in listOfLineSeries)
	{
		if (plse.m_mouseHighlight == MouseOverHighlight.Blink)
		{
			if (plse.LO != MouseItemBase.ObjectMouseState.Idle || plse.IsHighlighted())
				plse.QEC(false);
		}
	}
	foreach (HighLowSeriesBase plse in listOfHighLowSeries)
	{
		if (plse.m_mouseHighlight == MouseOverHighlight.Blink && plse.LO != MouseItemBase.ObjectMouseState.Idle || plse.IsHighlighted())
			plse.QEC(false);
	}

	// Reset occupied axis value lines.
	m_viewXY.ST.Clear();

	// Set Band <--> cached lines member variables.
	if (m_viewXY.m_listBands != null)
	{
		IList<Band> listOfBands = m_viewXY.m_listBands;
		foreach (Band band in listOfBands ?? A.FB<Band>.A)
		{
			// ADB is set on every band and constant line, and each band's SCB and TCB lists are
			// cleared, so no cached lines from the previous frame are reused.
			band.ADB = true;

			if (band.SCB != null)
				band.SCB.Clear();
			if (band.TCB != null)
				band.TCB.Clear();
		}
	}
	// Set constant lines <--> cached lines member variables.
	if (m_viewXY.m_listConstantLineSeries != null)
	{
		IList<ConstantLine> listOfConstantLines = m_viewXY.m_listConstantLineSeries;
		foreach (ConstantLine cls in listOfConstantLines ?? A.FB<ConstantLine>.A)
		{
			cls.ADB = true;
		}
	}

	// Setup cursor variables.
	if (m_viewXY.m_listCursors != null)
	{
		IList<LineSeriesCursor> listOfSeriesCursors = m_viewXY.m_listCursors;
		foreach (LineSeriesCursor cursor in listOfSeriesCursors ?? A.FB<LineSeriesCursor>.A)
		{
			// Each cursor's vertical line rectangle is reset to (-1, -1, 0, 0) before series are
			// drawn.
			cursor.m_rectVerticalLine = new RectangleF(-1, -1, 0, 0);
		}
	}

	#region Render series...

	XQC();
	SortAnnotationsBehindAxes();

	bool bScrollingAxisXFound = false;
	// av, aw, az and ba are copied again here, after layout may have changed at, au, GM and IM.
	av = at;
	aw = au;
	az = GM;
	ba = IM;

	for (int index = 0; index < iXAxisCount; index++)
	{
		AxisX axis = m_viewXY.m_listXAxes[index];

		bool bIsSweeping = (axis.m_enumScrollMode == XAxisScrollMode.Sweeping);
		// bScrollingAxisXFound records any X axis whose scroll mode is not None, and is passed to
		// KWC later.
		bScrollingAxisXFound |= (axis.m_enumScrollMode != XAxisScrollMode.None);
		if (bIsSweeping)
		{
			#region Scrolling mode.
			int enumRenderCase = 1;
			// Choosing the sweep case: with minimum 0, maximum 100 and m_dSweepingGapPercents 10,
			// the gap is 10 axis units, so a scroll position of 90 or less is case 1 and 95 is
			// case 2.
			double dAxisCover = (axis.m_dMaximum - axis.m_dMinimum);
			double dAxisCoverPixelW = axis.m_dSweepingGapPercents * dAxisCover / 100.0;

			if (axis.m_dScrollPos <= axis.m_dMaximum - dAxisCoverPixelW)
			{
				enumRenderCase = 1;
			}
			else
			{
				enumRenderCase = 2;
			}

			if (enumRenderCase == 1)	// From L To R with gap.
			{
				// Case 1 draws the whole plot area in one pass with RYB.A; when
				// m_tbMarginBorder.MFC() is true, the rectangle grows by one pixel on every side.
				axis.MYB = m_viewXY.AU;
				if (m_viewXY.m_tbMarginBorder.MFC())
				{
					axis.MYB.X = axis.MYB.X - 1;
					axis.MYB.Y = axis.MYB.Y - 1;
					axis.MYB.Width = axis.MYB.Width + 2;
					axis.MYB.Height = axis.MYB.Height + 2;
				}
				// Set clipping rectangle to axis gridstrip bounds intersected with segment bounds.
				int iGridSegmentIndex = axis.m_iGridSegmentIndex;
				// With a valid m_iGridSegmentIndex, the clip is the strip's horizontal extent
				// limited to that segment's top and bottom; otherwise it is the whole strip.
				if (iGridSegmentIndex >= 0 && iGridSegmentIndex < m_viewXY.WT.SegmentCount)
				{
					RectangleF r10 = new System.Drawing.RectangleF(axis.MYB.Left, m_viewXY.WT.SegmentTops[iGridSegmentIndex],
						axis.MYB.Width, m_viewXY.WT.SegmentBottoms[iGridSegmentIndex] - m_viewXY.WT.SegmentTops[iGridSegmentIndex]);
					m_rd.SetClipRect(r10);
				}
				else
				{
					m_rd.SetClipRect(axis.MYB);
				}

				SUC(0, enumRenderCase, bEmm, bNoSweepingXAxis, index, axis,
					axis.RYB.A);
			}
			else
			{
				// Get sweep gap coverage
				double dVisibleX = axis.m_dScrollPos - (dAxisCover) + dAxisCoverPixelW;
				axis.MYB.X = MathRoutines.RoundToInt(axis.XMD(dVisibleX, false));
				axis.MYB.Y = m_viewXY.AU.Y;
				axis.MYB.Height = m_viewXY.AU.Height;
				axis.MYB.Width = au - m_viewXY.m_iMarginRight - axis.MYB.X - 1;
				if (axis.m_bReversed == true)
				{
					int iGraphOriginX = m_viewXY.AU.X;

					axis.MYB.X = iGraphOriginX;
					axis.MYB.Width = MathRoutines.RoundToInt(axis.XMD(dVisibleX, false)) - iGraphOriginX - 1;
				}
				else
				{
					axis.MYB.X = MathRoutines.RoundToInt(axis.XMD(dVisibleX, false));
					axis.MYB.Width = au - m_viewXY.m_iMarginRight - axis.MYB.X - 1;
				}
				axis.MYB.Y = m_viewXY.AU.Y;
				axis.MYB.Height = m_viewXY.AU.Height;
				if (m_viewXY.m_tbMarginBorder.MFC())
				{
					axis.MYB.Y = axis.MYB.Y - 1;
					axis.MYB.Height = axis.MYB.Height + 2;
					axis.MYB.Width = axis.MYB.Width + 1;
				}

				// Get gap area with reverse moved view bound taken into consideration.
				Rectangle grAreaTmp = m_viewXY.AU;
				// Gap width in pixels, for example with au = 800, margins 50 and 30 and a 10
				// percent gap: RoundToInt(720 * 10 / 100) = 72.
				int iAxisCanvasCoverPixelW = MathRoutines.RoundToInt((au - m_viewXY.m_iMarginLeft - m_viewXY.m_iMarginRight) * axis.m_dSweepingGapPercents / 100.0);
				if (axis.m_bReversed == true)
				{
					int iXPixels = MathRoutines.RoundToInt(axis.XMD(axis.m_dScrollPos - dAxisCover, false));
					axis.NYB.X = iXPixels;
					if (iXPixels - iAxisCanvasCoverPixelW < grAreaTmp.Left)
					{
						axis.NYB.Width = grAreaTmp.Right - grAreaTmp.Left - iAxisCanvasCoverPixelW;
					}
					else
					{
						axis.NYB.Width = grAreaTmp.Right - iXPixels;
					}
				}
				else
				{
					int iXPixels = MathRoutines.RoundToInt(axis.XMD(axis.m_dScrollPos - dAxisCover, false));
					axis.NYB.X = grAreaTmp.X;
					// When the gap would run past the right plot edge (au - m_iMarginRight), NYB.X
					// moves right by the overflow so that the gap stays inside the plot.
					if (iXPixels + iAxisCanvasCoverPixelW > au - m_viewXY.m_iMarginRight)
					{
						axis.NYB.X += iXPixels + iAxisCanvasCoverPixelW - (au - m_viewXY.m_iMarginRight);
					}
					axis.NYB.Width = iXPixels - axis.NYB.X;
				}
				axis.NYB.Y = grAreaTmp.Y;
				axis.NYB.Height = grAreaTmp.Height;
				if (m_viewXY.m_tbMarginBorder.MFC())
				{
					axis.NYB.X = axis.NYB.X - 1;
					axis.NYB.Y = axis.NYB.Y - 1;
					axis.NYB.Height = axis.NYB.Height + 2;
					axis.NYB.Width = axis.NYB.Width + 1;
				}

				// A region with zero or negative width is skipped entirely.
				if (axis.MYB.Width > 0)
				{
					// Set clipping rectangle to axis gridstrip bounds intersected with segment bounds.
					int iGridSegmentIndex = axis.m_iGridSegmentIndex;
					if (iGridSegmentIndex >= 0 && iGridSegmentIndex < m_viewXY.WT.SegmentCount)
					{
						RectangleF r10 = new System.Drawing.RectangleF(axis.MYB.Left, m_viewXY.WT.SegmentTops[iGridSegmentIndex],
							axis.MYB.Width, m_viewXY.WT.SegmentBottoms[iGridSegmentIndex] - m_viewXY.WT.SegmentTops[iGridSegmentIndex]);
						m_rd.SetClipRect(r10);
					}
					else
					{
						m_rd.SetClipRect(axis.MYB);
					}

					axis.OYB = 0;
					SUC(0, enumRenderCase, bEmm, bNoSweepingXAxis, index, axis, axis.RYB.A);

					// After drawing, MYB is stretched to the full height at and widened toward the
					// control edge, and NYB.Height is set to at, before the clip is cleared.
					axis.MYB.Y = 0;
					axis.MYB.Height = at;
					if (axis.m_bReversed == true)
					{
						axis.MYB.Width = au - axis.MYB.Right;
					}
					else
					{
						axis.MYB.Width = au - axis.MYB.X;
					}

					m_rd.SetClipRect(Rectangle.Empty);
				}
				if (axis.NYB.Width > 0)
				{
					// Set clipping rectangle to axis gridstrip bounds intersected with segment bounds.
					int iGridSegmentIndex = axis.m_iGridSegmentIndex;
					if (iGridSegmentIndex >= 0 && iGridSegmentIndex < m_viewXY.WT.SegmentCount)
					{
						RectangleF r10 = new System.Drawing.RectangleF(axis.NYB.Left, m_viewXY.WT.SegmentTops[iGridSegmentIndex],
							axis.NYB.Width, m_viewXY.WT.SegmentBottoms[iGridSegmentIndex] - m_viewXY.WT.SegmentTops[iGridSegmentIndex]);
						m_rd.SetClipRect(r10);
					}
					else
					{
						m_rd.SetClipRect(axis.NYB);
					}

					SUC(1, enumRenderCase, bEmm, bNoSweepingXAxis, index, axis, axis.RYB.C);

					axis.NYB.Height = at;

					m_rd.SetClipRect(Rectangle.Empty);
				}
			}
			#endregion
		}
		else
		{
			#region Normal mode.
			// In normal mode the strip rectangle comes from VUC.
			axis.MYB = VUC(axis);
			// Set clipping rectangle to axis gridstrip bounds intersected with segment bounds.
			int iGridSegmentIndex = axis.m_iGridSegmentIndex;
			if (iGridSegmentIndex >= 0 && iGridSegmentIndex < m_viewXY.WT.SegmentCount)
			{
				RectangleF r10 = new System.Drawing.RectangleF(axis.MYB.Left, m_viewXY.WT.SegmentTops[iGridSegmentIndex],
					axis.MYB.Width, m_viewXY.WT.SegmentBottoms[iGridSegmentIndex] - m_viewXY.WT.SegmentTops[iGridSegmentIndex]);
				m_rd.SetClipRect(r10);
			}
			else
			{
				m_rd.SetClipRect(axis.MYB);
			}

			if (axis.RYB.A != null && 0 < axis.RYB.A.Count)
			{
				// GM, IM and the left and right view margins are saved around SUC and restored
				// afterwards, so any change SUC makes to them does not carry over to the next
				// axis.
				int gm = GM;
				int im = IM;
				int im_ = m_viewXY.m_iMarginLeft;
				int im__ = m_viewXY.m_iMarginRight;
				SUC(0, 1, bEmm, bNoSweepingXAxis, index, axis, axis.RYB.A);
				GM = gm;
				IM = im;
				m_viewXY.m_iMarginLeft = im_;
				m_viewXY.m_iMarginRight = im__;
			}

			#endregion
		}

		// Triggering grids with m_bBehind false are drawn after this axis' series, on top of them.
		if (axis.m_triggering != null && axis.m_triggering.m_staticXGridMajorOptions != null && axis.m_triggering.m_staticXGridMajorOptions.m_bVisible == true)
		{
			if (axis.m_triggering.m_staticXGridMinorOptions.m_bVisible == true &&
				axis.m_triggering.m_staticXGridMinorOptions.m_bBehind == false
				)
			{
				// Draw minor grid afterwards.
				VWC(axis);
			}

			// Draw axis grid strips.
			if (axis.m_triggering.m_staticXGridMajorOptions.m_bBehind == false)
			{
				WWC(axis);
			}
		}
	}

	// In FrontOfSeries order, UUC and OWC(false, true) run after all series instead of before
	// them.
	if (m_viewXY.m_axisLayout.m_gridVisibilityOrder == GridVisibilityOrder.FrontOfSeries)
	{
		// Draws "Z-gridstrips".
		UUC(iXAxisCount);

		OWC(false, true);
	}

	XWC();

	OWC(true, false);

	m_rd.SetClipRect(Rectangle.Empty);

	#endregion

	// Streamline state is reset after every series of the frame has been drawn.
	QUC();

	#region Reset Boundaries.
	if (m_viewXY.m_listXAxes != null)
	{
		foreach (AxisX axis in m_viewXY.m_listXAxes ?? A.FB<AxisX>.A)
		{
			axis.QYB = false;
		}
	}
	RectangleF rOldClip = m_rd.GetClipRect();
	m_rd.SetClipRect(rOldClip);
	#endregion

	#region Draw Cursors after Series...

	// HWC and KWC run only when _featureNumbers[1] is positive.
	if (_featureNumbers[1] > 0)
	{
		HWC();

		KWC(bScrollingAxisXFound);
	}

	#endregion

	// This is for Zooming....
	if (m_viewXY.ZoomPanState == Arction.WinForms.Charting.Views.View2D.YE.F)
	{
		if (m_viewXY.VR != RectangleF.Empty)
		{
			if (m_viewXY.m_zoomPanOptions.m_zoomRectFill.m_enumStyle != RectFillStyle.None)
			{
				EWC(m_viewXY.VR, m_viewXY.m_zoomPanOptions.m_zoomRectFill, true, m_viewXY.ZT);
			}
			m_rd.DrawWithDrawData(m_viewXY.XR);
		}
		if (m_viewXY.WR != RectangleF.Empty)
		{
			if (m_viewXY.m_zoomPanOptions.m_zoomOutRectFill.m_enumStyle != RectFillStyle.None)
			{
				EWC(m_viewXY.WR, m_viewXY.m_zoomPanOptions.m_zoomOutRectFill, true, m_viewXY.ZT);
			}
			m_rd.DrawWithDrawData(m_viewXY.XR);
			m_rd.DrawWithDrawData(m_viewXY.YR);
		}
	}
	// Restore original if altered for 2DPlotArea content. To support transparent panels.
	m_viewXY.ZT = rClip;

	// ML and the map's POB flag are cleared only when the device is valid and the axis lists, the
	// map and its ZY, AZ and GOB members all exist.
	if (m_rd != null)
	if (m_rd.IsValidDevice() == true)
	if (m_viewXY != null)
	if (m_viewXY.m_listYAxes != null)
	if (m_viewXY.m_listXAxes != null)
	if (m_viewXY.m_map != null)
	if (m_viewXY.m_map.ZY != null)
	if (m_viewXY.m_map.AZ != null)
	if (m_viewXY.m_map.GOB != null)
	{
		ML = false;
		m_viewXY.m_map.POB = false;
	}

	#region Draw annotations at the last moment if on top of series.

	// Only visible annotations with m_bRenderBehindAxes false are drawn here. Each gets the range
	// of its DP axis, or of the first X axis when DP is null, and is then added to UL.
	if (this.m_viewXY.m_listAnnotations != null)
	{
		IList<AnnotationXY> listOfAnnotations = this.m_viewXY.m_listAnnotations;
		foreach (AnnotationXY ant in listOfAnnotations ?? A.FB<AnnotationXY>.A)
		{
			if (ant.m_bVisible == true)
			{
				if (ant.m_bRenderBehindAxes == false)
				{
					if (ant.DP != null)
					{
						NYC(ant.DP.m_dMinimum, ant.DP.m_dMaximum, 0,
							1, Rectangle.Empty,
							ant, null);
					}
					else
					{
						// Use default X-axis view.
						NYC(this.m_viewXY.m_listXAxes[0].m_dMinimum, this.m_viewXY.m_listXAxes[0].m_dMaximum, 0,
							1, Rectangle.Empty,
							ant, null);
					}
					UL.Add(ant);
				}
			}
		}
	}

	#endregion

	if (_featureNumbers[1] > 0) AZC();

	// m_bResizing is cleared and BHD is called only in a frame that reaches this point; the early
	// returns skip both.
	m_viewXY.m_bResizing = false;

	m_viewXY.BHD();
}

/// <summary>
/// Reset streamline.
/// </summary>
void QUC()
{
	// QUC does nothing unless BN is set, and it clears BN first, so repeated calls within one
	// frame run the reset loop only once.
	if (BN == false)
		return;
	BN = false;
	// HNE is called on the first ZM entries of XM.
	for (int i = 0; i < ZM; i++)
		XM[i].HNE();

} // End of function.

	}
}
