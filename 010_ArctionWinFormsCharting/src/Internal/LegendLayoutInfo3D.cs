/*
 * Extends the legend layout for the 3D view with flags for the kinds of series and models present.
 * When surface categorization is not None, the row height is raised to at least the category text
 * height. Category columns are switched on and the layout starts with one row.
 */
using System;
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Views.View3D;

namespace Arction.WinForms.Charting.Internal
{
	internal class LegendLayoutInfo3D : LegendLayoutInfo
	{
		public bool HasVisibleSeries;

		public bool ShowCheckboxes;

		public bool HasPointLineSeries;

		public bool HasSurfaceSeries;

		public bool HasBarSeries;

		public bool HasMeshModels;

		public bool UseCategoryColumns;

		public LegendLayoutInfo3D(LegendBox3D legendBox, LightningChartUltimate.CC measureText, float scale) : base(legendBox, measureText, scale)
		{
			this.CategoryFont = legendBox.m_fontCategory;
			if (legendBox.m_enumCategorization != CategorizeSurface3D.None)
			{
				this.CategoryTextHeight = LegendLayoutInfo.MeasureTextHeight(this.CategoryFont, measureText);
				this.RowHeight = Math.Max(this.RowHeight, this.CategoryTextHeight);
			}
			this.UseCategoryColumns = true;
			this.RowCount = 1;
		}
	}
}
