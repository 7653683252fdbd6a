using System;
using System.Collections.Generic;
namespace Arction.LightningChartUltimate {
	/// <summary>
	/// Stores values of multiple bar series of a single bar group that has the same X value.
	/// </summary>
	[Serializable]
	internal sealed class BarGroupData3D 
	{
		/// <summary>
		/// X value of the bar group.
		/// </summary>
		internal double m_dX;

		/// <summary>
		/// Sum of Yvalue absolute values of the bars.
		/// </summary>
		internal double m_dYAbsValuesSum;

		/// <summary>
		/// Sum of bar width.
		/// </summary>
		internal double m_dBarWidthSum;
		
		/// <summary>
		/// Holds one entry per bar series in the group. It is created in the constructor, so it is
		/// never null afterwards, while the sums start at 0.
		/// </summary>
		internal List<BarSeriesValue3D> m_listSeriesValues;
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public BarGroupData3D() {
		
			// Initialize.
			m_listSeriesValues = new List<BarSeriesValue3D>();

		}
	}
}
