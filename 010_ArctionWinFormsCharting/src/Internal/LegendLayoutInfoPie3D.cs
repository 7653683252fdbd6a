/*
 * Pie 3D legend layout that starts with one row, one column and one section on top of the base
 * measurements.
 */
using Arction.WinForms.Charting;
using Arction.WinForms.Charting.Views.ViewPie3D;

namespace Arction.WinForms.Charting.Internal
{
	internal class LegendLayoutInfoPie3D : LegendLayoutInfo
	{
		public LegendLayoutInfoPie3D(LegendBoxPie3D legendBox, LightningChartUltimate.CC measureText, float scale) : base(legendBox, measureText, scale)
		{
			this.RowCount = 1;
			this.ColumnCount = 1;
			this.SectionCount = 1;
		}
	}
}
