/*
 * Collects the measured sizes, fonts and offsets used to lay out a legend box. The base
 * constructor reads the box's fonts and derives the row height from the series title font.
 * Subclasses for the 3D, pie, polar and XY views add their own flags and may enlarge the row
 * height for category text. Fields not set here keep their defaults.
 */
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Views;
using System;
using System.Drawing;
using Arction.RenderingDefinitions;

namespace Arction.WinForms.Charting.Internal
{
	internal class LegendLayoutInfo
	{
		public int Width;

		public int Height;

		public int ContentWidth;

		public int ContentHeight;

		public int Margin;

		public int ColumnCount;

		public int RowHeight;

		public int RowCount;

		public int SectionCount;

		public int TitleTextHeight;

		public int UnitsTextHeight;

		public int ValueTextHeight;

		public int IconWidth;

		public int IconHeight;

		public int IconSpacing;

		public int TitleTextWidth;

		public int UnitsTextWidth;

		public int ValueTextWidth;

		public int CategoryTextWidth;

		public int CategoryTextHeight;

		public int ItemWidth;

		public Font CategoryFont;

		public Font SeriesTitleFont;

		public Font UnitsTextFont;

		public Font ValueTextFont;

		public PointInt Position;

		public PointInt ContentOffset;

		public PointInt ScrollOffset;

		public int OffsetX;

		public int OffsetY;

		public LegendLayoutInfo(LegendBoxBase legendBox, LightningChartUltimate.CC measureText, float scale)
		{
			this.SeriesTitleFont = legendBox.m_fontSeriesTitle;
			this.UnitsTextFont = legendBox.m_fontUnitsText;
			this.ValueTextFont = legendBox.m_fontValueText;
			// Row height is the measured title height plus 8 pixels; a 13-pixel title gives 21.
			// With checkboxes shown, the row grows to the value in RQ plus 8 if that is taller.
			this.TitleTextHeight = LegendLayoutInfo.MeasureTextHeight(this.SeriesTitleFont, measureText);
			this.RowHeight = this.TitleTextHeight + 8;
			if (legendBox.m_bShowCheckboxes)
			{
				this.RowHeight = Math.Max(this.RowHeight, legendBox.RQ + 8);
			}
			legendBox.RQ = (int)(legendBox.PQ * scale);
			this.OffsetX = legendBox.SQ;
			this.OffsetY = legendBox.TQ;
			// Margin is the border width plus 5; a 1-pixel border gives 6.
			this.Margin = legendBox.m_iBorderWidth + 5;
		}

		private LegendLayoutInfo()
		{
		}

		internal static int MeasureTextHeight(Font font, LightningChartUltimate.CC measureText)
		{
			return measureText(global::A.HM.C(32445), font).Height;
		}

		/// <summary>
		/// Null or empty text is measured with the same fixed sample string as the overload above,
		/// not as zero-length text.
		/// </summary>
		internal static int MeasureTextHeight(Font font, LightningChartUltimate.CC measureText, string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return measureText(global::A.HM.C(32445), font).Height;
			}
			return measureText(text, font).Height;
		}
	}
}
