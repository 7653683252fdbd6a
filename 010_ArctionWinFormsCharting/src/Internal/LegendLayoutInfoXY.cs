/*
 * XY legend layout holding the series list, the items to show, switches for icons, titles, units,
 * values and checkboxes, and a flag for each series kind. Unlike the 3D, pie and polar layouts, it
 * leaves the row, column and section counts at zero and UseCategoryColumns off.
 */
using System;
using System.Collections.Generic;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.SeriesXY;
using Arction.WinForms.Charting.Views;
using Arction.WinForms.Charting.Views.ViewXY;

namespace Arction.WinForms.Charting.Internal
{
	internal class LegendLayoutInfoXY : LegendLayoutInfo
	{
		public IList<SeriesBaseXY> SeriesList;

		public List<object> Items;

		public bool ShowIcons;

		public bool ShowTitles;

		public bool ShowUnits;

		public bool ShowValues;

		public bool ShowCheckboxes;

		public bool HasPointLineSeries;

		public bool HasBarSeries;

		public bool HasBandSeries;

		public bool HasStockSeries;

		public bool HasIntensitySeries;

		public bool HasMeshSeries;

		public bool HasPolygonSeries;

		public bool HasSweepingSeries;

		public bool UseCategoryColumns;

		public bool HasCategories;

		public LegendLayoutInfoXY(LegendBoxXY legendBox, LightningChartUltimate.CC measureText, float scale) : base(legendBox, measureText, scale)
		{
			this.CategoryFont = legendBox.m_fontCategory;
			// When the categorization is not None, rows grow to the category text height if that
			// exceeds the title-based height; title rows of 21 with category text of 24 give 24.
			if (legendBox.m_enumCategorization != CategorizePie3DBy.None)
			{
				this.CategoryTextHeight = LegendLayoutInfo.MeasureTextHeight(this.CategoryFont, measureText);
				this.RowHeight = Math.Max(this.RowHeight, this.CategoryTextHeight);
			}
		}
	}
}
