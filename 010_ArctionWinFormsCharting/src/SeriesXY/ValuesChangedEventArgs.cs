using System;

namespace Arction.WinForms.Charting.SeriesXY
{
	/// <summary>
	/// Event arguments for ValuesChanged.
	/// </summary>
	public class ValuesChangedEventArgs : ChartEventArgs
	{
		/// <summary>
		/// Set to true to cancel the painting and preserve the original values.
		/// </summary>
		public bool CancelRendering;

		/// <summary>
		/// Band.
		/// </summary>
		public Band Band; 

		/// <summary>
		/// New start value to be used.
		/// </summary>
		public double NewBeginValue = Double.NaN;

		/// <summary>
		/// New end value to be used.
		/// </summary>
		public double NewEndValue = Double.NaN;
	}
}
