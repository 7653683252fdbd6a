/*
 * Plain data holder pairing a cell's integer X and Y position and shift position with ceiling and
 * floor value points and a new-line flag.
 */
namespace A
{
	internal class IntensityGridCell
	{
		internal Arction.WPF.LightningChartUltimate.PointDouble2D m_shiftPosition;
		internal int m_iXPos;
		internal int m_iYPos;
		internal IntensityValuePoint m_ceilPoint;
		internal IntensityValuePoint m_floorPoint;

		internal bool m_bNewLine;

		public IntensityGridCell()
		{
		}
	}
}
