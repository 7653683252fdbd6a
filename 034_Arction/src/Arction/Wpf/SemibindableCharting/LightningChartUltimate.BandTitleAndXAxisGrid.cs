/*
 * Positions and draws a band's title, and starts major-grid rendering for an X axis. JMD picks a
 * reference rectangle from the band and derives an anchor point from the title's alignment, border
 * width and offset. It then queues the title text after its shadow items, draws a box around the
 * text, and swaps the master device's mask for the draw before restoring it. KMD returns early
 * unless the axis has a visible major grid, and otherwise hands the axis range and plot height to
 * LMD.
 */
using System.Collections.Generic;

namespace Arction.Wpf.SemibindableCharting
{
	public sealed partial class LightningChartUltimate
	{
		private void JMD(Arction.Wpf.SemibindableCharting.SeriesXY.Band band, System.Drawing.Rectangle clipRect)
		{
			int x = 0;
			int y = 0;
			Alignment vAlignHoriz, vAlignVert;

			Arction.RenderingDefinitions.PointFloat enc_Point;

			System.Drawing.RectangleF enc_Rectangle = this.GDIRectFEmpty;

			// Use the widest band rectangle when bound to Y axis
			if (band.m_enumBinding == AxisBinding.YAxis)
			{
				// Start from GDIRectFEmpty and keep the widest YNB rectangle. The strict
				// comparison keeps the first of equal widths, and an empty YNB leaves the empty
				// rectangle.
				foreach (System.Drawing.RectangleF rBand in band.YNB)
				{
					if (enc_Rectangle.Width < rBand.Width)
						enc_Rectangle = rBand;
				}
			}
			else
				enc_Rectangle = band.AOB;

			// Left side
			if (band.m_title.m_enumHorizAlign == AlignmentHorizontal.Left)
			{
				// Stays one pixel inside the border. For example, X=100 and border 2 give
				// RoundToInt(102)+1 = 103.
				x = MathRoutines.RoundToInt(enc_Rectangle.X + band.m_fBorderWidth) + 1;
				vAlignHoriz = Alignment.Far;
			}
			// Center
			else if (band.m_title.m_enumHorizAlign == AlignmentHorizontal.Center)
			{
				// Centered placement ignores the border width.
				x = MathRoutines.RoundToInt(enc_Rectangle.X + enc_Rectangle.Width / 2.0f);
				vAlignHoriz = Alignment.Center;
			}
			// Right side
			else
			{
				// For example, X=100, Width=50 and border 2 give RoundToInt(148)-1 = 147.
				x = MathRoutines.RoundToInt(enc_Rectangle.X + enc_Rectangle.Width - band.m_fBorderWidth) - 1;
				vAlignHoriz = Alignment.Near;
			}

			// Top side
			if (band.m_title.m_enumVertAlign == AlignmentVertical.Top)
			{
				// Follows the same rule as the horizontal case, one pixel inside the top border.
				y = MathRoutines.RoundToInt(enc_Rectangle.Y + band.m_fBorderWidth) + 1;
				vAlignVert = Alignment.Far;
			}
			// Middle
			else if (band.m_title.m_enumVertAlign == AlignmentVertical.Center)
			{
				y = MathRoutines.RoundToInt(enc_Rectangle.Y + enc_Rectangle.Height / 2.0f);
				vAlignVert = Alignment.Center;
			}
			// Bottom side
			else
			{
				y = MathRoutines.RoundToInt(enc_Rectangle.Y + enc_Rectangle.Height - band.m_fBorderWidth) - 1;
				vAlignVert = Alignment.Near;
			}

			// Take title offset into account
			x += band.m_title.m_offset.m_iX;
			y += band.m_title.m_offset.m_iY;

			enc_Point = new Arction.RenderingDefinitions.PointFloat((float)x, (float)y);
			// When LB is set, WMD's point replaces the computed anchor, offset included. WMD may
			// also change both alignments through ref.
			if (band.m_title.LB)
			{
				enc_Point = WMD(band.m_title, ref vAlignVert, ref vAlignHoriz);
			}

			// The font is 90% of the title font's size, and a new instance is created on every
			// call.
			System.Drawing.Font fw = new System.Drawing.Font(band.m_title.m_font.m_fontWinforms.FontFamily, band.m_title.m_font.m_fontWinforms.Size * 0.9f, band.m_title.m_font.m_fontWinforms.Style);
			List<Arction.RenderingDefinitions.BatchTextDrawItem> enc_itemsToRender = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();

			// The cached XDB is saved here and restored just before WB draws. The fresh
			// measurement is used only to build the item and size the box.
			System.Drawing.RectangleF encRectMeasured = band.m_title.XDB;
			band.m_title.XDB = (System.Drawing.RectangleF)TV.Invoke(band.m_title.m_strTitleText, fw);

			// Draw text on master device
			Arction.RenderingDefinitions.BatchTextDrawItem textBtDr = new Arction.RenderingDefinitions.BatchTextDrawItem(band.m_title, band.m_title, band.m_title.m_strTitleText, enc_Point, fw, band.m_title.m_color, vAlignHoriz, vAlignVert, band.m_title.m_dAngle, ref band.m_title.XDB);
			textBtDr.m_rectFTextMeasured = (System.Drawing.RectangleF)TV.Invoke(band.m_title.m_strTitleText, fw);
			// Shadow items go into the list ahead of the text item.
			enc_itemsToRender.AddRange(band.m_title.m_shadow.RAE(textBtDr));
			enc_itemsToRender.Add(textBtDr);

			// QBD's point becomes the center of a box sized by the new measurement.
			PointFloat enc_PointMin = QBD(textBtDr, TV);

			// Center
			System.Drawing.RectangleF renctFTitle = new System.Drawing.RectangleF(enc_PointMin.X - band.m_title.XDB.Width / 2f, enc_PointMin.Y - band.m_title.XDB.Height / 2f, band.m_title.XDB.Width, band.m_title.XDB.Height);

			// Draw bounding box
			ZMD(renctFTitle, new PointFloat(0.5f, 0.5f), band.m_title.m_fill, band.m_title.m_bLimitInsideGraphMargins, this.m_viewXY.BDC, band.m_title.m_dAngle, band.m_title.m_border.m_style, band.m_title.m_border.m_fWidth, band.m_title.m_border.m_color1, band.m_title.m_border.m_color2);

			// The current mask is saved here and put back after WB.
			System.Drawing.RectangleF rMasterMask = this.QAB.XB();
			// Set viewport
			if (band.m_title.m_bLimitInsideGraphMargins)
			{
				// With the margin limit, a Y-bound title is masked to the graph rectangle. An
				// X-bound title uses clipRect's horizontal span with the graph's vertical span.
				System.Drawing.Rectangle graphRect = m_viewXY.ADC;
				if (band.m_enumBinding == AxisBinding.YAxis)
					this.QAB.YB(graphRect);
				else
					this.QAB.YB(new System.Drawing.Rectangle(clipRect.X, graphRect.Y, clipRect.Width, graphRect.Height));
			}
			else
			{
				// Without the limit, a Y-bound title spans clipRect's width and heights from 0 to
				// JS.
				if (band.m_enumBinding == AxisBinding.YAxis)
					this.QAB.YB(new System.Drawing.Rectangle(clipRect.X, 0, clipRect.Width, JS));
				else
					this.QAB.YB(GDIRectFEmpty);
			}
			// Draw items to master device
			band.m_title.XDB = encRectMeasured;
			this.QAB.WB(enc_itemsToRender);
			this.QAB.YB(rMasterMask);
		}

		private void KMD(Arction.Wpf.SemibindableCharting.Axes.AxisX axis, int start, int extent, double minimum, double maximum, int index, A.FI renderGroup)
		{
			// A null or hidden major grid means nothing is drawn.
			if (axis.m_majorGrid == null || !axis.m_majorGrid.m_bVisible)
				return;

			List<Arction.RenderingDefinitions.BatchTextDrawItem> enc_itemsToRender = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
			List<Arction.RenderingDefinitions.BatchTextDrawItem> itemTick = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();
			List<Arction.RenderingDefinitions.BatchTextDrawItem> itemTickLabel = new List<Arction.RenderingDefinitions.BatchTextDrawItem>();

			// The view's top margin and graph height are passed as the vertical extent.
			this.LMD(axis, start, extent, m_viewXY.m_iMarginTop, this.m_viewXY.ADC.Height, 0, minimum, maximum, false, false, false, true, false, ref enc_itemsToRender, ref itemTick, ref itemTickLabel, renderGroup);
		}

	} // class LightningChartUltimate

} // namespace Arction.Wpf.SemibindableCharting
