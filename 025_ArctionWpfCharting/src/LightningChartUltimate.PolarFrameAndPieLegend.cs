/*
 * Draws two chart views: the legend box of the 3D pie view and the whole polar view. KCD lays out
 * the legend cells. For each cell it calls EBD, which draws a slice's checkbox and color icon at
 * once and queues its title text; KCD then draws the queued text in one clipped batch. LCD runs
 * the polar frame in a fixed order: grids behind the series, then the series-related passes, then
 * the grids in front and the axis lines. PCD draws each polar axis's line, titles, units, scale
 * nibs and labels. These methods share the renderer m_rd. They switch its anti-aliasing and clip
 * rectangle as they go and put them back or reset them afterwards.
 */
namespace Arction.Wpf.Charting
{
	using System;
	using System.Collections.Generic;

	using Arction.RenderingDefinitions;
	using Arction.Wpf.Charting.Axes;
	using Arction.Wpf.Charting.Extensions;
	using Arction.Wpf.Charting.Views;
	using Arction.Wpf.Charting.Views.ViewPie3D;
	using Arction.Wpf.Charting.Views.ViewRound;

	public sealed partial class LightningChart
	{
		/// <summary>
		/// Returns without drawing when there is no renderer or no legend box, or when the box is
		/// hidden. Entries fill a grid bounded by the row count J and the column count L. For
		/// example, with 5 shown slices in a 2 by 3 grid, a horizontal layout fills row 0 columns 0
		/// to 2, then row 1 columns 0 and 1, and the sixth cell hits the entry check and stops.
		/// </summary>
		private void KCD(global::A.QH legendLayout)
		{
			if (m_rd == null)
			{
				return;
			}
			if (m_viewPie3D.m_legendBox3DPie == null)
			{
				return;
			}
			if (m_viewPie3D.m_legendBox3DPie.m_bVisible == false)
			{
				return;
			}
			// Anti-aliasing stays off for the legend and is switched on again at the end, whatever
			// the render options say.
			m_rd.EnableAntiAlias(false);
			LegendBoxBase legendBox = m_viewPie3D.m_legendBox3DPie;
			if ((legendBox.F == null) || (legendBox.H == null))
			{
				legendBox.TDC(m_viewPie3D);
			}
			SWC(legendBox, legendLayout.A, legendLayout.C, legendLayout.F, legendLayout.H, legendLayout.I, false);
			// A null slice list gives a count of zero, so no entries are drawn, but the clip and
			// anti-alias reset at the end still run.
			var pieItemCount = m_viewPie3D.m_listPieItems != null ? m_viewPie3D.m_listPieItems.Count : 0;
			for (int pieIndex = 0; pieIndex < pieItemCount; ++pieIndex)
			{
				var pieItem = m_viewPie3D.m_listPieItems[pieIndex];
				// sliceIndex and entryIndex advance together, so sliceIndex always points into
				// legendSlices at the same position as the current legend entry.
				int sliceIndex = 0;
				List<global::A.ZG> legendEntries = new List<global::A.ZG>();
				List<PieSlice> legendSlices = new List<PieSlice>();
				int entryIndex = 0;
				IList<PieSlice> slices = m_viewPie3D.m_listPieItems;
				if (slices == null)
				{
					slices = global::A.VB<PieSlice>.A;
				}
				// Only slices with m_bShowInLegendBox take a cell, so legendEntries and
				// legendSlices stay parallel. With slices A shown, B hidden and C shown, C lands
				// in the second cell.
				foreach (PieSlice slice in slices)
				{
					var sliceTitle = slice.m_title;
					if (slice.m_bShowInLegendBox)
					{
						legendEntries.Add(new global::A.ZG(sliceTitle.m_strTitleText, System.Drawing.RectangleF.Empty, false));
						legendSlices.Add(slice);
					}
				}   // foreach
				// Title texts from every cell are collected here and drawn in a single batch after
				// the grid loops, while checkboxes and icons are drawn inside EBD as each cell is
				// visited.
				List<BatchTextDrawItem> textItems = new List<BatchTextDrawItem>();
				System.Drawing.Color titleColor;
				// itemPosition is passed by ref to UVC or VVC for every cell, so its value carries
				// from one cell to the next within this pass.
				PointInt itemPosition = default(PointInt);
				// Horizontal layouts loop rows on the outside and fill left to right, then down;
				// the vertical branch swaps the loops and fills top to bottom, then across. Any
				// other layout value draws no entries.
				if ((legendBox.m_layout == LegendBoxLayout.Horizontal) || (legendBox.m_layout == LegendBoxLayout.HorizontalRowSpan))
				{
					// Scrollbar values are truncated to int, and an absent scrollbar counts as
					// zero offset.
					int scrollX = legendBox.m_horizontalScrollBar != null ? (int)legendBox.m_horizontalScrollBar.Value : 0;
					int scrollY = legendBox.m_verticalScrollBar != null ? (int)legendBox.m_verticalScrollBar.Value : 0;
					for (int row = 0; row < legendLayout.J; ++row)
					{
						for (int column = 0; column < legendLayout.L; ++column)
						{
							// The break leaves only the column loop, so each remaining row enters
							// the loop again and breaks at once.
							if (entryIndex >= legendEntries.Count)
							{
								break;
							}
							// The legend's shared title color is used unless
							// m_bUseSeriesTitlesColors is set, in which case each slice's own
							// title color is used.
							titleColor = legendBox.m_colorSeriesTitle;
							if (legendBox.m_bUseSeriesTitlesColors)
							{
								titleColor = legendSlices[sliceIndex].m_title.m_color;
							}
							// PNE runs when m_fontWinforms is null, before the font is handed to
							// EBD for measuring and drawing.
							if (legendBox.m_fontSeriesTitle.m_fontWinforms == null)
							{
								legendBox.m_fontSeriesTitle.PNE();
							}
							int textX, textY, checkBoxX, checkBoxY, iconX, iconY, unusedX, unusedY;
							// UVC returns the text, checkbox and icon positions for this row and
							// column through the out parameters.
							this.UVC(legendBox, legendLayout.A, legendLayout.C, legendLayout.I, scrollX, scrollY, row, column, legendLayout.K, legendLayout.M, legendLayout.O, false, false, out textX, out textY, out checkBoxX, out checkBoxY, out iconX, out iconY, out unusedX, out unusedY, ref itemPosition);
							EBD(legendSlices[sliceIndex], iconX, iconY, legendLayout.NB, legendLayout.OB, checkBoxX, checkBoxY, legendBox.MTB, legendBox.m_fontSeriesTitle.m_fontWinforms, textX, textY, titleColor, ref textItems);
							++sliceIndex;
							++entryIndex;
						}   // for column
					}   // for row
					// The batched titles are clipped to the BID legend rectangle, and the previous
					// clip is restored afterwards. When that rectangle is empty, no titles are
					// drawn, although checkboxes and icons were already drawn.
					var legendRect = BID(legendBox, false);
					if ((legendRect.Height > 0) && (legendRect.Width > 0))
					{
						var oldClipRect = m_rd.GetClipRect();
						m_rd.SetClipRect(legendRect);
						m_rd.DrawRotatedStringBatch(textItems, false);
						m_rd.SetClipRect(oldClipRect);
					}
				}
				else if ((legendBox.m_layout == LegendBoxLayout.Vertical) || (legendBox.m_layout == LegendBoxLayout.VerticalColumnSpan))
				{
					int scrollX = legendBox.m_horizontalScrollBar != null ? (int)legendBox.m_horizontalScrollBar.Value : 0;
					int scrollY = legendBox.m_verticalScrollBar != null ? (int)legendBox.m_verticalScrollBar.Value : 0;
					for (int column = 0; column < legendLayout.L; ++column)
					{
						for (int row = 0; row < legendLayout.J; ++row)
						{
							if (entryIndex >= legendEntries.Count)
							{
								break;
							}
							titleColor = legendBox.m_colorSeriesTitle;
							if (legendBox.m_bUseSeriesTitlesColors)
							{
								titleColor = legendSlices[sliceIndex].m_title.m_color;
							}
							if (legendBox.m_fontSeriesTitle.m_fontWinforms == null)
							{
								legendBox.m_fontSeriesTitle.PNE();
							}
							int textX, textY, checkBoxX, checkBoxY, iconX, iconY, unusedX, unusedY;
							this.VVC(legendBox, legendLayout.A, legendLayout.C, legendLayout.I, scrollX, scrollY, row, column, legendLayout.K, legendLayout.M, legendLayout.O, false, false, out textX, out textY, out checkBoxX, out checkBoxY, out iconX, out iconY, out unusedX, out unusedY, ref itemPosition);
							EBD(legendSlices[sliceIndex], iconX, iconY, legendLayout.NB, legendLayout.OB, checkBoxX, checkBoxY, legendBox.MTB, legendBox.m_fontSeriesTitle.m_fontWinforms, textX, textY, titleColor, ref textItems);
							++sliceIndex;
							++entryIndex;
						}   // for row
					}   // for column
					var legendRect = BID(legendBox, false);
					if ((legendRect.Height > 0) && (legendRect.Width > 0))
					{
						var oldClipRect = m_rd.GetClipRect();
						m_rd.SetClipRect(legendRect);
						m_rd.DrawRotatedStringBatch(textItems, false);
						m_rd.SetClipRect(oldClipRect);
					}
				}
			}   // for
			// The clip is cleared to an empty rectangle rather than restored to what it was before
			// this method ran.
			m_rd.SetClipRect(System.Drawing.RectangleF.Empty);
			m_rd.EnableAntiAlias(true);
		}

		/// <summary>
		/// Draws one legend entry and records its hit rectangles on the slice: the checkbox in
		/// GIB.A and the text in GIB.C. Each is Rectangle.Empty when AID rejects it. The text is
		/// not drawn here; it is appended to textItems for the caller's batch.
		/// </summary>
		private void EBD(PieSlice slice, int iconX, int iconY, int iconWidth, int iconHeight, int checkBoxX, int checkBoxY, int checkBoxSize, System.Drawing.Font font, int textX, int textY, System.Drawing.Color textColor, ref List<BatchTextDrawItem> textItems)
		{
			if (m_viewPie3D.m_legendBox3DPie.m_bShowCheckboxes)
			{
				var checkBoxRect = new System.Drawing.RectangleF(checkBoxX, checkBoxY, checkBoxSize, checkBoxSize);
				// AID takes the rectangle by ref and can narrow it, as the text branch checks
				// below. The stored rectangle and the clip use the adjusted value, while
				// DrawCheckBox still receives the original position and size.
				if (AID(m_viewPie3D.m_legendBox3DPie, ref checkBoxRect, false))
				{
					slice.GIB.A = new System.Drawing.Rectangle((int)checkBoxRect.X, (int)checkBoxRect.Y, (int)checkBoxRect.Width, (int)checkBoxRect.Height);
					var oldClipRect = m_rd.GetClipRect();
					m_rd.SetClipRect(checkBoxRect);
					// The check state shown is the slice's m_bExplode flag.
					m_rd.DrawCheckBox(checkBoxX, checkBoxY, checkBoxSize, m_viewPie3D.m_legendBox3DPie.LTB, slice.m_bExplode, m_viewPie3D.m_legendBox3DPie.m_colorCheckBox, m_viewPie3D.m_legendBox3DPie.m_colorCheckMark);
					m_rd.SetClipRect(oldClipRect);
				}   // if rectangle is valid
				else
				{
					slice.GIB.A = System.Drawing.Rectangle.Empty;
				}
			}   // if(m_bShowCheckboxes)

			if (m_viewPie3D.m_legendBox3DPie.m_bShowIcons)
			{
				if ((slice.FIB == null) && m_viewPie3D.m_legendBox3DPie.m_bShowIcons)
				{
					// Icon draw data is built only while FIB is null, using the slice's pie color.
					// It is centered horizontally at iconX + iconWidth / 2, so iconX 10 with width
					// 16 gives x 18.
					m_rd.MakeRectangle(new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f), new Arction.RenderingDefinitions.PointFloat(iconX + (iconWidth / 2), iconY), iconWidth, iconHeight, 0f, slice.m_colorPie, slice.m_colorPie, ref slice.FIB);
				}

				// The visibility rectangle is centered vertically on iconY. For example, iconY 40
				// with height 12 gives a top of 34.
				var iconRect = new System.Drawing.RectangleF(iconX, iconY - iconHeight / 2, iconWidth, iconHeight);
				if (AID(m_viewPie3D.m_legendBox3DPie, ref iconRect, false))
				{
					m_rd.DrawWithDrawData(slice.FIB);
				}
			}   // if(m_bShowIcons)

			System.Drawing.RectangleF textBounds = System.Drawing.RectangleF.Empty;
			// The highlight title color replaces the passed color when the slice is highlighted,
			// or when the mouse is idling over it and title-hover highlighting is enabled.
			if ((((slice.I == MouseItemBase.ObjectMouseState.IdleMouseOver) && m_viewPie3D.m_legendBox3DPie.m_bHighlightSeriesWhenMouseOverTitle)) || (slice.IsHighlighted()))
			{
				textColor = m_viewPie3D.m_legendBox3DPie.m_colorHighlightSeriesTitle;
			}
			string sText = slice.m_title.m_strTitleText;
			System.Drawing.Rectangle TextSize = TV.Invoke(sText, font);
			var textRect = new System.Drawing.RectangleF(textX, textY, TextSize.Width, TextSize.Height);
			if (AID(m_viewPie3D.m_legendBox3DPie, ref textRect, false))
			{
				// A width below the measured width means AID cut the rectangle, so YHD receives
				// the string and rectangle by ref to fit the narrower space.
				if (textRect.Width < TextSize.Width)
				{
					YHD(ref sText, font, TV, ref textRect);
				}
				// The text is queued at the original textX and textY, not at the position of the
				// adjusted rectangle.
				textItems.Add(new BatchTextDrawItem(slice.m_title, slice.m_title, sText, new Arction.RenderingDefinitions.PointFloat(textX, textY), font, textColor, Arction.RenderingDefinitions.Alignment.TopLeft, Arction.RenderingDefinitions.Alignment.TopLeft, 0.0, ref textBounds));

				slice.GIB.C = new System.Drawing.Rectangle((int)textRect.X, (int)textRect.Y, (int)textRect.Width, (int)textRect.Height);
				return;
			}   // if text rectangle is valid
			slice.GIB.C = System.Drawing.Rectangle.Empty;
		}   // DrawPie3DLegendBoxTitleItem

		#region m_viewPolar
		/// <summary>
		/// InitializeXYDraw runs even when there is no polar view. Exceptions inside the try block
		/// are reported through CIC as a drawing-failed warning, after which anti-aliasing is
		/// switched off and WYD still runs.
		/// </summary>
		private void LCD()
		{
			m_rd.InitializeXYDraw();

			if (m_viewPolar == null)
			{
				return;
			}
			if ((m_viewPolar.F == null) || (m_viewPolar.H == null))
			{
				m_viewPolar.TDC(this);
			}
			m_viewPolar.NHE();

			// Anti-aliasing is on only for an anti-alias level above 1: level 1 gives off, level 2
			// gives on.
			m_rd.EnableAntiAlias(1 < m_renderOptions.m_uiAntiAliasLevel);

			if (m_viewPolar.UHC())
			{
				m_viewPolar.AHC();
			}
			try
			{
				m_viewPolar.EBC.Clear();
				KXC();

				global::A.RH layoutInfo = m_viewPolar.VFE(XU, TV);
				m_rd.SetMargins(m_viewPolar.m_iMarginLeft, m_viewPolar.m_iMarginTop, m_viewPolar.m_iMarginRight, m_viewPolar.m_iMarginBottom);

				MCD();

				// The value returned by RHE is taken before the grid and series passes and handed
				// back to RHE after TCD.
				var savedRect = m_viewPolar.RHE();
				YCD(m_viewPolar);
				// Grids are drawn in two passes around the series-related calls. OCD(true) draws
				// axes whose grids sit behind the series and OCD(false) draws the rest, so each
				// visible axis's grid is drawn in exactly one pass.
				OCD(true);
				// OCD sets anti-aliasing per axis, so the view-wide setting is applied again
				// before SCD.
				m_rd.EnableAntiAlias(1 < m_renderOptions.m_uiAntiAliasLevel);
				SCD(true);
				QCD();
				XCD(m_viewPolar);
				SCD(false);
				OCD(false);
				PCD();
				TCD();
				m_viewPolar.RHE(savedRect);
				m_viewPolar.YYD();
				VCD();
				WCD(layoutInfo);
				// The data cursor at the mouse, over the rest (found and drawn as 011's polar frame does it, dmwqg).
				if (m_rd.IsValidDevice() && m_viewPolar.m_dataCursor != null && m_viewPolar.m_dataCursor.m_bVisible && m_bHaveMousePosition)
				{
					m_viewPolar.m_dataCursor.yvwgk(m_viewPolar);
					dmwqg(m_viewPolar.m_dataCursor, new PointFloat((float)m_mousePosition.X, (float)m_mousePosition.Y), false);
				}
				m_viewPolar.THC();
			}
			catch (Exception ex)
			{
				CIC(MessageSeverity.Warning, MessageType.DrawingOfImageFailed, this, ex.ToString(), ex.StackTrace, false, ex);
			}
			m_rd.EnableAntiAlias(false);
			m_viewPolar.WYD();
		}   // DrawPolar
		#endregion

		/// <summary>
		/// Copies m_viewPolar.Diameter into NY only when NR casts to ViewRoundBase; otherwise NY
		/// keeps its previous value.
		/// </summary>
		private void MCD()
		{
			var viewRound = NR as ViewRoundBase;
			if(viewRound == null)
			{
				return;
			}
			NY = m_viewPolar.Diameter;
		}

		/// <summary>
		/// Rebuilds the sector draw data in OY when OY is null or when the center, radius, start
		/// angle or sweep angle differs exactly from the values stored in PY, QY, SY and TY at the
		/// last rebuild. The old data is disposed first. The stencil is cleared and redrawn from OY
		/// on every call, cached or not.
		/// </summary>
		private void NCD(Arction.RenderingDefinitions.PointFloat center, float radius, double startAngle, double sweepAngle)
		{
			if ((OY == null) || (PY != center) || (QY != radius) || (SY != startAngle) || (TY != sweepAngle))
			{
				if (OY != null)
				{
					Arction.RenderingEngine.DrawData.Dispose(OY);
				}

				Arction.RenderingDefinitions.PointFloat[] sectorPoints = null;
				Arction.RenderingDefinitions.RectangleRD sectorBounds = new Arction.RenderingDefinitions.RectangleRD();
				m_rd.MakeCircleSectorDrawData(center, startAngle, sweepAngle, 0, 0, radius, System.Drawing.Color.White, System.Drawing.Color.White, radius, ref sectorPoints, ref sectorBounds, ref OY);
				PY = center;
				QY = radius;
				SY = startAngle;
				TY = sweepAngle;
			}   // if no cache

			if (OY != null)
			{
				m_rd.ClearStencil(SU, 0);
				m_rd.DrawDataAsStencil(OY);
			}   // if valid draw data for stencil
		}

		// Draws grid and axis lines.
		// Parameters:
		//		bBehindSeries - determines what grids should be drawn: true = grids behind the series, false = grids in front of the series
		private void OCD(bool bBehindSeries)
		{
			global::A.ML.A(!(m_viewPolar == null), global::A.DM.C(27547));
			for (int axisIndex = 0; axisIndex < m_viewPolar.m_listAxesPolar.Count; ++axisIndex)
			{
				AxisPolar axis = m_viewPolar.m_listAxesPolar[axisIndex];
				if (!axis.m_bVisible)
				{
					continue;
				}
				// An axis with FrontOfSeries order is drawn only when bBehindSeries is false, and
				// any other order is drawn only when it is true.
				if (bBehindSeries != (axis.GridVisibilityOrder == GridVisibilityOrder.FrontOfSeries))
				{
					// ONC runs only when XH is set, and XMC(false) always runs before this axis's
					// draw data are drawn.
					if (axis.XH)
					{
						axis.ONC();
					}
					axis.XMC(false);
					m_rd.EnableAntiAlias(axis.m_bAntialiasing);

					// The angular grid also needs visible grid options. The other draw data are
					// drawn whenever they are present, with the text batch EI last so it lies over
					// the lines.
					if ((axis.m_gridOptionsAngular != null) && axis.m_gridOptionsAngular.m_bVisible && axis.ZH != null)
					{
						m_rd.DrawWithDrawData(axis.ZH);
					}   // angular grid

					if (axis.m_bAngularAxisCircleVisible && axis.BI != null)
					{
						m_rd.DrawWithDrawData(axis.BI);
					}   // axis circle

					if (axis.KI != null)
					{
						foreach (var drawData in axis.KI)
						{
							m_rd.DrawWithDrawData(drawData);
						}
					}

					if (axis.JI != null)
					{
						foreach (var drawData in axis.JI)
						{
							m_rd.DrawWithDrawData(drawData);
						}
					}

					if (axis.AI != null)
					{
						m_rd.DrawWithDrawData(axis.AI);
					}

					if (axis.EI != null)
					{
						m_rd.DrawRotatedStringBatch(axis.EI, false);
					}
				}
			}   // for each polar axis
		}   // DrawGrid

		// Draws axis lines and label positioners.
		private void PCD()
		{
			// With no axes the method returns before DBC is cleared, so DBC keeps the items from
			// the previous call.
			if (m_viewPolar.m_listAxesPolar.Count < 1)
			{
				return;
			}   // if

			var view = m_viewPolar;
			var center = view.DrawingCenter;
			view.DBC.Clear();

			int axisIndex = 0;
			foreach (var axis in view.m_listAxesPolar)
			{
				++axisIndex;

				if (!axis.m_bVisible)
				{
					continue;
				}
				if ((axis.F == null) || (axis.H == null))
				{
					axis.TDC(view);
				}

				// A fresh text list is made per axis. ZCD appends title and units items to it by
				// ref, and the same list is drawn at the end of the axis.
				List<BatchTextDrawItem> textItems = new List<BatchTextDrawItem>();
				var dAmplitudeAxisRenderedAngleRad = axis.m_dAmplitudeAxisRenderedAngleRad;
				var dAngularAxisRenderedAngleRad = axis.m_dAngularAxisRenderedAngleRad;

				// Draw TITLE
				if ((axis.m_title != null) && (axis.m_title.m_bVisible))
				{
					// The text size is measured only while XDB is Empty, and that size is reused
					// on later frames.
					if (axis.m_title.XDB == System.Drawing.Rectangle.Empty) axis.m_title.XDB = TV.Invoke(axis.m_title.m_strTitleText, axis.m_title.m_font.m_fontWinforms);
					var titleItem = ZCD(view, axis, axis.m_title, center, axis.DI, dAmplitudeAxisRenderedAngleRad, axis.m_innerCircleRadiusPercentage, ref textItems);
					view.DBC.AddRange(textItems);
					PointFloat titleCenter = JZC(titleItem, TV);
					// The rectangle is centered on the point from JZC, using integer halves of the
					// size. Center (100, 50) with size 41 by 12 gives left 80 and top 44.
					System.Drawing.RectangleF titleRect = new System.Drawing.RectangleF(titleCenter.X - axis.m_title.XDB.Width / 2, titleCenter.Y - axis.m_title.XDB.Height / 2, axis.m_title.XDB.Width, axis.m_title.XDB.Height);
					axis.m_title.m_rectDraw = new System.Drawing.Rectangle((int)titleRect.Left, (int)titleRect.Top, (int)titleRect.Width, (int)titleRect.Height);
					var dAngle = axis.m_title.m_dAngle;
					// A reversed axis negates the title angle, and the amplitude axis's rendered
					// angle, converted to degrees, is added for drawing. The units below use the
					// angular axis angle instead.
					if (axis.m_bReversed == true)
					{
						dAngle = -axis.m_title.m_dAngle;
					}
					BFD(titleRect, new PointFloat(0.5f, 0.5f), axis.m_title.m_fill, false, new System.Drawing.RectangleF(0, 0, 0, 0), dAngle + dAmplitudeAxisRenderedAngleRad.RadToDeg(), axis.m_title.m_border.m_style, axis.m_title.m_border.m_fWidth, axis.m_title.m_border.m_color1, axis.m_title.m_border.m_color2, false);
					axis.m_title.m_dDrawAngle = dAngle;
				}   // if title defined

				// Draw UNITS
				if ((axis.m_units != null) && (axis.m_units.m_bVisible))
				{
					if (axis.m_units.XDB == System.Drawing.Rectangle.Empty) axis.m_units.XDB = TV.Invoke(axis.m_units.m_strTitleText, axis.m_units.m_font.m_fontWinforms);
					var unitsItem = ZCD(view, axis, axis.m_units, center, axis.DI, dAngularAxisRenderedAngleRad, axis.m_innerCircleRadiusPercentage, ref textItems);
					view.DBC.AddRange(textItems);
					var unitsCenter = JZC(unitsItem, TV);
					System.Drawing.RectangleF unitsRect = new System.Drawing.RectangleF(unitsCenter.X - axis.m_units.XDB.Width / 2, unitsCenter.Y - axis.m_units.XDB.Height / 2, axis.m_units.XDB.Width, axis.m_units.XDB.Height);
					axis.m_units.m_rectDraw = new System.Drawing.Rectangle((int)unitsRect.Left, (int)unitsRect.Top, (int)unitsRect.Width, (int)unitsRect.Height);
					var dAngle = axis.m_units.m_dAngle;
					if (axis.m_bReversed == true)
					{
						dAngle = -axis.m_units.m_dAngle;
					}
					BFD(unitsRect, new PointFloat(0.5f, 0.5f), axis.m_units.m_fill, false, new System.Drawing.RectangleF(0, 0, 0, 0), dAngle + dAngularAxisRenderedAngleRad.RadToDeg(), axis.m_units.m_border.m_style, axis.m_units.m_border.m_fWidth, axis.m_units.m_border.m_color1, axis.m_units.m_border.m_color2, false);
					axis.m_units.m_dDrawAngle = dAngle;
				}   // if units defined

				//axis rendering mouse over rect calculation
				if (axis.WH || axis.m_bAllowMouseScaling)
				{
					axis.YEC();
				}

				// diameter axis line
				if (axis.m_bDiamAxisLineVisible == true)
				{
					m_rd.EnableAntiAlias(axis.m_bAntialiasing);
					if (axis.LI != null)
					{
						m_rd.DrawWithDrawData(axis.LI);
					}
					if (axis.II != null)
					{
						m_rd.DrawWithDrawData(axis.II);
					}

					if (axis.CI != null) m_rd.DrawWithDrawData(axis.CI);

					// Axis gradient rect draw
					Arction.RenderingDefinitions.PointFloat rotationOrigin = new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f);
					Arction.RenderingDefinitions.PointFloat rectPosition = new Arction.RenderingDefinitions.PointFloat(axis.m_rectAxisLine.X, axis.m_rectAxisLine.Y);
					Arction.RenderingDefinitions.SizeFloat rectSize = new Arction.RenderingDefinitions.SizeFloat(axis.m_rectAxisLine.Width, axis.m_rectAxisLine.Height);

					System.Drawing.Color gradientColor;

					// A highlighted axis line is lightened halfway toward white in Simple mode, or
					// blended halfway toward UR in other modes; otherwise it is darkened halfway
					// toward black. Highlighting needs mouse interaction, a mode other than None,
					// and either TH equal to m.C, or a hover state of n.C with TH at m.A and
					// scrolling allowed.
					if (axis.m_bMouseInteraction && axis.m_mouseHighlight != MouseOverHighlight.None && ((axis.TH == AxisRoundBase.m.C) || (axis.m_mouseOverState == AxisRoundBase.n.C && axis.TH == AxisRoundBase.m.A && axis.m_bAllowMouseScrolling)))
					{
						if (axis.m_mouseHighlight == MouseOverHighlight.Simple)
						{
							gradientColor = ExtensionsClass.CalculateGradient(axis.m_axisColor, System.Drawing.Color.White, 50);
						}
						else
						{
							IS++;
							gradientColor = ExtensionsClass.CalculateGradient(axis.m_axisColor, UR, 50);
						}
					}
					else
					{
						gradientColor = ExtensionsClass.CalculateGradient(axis.m_axisColor, System.Drawing.Color.Black, 50);
					}

					// The axis bar is rotated by AmplitudeAxisRenderedAngle and drawn with a
					// zero-width border.
					m_rd.DrawRotatedRectBordered(rotationOrigin, rectPosition, rectSize, gradientColor, gradientColor, 0, axis.AmplitudeAxisRenderedAngle, Arction.RenderingDefinitions.BorderType.InsideOfRectangle, 0, axis.m_axisColor, axis.m_axisColor);

					// Axis scale nibs draw
					if (axis.m_bAllowMouseScaling)
					{
						rotationOrigin = new Arction.RenderingDefinitions.PointFloat(0.5f, 0.5f);
						rectPosition = new Arction.RenderingDefinitions.PointFloat(axis.m_rectScaleNibMin.Left, axis.m_rectScaleNibMin.Top);
						rectSize = new Arction.RenderingDefinitions.SizeFloat(axis.m_rectScaleNibMin.Size.Width, axis.m_rectScaleNibMin.Size.Height);

						if (axis.m_bMouseInteraction && ((axis.TH == AxisRoundBase.m.H) || (axis.m_mouseOverState == AxisRoundBase.n.H && axis.TH == AxisRoundBase.m.A)))
						{
							gradientColor = ExtensionsClass.CalculateGradient(axis.m_scaleNib.m_color, System.Drawing.Color.White, 50);
						}
						else
						{
							gradientColor = ExtensionsClass.CalculateGradient(axis.m_scaleNib.m_color, System.Drawing.Color.Black, 50);
						}
						m_rd.DrawRotatedRectBordered(rotationOrigin, rectPosition, rectSize, gradientColor, gradientColor, 0, axis.m_dAngleScaleNib, Arction.RenderingDefinitions.BorderType.InsideOfRectangle, 1, axis.m_scaleNib.m_color, axis.m_scaleNib.m_color);

						rectPosition = new Arction.RenderingDefinitions.PointFloat(axis.m_rectScaleNibMax.Left, axis.m_rectScaleNibMax.Top);
						if (axis.m_bMouseInteraction && ((axis.TH == AxisRoundBase.m.I) || (axis.m_mouseOverState == AxisRoundBase.n.I && axis.TH == AxisRoundBase.m.A)))
						{
							gradientColor = ExtensionsClass.CalculateGradient(axis.m_scaleNib.m_color, System.Drawing.Color.White, 50);
						}
						else
						{
							gradientColor = ExtensionsClass.CalculateGradient(axis.m_scaleNib.m_color, System.Drawing.Color.Black, 50);
						}
						rectSize = new Arction.RenderingDefinitions.SizeFloat(axis.m_rectScaleNibMax.Size.Width, axis.m_rectScaleNibMax.Size.Height);
						m_rd.DrawRotatedRectBordered(rotationOrigin, rectPosition, rectSize, gradientColor, gradientColor, 0, axis.m_dAngleScaleNib, Arction.RenderingDefinitions.BorderType.InsideOfRectangle, 1, axis.m_scaleNib.m_color, axis.m_scaleNib.m_color);
					}
				}

				// Draw grid labels
				if ((axis.MI != null) && (0 < axis.MI.Count))
				{
					m_rd.DrawRotatedStringBatch(axis.MI, false);
				}

				// Draw title and units texts
				if (0 < textItems.Count)
				{
					m_rd.DrawRotatedStringBatch(textItems, false);
				}
			}   // foreach
		}   // DrawAxisAndLabelPositioners
	}
}
