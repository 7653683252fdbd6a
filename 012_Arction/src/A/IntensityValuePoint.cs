/*
 * Stores an X, Y and value triple, filled either from three doubles or copied field by field from
 * an IntensityPoint.
 */
namespace A
{
	internal class IntensityValuePoint
	{
		internal double m_x;
		internal double m_y;
		internal double m_value;

		internal IntensityValuePoint( double x, double y, double value )
		{
			this.m_x = x;
			this.m_y = y;
			this.m_value = value;
		}

		internal IntensityValuePoint( Arction.WPF.LightningChartUltimate.IntensityPoint point )
		{
			this.m_x = point.X;
			m_y = point.Y;
			m_value = point.Value;
		}
	}
}
