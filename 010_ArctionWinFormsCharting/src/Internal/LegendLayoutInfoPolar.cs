/*
 * Polar legend layout with flags for the series kinds present. A categorization other than None
 * raises the row height to fit the category text. The layout starts at one row, one column and one
 * section, and ShowAllSeries defaults to true.
 */
using System;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Views.ViewPolar;

namespace Arction.WinForms.Charting.Internal
{
	internal class LegendLayoutInfoPolar : LegendLayoutInfo
	{
		public bool ShowAllSeries = true;

		public bool HasVisibleSeries;

		public bool HasPointLineSeries;

		public bool HasAreaSeries;

		public bool HasSectors;

		public LegendLayoutInfoPolar(LegendBoxPolar legendBox, LightningChartUltimate.CC measureText, float scale) : base(legendBox, measureText, scale)
		{
			this.CategoryFont = legendBox.m_fontCategory;
			if (legendBox.m_enumCategorization != CategorizePolarBy.None)
			{
				this.CategoryTextHeight = LegendLayoutInfo.MeasureTextHeight(this.CategoryFont, measureText);
				this.RowHeight = Math.Max(this.RowHeight, this.CategoryTextHeight);
			}
			this.RowCount = 1;
			this.ColumnCount = 1;
			this.SectionCount = 1;
		}
	}
}
